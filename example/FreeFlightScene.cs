/*
 * Registers placeholder world prefabs and two free-flight scenes, "FreeFlight_0" and
 * "FreeFlight_1", each built by Build with its region number. Build uses the same order as the
 * mission scenes: MissionScene.Screens comes first, then this scene's content, then
 * MissionScene.Controller with those screens. The content is a FreeFlightController with its
 * overview camera and airplane start, three mission spots linked by objectives, balloons, air
 * currents, and a 10 by 10 grid of streamed world regions. Region 1 also gets rain.
 */
using UnityEngine;
using static MissionScene;

/// <summary>
/// Builds the free-flight scenes FreeFlight_R: the level controller and its screens, spots on land and
/// water with their objectives, balloons, air currents, the streamed world and, in region 1, rain.
/// </summary>
public static class FreeFlightScene
{
    /// <summary>
    /// Only the first three names are placed in the streamed grid, through k % 3. "Balloon" is
    /// loaded separately for the balloon manager.
    /// </summary>
    private static readonly string[] World = { "Tree", "House", "Rock", "Balloon" };

    public static void Register()
    {
        foreach (string name in World)
        {
            // Each of these prefabs builds an empty GameObject.
            Player.Prefab("Prefabs/World/" + name, () => new GameObject());
        }
        Player.AddScene("FreeFlight_0", () => Build(0));
        Player.AddScene("FreeFlight_1", () => Build(1));
    }

    private static MissionSpot Spot(string name, float x, float z, MissionSpot.SpotPlaceType place, MissionSpot.MissionType type)
    {
        // Go comes from MissionScene through the static using, and y is 0, so every spot sits on
        // the ground plane.
        MissionSpot spot = Go(name, x, 0f, z).AddComponent<MissionSpot>();
        spot.gameObject.AddComponent<VisibleOnRadar>();
        Player.Set(spot, "_spotType", place);
        Player.Set(spot, "_missionType", type);
        return spot;
    }

    /// <summary>
    /// The objective object is a child of the spot it starts from, at that spot's origin, and `to`
    /// is the spot to fly to. With name "Mail", the text keys are "FreeFlightMail" and
    /// "FreeFlightMailRadio".
    /// </summary>
    private static void Job<T>(MissionSpot from, string name, MissionSpot to, int reward) where T : FreeFlightObjective
    {
        T job = Go(name, 0f, 0f, 0f, from.transform).AddComponent<T>();
        Player.Set(job, "_missionSpot", to);
        Player.Set(job, "_description", "FreeFlight" + name);
        Player.Set(job, "_radioMessages", new[] { "FreeFlight" + name + "Radio" });
        Player.Set(job, "_reward", reward);
    }

    private static void Build(int region)
    {
        // This must run before the scene content, and Controller must run last, because Controller
        // wires these returned screens into the level controller.
        Component[] screens = MissionScene.Screens();
        Go("MapBounds").AddComponent<MapBounds>();

        FreeFlightController free = Go("FreeFlight").AddComponent<FreeFlightController>();
        Transform overview = Go("Overview", -300f, 150f, -300f, free.transform).transform;
        // Aims the overview camera at the world origin, which is where the airfield spot sits.
        overview.LookAt(Vector3.zero);
        Player.Set(free, "_overviewCameraPosition", overview);
        AirplaneStart start = Go("AirplaneStart", 0f, 300f, -1000f, free.transform).AddComponent<AirplaneStart>();
        // The controller sits at the origin, so this world position matches the start object's
        // local position: 300 up and 1000 before the airfield, flying at speed 30.
        start.AirplaneSnapshot = new AirplaneSnapshot { Position = new Vector3(0f, 300f, -1000f), Speed = 30f };
        Player.Set(free, "_airplaneStart", start);

        MissionSpot airfield = Spot("Airfield", 0f, 0f, MissionSpot.SpotPlaceType.Land, MissionSpot.MissionType.None);
        MissionSpot farm = Spot("Farm", 1500f, 3000f, MissionSpot.SpotPlaceType.Land, MissionSpot.MissionType.Coin);
        MissionSpot lake = Spot("Lake", -2000f, 2500f, MissionSpot.SpotPlaceType.Water, MissionSpot.MissionType.None);
        // Two jobs leave from the airfield, and one each from the farm and the lake.
        Job<PassengerFreeFlightObjective>(airfield, "Passengers", farm, 400);
        Job<FreeFlightObjective>(airfield, "Mail", lake, 250);
        Job<FreeFlightObjective>(farm, "Crates", airfield, 300);
        Job<PassengerFreeFlightObjective>(lake, "Fishermen", airfield, 350);

        BalloonManager balloons = Go("Balloons", 0f, 0f, 1500f).AddComponent<BalloonManager>();
        // Uses the same path as the Balloon prefab registered in Register.
        Player.Set(balloons, "_balloon", Resources.Load("Prefabs/World/Balloon"));
        Transform currents = Go("AirCurrents").AddComponent<PushUpAirCurrents>().transform;
        for (int i = 0; i < 3; i++)
        {
            // All three triggers sit at the parent's origin.
            Go("AirCurrent" + i, 0f, 0f, 0f, currents).AddComponent<PushUpAirTrigger>();
        }

        // 100 regions with 10 columns make a 10 by 10 grid of 1000 m cells from -5000 to 5000 in x
        // and z. Region i is column i % 10 and row i / 10. For example, i = 23 gives x = -2000 +
        // 80k and z = -3000 + 60k, so its 12 elements run diagonally inside that cell.
        SpaceSubdivisionData data = ScriptableObject.CreateInstance<SpaceSubdivisionData>();
        data.Origin = new Vector3(-5000f, 0f, -5000f);
        data.Columns = 10;
        for (int i = 0; i < 100; i++)
        {
            SpaceSubdivisionData.SubdivisionRegion part = new SpaceSubdivisionData.SubdivisionRegion();
            for (int k = 0; k < 12; k++)
            {
                part.Elements.Add(new SpaceSubdivisionData.SubdivisionElement { Object = Resources.Load("Prefabs/World/" + World[k % 3]), Position = data.Origin + new Vector3(i % 10 * 1000f + k * 80f, 0f, i / 10 * 1000f + k * 60f), Rotation = Quaternion.identity });
            }
            data.Regions.Add(part);
        }
        Player.Set(Go("World").AddComponent<SpacePartition>(), "_subdivisionData", data);
        // Rain is the only difference between region 0 and region 1.
        if (region == 1)
        {
            Go("Rain").AddComponent<Rain>();
        }

        MissionScene.Controller(screens);
    }
}
