/*
 * Registers eight mission scenes and builds each one through Build, which picks its content by
 * level number. The static _mission is set by Build to the mission object's transform. Add, Obj,
 * Landing, Mover, Cutscene and Start all parent under _mission, so it must be set before any of
 * them is called. Screens and Controller are public so that FreeFlightScene can reuse them.
 * Screens must run first and Controller last.
 */
using Framework;
using UnityEngine;

/// <summary>
/// Builds the mission scenes Mission_R_L: camera, popup, the level controller and its screens, spawner, map
/// bounds and the mission with its objectives. The runway starts at the origin, heading +z.
/// </summary>
public static class MissionScene
{
    /// <summary>
    /// Holds the transform of the mission currently being built. It is set in Build before any
    /// helper runs.
    /// </summary>
    private static Transform _mission;

    public static void Register()
    {
        for (int i = 0; i < 8; i++)
        {
            // Maps i to level i / 4 * 10 + i % 4 and to the scene name "Mission_{i/4}_{i%4}". For
            // example, i = 5 gives level 11 and "Mission_1_1". The registered levels are therefore
            // 0 to 3 and 10 to 13.
            int level = i / 4 * 10 + i % 4;
            Player.AddScene("Mission_" + i / 4 + "_" + i % 4, () => Build(level));
        }
    }

    internal static GameObject Go(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // With a null parent the object goes to the scene root, where its local position equals
        // its world position.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static T Add<T>(string name, float x, float y, float z) where T : Component
    {
        return Go(name, x, y, z, _mission).AddComponent<T>();
    }

    private static T Obj<T>(string key, float x, float y, float z) where T : MissionObjective
    {
        T o = Add<T>(key, x, y, z);
        o.Description = key;
        return o;
    }

    private static MissionObjective Obj(float x, float y, float z)
    {
        // A point above the ground becomes a reach objective, and a point at or below it becomes a
        // land objective.
        return Obj<MissionObjective>(y > 0 ? "ObjectiveReach" : "ObjectiveLand", x, y, z);
    }

    private static void Landing(float z)
    {
        MissionObjective o = Obj(0, 0, z);
        o.Land = true;
        // A landing objective sits on the ground plane at the given z, with a radius of 600.
        o.Radius = 600;
    }

    private static FollowTrackAI Mover(string name, float speed, params Vector3[] track)
    {
        // The mover starts at the first point of its track, so the track must have at least one
        // point.
        FollowTrackAI ai = Add<FollowTrackAI>(name, track[0].x, track[0].y, track[0].z);
        ai.Speed = speed;
        ai.Track = track;
        return ai;
    }

    private static void Cutscene(MissionController m, float z)
    {
        // The camera is 80 to the side and 20 up at z. The airplane flies along the runway line
        // from 100 before z to 100 past it.
        m.EndCutseneCameraPosition = Go("EndCutsceneCamera", 80, 20, z, _mission).transform;
        m.EndCutseneStartPosition = Go("EndCutsceneStart", 0, 0, z - 100, _mission).transform;
        m.EndCutseneEndPosition = Go("EndCutsceneEnd", 0, 0, z + 100, _mission).transform;
    }

    private static void Start(MissionController m, float z, float y = 100)
    {
        m.AirplaneStart = Go("AirplaneStart", 0, y, z, _mission).AddComponent<AirplaneStart>();
        // Mission sits at the origin, so this world position equals the start object's local
        // position. Every start has speed 45, and the default height is 100.
        m.AirplaneStart.AirplaneSnapshot = new AirplaneSnapshot { Position = new Vector3(0, y, z), Speed = 45 };
    }

    /// <summary>
    /// What every level scene has first: camera, popup, the level's screens and the HUD with its speed needle.
    /// </summary>
    public static Component[] Screens()
    {
        // Creates the camera, a UI root with a hidden info popup, and the HUD. The needle is
        // created before the HUD and then moved under it.
        Go("Camera", 0, 10, -30).AddComponent<Camera>();
        GameObject ui = Go("UI");
        ui.AddComponent<ScreenController>();
        Go("InfoPopupScreen", 0, 0, 0, ui.transform).AddComponent<InfoPopupScreen>().gameObject.SetActive(false);
        HudInstrumentNeedle needle = Go("SpeedNeedle").AddComponent<HudInstrumentNeedle>();
        Player.Set(needle, "_maxValue", 200);
        Player.Set(needle, "_maxAngleDegrees", 300);
        HudScreen hud = Go("HudScreen").AddComponent<HudScreen>();
        needle.transform.SetParent(hud.transform, false);
        Player.Set(hud, "_speedNeedle", needle);
        // The names given here become LevelController field names in Controller, so each name must
        // fit that form.
        return new Component[] { hud, Go("PauseScreen").AddComponent<PauseScreen>(), Go("MissionCompleteScreen").AddComponent<MissionCompleteScreen>(), Go("MissionFailScreen").AddComponent<MissionFailScreen>(), Go("LevelUpPopup").AddComponent<LevelUpPopup>(), Go("FreeFlightMissionScreen").AddComponent<FreeFlightMissionScreen>() };
    }

    /// <summary>
    /// What every level scene has last: the spawner and the level controller with its screens and sounds.
    /// </summary>
    public static void Controller(Component[] screens)
    {
        Go("AirplaneSpawner").AddComponent<AirplaneSpawner>();
        GameObject go = Go("LevelController");
        go.AddComponent<AudioSource>();
        LevelController controller = go.AddComponent<LevelController>();
        foreach (Component screen in screens)
        {
            // Lowers the first letter of the screen object's name and adds "_" in front. For
            // example, "HudScreen" becomes "_hudScreen" and "MissionCompleteScreen" becomes
            // "_missionCompleteScreen".
            Player.Set(controller, "_" + char.ToLower(screen.name[0]) + screen.name.Substring(1), screen);
        }
        foreach (string clip in new[] { "_radioAudio", "_checkpointAudio", "_collectStarAudio", "_collectBalloonAudio" })
        {
            // Each clip is named after its field without the underscore. For example,
            // "_radioAudio" gives a clip named "radioAudio".
            Player.Set(controller, clip, new AudioClipInfo { Clip = new AudioClip { name = clip.Substring(1) } });
        }
    }

    private static void Build(int level)
    {
        Component[] screens = Screens();
        MissionController m = Go("Mission").AddComponent<MissionController>();
        // Must be set before any helper below, because all of them parent under this transform.
        _mission = m.transform;
        m.AirplaneSpawnPoint = Go("SpawnPoint", 0, 0, 0, _mission).transform;
        m.OverviewCameraPosition = Go("Overview", -60, 25, -80, _mission).transform;
        m.OverviewCameraPosition.LookAt(Vector3.zero);
        // Kept in a local because level 10 resizes it.
        MapBounds bounds = Go("MapBounds").AddComponent<MapBounds>();
        switch (level)
        {
            case 0:
                RadioMsg first = ScriptableObject.CreateInstance<RadioMsg>();
                first.Init("RadioTakeOff1", 5, false, false, false, false);
                RadioMsg second = ScriptableObject.CreateInstance<RadioMsg>();
                second.Init("RadioTakeOff2", 5, false, false, false, true);
                // The two radio messages differ only in their last flag. They are both attached to
                // the take-off objective.
                Obj<MissionObjective>("ObjectiveTakeOff", 0, 30, 500).RadioMessages.AddRange(new[] { first, second });
                Obj(0, 80, 1500);
                Add<CheckpointTrigger>("Checkpoint", 0, 80, 1800);
                Add<CollectableStar>("Star", 0, 80, 2300);
                Obj(0, 80, 3200);
                Landing(4500);
                break;
            case 1:
                m.MissionTime = 240;
                Add<VisibleOnRadar>("Tower", 300, 0, 900);
                Add<VisibleOnRadar>("Lighthouse", -2500, 0, 2000);
                Obj(0, 40, 600);
                Obj(400, 100, 1800);
                Landing(3000);
                break;
            case 2:
                m.IsRace = true;
                for (int i = 0; i < 3; i++)
                {
                    // The three racers run at x = 30, 60 and 90 with speeds 30, 40 and 50. Each
                    // climbs to 60 by z = 800 and flies on to z = 4000, where the last objective
                    // is.
                    float x = 30 * (i + 1);
                    Mover("Racer" + i, 30 + 10 * i, new Vector3(x, 0, 0), new Vector3(x, 60, 800), new Vector3(x, 60, 4000));
                }
                Obj(0, 60, 1500);
                Add<CheckpointTrigger>("Checkpoint", 0, 60, 2000);
                Obj(0, 60, 2800);
                Obj(0, 60, 4000);
                break;
            case 3:
                m.MaxAllowedAltitude = 150;
                m.Crosswind = new Crosswind { Direction = Go("Wind", 0, 50, 1500, _mission).transform, Intensity = 0.02f };
                // Starts 300 before the runway at the default height of 100.
                Start(m, -300);
                Obj(0, 100, 300);
                Add<CollectableStar>("Star", 0, 100, 1000);
                Add<CheckpointTrigger>("Checkpoint", 0, 100, 1200);
                // Only the objective at z = 1700 has a time limit.
                Obj(0, 100, 1700).TimeLimit = 30;
                Landing(3500);
                Cutscene(m, 3500);
                break;
            case 10:
                m.LoudWindSound = true;
                m.RadarViewScale = 2;
                // Enlarges the bounds to 6000 by 3000 by 8000.
                Player.Set(bounds, "_size", new Vector3(6000, 3000, 8000));
                Go("Rain").AddComponent<Rain>();
                Add<VisibleOnRadar>("Farm", 0, 0, 2000);
                Obj(0, 60, 600);
                // The drop objective sits at the Farm marker and needs two objects.
                Obj<DropMissionObjective>("ObjectiveDrop", 0, 0, 2000).NumberOfObjects = 2;
                Landing(3500);
                Cutscene(m, 3500);
                break;
            case 11:
                Obj(0, 40, 500);
                Add<CheckpointTrigger>("Checkpoint", 0, 80, 1200);
                // The engine failure is attached to the reach objective at z = 2000.
                Obj(0, 100, 2000).IsEngineFail = true;
                Landing(3500);
                break;
            case 12:
                m.Turbulence = new Turbulence { Intensity = 1 };
                // Starts at height 1000 over the runway start. The target begins at the follow
                // objective's point and runs to z = 6000 at speed 40.
                Start(m, 0, 1000);
                FollowTargetMissionObjective follow = Obj<FollowTargetMissionObjective>("ObjectiveFollow", 0, 1000, 400);
                follow.Target = Mover("Target", 40, new Vector3(0, 1000, 400), new Vector3(0, 1000, 6000)).transform;
                Obj(0, 1000, 4000);
                break;
            // Of the registered levels, only level 13 reaches this case.
            default:
                m.MissionTime = 200;
                m.IsWingWalking = true;
                m.MaxWingAngle = 30;
                m.Turbulence = new Turbulence { Intensity = 0.5f };
                Obj(0, 40, 500);
                Add<CheckpointTrigger>("Checkpoint", 0, 80, 1000);
                Obj(0, 80, 1800);
                Obj(0, 80, 3000);
                Cutscene(m, 3000);
                break;
        }
        Controller(screens);
    }
}
