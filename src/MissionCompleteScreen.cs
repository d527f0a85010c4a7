/*
 * Fills the results screen from the values passed to Show and forwards the continue press through
 * EventContinue.
 */
using System;
using UnityEngine;

/// <summary>
/// The mission results: the stars earned, the coins (and video bonus) and the XP.
/// </summary>
public class MissionCompleteScreen : UIScreen
{
    [SerializeField] private UILabel _starsLabel;
    [SerializeField] private UILabel _rewardLabel;
    [SerializeField] private UILabel _xpLabel;
    public Action EventContinue;

    private void Awake()
    {
        Hide();
    }

    public void Show(bool star1, bool star2, bool star3, int reward, int videoReward, int previousXP, int xpReward)
    {
        Show();
        // One mark per star; for example, earned, missed, earned shows *-*.
        _starsLabel.text = (star1 ? "*" : "-") + (star2 ? "*" : "-") + (star3 ? "*" : "-");
        // The video bonus appears only when positive; for example, 200 and 100 show "200 +100".
        _rewardLabel.text = videoReward > 0 ? reward + " +" + videoReward : reward.ToString();
        // Passes the XP gained and the new total, which is previous plus gained.
        _xpLabel.text = string.Format(Localization.Get("MissionCompleteXp"), xpReward, previousXP + xpReward);
    }

    public void Continue()
    {
        EventContinue?.Invoke();
    }
}
