/*
 * Drives the hangar and mode-select menus through host commands and checks screens, log lines and
 * saved progress. Each test starts the host on a new temporary file and runs frames. Tests send
 * menu messages through Run, check object visibility with Active and count log lines with Logged
 * from StartTests. Several tests start the host more than once, and their log counts span every
 * start.
 */
using System;
using UnityEngine;
using Xunit;
using static UnityEngine.Object;
using static StartTests;

// Hangar and mode-select menus.
public class HangarTests
{
    /// <summary>
    /// Unity calls a private method like this only by its message name, so Count records how many
    /// remote-config change messages reached the object it is added to.
    /// </summary>
    private class RemoteConfigProbe : MonoBehaviour
    {
        public int Count;

        private void OnRemoteConfigChanged()
        {
            Count++;
        }
    }

    public HangarTests()
    {
        // Log is static and shared; xUnit makes a new instance for each test, so clearing it here
        // limits Logged counts to one test.
        Log.Clear();
    }

    private static string Start(int frames = 30)
    {
        // GetTempFileName creates an empty file on disk, so the host starts from an existing but
        // empty preferences file.
        string prefs = System.IO.Path.GetTempFileName();
        Host.Start(prefs);
        // A value of 0 runs no frames, so a test can inspect the scene before anything has
        // updated.
        Player.Frames(frames);
        return prefs;
    }

    private static string Run(params string[] lines)
    {
        // Runs the lines in order and returns only the last one's output; at least one line is
        // needed, since an empty array would index -1.
        return Array.ConvertAll(lines, Host.Run)[lines.Length - 1];
    }

    private static bool Active(string name)
    {
        // activeInHierarchy is false when any parent is inactive, so a hidden screen also hides
        // its children.
        return Player.Find(name).activeInHierarchy;
    }

    [Fact]
    public void HangarStart()
    {
        // The static flag is set only while the host starts and is cleared right after, so other
        // tests see it off.
        com.ads.addons.AddonsManager.CheckedIn = true;
        Start();
        com.ads.addons.AddonsManager.CheckedIn = false;
        Assert.True(Active("HangarScreen") && Active("Android") && !Active("ios"));
        Assert.True(Logged("Music: playing") == 1 && TipSystemManager.Enabled && Logged("Ads: banner 0,1") > 0);
        Assert.Equal(1, Logged("Tip: " + Localization.Get("TipTapToPlayAndroid")));
        Assert.False(Active("2BtnPackages") || Active("2BtnAchievements"));
        Assert.True(AMenu.showLotteryBtn && !AMenu.showDailyBounsBtn);
    }

    [Fact]
    public void SelectedPlaneSpawnsOnceReady()
    {
        Start(0);
        Assert.Null(FindObjectOfType<HangarAirplane>());
        Run("frames 30");
        var plane = FindObjectOfType<HangarAirplane>();
        var camera = FindObjectOfType<HangarCamera>();
        Assert.Equal(Player.Find("SpawnPoint").transform.position, plane.transform.position);
        // The hangar camera takes its distance limits from the spawned plane.
        Assert.True(camera.DistanceMax == plane.CameraDistanceMax && camera.DistanceMin == plane.CameraDistanceMin);

        App.User.SelectedAirplane = Resources.Load<AirplaneData>("Airplanes/Jet");
        Application.LoadLevel("Hangar");
        // The Jet is not ready, so reloading the hangar shows a download label and no plane until
        // about 60 frames later.
        Assert.Contains("label: Downloading Jet...", Run("frames 2", "show AirplaneDownloadStatus"));
        Assert.Null(FindObjectOfType<HangarAirplane>());
        Run("frames 60");
        Assert.Equal("Jet(Clone)", FindObjectOfType<HangarAirplane>().gameObject.name);
        // Requesting another airplane in the background shows no label and spawns no second plane.
        Resources.Load<AirplaneData>("Airplanes/Racer").Request();
        Assert.DoesNotContain("label", Run("frames 90", "show AirplaneDownloadStatus"));
        Assert.Single(FindObjectsOfType<HangarAirplane>());
    }

    [Fact]
    public void StoreBoxCoinsPackagesAndBack()
    {
        Start();
        // Pressing More Coins twice still logs the addon store only once.
        Run("send TopBar MoreCoins", "send TopBar MoreCoins");
        Assert.True(Active("StoreBox") && Active("coinPacks") && !Active("Packages"));
        Assert.Equal(1, Logged("Addons: store"));
        Run("send StoreBox OnBack");
        Assert.True(Active("HangarScreen") && !Active("StoreBox"));

        Run("send HomeUI Options", "send HomeUI AirplaneSelect");
        Assert.True(Active("Packages") && !Active("coinPacks") && !Active("OptionsScreen"));
        // Opened from Options through Airplane Select, the store shows Packages, and hideStoreBg
        // returns to Options rather than the hangar.
        Run("send AMenu hideStoreBg");
        Assert.True(Active("OptionsScreen") && !Active("StoreBox"));
    }

    [Fact]
    public void OptionsAndNews()
    {
        Start();
        Run("send HomeUI Options");
        Assert.True(Active("OptionsScreen") && !Active("HangarScreen") && Logged("Ads: native interstitial 6,1") == 1);
        Run("send OptionsScreen OnRestorePurchases", "send OptionsScreen OnBack");
        Assert.True(Active("HangarScreen") && !Active("OptionsScreen") && Logged("IAP: restore, nothing bought") == 1);
        Run("send HomeUI News");
        Assert.True(Active("NewsScreen") && !Active("HangarScreen"));
        Run("send NewsScreen OnBack");
        Assert.True(Active("HangarScreen") && !Active("NewsScreen"));
    }

    [Fact]
    public void AchievementsNeedSignIn()
    {
        Start();
        Social.SignInRefused = true;
        // While sign-in is refused the achievements button shows nothing; once it is allowed, the
        // next press shows the UI.
        Social.localUser.Authenticate(r => { });
        Run("send HomeUI Achievements");
        Assert.Equal(0, Logged("Social: achievements UI shown"));
        Social.SignInRefused = false;
        Run("send HomeUI Achievements");
        Assert.Equal(1, Logged("Social: achievements UI shown"));
    }

    [Fact]
    public void BackKeyQuitPopup()
    {
        Start();
        var popup = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        // Two back presses open the quit popup with a single button handler, not one per press.
        Assert.Contains("cancelButton: Quit\n  button: Return", Run("send HomeUI OnClick", "send HomeUI OnClick", "show InfoPopupScreen"));
        Assert.Single(popup.EventButtonPressed.GetInvocationList());
        Run("send InfoPopupScreen OnButton");
        Assert.True(!popup.IsActive() && popup.EventButtonPressed == null && popup.EventCancelPressed == null);

        App.User.Regions[0][0].Win(true, false, false);
        // While mission select is open a back press opens no popup; from the hangar, back and then
        // Quit logs the SDK exit and requests quitting.
        Run("send HomeUI MissionSelect", "send HomeUI OnClick");
        Assert.False(popup.IsActive());
        Run("send TopBar Back", "send HomeUI OnClick", "send InfoPopupScreen OnCancel");
        Assert.True(Logged("SDK: exit") == 1 && Player.QuitRequested);

        Start();
        // With exit_ctr set, back exits at once without the popup; the count of 2 includes the
        // exit from before the second start.
        AMenu.exit_ctr = true;
        Run("send HomeUI OnClick");
        AMenu.exit_ctr = false;
        Assert.True(Logged("SDK: exit") == 2 && !Active("InfoPopupScreen"));
    }

    [Fact]
    public void MissionSelectButton()
    {
        Start();
        Run("send HomeUI MissionSelect", "frames 2");
        // A new user has won nothing, so Mission Select loads the first mission directly with the
        // Cub; after a win it opens the mission list instead.
        Assert.True(Application.loadedLevelName == "Mission_0_0" && App.User.SelectedAirplane.name == "Cub");
        Assert.Contains("Music: stopped", Log);

        Start();
        App.User.Regions[0][0].Win(true, false, false);
        Run("send HomeUI MissionSelect");
        Assert.True(Active("MissionSelectController") && !Active("HangarScreen"));
        Assert.Equal(2, Logged("Ads: native interstitial 6,0"));
    }

    [Fact]
    public void RemoteConfigBroadcast()
    {
        Start();
        var probe = Player.Find("HangarScreen").AddComponent<RemoteConfigProbe>();
        App.RemoteConfig.Changed();
        Assert.Equal(1, probe.Count);
    }

    [Fact]
    public void GuiIcons()
    {
        Start();
        float w = Screen.width * 0.040f;
        // w is 4% of the screen width, and the first icon is 1.27 times as tall as it is wide. The
        // tap at 1170,270 lies 18 right of and 18 below the second icon's corner at 1152,252, so
        // it hits that icon when w exceeds 18.
        Assert.Contains(new Rect(1152, 360, w, w * 1.27f), Player.GuiButtons);
        Assert.Contains(new Rect(1152, 252, w, w), Player.GuiButtons);
        Run("tap 1170 270", "frames 1");
        Assert.Equal(1, Logged("SDK: customer service"));
    }

    [Fact]
    public void ModeSelectAndFreeFlightButton()
    {
        Start();
        int loaded = -1;
        App.LevelLoaded = (scene, number) => loaded = number;
        Regions regions = App.User.Regions;
        regions[0][0].Win(true, false, false);
        App.User.TotalLoons = 7;
        App.GotoModeSelect(null);
        // One win gives 1 of 3 stars, so free flight stays locked; its click does nothing, and
        // Play 1 loads the second mission and reports 1 to LevelLoaded.
        Assert.Contains("Level 1: 1/3 stars", Run("show MissionSelectController"));
        Assert.Contains("starsNeededlabel: 3\n  ballonCountlabel: 7", Run("show FreeflightButton"));
        Assert.True(Active("lockedGroup"));
        Run("send FreeflightButton OnClick", "send MissionSelectController Play 1", "frames 2");
        Assert.Equal("Mission_0_1", Application.loadedLevelName);
        Assert.True(loaded == 1 && App.LastPlayedLevel.Level == regions[0][1] && regions.SelectedLevel == regions[0][1]);

        App.GotoModeSelect(regions[1]);
        Run("frames 3", "send MissionSelectController Play 0", "frames 2");
        Assert.Equal("Hangar", Application.loadedLevelName);

        // Three more stars make 4, past the 3 needed, so the lock is gone and the button loads
        // FreeFlight_0.
        regions[0][1].Win(true, true, true);
        Run("send TopBar Back");
        App.GotoModeSelect(regions[0]);
        Assert.False(Active("lockedGroup"));
        Run("send FreeflightButton OnClick", "frames 2");
        Assert.Equal("FreeFlight_0", Application.loadedLevelName);
    }

    [Fact]
    public void ProgressPersists()
    {
        string prefs = Start();
        User u = App.User;
        u.XP = 50;
        u.SoftCurrency = 1234;
        // Win(true, true, false) counts as 2 stars; restarting on the same file checks that
        // SaveGame stored every change.
        u.Regions[0][0].Win(true, true, false);
        u.Regions[1].Unlock();
        u.UnlockAirplane("Glider");
        u.SelectedAirplane = Resources.Load<AirplaneData>("Airplanes/Glider");
        App.SaveGame();
        Host.Start(prefs);
        u = App.User;
        Assert.True(u.SoftCurrency == 1234 && u.XP == 50 && u.TotalStars() == 2 && u.Regions[0][0].IsCompleted && u.Regions[1].IsUnlocked);
        Assert.True(u.Inventory.Contains(u.SelectedAirplane) && u.SelectedAirplane.name == "Glider");
    }
}
