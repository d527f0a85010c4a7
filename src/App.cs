/*
 * Keeps a single persistent App object that builds the static services on its first Awake, stores
 * the User as JSON in PlayerPrefs and routes scene changes. PlayLevel records the level before
 * loading it, so that OnLevelWasLoaded can raise LevelLoaded once that scene is active.
 * GotoModeSelect opens the mission select screen at once when already in the hangar; otherwise it
 * loads the hangar and opens the screen one frame after the load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The application: one object kept across scenes that starts the SDK, loads the user and holds the game's services.
/// </summary>
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Ads))]
[RequireComponent(typeof(CrossPromotion))]
public class App : Framework.Singleton<App>
{
    private const string HangarScene = "Hangar";
    private const string UserKey = "User";

    public static User User { get; private set; }
    public static Store Store { get; private set; }
    public static ABTestManager ABTestManager { get; private set; }
    public static Ads Ads { get; private set; }
    public static Bundles Bundles { get; private set; }
    public static RemoteConfig RemoteConfig { get; private set; }
    public static Quality Quality { get; private set; }
    public static AchievementManager Achievements { get; private set; }
    public static ScreenOverlay ScreenOverlay { get; private set; }
    public static LastPlayedLevel LastPlayedLevel { get; private set; }

    public static List<SavedObjective> SavedObjectives;

    public static Action<string, int> LevelLoaded;

    private static bool _showModeSelect;

    private void Awake()
    {
        // A duplicate App stops here, so the services built by the first one stay in place.
        if (!Register())
        {
            return;
        }
        AMenu.CreateInstance();
        Debug.Log("AMenu created");
        // With no saved user a fresh User is made; otherwise the JSON stored under UserKey is
        // deserialized. Init runs in both cases.
        User = PlayerPrefs.HasKey(UserKey) ? JsonUtility.FromJson<User>(PlayerPrefs.GetString(UserKey)) : new User();
        User.Init();
        Store = new Store();
        ABTestManager = new ABTestManager();
        Ads = GetComponent<Ads>();
        Bundles = new Bundles();
        RemoteConfig = new RemoteConfig();
        Quality = new Quality();
        Achievements = new AchievementManager();
        ScreenOverlay = new ScreenOverlay();
        LastPlayedLevel = new LastPlayedLevel();
        SavedObjectives = null;
        LevelLoaded = null;
        _showModeSelect = false;
        GameTime.Resume();
        TipSystemManager.Clear();
        CrossRewards.Init(GetComponent<CrossPromotion>());
        Debug.Log("App started");
    }

    private void Start()
    {
        StartCoroutine(Bundles.LoadManifest());
    }

    public static void SaveGame()
    {
        // Only the User is persisted, and PlayerPrefs.Save writes it out immediately instead of
        // waiting for the application to quit.
        PlayerPrefs.SetString(UserKey, JsonUtility.ToJson(User));
        PlayerPrefs.Save();
    }

    public static void PlayLevel(LevelData level)
    {
        // The level is stored before LoadLevel so that OnLevelWasLoaded can match the new scene
        // against LastPlayedLevel.
        User.Regions.SelectedLevel = level;
        LastPlayedLevel.Level = level;
        Application.LoadLevel(level.Scene);
    }

    public static void GotoModeSelect(RegionData region)
    {
        // A null region falls back to the user's top region.
        User.Regions.Selected = region != null ? region : User.Regions.Top;
        if (Application.loadedLevelName == HangarScene)
        {
            ShowModeSelect();
        }
        else
        {
            // The flag is static, so it survives the scene load and is consumed in
            // OnLevelWasLoaded.
            _showModeSelect = true;
            Application.LoadLevel(HangarScene);
        }
    }

    private static void ShowModeSelect()
    {
        FindObjectOfType<ScreenController>().ShowScreen<MissionSelectController>();
    }

    private void OnLevelWasLoaded(int index)
    {
        TipSystemManager.Clear();
        LevelData level = LastPlayedLevel.Level;
        // LevelLoaded fires only when the loaded scene is the one last chosen through PlayLevel,
        // so other scenes do not raise it.
        if (level != null && Application.loadedLevelName == level.Scene && LevelLoaded != null)
        {
            LevelLoaded(level.Scene, level.Number);
        }
        if (_showModeSelect && Application.loadedLevelName == HangarScene)
        {
            _showModeSelect = false;
            StartCoroutine(ModeSelectAfterStart());
        }
    }

    private IEnumerator ModeSelectAfterStart()
    {
        // Waits one frame so that the hangar scene's objects, including its ScreenController, have
        // started before the screen is shown.
        yield return null;
        ShowModeSelect();
    }

    public static void SocialConnect(Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);
    }

    public static void LockRotation()
    {
        // Pins the current orientation: LandscapeRight stays, and any other orientation becomes
        // LandscapeLeft.
        Screen.orientation = Screen.orientation == ScreenOrientation.LandscapeRight ? ScreenOrientation.LandscapeRight : ScreenOrientation.LandscapeLeft;
    }

    public static void EnableRotation()
    {
        // Only the two landscape orientations are allowed for auto-rotation.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}

// Stand-in for the remote-config service: no change arrives here.
public class RemoteConfig
{
    public Action Changed;
}

/// <summary>
/// The terrain detail setting and the cull distances of the camera layers (0: the far plane).
/// </summary>
public class Quality
{
    public bool TerrainDetail = true;
    /// <summary>
    /// Sized 32, one entry per Unity layer index.
    /// </summary>
    public float[] TerrainDetailLayerDistances = new float[32];
}

public class LastPlayedLevel
{
    public LevelData Level;
}
