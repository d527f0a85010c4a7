/*
 * Registers the "Hangar" scene and one hangar prefab per plane, where each prefab is a
 * HangarAirplane whose camera distance range comes from Sizes. Build creates the App if no valid
 * one exists yet. It then builds a UI root with its ScreenController and adds the screens as
 * hidden children through Screen<T>. The top bar, camera and spawn point come next, and HomeUI
 * comes last. HomeUI must come last because it receives the camera, the spawn point and the
 * download status created earlier in Build.
 */
using UnityEngine;

/// <summary>
/// Builds the hangar scene (menus, store screens, top bar, camera, spawn point, HomeUI) and the hangar airplane prefabs.
/// </summary>
public static class HangarScene
{
    /// <summary>
    /// Planes and Sizes are paired by index, so they must keep the same length and order. Register
    /// reads Sizes[i] for every i in Planes, so a shorter Sizes would throw.
    /// </summary>
    private static readonly string[] Planes = { "Cub", "Glider", "Seaplane", "Amphibian", "Biplane", "Jet", "Racer" };

    /// <summary>Each plane's nearest camera distance; the farthest is twice it.</summary>
    private static readonly float[] Sizes = { 3, 5, 3.5f, 4, 3, 4.5f, 3.2f };

    public static void Register()
    {
        Player.AddScene("Hangar", Build);
        for (int i = 0; i < Planes.Length; i++)
        {
            // Read into a local because the prefab lambda runs later. A lambda that captured i
            // would see its final value, Planes.Length, and index past the end.
            float size = Sizes[i];
            Player.Prefab("Prefabs/Hangar/" + Planes[i], () =>
            {
                HangarAirplane plane = new GameObject().AddComponent<HangarAirplane>();
                Player.Set(plane, "_cameraDistanceMin", size);
                // For example, the Glider's 5 gives a camera range from 5 to 10.
                Player.Set(plane, "_cameraDistanceMax", size * 2);
                return plane.gameObject;
            });
        }
    }

    private static void Build()
    {
        // Guards against a second App when the hangar is built again while one is still valid.
        if (!Framework.Singleton<App>.IsValid)
        {
            new GameObject("App").AddComponent<App>();
        }
        GameObject root = new GameObject("UI Root");
        root.AddComponent<UIRoot>();
        root.AddComponent<ScreenController>();

        HangarScreen hangar = Screen<HangarScreen>(root, "HangarScreen");
        // The Android child holds a container with the packages and achievements buttons. Only the
        // Android object is handed to the screen.
        GameObject android = Child(hangar.gameObject, "Android");
        Player.Set(hangar, "_android", android);
        GameObject container = Child(android, "ContainerAndroid");
        Child(container, "2BtnPackages");
        Child(container, "2BtnAchievements");

        Screen<InfoPopupScreen>(root, "InfoPopupScreen");
        Screen<OptionsScreen>(root, "OptionsScreen");
        Screen<NewsScreen>(root, "NewsScreen");
        StoreBoxScreen store = Screen<StoreBoxScreen>(root, "StoreBox");
        GameObject packages = Child(store.gameObject, "Packages");
        Player.Set(store, "_packages", packages);
        Child(packages, "AirplaneSelect").AddComponent<AirplaneSelectUIController>();
        Screen<CoinsPopUp>(root, "CoinsPopUp");

        MissionSelectController modeSelect = Screen<MissionSelectController>(root, "MissionSelectController");
        Player.Set(modeSelect, "_freeflightButton", Child(modeSelect.gameObject, "FreeflightButton").AddComponent<FreeflightButton>());

        DiscountStoreScreen offer = Screen<DiscountStoreScreen>(root, "DiscountStoreScreen");
        // Sets up three discount cards, twelve store items loaded from "Store/Offer0" to
        // "Store/Offer11", and six textures loaded from "Textures/Offer0" to "Textures/Offer5".
        var cards = new DiscountCard[3];
        var planes = new AirplaneStoreItem[12];
        var textures = new Texture[6];
        for (int i = 0; i < planes.Length; i++)
        {
            planes[i] = Resources.Load<AirplaneStoreItem>("Store/Offer" + i);
        }
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i] = Child(offer.gameObject, "DiscountCard" + i).AddComponent<DiscountCard>();
        }
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i] = Resources.Load<Texture>("Textures/Offer" + i);
        }
        // Player.Set takes field names as strings, so these must match the screen's field names
        // exactly.
        Player.Set(offer, "Items", cards);
        Player.Set(offer, "_planes", planes);
        Player.Set(offer, "_planeTextures", textures);

        FreeCoinsPopUp freeCoins = Screen<FreeCoinsPopUp>(root, "FreeCoinsPopUp");
        Player.Set(freeCoins, "_spriteColorIfEnabled", Color.white);
        // Disabled sprites are drawn half grey at full opacity.
        Player.Set(freeCoins, "_spriteColorIfDisabled", new Color(0.5f, 0.5f, 0.5f, 1));
        Child(root, "WidgetFreeCoins").AddComponent<WidgetFreeCoins>();
        AirplaneDownloadStatus download = Child(root, "AirplaneDownloadStatus").AddComponent<AirplaneDownloadStatus>();

        new GameObject("TopBar").AddComponent<TopBarController>();
        GameObject camera = new GameObject("HangarCamera");
        camera.AddComponent<Camera>();
        // The camera starts 2 up and 8 back from the origin. Its target is the spawn point, which
        // is created at the origin.
        camera.transform.position = new Vector3(0, 2, -8);
        HangarCamera hangarCamera = camera.AddComponent<HangarCamera>();
        Transform spawn = new GameObject("SpawnPoint").transform;
        Player.Set(hangarCamera, "_target", spawn);

        HomeUIController home = new GameObject("HomeUI").AddComponent<HomeUIController>();
        // The Cub is the starting plane.
        Player.Set(home, "_startPlane", Resources.Load<AirplaneData>("Airplanes/Cub"));
        Player.Set(home, "_hangarCamera", hangarCamera);
        Player.Set(home, "_spawnPoint", spawn);
        Player.Set(home, "_downloadStatus", download);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's default local transform relative to its parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static T Screen<T>(GameObject root, string name) where T : Component
    {
        GameObject go = Child(root, name);
        // Deactivated before the component is added, so every screen starts hidden. In Unity, a
        // component added to an inactive object does not run Awake until that object is activated.
        go.SetActive(false);
        return go.AddComponent<T>();
    }
}
