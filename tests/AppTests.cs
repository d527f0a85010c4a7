/*
 * Checks user levelling, store purchases, A/B test groups and tips against a freshly started host.
 * Each test starts the host on its own preferences path from Prefs. The tests that start twice on
 * one path expect their state to survive the restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class AppTests
{
    /// <summary>
    /// A new player preferences file, not there yet.
    /// </summary>
    public static string Prefs()
    {
        // A random name in the temp folder, so each call gives a path with no file behind it and
        // no state carries over between tests.
        return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    [Fact]
    public void CrossingNextUserLevelRaisesLevelUpAndPaysItsGold()
    {
        Host.Start(Prefs());
        int level = 0;
        App.User.EventLevelUP += l => level = l;

        // 90 XP stays below the next level, so the handler must not have run yet and level is
        // still 0.
        App.User.XP = 90;
        Assert.Equal(0, level);
        // Going to 120 crosses the level, so the handler receives 2, and the level's gold reward
        // is all the coin the new user holds.
        App.User.XP = 120;

        Assert.Equal(2, level);
        Assert.Equal(App.User.LevelData.GoldReward, App.User.SoftCurrency);
        Assert.Equal("RankPilot", App.User.LevelData.Rank);
    }

    [Fact]
    public void CoinItemCostsCoinsMoneyItemStaysUnpaid()
    {
        Host.Start(Prefs());
        App.User.SoftCurrency = 2500;
        // Each result starts at the opposite of what is asserted, so an assert can only pass if
        // the store's callback overwrote it.
        Store.BuyResult glider = Store.BuyResult.Failed, seaplane = Store.BuyResult.Succeeded, jet = Store.BuyResult.Succeeded;

        // Of 2500 coins only the glider purchase is expected to go through, leaving 500, so it
        // costs 2000.
        App.Store.Buy(Resources.Load<StoreItem>("Store/Glider"), r => glider = r);
        App.Store.Buy(Resources.Load<StoreItem>("Store/Seaplane"), r => seaplane = r);
        App.Store.Buy(Resources.Load<StoreItem>("Store/Jet"), r => jet = r);

        Assert.Equal(Store.BuyResult.Succeeded, glider);
        Assert.Equal(500, App.User.SoftCurrency);
        Assert.True(App.User.Inventory.Contains(Resources.Load<AirplaneData>("Airplanes/Glider")));
        Assert.Equal(Store.BuyResult.Failed, seaplane);
        Assert.Equal(Store.BuyResult.Failed, jet);
        Assert.False(App.User.Inventory.Contains(Resources.Load<AirplaneData>("Airplanes/Jet")));
    }

    [Fact]
    public void ABTestGroupIsDrawnOnceAndKept()
    {
        string prefs = Prefs();
        Host.Start(prefs);
        int group = App.ABTestManager.GetGroup(ABTestManager.TestGroup.rouletteDiscount);

        // A second start on the same file must read back the group already drawn rather than draw
        // a new one.
        Host.Start(prefs);

        Assert.InRange(group, 0, 3);
        Assert.Equal(group, App.ABTestManager.GetGroup(ABTestManager.TestGroup.rouletteDiscount));
    }

    [Fact]
    public void TipShownThenHiddenIsDoneAndRemembered()
    {
        string prefs = Prefs();
        Host.Start(prefs);
        // With tips disabled, showing and hiding Objectives leaves it not done, even after the
        // restart.
        TipSystemManager.Enabled = false;
        TipSystemManager.ShowTip("Objectives", 0f);
        TipSystemManager.Hide("Objectives", 0f);
        TipSystemManager.Enabled = true;
        TipSystemManager.ShowTip("HoldDevice", 0f);
        // Hiding with 1 as the second argument does not mark the tip done at once; it is expected
        // done only after 31 frames and a restart on the same file.
        TipSystemManager.Hide("HoldDevice", 1f);
        Assert.False(TipSystemManager.IsTipDone("HoldDevice"));
        Host.Run("frames 31");

        Host.Start(prefs);

        Assert.True(TipSystemManager.IsTipDone("HoldDevice"));
        Assert.False(TipSystemManager.IsTipDone("Objectives"));
    }
}
