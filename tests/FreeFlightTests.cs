/*
 * Exercises free flight: spawning, coin spots, passenger objectives, balloons, levelling up, the
 * enough-coins alert, glider air currents and crash retry. Fly sets up a fresh user in a chosen
 * region. Tests then move the airplane with At, which restores a snapshot and runs frames, and
 * read screens with Show and messages from the shared Log. Log is the same list as StartTests.Log,
 * so Fly clears it once setup is done.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FreeFlightTests
{
    private static readonly List<string> Log = StartTests.Log;

    /// <summary>
    /// A fresh start with the plane and coins set, then the region's free flight for n frames.
    /// </summary>
    public static Airplane Fly(string plane, int coins, int frames, int region = 0)
    {
        StartTests.Fresh();
        Host.Run("frames 30");
        // The plane and coins are set after the start frames and before the level loads, so the
        // free flight begins with them.
        App.User.SelectedAirplane = Resources.Load<AirplaneData>("Airplanes/" + plane);
        App.User.SoftCurrency = coins;
        App.PlayLevel(App.User.Regions[region].FreeFlight);
        Host.Run("frames " + frames);
        // Clearing after the level has run drops setup messages, so asserts see only what the
        // test's own steps log.
        Log.Clear();
        return Object.FindObjectOfType<Airplane>();
    }

    public static void At(Vector3 p, float speed, int frames)
    {
        Object.FindObjectOfType<Airplane>().RestoreSnapshot(new AirplaneSnapshot { Position = p, Speed = speed });
        Host.Run("frames " + frames);
    }

    private static void LandAt(string spot, int flownFrames = 30)
    {
        // Flying level 200 up and far from the spots lets flight time build before the plane is
        // set on the spot with zero speed, which the tests treat as landing there.
        At(new Vector3(0f, 200f, -3000f), 40f, flownFrames);
        At(Player.Find(spot).transform.position, 0f, 2);
    }

    private static void Balloon()
    {
        At(Player.Find("Balloon(Clone)").transform.position, 40f, 2);
    }

    private static FreeFlightController Free()
    {
        return Object.FindObjectOfType<FreeFlightController>();
    }

    private static string Show(string name)
    {
        return Host.Run("show " + name);
    }

    private static void RadarShowsOnly(string spot)
    {
        // With null every radar marker must be enabled; otherwise only the marker whose object is
        // named spot, with all others disabled.
        Assert.All(Object.FindObjectsOfType<VisibleOnRadar>(), v => Assert.Equal(spot == null || v.name == spot, v.enabled));
    }

    [Fact]
    public void StartsAtASpotAfterTheOverviewWithRadioHudAndBalloons()
    {
        Airplane plane = Fly("Cub", 0, 1);
        // After one frame the camera is still at the overview position, and the plane sits on one
        // mission spot's spawn point.
        Assert.Equal(Free().OverviewCameraPosition.position, Camera.main.transform.position);
        Assert.Contains("Lake Valley", Show("homeScreen"));
        Assert.Contains(Object.FindObjectsOfType<MissionSpot>(), s => s.AirplaneSpawnPoint.position == plane.Position);
        // The Cub gets ten balloons and no air currents; the glider test expects three currents.
        Assert.Equal(10, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Balloon(Clone)").Length);
        Assert.Empty(Object.FindObjectsOfType<PushUpAirTrigger>());
        Host.Run("frames 100");
        string hud = Show("HudScreen");
        Assert.StartsWith("HudScreen active", hud);
        Assert.Contains(Localization.Get("FreeFlightRadioMessage1_1"), hud);
        Assert.DoesNotContain("targetTimeLabel", hud);
        Assert.Contains("Tip: " + Localization.Get("TipFreeFlight"), Log);
    }

    [Fact]
    public void ACoinSpotPaysTheFlightTimeAndListsItsObjectivesUntilLeft()
    {
        Fly("Cub", 0, 120);
        LandAt("Farm", 300);
        // Three hundred frames of flight before landing pay between 9 and 11 coins at the Farm,
        // which has no mission type but lists its objectives until the plane flies off.
        Assert.InRange(App.User.SoftCurrency, 9, 11);
        Assert.Equal(MissionSpot.MissionType.None, Player.Find("Farm").GetComponent<MissionSpot>().CurrentType);
        Assert.Contains("0. Bring the crates to the airfield", Show("FreeFlightMissionScreen"));
        At(new Vector3(1500f, 200f, 2000f), 40f, 2);
        Assert.StartsWith("FreeFlightMissionScreen inactive", Show("FreeFlightMissionScreen"));
    }

    [Fact]
    public void PassengersBoardThenLandingAtTheTargetPaysAndATimeoutRestoresTheRadar()
    {
        Fly("Cub", 0, 120);
        LandAt("Airfield");
        Host.Run("send FreeFlightMissionScreen SelectMission 0");
        Host.Run("frames 1");
        // Boarding is gradual: 0 of 4 at first and 1 after 40 frames, while the radar shows only
        // the target Farm.
        Assert.Contains("passengerCounterLabel: 0/4", Show("HudScreen"));
        Assert.Contains("Passengers are boarding", Show("HudScreen"));
        RadarShowsOnly("Farm");
        Host.Run("frames 40");
        Assert.Contains("passengerCounterLabel: 1/4", Show("HudScreen"));
        Assert.Contains("passengerFluxLabel", Show("HudScreen"));
        Host.Run("frames 100");
        LandAt("Farm");
        // Landing at the Farm pays 400 to 402 coins and 20 XP, then restores every radar marker
        // and drops the finished mission from the list.
        Assert.InRange(App.User.SoftCurrency, 400, 402);
        Assert.Equal(20, App.User.XP);
        Assert.Contains(Localization.Get("FreeFlightRadioMessage1_5"), Show("HudScreen"));
        Assert.Contains("Mission completed! +400 coins +20 XP", Show("HudScreen"));
        RadarShowsOnly(null);
        Assert.DoesNotContain("Fly the passengers", Show("FreeFlightMissionScreen"));
        Host.Run("send FreeFlightMissionScreen SelectMission 0");
        // Forcing the remaining time near zero lets the timeout fire within 5 frames, ending the
        // objective and restoring all markers.
        Free().GetObjective().RemaningTime = 0.1f;
        Host.Run("frames 5");
        Assert.False(Free().IsObjectiveActive());
        RadarShowsOnly(null);
    }

    [Fact]
    public void BalloonsPayAtLeastAHundredOrTheRegionsRewardAndXpWithASound()
    {
        Fly("Cub", 0, 120);
        Balloon();
        // A balloon in region 0 pays 100 coins and 5 XP; in region 1 it pays 200.
        Assert.Equal(100, App.User.SoftCurrency);
        Assert.Equal(5, App.User.XP);
        Assert.Contains("Sound: collectBalloonAudio", Log);
        Fly("Cub", 0, 120, 1);
        Balloon();
        Assert.Equal(200, App.User.SoftCurrency);
    }

    [Fact]
    public void LevelUpOpensThePopupAndTheGameWaitsUntilItCloses()
    {
        Fly("Cub", 0, 120);
        // 95 XP plus the balloon's 5 reaches the level, so the popup shows Pilot and 500, and game
        // time stays paused until Close.
        App.User.XP = 95;
        Balloon();
        Assert.Contains("rankLabel: Pilot", Show("LevelUpPopup"));
        Assert.Contains("rewardLabel: 500", Show("LevelUpPopup"));
        Assert.True(GameTime.Paused);
        Host.Run("send LevelUpPopup Close");
        Assert.StartsWith("LevelUpPopup inactive", Show("LevelUpPopup"));
        Assert.False(GameTime.Paused);
    }

    [Fact]
    public void EnoughCoinsAlertKeepsTheOpenObjectivesForTheReturn()
    {
        // 2950 coins plus a 100-coin balloon gives 3050; 70 frames later the info popup is up, and
        // cancelling only resumes play.
        Fly("Cub", 2950, 120);
        Balloon();
        Host.Run("frames 70");
        Assert.StartsWith("InfoPopupScreen active", Show("InfoPopupScreen"));
        Host.Run("send InfoPopupScreen OnCancel");
        Assert.False(GameTime.Paused);
        Fly("Cub", 2950, 120);
        LandAt("Airfield");
        // The second run opens an objective before collecting, and accepting the popup leaves for
        // mission select with two objectives saved.
        Host.Run("send FreeFlightMissionScreen SelectMission 1");
        Balloon();
        Host.Run("frames 70");
        Assert.True(GameTime.Paused);
        Host.Run("send InfoPopupScreen OnButton");
        Host.Run("frames 5");
        Assert.StartsWith("MissionSelectController active", Show("MissionSelectController"));
        Assert.Equal(2, App.SavedObjectives.Count);
        // Back in free flight the saved objectives return, with Mail current and the plane at the
        // origin.
        App.PlayLevel(App.User.Regions[0].FreeFlight);
        Host.Run("frames 2");
        Assert.Equal(Vector3.zero, Object.FindObjectOfType<Airplane>().Position);
        Assert.Equal("Mail", Free().GetObjective().name);
        Assert.Contains("0. Fly the passengers", Show("FreeFlightMissionScreen"));
    }

    [Fact]
    public void AirCurrentsLiftTheGliderAndFlyAgainResetsIt()
    {
        Airplane plane = Fly("Glider", 0, 120);
        PushUpAirTrigger[] currents = Object.FindObjectsOfType<PushUpAirTrigger>();
        Assert.Equal(3, currents.Length);
        At(new Vector3(0f, 3000f, 0f), 20f, 2);
        // Placed 300 above and 20 behind the first current at low speed, the glider needs 30
        // frames to show the wind effect and climb with vertical velocity above 5.
        At(currents[0].transform.position + new Vector3(0f, 300f, -20f), 20f, 30);
        Assert.True(Player.Find("gliderWind").activeSelf);
        Assert.True(plane.rigidbody.velocity.y > 5f);
        At(new Vector3(0f, 300f, -3000f), 20f, 2);
        Assert.False(Player.Find("gliderWind").activeSelf);
        LandAt("Airfield");
        Assert.True(Player.Find("gliderFlyAgain").activeSelf);
        Host.Run("send HudScreen FlyAgain");
        Assert.Equal(Free().AirplaneStart.AirplaneSnapshot.Position, plane.Position);
    }

    [Fact]
    public void ACrashOffersRetryFromTheAutoCheckpointAndExitGoesToModeSelect()
    {
        Airplane plane = Fly("Cub", 100, 120);
        // 200 frames of level flight at height 100 come before the crash that the next line sets
        // up: one unit above the ground, pitched 30 degrees about x, at speed 40.
        At(new Vector3(0f, 100f, 0f), 40f, 200);
        plane.RestoreSnapshot(new AirplaneSnapshot { Position = new Vector3(0f, 1f, 200f), Rotation = Quaternion.Euler(30f, 0f, 0f), Speed = 40f });
        Host.Run("frames 70");
        // Retrying costs 10 coins and resumes flight above 50, and the user saved on exit shows
        // the 10 taken off.
        Assert.Contains("retryButton: 10", Show("MissionFailScreen"));
        int coins = App.User.SoftCurrency;
        Host.Run("send MissionFailScreen RetryMission");
        Host.Run("frames 2");
        Assert.Equal(Airplane.State.Flying, plane.GetCurrentState());
        Assert.True(plane.Position.y > 50f);
        Host.Run("send HudScreen TogglePause");
        Host.Run("send PauseScreen ExitMission");
        Host.Run("frames 5");
        Assert.StartsWith("MissionSelectController active", Show("MissionSelectController"));
        Assert.Equal(coins - 10, JsonUtility.FromJson<User>(PlayerPrefs.GetString("User")).SoftCurrency);
    }
}
