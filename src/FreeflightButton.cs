/*
 * Drives the free-flight entry button: Setup shows the star requirement and balloon count and
 * locks the button while the user has too few stars. A click is passed on through EventSelected
 * with the configured free-flight mission only when the lock overlay is not active.
 */
using UnityEngine;

public class FreeflightButton : MonoBehaviour
{
    [SerializeField]
    private UILabel _starsNeededlabel;

    [SerializeField]
    private UILabel _ballonCountlabel;

    [SerializeField]
    private GameObject _lockedGroup;

    [SerializeField]
    private MissionData _freeFlightMission;

    public System.Action<MissionData> EventSelected;

    public void Setup(int starsNeeded)
    {
        _starsNeededlabel.text = starsNeeded.ToString();
        // Locked while total stars are below the requirement, so 12 stars against 15 needed stays
        // locked and 15 unlocks it.
        _lockedGroup.SetActive(App.User.TotalStars() < starsNeeded);

        _ballonCountlabel.text = App.User.TotalLoons.ToString();
    }

    public void OnClick()
    {
        // Reads the overlay's active state as the lock flag, so only Setup decides whether clicks
        // go through.
        if (!_lockedGroup.activeInHierarchy && EventSelected != null)
        {
            EventSelected(_freeFlightMission);
        }
    }
}
