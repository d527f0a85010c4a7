/*
 * Fills the mode-select screen from the selected region each time it is enabled. It also wires the
 * free-flight button and the top bar's back action, and removes both again on disable so each
 * enable holds one subscription. Level buttons call Play, which starts a level only in an unlocked
 * region. A deferred check may then replace the screen with the discount store once the mission
 * counter in player prefs is high enough.
 */
using UnityEngine;

/// <summary>
/// Mode select: the selected region's levels and its free flight, and the one-time offer once the
/// player has completed enough missions.
/// </summary>
public class MissionSelectController : UIScreen
{
    /// <summary>
    /// The offer opens once the saved counter reaches this value, and the counter is reset to 0
    /// when the offer opens.
    /// </summary>
    private const int OneTimeOfferThreshold = 3;

    [SerializeField]
    private UILabel _title;

    [SerializeField]
    private UILabel _levels;

    [SerializeField]
    private FreeflightButton _freeflightButton;

    private RegionData _region;

    private void OnEnable()
    {
        _region = App.User.Regions.Selected;
        // A locked region's title gets the localized locked text appended after a space; an
        // unlocked one shows the title alone.
        _title.text = _region.Title + (_region.IsUnlocked ? string.Empty : " " + Localization.Get("ModeSelectLocked"));
        _levels.text = string.Empty;
        for (int i = 0; i < _region.Levels.Count; i++)
        {
            // Each line shows the level number counted from 1 and that level's stars, so index 0
            // appears as level 1.
            _levels.text += string.Format(Localization.Get("ModeSelectLevel"), i + 1, _region[i].NumberOfStars) + "\n";
        }
        _freeflightButton.Setup(_region.FreeFlight.StarsNeeded);
        _freeflightButton.EventSelected += PlayFreeFlight;
        FindObjectOfType<TopBarController>().RegisterBack(Back);
        // Deferred with Invoke instead of called directly, so the offer check runs after this
        // enable has finished.
        Invoke("OpenOneTimeOffer", 0);
    }

    private void OnDisable()
    {
        _freeflightButton.EventSelected -= PlayFreeFlight;
        FindObjectOfType<TopBarController>().UnregisterBack(Back);
    }

    public void Play(int index)
    {
        if (_region.IsUnlocked)
        {
            App.PlayLevel(_region[index]);
        }
    }

    private void PlayFreeFlight(MissionData mission)
    {
        // The mission passed by the button is not used; the region's own free flight is played.
        App.PlayLevel(_region.FreeFlight);
    }

    private void Back()
    {
        FindObjectOfType<ScreenController>().ShowScreen<HangarScreen>();
    }

    private void OpenOneTimeOffer()
    {
        ScreenController screens = FindObjectOfType<ScreenController>();
        if (PlayerPrefs.GetInt("OneTimeOfferCount") >= OneTimeOfferThreshold && screens.GetScreen<DiscountStoreScreen>().PlanesAvailable())
        {
            PlayerPrefs.SetInt("OneTimeOfferCount", 0);
            FindObjectOfType<TopBarController>().ShowCoins(false);
            // The discount flag is true for an even test group: group 2 gives true, group 3 gives
            // false.
            screens.ShowScreen<DiscountStoreScreen>().setDiscount(App.ABTestManager.GetGroup(ABTestManager.TestGroup.rouletteDiscount) % 2 == 0);
        }
    }
}
