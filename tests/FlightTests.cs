/*
 * Flies the first mission through the host's text commands and checks the airplane's state
 * sequence, its tilt steering and its wheel brakes. Runway starts a fresh user and opens the first
 * level from the hangar. Airborne builds on it with full throttle and a held nose-up tilt. Each
 * test then sends tilt, throttle and frame commands and reads the airplane and the recorded
 * states.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using S = Airplane.State;

public class FlightTests
{
    /// <summary>
    /// Every state the airplane enters, in order, filled by the handler that Runway attaches; xUnit
    /// builds a new instance for each test, so the list starts empty every time.
    /// </summary>
    private readonly List<S> _states = new List<S>();

    /// <summary>
    /// The first level from the hangar: the airplane on the runway, the HUD up.
    /// </summary>
    private Airplane Runway()
    {
        Host.Start(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        Host.Run("frames 30");
        Host.Run("send HomeUI MissionSelect");
        Host.Run("frames 300");
        Airplane airplane = Object.FindObjectOfType<Airplane>();
        airplane.EventStateChanged += (a, previous, current) => _states.Add(current);
        return airplane;
    }

    private Airplane Airborne()
    {
        Airplane airplane = Runway();
        // Full throttle for 600 frames to roll and lift off, then 450 frames of nose-up tilt; the
        // tests expect this to end in Flying.
        Host.Run("send HudScreen SetThrottle 1");
        Host.Run("frames 600");
        Host.Run("tilt 0 0.2 -1");
        Host.Run("frames 450");
        return airplane;
    }

    [Fact]
    public void TakesOffClimbsTurnsAndLands()
    {
        Airplane airplane = Airborne();
        Assert.Equal(new[] { S.Taxing, S.Takeoff, S.GainAltitude, S.Flying }, _states);
        Assert.True(airplane.GetRelativeAltitude() > 30f && airplane.Aircraft.GetRateOfClimbFPM() > 500f);

        Host.Run("tilt 0.3 0.05 -1");
        Host.Run("frames 300");
        Assert.InRange(airplane.Aircraft.GetHeadingDegrees(), 30f, 120f);

        Host.Run("tilt 0 -0.08 -1");
        Host.Run("send HudScreen SetThrottle 0.6");
        Host.Run("frames 2400");
        // The first four entries are the takeoff sequence, so skipping them leaves only the states
        // reached during the descent.
        Assert.Equal(new[] { S.Landing, S.LandingReduceSpeed, S.Landed }, _states.Skip(4));
        Assert.Equal(0f, airplane.GetRelativeAltitude());
    }

    [Fact]
    public void HardGroundContactCrashes()
    {
        Airplane airplane = Airborne();
        Host.Run("tilt 0 -0.6 -1");
        Host.Run("frames 600");
        Assert.Equal(S.Crashed, airplane.GetCurrentState());
        Host.Run("frames 60");
        Assert.StartsWith("MissionFailScreen active", Host.Run("show MissionFailScreen"));
    }

    [Fact]
    public void GentleGearUpContactCrashes()
    {
        Airplane airplane = Airborne();
        // Retracting the gear before the same shallow approach that lands in the first test turns
        // the touchdown into a crash, and Landing is never entered.
        Host.Run("send HudScreen ToggleLandingGear");
        Host.Run("tilt 0 -0.08 -1");
        Host.Run("send HudScreen SetThrottle 0.6");
        Host.Run("frames 1800");
        Assert.False(airplane.LandingGearEnabled);
        Assert.Equal(S.Crashed, _states.Last());
        Assert.DoesNotContain(S.Landing, _states);
    }

    [Fact]
    public void TiltSteersFromTheCalibratedHold()
    {
        Airplane airplane = Runway();
        // Before calibration pitch and roll are twice the tilt: 0.3 gives 0.6 and 0.1 gives 0.2.
        Host.Run("tilt 0.1 0.3 -1");
        Host.Run("frames 1");
        Assert.Equal(0.6f, airplane.Pitch, 3);
        Assert.Equal(0.2f, airplane.Roll, 3);

        Host.Run("send HudScreen TogglePause");
        // Calibrating takes the current tilt as the hold, so the same 0.3 now gives pitch 0.
        Host.Run("send PauseScreen Calibrate");
        Host.Run("send PauseScreen TogglePause");
        Host.Run("frames 1");
        Assert.Equal(0f, airplane.Pitch, 3);
        Assert.True(airplane.Assisted);

        Host.Run("send HudScreen TogglePause");
        Host.Run("send PauseScreen SetControlSimulation");
        Host.Run("send PauseScreen TogglePause");
        // After switching to control simulation, pitch is still measured from the 0.3 hold: (0.5 -
        // 0.3) × 2 = 0.4, with assistance off.
        Host.Run("tilt 0.1 0.5 -1");
        Host.Run("frames 1");
        Assert.Equal(0.4f, airplane.Pitch, 3);
        Assert.False(airplane.Assisted);
    }

    [Fact]
    public void WheelBrakeTorqueFollowsTheBrakes()
    {
        Airplane airplane = Runway();
        WheelCollider wheel = airplane.GetComponentInChildren<WheelCollider>();
        // The wheels start braked at 10000; throttle releases them, and brakes with the throttle
        // cut bring the torque back and leave the plane Landed.
        Assert.Equal(10000f, wheel.brakeTorque);

        Host.Run("send HudScreen SetThrottle 1");
        Host.Run("frames 60");
        Assert.Equal(0f, wheel.brakeTorque);
        Assert.Equal(S.Taxing, airplane.GetCurrentState());

        Host.Run("send HudScreen ToggleBrakes");
        Host.Run("send HudScreen SetThrottle 0");
        Host.Run("frames 90");
        Assert.Equal(10000f, wheel.brakeTorque);
        Assert.Equal(S.Landed, airplane.GetCurrentState());
    }
}
