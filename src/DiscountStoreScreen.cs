/*
 * Shows a one-time discount offer of three airplane cards and handles leaving it. An A/B test
 * group picks one of two airplane sets, and setDiscount picks the 40 or 50 percent variant of that
 * set and fills the cards. While the screen is enabled, it listens to each card's purchase event
 * so that a purchase hides the screen, raises EventBoughtPack and returns to mission select.
 * Backing out goes through a confirmation popup whose handlers are attached on each back press and
 * removed by whichever button is pressed.
 */
using UnityEngine;

public class DiscountStoreScreen : UIScreen
{
    [SerializeField]
    private UILabel _subtitle;

    /// <summary>
    /// Expects at least three cards; setDiscount fills indices 0 to 2.
    /// </summary>
    [SerializeField]
    private DiscountCard[] Items;

    /// <summary>
    /// Expects twelve entries: indices 0 to 5 serve test groups 0 and 1, and 6 to 11 serve all
    /// other groups; within each half, even indices are the 40 percent offers and odd ones the 50
    /// percent offers.
    /// </summary>
    [SerializeField]
    private AirplaneStoreItem[] _planes;

    /// <summary>
    /// Expects six textures: 0 to 2 for groups 0 and 1, and 3 to 5 for the other groups, one per
    /// card slot.
    /// </summary>
    [SerializeField]
    private Texture[] _planeTextures;

    private ScreenController _screenController;

    private TopBarController _topBarController;

    public System.Action EventBoughtPack;

    /// <summary>
    /// Returns false only when the user owns all three 40 percent airplanes of their group's set
    /// (indices 0, 2 and 4, or 6, 8 and 10); the 50 percent airplanes are not checked.
    /// </summary>
    public bool PlanesAvailable()
    {
        int group = App.ABTestManager.GetGroup(ABTestManager.TestGroup.rouletteDiscount);

        if (group == 0 || group == 1)
        {
            if (App.User.Inventory.Contains(_planes[0].Item as AirplaneData) &&
                    App.User.Inventory.Contains(_planes[2].Item as AirplaneData) &&
                    App.User.Inventory.Contains(_planes[4].Item as AirplaneData))
            {
                return false;
            }
        }
        else
        {
            if (App.User.Inventory.Contains(_planes[6].Item as AirplaneData) &&
                    App.User.Inventory.Contains(_planes[8].Item as AirplaneData) &&
                    App.User.Inventory.Contains(_planes[10].Item as AirplaneData))
            {
                return false;
            }
        }
        return true;
    }

    private void Awake()
    {
        _screenController = FindObjectOfType<ScreenController>();
        _topBarController = FindObjectOfType<TopBarController>();
    }

    private void OnEnable()
    {
        // Registered while enabled and unregistered in OnDisable, so the top bar's back action
        // reaches this screen only while it is shown.
        _topBarController.RegisterBack(BackPressed);

        foreach (DiscountCard item in Items)
        {
            // Delegates run in subscription order, so a purchase hides the screen, then raises
            // EventBoughtPack, then shows mission select.
            item.EventBoughtItem += Hide;
            item.EventBoughtItem += BoughtPack;
            item.EventBoughtItem += Exit;
        }
    }

    private void OnDisable()
    {
        _topBarController.UnregisterBack(BackPressed);
        // Restores the top bar's coin display whenever the screen is disabled.
        _topBarController.ShowCoins(true);

        foreach (DiscountCard item in Items)
        {
            item.EventBoughtItem -= Hide;
            item.EventBoughtItem -= BoughtPack;
            item.EventBoughtItem -= Exit;
        }
    }

    /// <summary>
    /// For example, a user in group 2 with d40 false gets airplanes 7, 9 and 11 at 0.5 with
    /// textures 3 to 5.
    /// </summary>
    public void setDiscount(bool d40)
    {
        int group = App.ABTestManager.GetGroup(ABTestManager.TestGroup.rouletteDiscount);

        if (group == 0 || group == 1)
        {
            if (d40)
            {
                Items[0].SetAirplane(_planes[0], 0.4f, _planeTextures[0]);
                Items[1].SetAirplane(_planes[2], 0.4f, _planeTextures[1]);
                Items[2].SetAirplane(_planes[4], 0.4f, _planeTextures[2]);
            }
            else
            {
                Items[0].SetAirplane(_planes[1], 0.5f, _planeTextures[0]);
                Items[1].SetAirplane(_planes[3], 0.5f, _planeTextures[1]);
                Items[2].SetAirplane(_planes[5], 0.5f, _planeTextures[2]);
            }
        }
        else
        {
            if (d40)
            {
                Items[0].SetAirplane(_planes[6], 0.4f, _planeTextures[3]);
                Items[1].SetAirplane(_planes[8], 0.4f, _planeTextures[4]);
                Items[2].SetAirplane(_planes[10], 0.4f, _planeTextures[5]);
            }
            else
            {
                Items[0].SetAirplane(_planes[7], 0.5f, _planeTextures[3]);
                Items[1].SetAirplane(_planes[9], 0.5f, _planeTextures[4]);
                Items[2].SetAirplane(_planes[11], 0.5f, _planeTextures[5]);
            }
        }
        // The localized subtitle template receives 40 or 50 as its format argument.
        _subtitle.text = string.Format(Localization.Get("RouletteDiscountTitle2"), d40 ? 40 : 50);
    }

    private void BoughtPack()
    {
        if (EventBoughtPack != null)
        {
            EventBoughtPack();
        }
    }

    public void BackPressed()
    {
        // While the popup is already open, a second back press is ignored, so the same handlers
        // are not attached twice.
        if (_screenController.GetScreen<InfoPopupScreen>().IsActive())
        {
            return;
        }

        InfoPopupScreen screen = _screenController.GetScreen<InfoPopupScreen>();
        // Confirm (Stay) keeps the user on the offer and Cancel (Leave) leaves, following the
        // popup's button order.
        screen.EventButtonPressed += BackOffer;
        screen.EventCancelPressed += ExitAnyway;
        screen.Setup(
            Localization.Get("PopupTitleWarning"),
            Localization.Get("PopupQuitOneTimeOffer"),
            InfoPopupScreen.PopupButtonLeave,
            InfoPopupScreen.PopupButtonStay
        );
        screen.Show();
    }

    /// <summary>
    /// Removes both popup handlers before leaving, so a later use of the shared popup does not call
    /// back into this screen.
    /// </summary>
    public void ExitAnyway()
    {
        InfoPopupScreen screen = _screenController.GetScreen<InfoPopupScreen>();
        screen.EventButtonPressed -= BackOffer;
        screen.EventCancelPressed -= ExitAnyway;

        Exit();
    }

    /// <summary>
    /// Staying only detaches both handlers; the offer stays on screen.
    /// </summary>
    private void BackOffer()
    {
        InfoPopupScreen screen = _screenController.GetScreen<InfoPopupScreen>();

        screen.EventButtonPressed -= BackOffer;
        screen.EventCancelPressed -= ExitAnyway;
    }

    /// <summary>
    /// Used by both the leave path and the purchase path; switching to mission select leaves this
    /// screen.
    /// </summary>
    private void Exit()
    {
        _screenController.ShowScreen<MissionSelectController>();
    }
}
