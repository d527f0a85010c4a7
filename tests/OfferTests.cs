/*
 * Sets up the offer through player preferences and stubbed Iap prices, then checks what the
 * discount screen, its cards and the popups show and which events they raise. Offer restarts the
 * host each time, so a test can switch to another group partway through. ModeSelect reopens mode
 * select and returns the discount screen's text. Paid answers from Iap are turned on only around a
 * single purchase.
 */
using System;
using UnityEngine;
using Xunit;

// The one-time offer, the free coins popup and AMenu's buttons.
public class OfferTests
{
    /// <summary>
    /// The preferences are written after Host.Start but before the 30 frames, so the screen built
    /// during those frames sees an offer count of 3 and the given test group.
    /// </summary>
    private static DiscountStoreScreen Offer(int group)
    {
        Host.Start(AppTests.Prefs());
        PlayerPrefs.SetInt("OneTimeOfferCount", 3);
        PlayerPrefs.SetInt("ABTestrouletteDiscount", group);
        // The Jet card's price of 2.5 matches offer.8, and its old price of 5 matches plane.jet.
        Iap.Prices["offer.8"] = new Iap.ProductInfo { CurrencyCode = "USD", Price = 2.5m };
        Iap.Prices["plane.jet"] = new Iap.ProductInfo { CurrencyCode = "USD", Price = 5m };
        Host.Run("frames 30");
        return UnityEngine.Object.FindObjectOfType<ScreenController>().GetScreen<DiscountStoreScreen>();
    }

    private static string ModeSelect()
    {
        App.GotoModeSelect(null);
        Host.Run("frames 2");
        return Host.Run("show DiscountStoreScreen");
    }

    [Fact]
    public void OfferShowsTheGroupsPlanesWithPricesAndNotWhenAllOwned()
    {
        // Group 2 gives 40% off and group 3 gives 50%. The Biplane card reads Get it, and the
        // Racer card reads Owned once that plane is unlocked.
        Offer(2);
        App.User.UnlockAirplane("Racer");
        Assert.Contains("subtitle: One-time offer: 40% off!", ModeSelect());
        Assert.Equal("DiscountCard0 active\n  realPrice: Get it\n  aiplaneName: Biplane\n  discountLabel: 40%", Host.Run("show DiscountCard0"));
        Assert.Equal("DiscountCard1 active\n  realPrice: USD 2.5\n  oldPrice: [s]USD 5[/s]\n  aiplaneName: Jet\n  discountLabel: 40%", Host.Run("show DiscountCard1"));
        Assert.Equal("DiscountCard2 active\n  realPrice: Owned\n  aiplaneName: Racer\n  discountLabel: 40%", Host.Run("show DiscountCard2"));
        Offer(3);
        Assert.Contains("subtitle: One-time offer: 50% off!", ModeSelect());
        Assert.Contains("aiplaneName: Jet\n  discountLabel: 50%", Host.Run("show DiscountCard1"));

        Offer(1);
        // With every plane owned, the screen stays hidden.
        App.User.UnlockAllAirplanes();
        Assert.StartsWith("DiscountStoreScreen inactive", ModeSelect());
    }

    [Fact]
    public void BuyingACardNeedsAPaidAnswerAndAnOwnedPlaneOnlyOpensThePopup()
    {
        DiscountStoreScreen offer = Offer(2);
        ModeSelect();
        int bought = 0;
        offer.EventBoughtPack += () => bought++;
        // Without a paid answer the purchase does nothing: the screen stays up and EventBoughtPack
        // is not raised.
        Host.Run("send DiscountCard1 Buy");
        Assert.True(offer.IsActive() && bought == 0);

        Iap.AnswerPaid = true;
        // The finally block turns paid answers off again even if the purchase throws, so later
        // tests start with unpaid answers.
        try
        {
            Host.Run("send DiscountCard1 Buy");
        }
        finally
        {
            Iap.AnswerPaid = false;
        }
        Assert.True(!offer.IsActive() && bought == 1 && App.User.Inventory.Contains(Resources.Load<AirplaneData>("Airplanes/Jet")));
        Assert.StartsWith("MissionSelectController active", Host.Run("show MissionSelectController"));
        Assert.Contains("realPrice: Owned", Host.Run("show DiscountCard1"));
        // Buying a plane that is already owned opens the info popup titled Owned instead of making
        // a purchase.
        offer.Show();
        Host.Run("send DiscountCard1 Buy");
        Assert.Contains("title: Owned", Host.Run("show InfoPopupScreen"));
    }

    [Fact]
    public void LeavingAsksStayKeepsLeaveReturnsAndNoHandlerStays()
    {
        DiscountStoreScreen offer = Offer(0);
        ModeSelect();
        InfoPopupScreen popup = UnityEngine.Object.FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        Assert.DoesNotContain("coins", Host.Run("show TopBar"));
        // Back is sent twice, yet the popup holds one EventButtonPressed handler, so repeated Back
        // does not stack handlers.
        Host.Run("send TopBar Back");
        Host.Run("send TopBar Back");
        Assert.Contains("cancelButton: Leave\n  button: Stay", Host.Run("show InfoPopupScreen"));
        Assert.Single(popup.EventButtonPressed.GetInvocationList());
        // Stay keeps the offer open, while Leave closes it and returns to mission select. Either
        // way, both popup events end up null.
        Host.Run("send InfoPopupScreen OnButton");
        Assert.True(offer.IsActive() && popup.EventButtonPressed == null && popup.EventCancelPressed == null);
        Host.Run("send TopBar Back");
        Host.Run("send InfoPopupScreen OnCancel");
        Assert.True(!offer.IsActive() && popup.EventButtonPressed == null && popup.EventCancelPressed == null);
        Assert.StartsWith("MissionSelectController active", Host.Run("show MissionSelectController"));
        // The top bar hides coins while the offer is open and shows them after leaving.
        Assert.Contains("coins: 0", Host.Run("show TopBar"));
    }

    [Fact]
    public void FreeCoinsPopupShowsCostsAvailabilityAndHours()
    {
        Host.Start(AppTests.Prefs());
        Host.Run("frames 30");
        App.Ads.AvailableVideos = 0;
        // The cross reward stamp is stored as UtcNow ticks 23.5 hours back, and with that stamp
        // the popup reads Available in 1 hour. With no videos, the video row reads Not available
        // under a darkening at alpha 0.5.
        PlayerPrefs.SetString("CrossRewardTime", DateTime.UtcNow.AddHours(-23.5).Ticks.ToString());
        Host.Run("send WidgetFreeCoins OnClick");
        string popup = Host.Run("show FreeCoinsPopUp");
        Assert.Contains("videoAdCost: 500", popup);
        Assert.Contains("crossRewardCost: 5,000", popup);
        Assert.Contains("videoAdLabel: Not available", popup);
        Assert.Contains("crossRewardLabel: Available in 1 hour\n", popup);
        Assert.Equal(0.5f, Player.Find("videoAdDarken").GetComponent<UISprite>().alpha);
    }

    [Fact]
    public void LotteryAndDailyBonusButtonsReachTheSdk()
    {
        // CheckedIn is reset before the fresh start, so the final assertion shows that the taps
        // set it.
        com.ads.addons.AddonsManager.CheckedIn = false;
        StartTests.Fresh();
        Host.Run("frames 30");
        // The rect at (10, 252) is 0.06 times 1280, or 76.8, high and 76.8 times 1.8, or 138.24,
        // wide, so the tap at (20, 260) lands inside it. The tap at (20, 370) likewise lands in
        // the rect at (10, 360).
        Assert.Contains(new Rect(10, 252, 0.06f * 1280 * 1.8f, 0.06f * 1280), Player.GuiButtons);
        Host.Run("tap 20 260");
        Host.Run("frames 1");
        Host.Run("tap 20 370");
        Host.Run("frames 2");
        // After the second tap the daily bonus flag is off and its rect is gone from the GUI
        // buttons. The log holds exactly one lottery line followed by one daily bonus line.
        Assert.False(AMenu.showDailyBounsBtn);
        Assert.DoesNotContain(new Rect(10, 360, 0.06f * 1280 * 1.8f, 0.06f * 1280), Player.GuiButtons);
        Assert.True(com.ads.addons.AddonsManager.CheckedIn);
        Assert.Equal(new[] { "Addons: lottery", "Addons: daily bonus" }, StartTests.Log.FindAll(l => l.StartsWith("Addons: l") || l.StartsWith("Addons: d")));
    }
}
