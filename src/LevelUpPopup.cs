/*
 * Shows the rank, gold reward and large badge of the user's current level, read from App.User when
 * shown. Close hides the popup, then raises EventPopUpClosed.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows the user's new level: rank, badge and gold reward.
/// </summary>
public class LevelUpPopup : UIScreen
{
    [SerializeField]
    private UILabel _rankLabel;

    [SerializeField]
    private UILabel _rewardLabel;

    [SerializeField]
    private UITexture _badge;

    public Action EventPopUpClosed;

    private void Awake()
    {
        Hide();
    }

    public override void Show()
    {
        base.Show();
        // Read on each Show, so the user data must already hold the new level.
        UserLevelData level = App.User.LevelData;
        _rankLabel.text = Localization.Get(level.Rank);
        _rewardLabel.text = level.GoldReward.ToString();
        _badge.mainTexture = level.BigBadge;
    }

    public void Close()
    {
        Hide();
        EventPopUpClosed?.Invoke();
    }
}
