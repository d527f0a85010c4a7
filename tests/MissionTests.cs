/*
 * Drives whole missions through text commands sent to Host.Run and checks screens, camera,
 * airplane state and currency after set numbers of frames. Each call to Play resets the game and
 * loads a level. Send and Show prefix their text with "send" or "show", and Frames lets a given
 * number of frames run. All assertions rest on frame counts and on static state in App and Host,
 * so these tests depend on the assembly setting that turns off parallel test runs.
 */
using UnityEngine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// A fresh start with the plane downloaded, then the level played.
    /// </summary>
    public static Airplane Play(int region, int level, string plane = "Cub")
    {
        // Fresh gives the run its own preferences file and empties StartTests.Log, so state from
        // an earlier Play does not carry into this one.
        StartTests.Fresh();
        App.User.SelectedAirplane = Resources.Load<AirplaneData>("Airplanes/" + plane);
        // The plane is requested and given 90 frames before the level starts. Without that step,
        // PlayLevel sends the game back to mission select, as the test for a plane that is not
        // ready shows.
        App.User.SelectedAirplane.Request();
        Frames(90);
        // Regions is indexed by region and then by level, so Play(1, 2) starts level 2 of region
        // 1.
        App.PlayLevel(App.User.Regions[region][level]);
        // One frame lets the level spawn its Airplane; FindObjectOfType returns null if none
        // exists yet.
        Frames(1);
        return Object.FindObjectOfType<Airplane>();
    }

    public static string Show(string name)
    {
        return Host.Run("show " + name);
    }

    public static void Frames(int n)
    {
        Host.Run("frames " + n);
    }

    public static void Send(string line)
    {
        // The text starts with the name of the object it is for, as in "HudScreen SetThrottle 1",
        // just as Show takes a name such as "HudScreen".
        Host.Run("send " + line);
    }

    /// <summary>
    /// Full throttle, nose up 10 degrees, for n frames.
    /// </summary>
    public static void Climb(int frames)
    {
        Send("HudScreen SetThrottle 1");
        Host.Run("tilt 0 0.2 -1");
        Frames(frames);
        // Putting the tilt back afterwards keeps the climb from carrying on into the frames that
        // later calls run.
        Host.Run("tilt 0 0 -1");
    }

    [Fact]
    public void StartShowsOverviewThenHud()
    {
        // Right after Play the camera sits at the overview point and the HUD is hidden, with the
        // plane at a height of 1000, full throttle and gear raised. 100 frames later the HUD is up
        // and the camera has left that point.
        Airplane plane = Play(1, 2);
        Vector3 overview = Object.FindObjectOfType<MissionController>().OverviewCameraPosition.position;
        Assert.Equal(overview, Camera.main.transform.position);
        Assert.Contains((App.User.Regions.SelectedLevel as MissionData).Location, Show("homeScreen"));
        Assert.StartsWith("HudScreen inactive", Show("HudScreen"));
        Assert.Equal(1000f, plane.Position.y);
        Assert.Equal(1f, plane.Throttle);
        Assert.False(plane.LandingGearEnabled);
        Frames(100);
        Assert.Contains("missionProgressLabel", Show("HudScreen"));
        Assert.NotEqual(overview, Camera.main.transform.position);
        // Region 0 level 2 shows a race label on the HUD instead.
        Play(0, 2);
        Frames(95);
        Assert.Contains("raceLabel: 3", Show("HudScreen"));
    }

    [Fact]
    public void APlaneNotReadyIsRequestedAndTheGameGoesBackToModeSelect()
    {
        StartTests.Fresh();
        App.User.SelectedAirplane = Resources.Load<AirplaneData>("Airplanes/Jet");
        // Unlike Play, this makes no Request, yet the Jet is ready 65 frames later, so going
        // through PlayLevel led to a request for it.
        App.PlayLevel(App.User.Regions[0][0]);
        Frames(5);
        Assert.StartsWith("MissionSelectController active", Show("MissionSelectController"));
        Frames(60);
        Assert.True(App.User.SelectedAirplane.IsReady);
    }

    [Fact]
    public void HudAndPauseControlsReachTheAirplane()
    {
        Airplane plane = Play(1, 0);
        Frames(100);
        // On this level the brakes are on once the intro ends, and setting the throttle releases
        // them.
        Assert.True(plane.BrakesEnabled);
        Send("HudScreen SetThrottle 1");
        Assert.Equal(1f, plane.Throttle);
        Assert.False(plane.BrakesEnabled);
        Send("HudScreen ToggleBrakes");
        Assert.True(plane.BrakesEnabled);
        Send("HudScreen ToggleBrakes");
        Send("HudScreen ToggleLandingGear");
        Assert.False(plane.LandingGearEnabled);
        Send("HudScreen ToggleEngines");
        Assert.False(plane.EnginesOn);
        Send("HudScreen ToggleEngines");
        Send("HudScreen SetRudder -1");
        Assert.Equal(-1f, plane.Rudder);
        Send("HudScreen SetRudder 0");
        // Each toggle switches the time scale between 2 and 1.
        Send("HudScreen ToggleTimeScale");
        Assert.Equal(2f, Time.timeScale);
        Send("HudScreen ToggleTimeScale");
        Assert.Equal(1f, Time.timeScale);
        // The drop button is active by frame 1450 of this check. 30 frames after a drop there are
        // two DropObject instances and the objective turns to landing.
        Frames(1450);
        Assert.True(Player.Find("dropButton").activeSelf);
        Send("HudScreen Drop");
        Frames(30);
        Assert.Equal(2, Object.FindObjectsOfType<DropObject>().Length);
        Assert.Contains("Land on the runway", Show("HudScreen"));
        // The PauseScreen command is sent only after the HUD has opened the pause screen.
        Send("HudScreen TogglePause");
        Send("PauseScreen SetControlSimulation");
        Assert.NotNull(plane.GetComponent<SimulationAirplaneController>());
    }

    [Fact]
    public void ObjectivesRadioCheckpointsStarsAndTarget()
    {
        Play(0, 0);
        // Radio lines are shown by frames 200 and 260, and the ring, checkpoint and star notices
        // follow once the plane has climbed.
        Frames(200);
        Assert.Contains("Tower here", Show("HudScreen"));
        Frames(60);
        Assert.Contains("Watch the radar", Show("HudScreen"));
        Climb(600);
        Assert.Contains("objectiveLabel: Fly through the next ring.", Show("HudScreen"));
        Frames(800);
        Assert.Contains("noticeLabel: Checkpoint!", Show("HudScreen"));
        Frames(300);
        Assert.Contains("noticeLabel: Star collected!", Show("HudScreen"));
        // On region 1 level 2, progress reads 1% after the intro, a too-close warning comes 540
        // frames later, and 80 more frames end the mission as failed.
        Play(1, 2);
        Frames(100);
        Assert.Contains("missionProgressLabel: 1%", Show("HudScreen"));
        Frames(540);
        Assert.Contains("ft TOO CLOSE", Show("HudScreen"));
        Frames(80);
        Assert.Contains("You lost your target!", Show("MissionFailScreen"));
    }

    [Fact]
    public void CompletedMissionPaysAndContinues()
    {
        Play(1, 2);
        // The flag is set before flying, and the coins are read here so the reward can be measured
        // against this value.
        App.User.VideoRewardAvailable = true;
        int coins = App.User.SoftCurrency;
        Frames(100);
        // Throttle 0.72 for 1000 frames and then full throttle for 1500 frames is the flight whose
        // stars, 900 coins and 190 XP are checked below.
        Send("HudScreen SetThrottle 0.72");
        Frames(1000);
        Send("HudScreen SetThrottle 1");
        Frames(1500);
        string shown = Show("MissionCompleteScreen");
        Assert.Contains("starsLabel: *-*", shown);
        Assert.Contains("rewardLabel: 900 +", shown);
        Assert.Contains("xpLabel: +190 XP (190)", shown);
        // The balance must rise by more than the 900 shown, not by exactly 900.
        Assert.True(App.User.SoftCurrency > coins + 900);
        Assert.True(App.User.Regions[1][2].IsCompleted);
        Assert.Equal(1, PlayerPrefs.GetInt("OneTimeOfferCount", 0));
        // Continue goes back to mission select with region 1 still selected.
        Send("MissionCompleteScreen Continue");
        Frames(5);
        Assert.StartsWith("MissionSelectController active", Show("MissionSelectController"));
        Assert.Equal(1, App.User.Regions.Selected.Number);
        Play(1, 3);
        Frames(100);
        Climb(600);
        Frames(1420);
        // After completing region 1 level 3, the camera sits at the end cutscene point and the
        // complete screen stays hidden, showing within the next 75 frames.
        Assert.Equal(Object.FindObjectOfType<MissionController>().EndCutseneCameraPosition.position, Camera.main.transform.position);
        Assert.StartsWith("MissionCompleteScreen inactive", Show("MissionCompleteScreen"));
        Frames(75);
        Assert.StartsWith("MissionCompleteScreen active", Show("MissionCompleteScreen"));
    }

    [Fact]
    public void FailuresShowCauseAndRetryOffer()
    {
        Play(0, 3);
        Frames(100);
        // A 300-frame climb on region 0 level 3 raises the altitude warning. 300 frames later the
        // fail screen holds that cause and nothing else.
        Climb(300);
        Assert.StartsWith("warningMaxAltitude active", Show("warningMaxAltitude"));
        Frames(300);
        Assert.Equal("MissionFailScreen active\n  causeLabel: You flew too high!", Show("MissionFailScreen"));
        Play(0, 3);
        Frames(100);
        Send("HudScreen SetThrottle 0.6");
        Frames(1200);
        // At throttle 0.6 the timer runs out, and the retry button shows a cost of 10.
        Assert.Contains("Out of time!\n  retryButton: 10", Show("MissionFailScreen"));
        App.User.SoftCurrency = 10;
        Send("MissionFailScreen RetryMission");
        Frames(150);
        Assert.StartsWith("MissionFailScreen active", Show("MissionFailScreen"));
        Play(1, 0);
        Frames(100);
        Send("HudScreen SetThrottle 1");
        Frames(2800);
        // Full throttle for 2800 frames takes the plane out of bounds, and the warning shows a
        // countdown before the mission fails.
        Assert.Contains("countDownLabel: 1", Show("warningOutOfBounds"));
        Frames(600);
        Assert.Contains("You left the mission area!", Show("MissionFailScreen"));
        Play(1, 3);
        Frames(100);
        Climb(600);
        // A sideways tilt after the climb makes the wing walker fall.
        Host.Run("tilt 0.5 0 -1");
        Frames(60);
        Assert.Contains("wing walker fell!", Show("MissionFailScreen"));
    }

    [Fact]
    public void RetryRestartAndExit()
    {
        Airplane plane = Play(1, 3);
        MissionController mission = Object.FindObjectOfType<MissionController>();
        Frames(100);
        Climb(600);
        Frames(500);
        // Tilting the nose down after the climb crashes the plane.
        Host.Run("tilt 0 -0.5 -1");
        Frames(200);
        Assert.Contains("You crashed!\n  retryButton: 10", Show("MissionFailScreen"));
        float remaning = mission.RemaningTime;
        App.User.SoftCurrency = 100;
        // Retrying charges the 10 shown on the button, so 100 coins become 90. It also adds time
        // back and moves the plane held from Play to a z between 850 and 1150.
        Send("MissionFailScreen RetryMission");
        Assert.Equal(90, App.User.SoftCurrency);
        Assert.True(mission.RemaningTime > remaning);
        Assert.InRange(plane.Position.z, 850f, 1150f);
        Assert.StartsWith("HudScreen active", Show("HudScreen"));
        // After this ad reward message and 100 frames, a different Airplane object is in the
        // scene.
        Send("AMenu onAdReward 1,21,1");
        Frames(100);
        Assert.NotEqual(plane, Object.FindObjectOfType<Airplane>());
        // Exiting the mission is reached through the pause screen opened from the HUD.
        Send("HudScreen TogglePause");
        Send("PauseScreen ExitMission");
        Frames(5);
        Assert.StartsWith("MissionSelectController active", Show("MissionSelectController"));
    }

    [Fact]
    public void PauseFreezesAndResumeUndoes()
    {
        Airplane plane = Play(0, 1);
        MissionController mission = Object.FindObjectOfType<MissionController>();
        Frames(100);
        Send("HudScreen SetThrottle 1");
        Frames(30);
        // While paused for 60 frames the plane does not move, the remaining time stays the same
        // and the listener volume is 0.
        Send("HudScreen TogglePause");
        Vector3 position = plane.Position;
        float time = mission.RemaningTime;
        Frames(60);
        Assert.Equal(position, plane.Position);
        Assert.StartsWith("PauseScreen active", Show("PauseScreen"));
        Assert.StartsWith("HudScreen inactive", Show("HudScreen"));
        Assert.Equal(time, mission.RemaningTime);
        Assert.Equal(0f, AudioListener.volume);
        // Resuming brings the volume back to 1, and the plane moves again within 2 frames.
        Send("PauseScreen TogglePause");
        Frames(2);
        Assert.NotEqual(position, plane.Position);
        Assert.Equal(1f, AudioListener.volume);
        Assert.StartsWith("PauseScreen inactive", Show("PauseScreen"));
        // Sending OnApplicationPause with false to the LevelController opens the pause screen.
        Send("LevelController OnApplicationPause false");
        Assert.StartsWith("PauseScreen active", Show("PauseScreen"));
    }
}
