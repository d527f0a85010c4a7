using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Restarting on the same preferences file shows what the previous run saved.
    /// </summary>
    private static void Hangar(string prefs)
    {
        StartTests.Log.Clear();
        Host.Start(prefs);
        Host.Run("frames 30");
    }

    [Fact]
    public void WatchedVideoPaysAndOffersAnotherUnwatchedOpensFailure()
    {
        string prefs = AppTests.Prefs();
        Hangar(prefs);
        Host.Run("send WidgetFreeCoins OnClick");
        Host.Run("send FreeCoinsPopUp PlayVideoAd");
        Host.Run("send App OnVideoFinished 1");
        Assert.Equal(FreeCoinsConfig.coinsPerVideo, App.User.SoftCurrency);
        Assert.Contains("Watch one more", Host.Run("show InfoPopupScreen"));

        Host.Run("send InfoPopupScreen OnButton");
        Host.Run("send App OnVideoFinished 0");

        // An unfinished video pays nothing.
        Assert.Equal(FreeCoinsConfig.coinsPerVideo, App.User.SoftCurrency);
        Assert.Contains("not watched", Host.Run("show InfoPopupScreen"));
        App.Ads.AvailableVideos = 0;
        Host.Run("send FreeCoinsPopUp PlayVideoAd");
        Host.Run("send App OnVideoFinished 1");
        Hangar(prefs);
        // With no videos available, the finished video paid nothing, even after reloading.
        Assert.Equal(FreeCoinsConfig.coinsPerVideo, App.User.SoftCurrency);
    }

    [Fact]
    public void PartnerGamePaysWhenReportedPlayedThenWaits()
    {
        Hangar(AppTests.Prefs());
        Host.Run("send WidgetFreeCoins OnClick");
        Host.Run("send FreeCoinsPopUp PlayWarMachines");
        // Opening the partner game pays nothing until it reports being played.
        Assert.Equal(0, App.User.SoftCurrency);

        Host.Run("send App OnGamePlayed");
        Host.Run("send FreeCoinsPopUp OnClick");

        Assert.Equal(FreeCoinsConfig.coinsPerCrossReward, App.User.SoftCurrency);
        Assert.StartsWith("FreeCoinsPopUp inactive", Host.Run("show FreeCoinsPopUp"));
        Host.Run("send WidgetFreeCoins OnClick");
        Assert.Contains("Available in 24 hours", Host.Run("show FreeCoinsPopUp"));
    }

    [Fact]
    public void AMenuPayGrantsNothingUnpaidAndUnlocksAllWhenPaid()
    {
        Hangar(AppTests.Prefs());
        AirplaneData jet = Resources.Load<AirplaneData>("Airplanes/Jet");
        AMenu.mInstance.showIAPDialog("Unlock all?");
        string popup = Host.Run("show InfoPopupScreen");
        Assert.Contains("取消", popup);
        Assert.Contains("购买", popup);

        Host.Run("send InfoPopupScreen OnButton");
        Host.Run("send AMenu onPaySuccess Coins_1");
        // Without a paid answer, even a success callback grants nothing.
        Assert.False(App.User.Inventory.Contains(jet) || App.User.SoftCurrency > 0);

        com.ads.SDKManager.AnswerPaid = true;
        try
        {
            AMenu.mInstance.showIAPDialog("Unlock all?");
            Host.Run("send InfoPopupScreen OnButton");
            AMenu.mInstance.showDialogPay("Coins_3");
        }
        finally
        {
            // Reset in finally because the flag is static and shared across tests.
            com.ads.SDKManager.AnswerPaid = false;
        }
        Assert.True(App.User.Inventory.Contains(jet));
        Assert.Equal(1, PlayerPrefs.GetInt("unlock.all.aircraft"));
        Assert.StartsWith("WidgetFreeCoins inactive", Host.Run("show WidgetFreeCoins"));
        // After everything is unlocked, the free coins widget is hidden.
        Assert.Equal(100000, App.User.SoftCurrency);
    }

    [Fact]
    public void GiveRewardAddsCoinsAndUnlocksAirplaneSaved()
    {
        string prefs = AppTests.Prefs();
        Hangar(prefs);
        Host.Run("send AMenu giveReward Coins,750");
        Host.Run("send AMenu giveReward Airplane,Racer");

        // The rewards must survive a restart on the same preferences.
        Hangar(prefs);

        Assert.Equal(750, App.User.SoftCurrency);
        Assert.True(App.User.Inventory.Contains(Resources.Load<AirplaneData>("Airplanes/Racer")));
    }

    [Fact]
    public void CreateInstanceFollowsDecodeSwitchAndAdCallsReachTheSdk()
    {
        // The switch is read at startup, so it is set before Hangar.
        com.lanvaVia.decode.Number = 0;
        Hangar(AppTests.Prefs());
        Assert.True(AMenu.ads_ctr);
        Assert.DoesNotContain("Ads: banner 0,1", StartTests.Log);

        com.lanvaVia.decode.Number = 1;
        Hangar(AppTests.Prefs());
        // With the switch at 1, ads_ctr is false and the banner is requested.
        Assert.False(AMenu.ads_ctr);
        AMenu.mInstance.showInterstitial(2, 3);
        AMenu.mInstance.showVideo(1, 21);
        AMenu.mInstance.showNativeInterstitial(6, 1);
        AMenu.mInstance.hideBanner();
        Assert.True(AMenu.mInstance.canShow(4));
        AMenu.LogString("order 7");
        List<string> log = StartTests.Log;
        Assert.Contains("Ads: banner 0,1", log);
        Assert.Contains("SDK: patchOrder (no open orders)", log);
        Assert.Contains("Ads: interstitial 2,3", log);
        Assert.Contains("Ads: video 1,21", log);
        Assert.Contains("Ads: native interstitial 6,1", log);
        Assert.Contains("Ads: banner hidden", log);
        Assert.Contains("Ads: canShow 4", log);
        Assert.Contains("E/hawk: order 7", log);
    }
}
