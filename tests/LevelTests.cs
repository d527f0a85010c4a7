/*
 * Checks the in-mission HUD, tutorial, weather, radar and racers. It plays levels through helpers
 * imported statically from MissionTests and FreeFlightTests and reads scene objects by name.
 */
using UnityEngine;
using Xunit;
using static MissionTests;
using static FreeFlightTests;

public class LevelTests
{
    private static GameObject Find(string name)
    {
        return Player.Find(name);
    }

    [Fact]
    public void CockpitNeedleTurnsAndFlashesWhenSlow()
    {
        Airplane plane = Play(1, 2);
        Frames(100);
        Assert.Contains("93 kt 3281 ft 0 fpm", Show("HudScreen"));
        // The needle turns 1.5 degrees per knot, so on that scale the cruise mark at 75 and the
        // danger mark at 135 stand for 50 and 90 knots.
        Assert.Equal(plane.Aircraft.GetAirspeedKnots() * 1.5f, Find("SpeedNeedle").transform.localRotation.eulerAngles.z, 1);
        Assert.Equal(75f, Find("cruiseSpeed").transform.localRotation.eulerAngles.z, 1);
        Assert.Equal(135f, Find("dangerSpeed").transform.localRotation.eulerAngles.z, 1);
        TweenAlpha alert = Find("alertTween").GetComponent<TweenAlpha>();
        Assert.False(alert.enabled);
        // With the throttle off and the nose held up, the alert tween runs within 150 frames and
        // stops again 100 frames later.
        Send("HudScreen SetThrottle 0");
        Host.Run("tilt 0 0.5 -1");
        Frames(150);
        Assert.True(alert.enabled);
        Frames(100);
        Assert.False(alert.enabled);
    }

    [Fact]
    public void GearAndBrakeAlerts()
    {
        Play(1, 2);
        Frames(100);
        Send("HudScreen SetThrottle 0");
        Host.Run("tilt 0 0.5 -1");
        Frames(150);
        Assert.False(Find("landingGearAlert").activeSelf);
        Send("HudScreen ToggleLandingGear");
        Frames(1);
        // In that same slow state the gear alert shows only once the gear is retracted.
        Assert.True(Find("landingGearAlert").activeSelf);
        Play(1, 3);
        Frames(100);
        Climb(600);
        Host.Run("tilt 0 -0.1 -1");
        Frames(300);
        // After a climb and a gentle descent the brake alert shows, and toggling the brakes hides
        // it without a frame passing.
        Assert.True(Find("brakeAlert").activeSelf);
        Send("HudScreen ToggleBrakes");
        Assert.False(Find("brakeAlert").activeSelf);
    }

    [Fact]
    public void RadarShowsObjectsInRangeAtScale()
    {
        Play(0, 1);
        Frames(100);
        Transform radar = Find("radar").transform;
        // Child 0 sits at (0.3, 0.9) on the radar; children 0 and 2 are shown and 1 and 3 hidden.
        Assert.Equal(new Vector3(0.3f, 0.9f, 0f), radar.GetChild(0).localPosition);
        Assert.True(radar.GetChild(0).gameObject.activeSelf);
        Assert.False(radar.GetChild(1).gameObject.activeSelf);
        Assert.True(radar.GetChild(2).gameObject.activeSelf);
        Assert.False(radar.GetChild(3).gameObject.activeSelf);
        Play(1, 0);
        Frames(100);
        Assert.Equal(new Vector3(0f, 1f, 0f), Find("radar").transform.GetChild(0).localPosition);
    }

    [Fact]
    public void TutorialLocksSteeringAndShowsTips()
    {
        Airplane plane = Play(0, 0);
        Frames(250);
        Assert.False(plane.ElevatorEnabled || plane.AileronEnabled || plane.RudderEnabled || plane.SteerEnabled);
        Send("HudScreen SetThrottle 1");
        Frames(450);
        Send("HudScreen TogglePause");
        Send("PauseScreen RestartMission");
        Frames(250);
        plane = Object.FindObjectOfType<Airplane>();
        Send("HudScreen SetThrottle 1");
        Frames(450);
        // The tilt-to-pull tip is logged once per run, so twice after the restart.
        Assert.Equal(2, StartTests.Logged("Tip: " + Localization.Get("TipTiltToPull")));
        Climb(60);
        Frames(10);
        Assert.Contains("ft 0 fpm", Show("HudScreen"));
        Climb(600);
        // Controls unlock in steps: the elevator after the climb, with Accelerate done, then
        // ailerons, rudder and steering 1000 frames later.
        Assert.True(TipSystemManager.IsTipDone("Accelerate"));
        Assert.True(plane.ElevatorEnabled);
        Frames(1000);
        Assert.True(plane.AileronEnabled && plane.RudderEnabled && plane.SteerEnabled);
        Assert.True(TipSystemManager.IsTipDone("Checkpoints"));
        plane = Play(1, 1);
        Frames(100);
        Climb(600);
        Frames(800);
        Assert.False(TipSystemManager.IsTipDone("SlowDown"));
        // SlowDown completes in the frame the throttle drops to 0.1; 200 frames later the engine
        // has failed and its label shows.
        Send("HudScreen SetThrottle 0.1");
        Frames(1);
        Assert.True(TipSystemManager.IsTipDone("SlowDown"));
        Frames(200);
        Assert.True(Find("engineFailLabel").activeSelf && !plane.EnginesOn);
    }

    [Fact]
    public void SpeedOfSoundRegistersTheAchievementOnce()
    {
        Play(0, 1, "Jet");
        Frames(100);
        Send("HudScreen SetThrottle 1");
        Frames(1000);
        Send("HudScreen TogglePowerUp");
        Frames(200);
        // Exactly one SpeedOfSound progress line is logged across full throttle and the power-up.
        Assert.Single(StartTests.Log, text => text.Contains("progress SpeedOfSound"));
    }

    [Fact]
    public void TurbulenceCrosswindAndRain()
    {
        Airplane plane = Play(1, 2);
        Frames(100);
        Assert.NotEqual(Vector3.zero, plane.Model.transform.localPosition);
        Send("HudScreen TogglePause");
        Frames(90);
        // Turbulence moves the model off its origin; 90 paused frames bring it back to zero, and
        // unpausing starts it again.
        Assert.Equal(Vector3.zero, plane.Model.transform.localPosition);
        Send("PauseScreen TogglePause");
        Frames(30);
        Assert.NotEqual(Vector3.zero, plane.Model.transform.localPosition);
        plane = Play(0, 3);
        Frames(300);
        // In this level a crosswind drifts the plane past x = -1 within 300 frames.
        Assert.True(plane.Position.x < -1f);
        plane = Play(1, 0);
        Frames(100);
        Assert.Equal(plane.Position + new Vector3(0f, 30f, 0f), Object.FindObjectOfType<Rain>().transform.position);
        At(new Vector3(0f, 60f, 600f), 40f, 2);
        At(new Vector3(0f, 60f, 2000f), 40f, 2);
        Send("HudScreen Drop");
        Frames(30);
        At(new Vector3(0f, 0f, 3500f), 0f, 30);
        // Rain sits 30 above the plane in flight; after the drop and with the plane at rest on the
        // ground, it sits 30 above the camera.
        Assert.Equal(Camera.main.transform.position + new Vector3(0f, 30f, 0f), Object.FindObjectOfType<Rain>().transform.position);
    }

    [Fact]
    public void RacersFlyStopOnPauseAndWin()
    {
        Play(0, 2);
        Transform racer = Find("Racer2").transform;
        Frames(120);
        // Racer2 holds at z 0 for the first 120 frames, then moves forward except while the game
        // is paused.
        Assert.Equal(0f, racer.position.z);
        Frames(60);
        Vector3 position = racer.position;
        Assert.True(position.z > 0f);
        Send("HudScreen TogglePause");
        Frames(30);
        Assert.Equal(position, racer.position);
        Send("PauseScreen TogglePause");
        Frames(30);
        Assert.True(racer.position.z > position.z);
        Assert.Contains("raceLabel: Place 4", Show("HudScreen"));
        // The player is still in 4th place at the end, so the race ends on the fail screen.
        Frames(2600);
        Assert.Contains("You did not win the race! You finished 4th.", Show("MissionFailScreen"));
    }
}
