/*
 * Popup offering free soft currency from a rewarded video or a cross-promotion reward. Show
 * recomputes each time whether each source is available and sets button state, tint, darkening and
 * status text to match. A watched video adds FreeCoinsConfig.coinsPerVideo to the user's soft
 * currency, saves, and shows a result popup. When another video is ready, that popup can start it,
 * using handlers that clear themselves after either button is pressed.
 */
using UnityEngine;

public class FreeCoinsPopUp : UIScreen
{

    [SerializeField]
    private UILabel _title;

    [Header("Headers"), SerializeField]
    private UISprite _videoAdSprite;

    [SerializeField]
    private UISprite _crossRewardSprite;

    [SerializeField]
    private Color _spriteColorIfEnabled;

    [SerializeField]
    private Color _spriteColorIfDisabled;

    [SerializeField]
    private UILabel _videoAdLabel;

    [SerializeField]
    private UILabel _crossRewardLabel;

    [Header("Costs"), SerializeField]
    private UILabel _videoAdCost;

    [SerializeField]
    private UILabel _crossRewardCost;

    [SerializeField]
    private UISprite _videoAdDarken;

    [SerializeField]
    private UISprite _crossRewardDarken;

    [Header("Buttons"), SerializeField]
    private UIButton _videoAdBtn;

    [SerializeField]
    private UIButton _crossRewardBtn;

    [SerializeField]
    private UILabel _videoAdBtnText;

    [SerializeField]
    private UILabel _crossRewardBtnText;

    void Start()
    {
        // Static text is set once in Start; availability-dependent text is set in Show.
        _title.text = Localization.Get("ButtonFreeCoinsFree") + " " + Localization.Get("ButtonFreeCoinsCoins");

        _videoAdBtnText.text = Localization.Get("RewardWatchVideo");
        _crossRewardBtnText.text = Localization.Get("RewardPlayWarMachines");
    }

    public override void Show()
    {
        // The "n0" format adds group separators and no decimals, so 5000 shows as "5,000" in a
        // culture that groups with commas.
        _videoAdCost.text = string.Format("{0:n0}", FreeCoinsConfig.coinsPerVideo);
        _crossRewardCost.text = string.Format("{0:n0}", FreeCoinsConfig.coinsPerCrossReward);

        // Setup the enabled state of the play buttons
        bool isVideoAdAvailable = CanShowVideoAd();
        bool isCrossRewardAvailable = CrossRewards.IsAvailable();

        _videoAdBtn.isEnabled = isVideoAdAvailable;
        _crossRewardBtn.isEnabled = isCrossRewardAvailable;

        _videoAdSprite.color = isVideoAdAvailable ? _spriteColorIfEnabled : _spriteColorIfDisabled;
        _crossRewardSprite.color = isCrossRewardAvailable ? _spriteColorIfEnabled : _spriteColorIfDisabled;

        _videoAdLabel.text = isVideoAdAvailable ? Localization.Get("RewardAvailable") : Localization.Get("RewardNotAvailable");

        // Unavailable sources are covered by a half-transparent darkening sprite; available ones
        // are fully uncovered.
        _videoAdDarken.alpha = isVideoAdAvailable ? 0f : 0.5f;
        _crossRewardDarken.alpha = isCrossRewardAvailable ? 0f : 0.5f;

        if (isCrossRewardAvailable)
        {
            _crossRewardLabel.text = Localization.Get("RewardAvailable");
        }
        else
        {
            // Hours are rounded up, so 1.2 hours left shows as 2 and uses the plural text, while
            // 0.5 hours shows as 1 and uses the singular text.
            int numberOfHours = Mathf.CeilToInt((float)CrossRewards.TimeUntilAvailable().TotalHours);
            if (numberOfHours <= 1)
            {
                _crossRewardLabel.text = string.Format(Localization.Get("RewardAvailableLaterSingular"), numberOfHours);
            }
            else
            {
                _crossRewardLabel.text = string.Format(Localization.Get("RewardAvailableLaterPlural"), numberOfHours);
            }

        }

        // Labels and button states are set before the base Show runs.
        base.Show();
    }

    public void PlayWarMachines()
    {
        // Only asks the cross-reward plugin to advertise the configured game and logs the request;
        // no currency is added here.
        CrossRewards.plugin.AdvertiseApp(CrossRewards.advertisedGame);
        Analytics.LogAskCrossRewards();
    }

    public void PlayVideoAd()
    {
        // Checks again because this also runs from the result popup's button, by which time no
        // video may be ready.
        if (CanShowVideoAd())
        {
            App.Ads.ShowIncentivizedVideo(OnVideoAdFinished);
        }
    }

    void OnVideoAdFinished(bool hasWatched)
    {
        if (hasWatched)
        {
            // The reward is saved at once, before any popup is shown.
            App.User.SoftCurrency += FreeCoinsConfig.coinsPerVideo;
            App.SaveGame();
            PopupVideoWatched();
            Analytics.LogWatchedVideoAd();
        }
        else
        {
            PopupVideoFailed();
        }
    }

    /// <summary>
    /// Detaches every handler PopupVideoWatched attached to the shared popup, including itself, so
    /// handlers do not pile up across repeated successes.
    /// </summary>
    void ClearInfoPopupActions()
    {
        InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        screen.EventButtonPressed -= PlayVideoAd;
        screen.EventButtonPressed -= ClearInfoPopupActions;
        screen.EventCancelPressed -= ClearInfoPopupActions;
    }

    void PopupVideoFailed()
    {
        InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        screen.Show();
        screen.Setup(
            Localization.Get("PopupFreeCoinsFailureTitle"),
            Localization.Get("PopupFreeCoinsFailureMessage"),
            Localization.Get("PopupButtonOK")
        );
    }

    void PopupVideoWatched()
    {
        InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        screen.Show();
        string message = string.Format(Localization.Get("PopupFreeCoinsSuccessMessage"), FreeCoinsConfig.coinsPerVideo);
        // The "watch one more" choice is offered only when another video can be shown right now.
        if (CanShowVideoAd())
        {
            screen.Setup(
                Localization.Get("PopupFreeCoinsSuccessTitle"),
                message,
                Localization.Get("PopupButtonOK"),
                Localization.Get("PopupFreeCoinsSuccessWatchOneMore")
            );
            // PlayVideoAd runs before the handlers are cleared; the delegate being invoked is not
            // affected when ClearInfoPopupActions removes itself during the call.
            screen.EventButtonPressed += PlayVideoAd;
            screen.EventButtonPressed += ClearInfoPopupActions;
            screen.EventCancelPressed += ClearInfoPopupActions;
        }
        else
        {
            screen.Setup(
                Localization.Get("PopupFreeCoinsSuccessTitle"),
                message,
                Localization.Get("PopupButtonOK")
            );
        }
    }

    private bool CanShowVideoAd()
    {
        // Both the ad service's permission flag and an available video are needed.
        return App.Ads.CanShowIncentivizedVideo && App.Ads.HasAvailableIncentivizedVideos();
    }

    private void OnClick()
    {
        // Hides the popup when this object receives a click.
        Hide();
    }
}
