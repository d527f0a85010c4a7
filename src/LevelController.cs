/*
 * Runs one level scene for both scripted missions and free flight. Awake finds the scene's
 * controllers and wires HUD, pause, result-screen and mission events to handlers here.
 * App.LevelLoaded then starts an overview coroutine that spawns the airplane, fades and hands
 * control to StartMission or StartFreeFlight. Update drives the HUD readouts, the tutorial trigger
 * checks, the out-of-bounds and max-altitude countdowns, and streams scenery in and out around the
 * airplane in small batches. Turbulence, crosswind and the altitude watch are 0.05-second polling
 * coroutines that exit when their flag is cleared. Mission end, failure, level-up and the coin
 * popup freeze the simulation through PauseLogic before their screens appear, and RetryMission
 * undoes that from the last checkpoint.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// Start registers this instance on AMenu.levelController. Its public Pause, Resume and PauseLogic
/// methods are what outside code can call to freeze or restart the level.
/// </summary>
public class LevelController : MonoBehaviour
{
    [SerializeField]
    private string _spawnPointTag;

    [SerializeField]
    private HomeScreen _homeScreen;

    [SerializeField]
    private HudScreen _hudScreen;

    [SerializeField]
    private PauseScreen _pauseScreen;

    [SerializeField]
    private MissionCompleteScreen _missionCompleteScreen;

    [SerializeField]
    public MissionFailScreen _missionFailScreen;

    [SerializeField]
    private LevelUpPopup _levelUpPopup;

    [SerializeField]
    private WarningOutOfBounds _warningOutOfBounds;

    [SerializeField]
    private WarningMaxAltitude _warningMaxAltitude;

    [SerializeField]
    private RadioMsgController _radio;

    [SerializeField]
    private CheckpointController _checkpointController;

    [SerializeField]
    private FreeFlightMissionScreen _freeFlightMissionScreen;

    [SerializeField]
    private AudioClipInfo _radioAudio;

    [SerializeField]
    private AudioClipInfo _checkpointAudio;

    [SerializeField]
    private AudioClipInfo _collectStarAudio;

    [SerializeField]
    private AudioClipInfo _collectBalloonAudio;

    [SerializeField]
    private AudioSource _strongWindAudio;

    /// <summary>
    /// Seconds the player may stay outside the map bounds. OutOfBounds copies this into _remaning,
    /// and Update fails the mission once that drops below zero.
    /// </summary>
    [SerializeField]
    private float _outOfBoundsTime = 20f;

    /// <summary>
    /// Seconds allowed above the mission's MaxAllowedAltitude before the mission fails.
    /// AltitudeCheck copies it into _altitudeTimer on each new crossing.
    /// </summary>
    [SerializeField]
    private float _maxAltitudeTime = 10f;

    /// <summary>
    /// Passed each frame to SpaceSubdivisionNavigator.UpdateSurroundingRegions, together with the
    /// airplane position, to choose which regions count as surrounding.
    /// </summary>
    [SerializeField]
    private int _mapDetailViewRegions = 1;

    /// <summary>
    /// Price shown on the fail screen next to the retry option. Retry is offered only when a
    /// checkpoint exists and the failure cause allows it.
    /// </summary>
    [SerializeField]
    private int _retryMissionPrice = 10;

    /// <summary>
    /// Per-call budget for ProcessIn and ProcessOut. Each frame at most this many pooled objects
    /// are created and, separately, at most this many are freed.
    /// </summary>
    private int _inOutAmountPerFrame = 10;

    /// <summary>
    /// Game speed multiplier. ToggleTimeScale cycles it between 1 and 2 and writes it to
    /// Time.timeScale.
    /// </summary>
    private int _timeScale = 1;

    private SpaceSubdivisionData _subdivisionData;

    private SpaceSubdivisionNavigator _navigator;

    /// <summary>
    /// Filled by the navigator each frame. UpdateDiff compares it with _lastSurroundingRegions to
    /// find the regions that left view.
    /// </summary>
    private List<SpaceSubdivisionData.SubdivisionRegion> _surroundingRegions;

    private List<SpaceSubdivisionData.SubdivisionRegion> _lastSurroundingRegions;

    /// <summary>
    /// Regions whose elements ProcessIn still has to instantiate. It is walked across frames with
    /// _currentInRegionIndex and _currentInElementIndex.
    /// </summary>
    private List<SpaceSubdivisionData.SubdivisionRegion> _regionsDiffIn;

    /// <summary>
    /// Regions waiting to be unloaded. UpdateDiff appends to it while an earlier unload pass is
    /// unfinished, and clears it only after ProcessOut has reached its end.
    /// </summary>
    private List<SpaceSubdivisionData.SubdivisionRegion> _regionsDiffOut;

    private FreeFlightController _freeFlightController;

    private MissionController _missionController;

    private bool _paused;

    private Airplane _airplane;

    private AirplaneController _airPlaneController;

    private AirplaneSpawner _airplaneSpawner;

    private MapBounds _mapBounds;

    /// <summary>
    /// Seconds left on the out-of-bounds countdown, reduced in Update by GameTime.DeltaTime.
    /// </summary>
    private float _remaning;

    private bool _outOfBounds;

    private MissionObjective _currentObjective;

    private FollowAirplaneTracker _airplaneTracker;

    /// <summary>
    /// Set when CheckRegionUnlocked unlocks any region. MissionContinue then returns to the Top
    /// region instead of the selected one.
    /// </summary>
    private bool _regionJustUnlocked;

    /// <summary>
    /// Mission or objective time left when the last checkpoint was entered. RetryMission writes it
    /// back, so the time lost after the checkpoint is returned on retry.
    /// </summary>
    private float _currentMissionSavedRemaningTime;

    private List<VisibleOnRadar> _visibleOnRadar;

    /// <summary>
    /// True when App.SavedObjectives held free-flight objectives at load. The free-flight overview
    /// then skips the home screen, the 2.5 s wait and the fade to black, and starts at the saved
    /// spot.
    /// </summary>
    private bool _returningFromSave;

    private int _currentInRegionIndex;

    private int _currentOutRegionIndex;

    private int _currentInElementIndex;

    private int _currentOutElementIndex;

    /// <summary>
    /// Stars picked up in this attempt. Any nonzero count earns the second star in
    /// MissionCompleted.
    /// </summary>
    private int _collectedStars;

    /// <summary>
    /// Counts checkpoint retries. The third star is awarded only while this stays zero.
    /// </summary>
    private int _usedRetrys;

    private TriggerHelper _tutorial1EndTrigger;

    private TriggerHelper _tutorial2StartTrigger;

    private TriggerHelper _tutorial3StartTrigger;

    private TriggerHelper _tutorial4StartTrigger;

    private TriggerHelper _tutorial5StartTrigger;

    private TriggerHelper _tutorial6StartTrigger;

    private TriggerHelper _tutorial7StartTrigger;

    private TriggerHelper _tutorial8StartTrigger;

    private TriggerHelper _tutorial9StartTrigger;

    private TriggerHelper _tutorial10StartTrigger;

    private TriggerHelper _achievementTrigger;

    private FollowTrackAI[] _movingObjects;

    /// <summary>
    /// Set when the airplane enters Landing with the brakes off, and cleared when it is Flying
    /// again. While it is set, the HUD brake alert follows the brake toggle.
    /// </summary>
    private bool _landing;

    /// <summary>
    /// Built as 10 × region number + level number, so region 1, level 1 gives 11. The tutorial
    /// checks and the TipSystemManager switch compare against these codes.
    /// </summary>
    private int _currentLevelNumber;

    /// <summary>
    /// Soft currency at scene start, raised later by CheckEnoughtCoins. The can-afford popup fires
    /// only when a cost lies between this mark and the current balance.
    /// </summary>
    private int _startSoftCurrency;

    private BalloonManager _balloonManager;

    private PushUpAirCurrents _airCurrents;

    private Rain _rain;

    private bool _turbulence;

    private bool _crosswind;

    private bool _altitudeCheck;

    /// <summary>
    /// Stops a second RestorePlaneModelPosition from starting while the altitude factor stays low.
    /// </summary>
    private bool _restoringModelPosition;

    /// <summary>
    /// Set by AltitudeCheck when the airplane goes above the limit. Update counts _altitudeTimer
    /// down only while this is true.
    /// </summary>
    private bool _isOverMaxAltitude;

    private float _altitudeTimer;

    /// <summary>
    /// Free-flight mission spots received from the controller's spots-loaded event.
    /// OnLandedSpotRandom picks from this list.
    /// </summary>
    private List<MissionSpot> _spots;

    private void Start()
    {
        // The rotation lock is released in Pause and set again in Resume.
        App.LockRotation();
        AMenu.levelController = this;
    }

    private void SetupAltitudeCheck()
    {
        // Only missions with a positive MaxAllowedAltitude and a spawned airplane get the altitude
        // watch.
        if (_missionController != null && _missionController.MaxAllowedAltitude > 0f && _airplane != null)
        {
            _altitudeCheck = true;
            StartCoroutine(AltitudeCheck());
        }
    }

    private IEnumerator AltitudeCheck()
    {
        // Polls every 0.05 s instead of every frame. The loop ends when _altitudeCheck is cleared
        // (Update clears it on failure) or when a precondition is gone, and the warning is hidden
        // on exit.
        while (_altitudeCheck && _airplane != null && _missionController != null && _missionController.MaxAllowedAltitude > 0f)
        {
            if (_airplane.GetRelativeAltitude() > _missionController.MaxAllowedAltitude)
            {
                // Only the first poll above the limit starts the timer. Dropping back below clears
                // the flag, so a later crossing restarts the full _maxAltitudeTime, for example a
                // fresh 10 s.
                if (!_isOverMaxAltitude)
                {
                    _altitudeTimer = _maxAltitudeTime;
                    _isOverMaxAltitude = true;
                    _warningMaxAltitude.Show();
                }
            }
            else if (_isOverMaxAltitude)
            {
                _isOverMaxAltitude = false;
                _warningMaxAltitude.Hide();
            }
            yield return new WaitForSeconds(0.05f);
        }
        _warningMaxAltitude.Hide();
    }

    private void SetupCrosswind()
    {
        // Missions without a Crosswind object leave _crosswind false, and no coroutine is started.
        if (_missionController != null && _airplane != null && _missionController.Crosswind != null)
        {
            _crosswind = true;
            StartCoroutine(Crosswind());
        }
        else
        {
            _crosswind = false;
        }
    }

    private IEnumerator Crosswind()
    {
        while (_crosswind && _airplane != null && _missionController != null && _missionController.Crosswind != null)
        {
            Transform direction = _missionController.Crosswind.Direction;
            // The wind acts only within 3000 units of the crosswind's Direction transform.
            if (Vector3.Distance(direction.position, _airplane.transform.position) < 3000f)
            {
                // The impulse is Intensity × 2500, scaled down as the airplane's speed along the
                // wind direction (-right) rises. Clamp01(20 - speed) is 1 at a speed of 19 or
                // less, 0.5 at 19.5 and 0 at 20 or more.
                float impulse = _missionController.Crosswind.Intensity * 2500f;
                Vector3 windDirection = -direction.right;
                float windSpeed = Vector3.Dot(_airplane.rigidbody.velocity, windDirection);
                impulse *= Mathf.Clamp01(20f - windSpeed);
                _airplane.rigidbody.AddForce(windDirection * impulse, ForceMode.Impulse);
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void SetupTurbulence()
    {
        // Clearing _restoringModelPosition lets the new Turbulence loop start its own restore when
        // the altitude factor is low.
        if (_missionController != null && _airplane != null && _missionController.Turbulence != null)
        {
            _turbulence = true;
            _restoringModelPosition = false;
            StartCoroutine(Turbulence());
        }
        else
        {
            _turbulence = false;
        }
    }

    private IEnumerator Turbulence()
    {
        // Each 0.05 s tick either shakes the model, or, when the altitude factor is under 0.1,
        // starts one ease back to the model's rest position.
        while (_turbulence && _airplane != null && _missionController != null && _missionController.Turbulence != null)
        {
            float factor = TurbulenceFactorForAltitude(_airplane.GetRelativeAltitude());
            if (factor < 0.1f)
            {
                if (!_restoringModelPosition)
                {
                    _restoringModelPosition = true;
                    StartCoroutine(RestorePlaneModelPosition());
                }
            }
            else
            {
                _restoringModelPosition = false;
                // The amplitude is factor × Intensity / 3, so factor 0.3 and Intensity 1 give
                // offsets up to 0.1 units. Each offset is added to the current localPosition, so
                // successive ticks add up rather than reset.
                float amplitude = factor * _missionController.Turbulence.Intensity / 3f;
                Vector2 offset = UnityEngine.Random.insideUnitCircle * amplitude;
                _airplane.Model.transform.localPosition += new Vector3(offset.x, offset.y, 0f);
            }
            yield return new WaitForSeconds(0.05f);
        }
        // On exit the model is eased back to zero, so no shake offset is left after Pause or a
        // state change ends the loop.
        StartCoroutine(RestorePlaneModelPosition());
    }

    private IEnumerator RestorePlaneModelPosition()
    {
        // Lerps from the current offset to zero in 60 steps of 1/60 s, about one second. Because t
        // = (i + 1)/60, the last step lands exactly on zero.
        Vector3 startPosition = _airplane.Model.transform.localPosition;
        Vector3 endPosition = Vector3.zero;
        int nSteps = 60;
        for (int i = 0; i < nSteps; i++)
        {
            float t = Mathf.Clamp01((i + 1) / (float)nSteps);
            _airplane.Model.transform.localPosition = Vector3.Lerp(startPosition, endPosition, t);
            yield return new WaitForSeconds(1f / 60f);
        }
    }

    /// <summary>
    /// A quadratic in altitude, clamped to 0..1. Altitude 0 gives -0.325, clamped to 0. Altitude
    /// 750 gives about 0.099, just under the 0.1 shake threshold. Altitude 1000 gives 0.265, and
    /// about 1940 or more reaches 1.
    /// </summary>
    private float TurbulenceFactorForAltitude(float altitude)
    {
        float factor = 1E-07f * Mathf.Pow(altitude, 2f) + 0.00049f * altitude - 0.325f;
        return Mathf.Clamp01(factor);
    }

    private void Awake()
    {
        // Puts audio and GameTime in the running state that Resume would otherwise restore, since
        // the level starts unpaused.
        AudioListener.volume = 1f;
        GameTime.Resume();
        // Snapshot used by CheckEnoughtCoins, which alerts only when an airplane cost is crossed
        // between this mark and the current balance.
        _startSoftCurrency = App.User.SoftCurrency;
        _pauseScreen.EventCalibrate += Calibrate;
        _pauseScreen.EventExitMission += ExitMission;
        _pauseScreen.EventRestartMission += RestartMission;
        _pauseScreen.EventTogglePause += ToglePauseGame;
        _pauseScreen.EventSetControlArcade += SetControlArcade;
        _pauseScreen.EventSetControlSimulation += SetControlSimulation;
        _hudScreen.EventThrottleChanged += ThrottleChanged;
        _hudScreen.EventToggleEngines += ToggleEngines;
        _hudScreen.EventToggleBrakes += ToggleBrakes;
        _hudScreen.EventToggleLandingGear += ToggleLandingGear;
        _hudScreen.EventRudderChanged += RudderChanged;
        _hudScreen.EventTogglePause += ToglePauseGame;
        _hudScreen.EventDropPressed += DropPressed;
        _hudScreen.EventToggleTimeScale += ToggleTimeScale;
        _hudScreen.EventPowerUpButtonPressed += TogglePowerUp;
        _missionCompleteScreen.EventContinue += MissionContinue;
        _missionFailScreen.EventContinue += ExitMission;
        _missionFailScreen.EventRestartMission += RestartMission;
        _missionFailScreen.EventRetryMission += RetryMission;
        _checkpointController.OnEnterCheckpoint += OnEnterCheckpoint;
        // Scene lookups. The branches below handle a MissionController or a FreeFlightController.
        // If both exist, the mission branch is taken.
        _missionController = FindObjectOfType<MissionController>();
        _freeFlightController = FindObjectOfType<FreeFlightController>();
        _airplaneSpawner = FindObjectOfType<AirplaneSpawner>();
        _mapBounds = FindObjectOfType<MapBounds>();
        _movingObjects = FindObjectsOfType<FollowTrackAI>();
        _balloonManager = FindObjectOfType<BalloonManager>();
        _airCurrents = FindObjectOfType<PushUpAirCurrents>();
        _rain = FindObjectOfType<Rain>();
        _tutorial1EndTrigger = new TriggerHelper();
        _tutorial1EndTrigger.ResultEvent = OnTutorial1Trigger;
        _tutorial2StartTrigger = new TriggerHelper();
        _tutorial2StartTrigger.ResultEvent = OnTutorial2Trigger;
        _tutorial3StartTrigger = new TriggerHelper();
        _tutorial3StartTrigger.ResultEvent = OnTutorial3Trigger;
        _tutorial4StartTrigger = new TriggerHelper();
        _tutorial4StartTrigger.ResultEvent = OnTutorial4Trigger;
        _tutorial5StartTrigger = new TriggerHelper();
        _tutorial5StartTrigger.ResultEvent = OnTutorial5Trigger;
        _tutorial6StartTrigger = new TriggerHelper();
        _tutorial6StartTrigger.ResultEvent = OnTutorial6Trigger;
        _tutorial7StartTrigger = new TriggerHelper();
        _tutorial7StartTrigger.ResultEvent = OnTutorial7Trigger;
        _tutorial8StartTrigger = new TriggerHelper();
        _tutorial8StartTrigger.ResultEvent = OnTutorial8Trigger;
        _tutorial9StartTrigger = new TriggerHelper();
        _tutorial9StartTrigger.ResultEvent = OnTutorial9Trigger;
        _tutorial10StartTrigger = new TriggerHelper();
        _tutorial10StartTrigger.ResultEvent = OnTutorial10Trigger;
        _achievementTrigger = new TriggerHelper();
        _achievementTrigger.ResultEvent = OnAchievementTrigger;
        if (_mapBounds != null)
        {
            _mapBounds.EventOutOfBounds += OutOfBounds;
            _mapBounds.EventBackToBounds += BackToBounds;
        }
        _radio.DisplayMessageEvent += OnRadioMessage;
        // Scenery streaming is set up only when the scene has a SpacePartition with subdivision
        // data. Otherwise _navigator stays null and Update skips ProcessIn and ProcessOut.
        SpacePartition spacePartition = FindObjectOfType<SpacePartition>();
        if (spacePartition != null)
        {
            _subdivisionData = spacePartition.SubdivisionData;
            if (_subdivisionData != null)
            {
                _navigator = new SpaceSubdivisionNavigator(_subdivisionData);
                _navigator.EventRegionsChanged += OnRegionsChanged;
                _surroundingRegions = new List<SpaceSubdivisionData.SubdivisionRegion>();
                _lastSurroundingRegions = new List<SpaceSubdivisionData.SubdivisionRegion>();
                _regionsDiffIn = new List<SpaceSubdivisionData.SubdivisionRegion>();
                _regionsDiffOut = new List<SpaceSubdivisionData.SubdivisionRegion>();
            }
        }
        // Every radar-visible object in the scene, passed to the HUD. Free-flight objectives later
        // change which of them are enabled.
        _visibleOnRadar = new List<VisibleOnRadar>(FindObjectsOfType<VisibleOnRadar>());
        if (_missionController != null)
        {
            _missionController.EventMissionCompleted += MissionCompleted;
            _missionController.EventObjectiveCompleted += ObjectiveCompleted;
            _missionController.EventObjectiveStarted += ObjectiveStarted;
            _missionController.EventObjectiveTimeOut += ObjectiveTimeOut;
            _missionController.EventMissionTimeOut += MissionTimeOut;
            _missionController.EventStarCollected += StarCollected;
            // The race and wing-walking fail events are hooked only for missions of that kind.
            if (_missionController.IsRace)
            {
                _missionController.EventObjectiveFailRace += MissionFail;
                _missionController.EventChangedRacePosition += ChangedRacePosition;
            }
            if (_missionController.IsWingWalking)
            {
                _missionController.EventObjectiveFailWing += MissionFailWing;
            }
            _hudScreen.Setup(_missionController.Objectives, _visibleOnRadar, _missionController.RadarViewScale);
            _hudScreen.SetTargetFocusState(false);
        }
        else if (_freeFlightController != null)
        {
            _freeFlightController.EventObjectiveCompleted += FreeflightObjectiveCompleted;
            _freeFlightController.EventObjectiveStarted += FreeflightObjectiveStarted;
            _freeFlightController.EventObjectiveTimeOut += FreeflightObjectiveTimeOut;
            _freeFlightController.EventObjectiveProgress += FreeflightObjectiveProgress;
            _freeFlightController.EventObjectiveProgressPrepare += FreeflightObjectiveProgressPrepare;
            _freeFlightController.EventSpotsLoaded += MissionSpotsLoaded;
            _freeFlightMissionScreen.EventMissionSelected += StartFreeFlightMission;
            if (App.User.SelectedAirplane.IsGlider)
            {
                _hudScreen.EventGliderFlyAgainPressed += ResetGliderFreeFlight;
            }
            // Free flight passes no objective list to the HUD and uses a radar scale of 1.
            _hudScreen.Setup(null, _visibleOnRadar, 1);
            _hudScreen.SetTargetFocusState(false);
        }
        if (_balloonManager != null)
        {
            _balloonManager.EventBalloonAquired += BalloonCollected;
        }
        // Region 2, level 3 gives 23. Region 0, level 0 gives 0, the level the take-off tutorial
        // checks for.
        _currentLevelNumber = 10 * App.User.Regions.Selected.Number + App.User.Regions.SelectedLevel.Number;
        App.LevelLoaded += LevelLoaded;
        if (Camera.main != null)
        {
            // Spherical per-layer culling with distances from the quality settings, so detail
            // layers drop out by their distance from the camera.
            Camera.main.layerCullSpherical = true;
            Camera.main.layerCullDistances = App.Quality.TerrainDetailLayerDistances;
        }
    }

    private void LevelLoaded(string name, int number)
    {
        // Tips are enabled only for level codes 0, 1, 2, 3 and 11 and in free flight. Update
        // checks the tutorial triggers only while this is on.
        TipSystemManager.Enabled = _currentLevelNumber == 0 || _currentLevelNumber == 1 || _currentLevelNumber == 2 || _currentLevelNumber == 3 || _currentLevelNumber == 11 || _freeFlightController != null;
        // Saved objectives exist here only after GotoSpecialMission stored them during free
        // flight.
        if (App.SavedObjectives != null)
        {
            _returningFromSave = true;
        }
        if (_missionController != null)
        {
            StartCoroutine(MissionOverview());
        }
        if (_freeFlightController != null)
        {
            // StartCoroutine runs FreeFlightOverview straight away up to its first yield. It
            // therefore reads App.SavedObjectives[0] before the restore block below sets
            // App.SavedObjectives to null.
            StartCoroutine(FreeFlightOverview());
            Analytics.StartFreeFlight(0f, App.User.TotalLoons);
        }
        if (_balloonManager != null)
        {
            _balloonManager.PlaceLoonsRandom();
        }
        // Glider free flight opens the mission window and places the updraft currents at random.
        // For any other airplane the currents are switched off.
        if (_airCurrents != null && App.User.SelectedAirplane.IsGlider)
        {
            _freeFlightMissionScreen.ShowWindow(true);
            _airCurrents.PlaceCurrentsRandom();
        }
        else if (_airCurrents != null)
        {
            _airCurrents.DeactivateAllCurrents();
        }
        if (_returningFromSave)
        {
            // Objectives are restored onto the spot named in the first saved objective's _from,
            // and the window lists whichever objectives come back.
            List<FreeFlightObjective> list = _freeFlightController.GetMissionSpot(App.SavedObjectives[0]._from).RestoreObjectives(App.SavedObjectives, _freeFlightController);
            if (list.Count > 0)
            {
                _freeFlightMissionScreen.ShowWindow(true);
                _freeFlightMissionScreen.SetUpList(list);
            }
            App.SavedObjectives = null;
        }
    }

    private void OnDisable()
    {
        // Removes the handlers this controller added to the pause, HUD, result screens and mission
        // controller.
        _pauseScreen.EventCalibrate -= Calibrate;
        _pauseScreen.EventExitMission -= ExitMission;
        _pauseScreen.EventTogglePause -= ToglePauseGame;
        _pauseScreen.EventSetControlArcade -= SetControlArcade;
        _pauseScreen.EventSetControlSimulation -= SetControlSimulation;
        _hudScreen.EventThrottleChanged -= ThrottleChanged;
        _hudScreen.EventToggleEngines -= ToggleEngines;
        _hudScreen.EventToggleBrakes -= ToggleBrakes;
        _hudScreen.EventToggleLandingGear -= ToggleLandingGear;
        _hudScreen.EventRudderChanged -= RudderChanged;
        _hudScreen.EventTogglePause -= ToglePauseGame;
        _hudScreen.EventToggleTimeScale -= ToggleTimeScale;
        _hudScreen.EventPowerUpButtonPressed -= TogglePowerUp;
        // Time.timeScale is global in Unity, so without this a 2× speed set by ToggleTimeScale
        // would carry into the next scene.
        Time.timeScale = 1f;
        _missionCompleteScreen.EventContinue -= MissionContinue;
        _missionFailScreen.EventContinue -= ExitMission;
        _missionFailScreen.EventRestartMission -= RestartMission;
        _missionFailScreen.EventRetryMission -= RetryMission;
        if (_missionController != null)
        {
            _missionController.EventMissionCompleted -= MissionCompleted;
            _missionController.EventObjectiveCompleted -= ObjectiveCompleted;
            _missionController.EventObjectiveStarted -= ObjectiveStarted;
            _missionController.EventObjectiveTimeOut -= ObjectiveTimeOut;
            _missionController.EventMissionTimeOut -= MissionTimeOut;
        }
        App.LevelLoaded -= LevelLoaded;
    }

    private void StartMission()
    {
        // Called by MissionOverview after the fade to black, before the airplane camera is
        // switched on.
        _landing = false;
        _missionController.StartMission();
        _hudScreen.SetTargetTimeVisible(_missionController.IsTimedMission);
        if (_missionController.IsTimedMission)
        {
            _hudScreen.SetTargetTime(_missionController.RemaningTime);
        }
        if (_missionController.IsWingWalking)
        {
            _hudScreen.SetWingAngleState(true, _missionController.MaxWingAngle);
        }
        // For gliders, every updraft trigger is hooked to the HUD wind indicator and the throttle
        // is hidden.
        if (App.User.SelectedAirplane.IsGlider)
        {
            foreach (PushUpAirTrigger pushUpAirTrigger in FindObjectsOfType<PushUpAirTrigger>())
            {
                pushUpAirTrigger.EventEnterAirCurrent += EnterAirCurrent;
                pushUpAirTrigger.EventExitAirCurrent += ExitAirCurrent;
            }
            _hudScreen.SetThrottleState(false);
        }
        _hudScreen.SetLandingGearButtonActive(!App.User.SelectedAirplane.FixedLandingGear);
        _hudScreen.SetMaxRelativeAltitude(_missionController.MaxAllowedAltitude);
        UpdateRadar();
        _hudScreen.SetupPowerup(App.User.SelectedAirplane.PowerupData);
        // On level 0, until the HoldDevice tip is done, the take-off tutorial runs and shows the
        // HUD three seconds later. Otherwise the HUD appears now, and races start their countdown.
        if (_currentLevelNumber == 0 && !TipSystemManager.IsTipDone("HoldDevice"))
        {
            StartTakeOffTutorial();
        }
        else
        {
            ShowHud();
            if (_missionController.IsRace)
            {
                _hudScreen.StartRaceCountdown(3u, 0u);
            }
        }
        // Each of these starts its coroutine only when the mission defines that feature.
        SetupTurbulence();
        SetupCrosswind();
        SetupAltitudeCheck();
    }

    private void StartTakeOffTutorial()
    {
        // Shows the hold-device tip for 3 s. Invoke then calls StartAccelerateTutorial by its name
        // as a string, so renaming that method breaks this chain without a compile error.
        TipSystemManager.ShowTip("HoldDevice", 0f);
        TipSystemManager.Hide("HoldDevice", 3f);
        Invoke("StartAccelerateTutorial", 3f);
    }

    private void StartAccelerateTutorial()
    {
        // The Accelerate tip stays up until tutorial trigger 1 hides it, when the throttle passes
        // 0.8.
        if (!TipSystemManager.IsTipDone("Accelerate") && _currentLevelNumber == 0)
        {
            TipSystemManager.ShowTip("Accelerate", 1f);
        }
        ShowHud();
    }

    private void StartFreeFlight()
    {
        _landing = false;
        _hudScreen.SetTargetTimeVisible(false);
        _hudScreen.SetTargetDistanceVisible(false);
        _hudScreen.SetTargetFocusState(false);
        _hudScreen.SetMissionProgressVisible(false);
        _hudScreen.SetLandingGearButtonActive(!App.User.SelectedAirplane.FixedLandingGear);
        // Queues three intro radio messages in order. Gliders get a different final message.
        RadioMsg radioMsg = ScriptableObject.CreateInstance<RadioMsg>();
        radioMsg.Init("FreeFlightRadioMessage1_1", 10f, false, false, false, false);
        _radio.EnqueueMsg(radioMsg);
        RadioMsg radioMsg2 = ScriptableObject.CreateInstance<RadioMsg>();
        radioMsg2.Init("FreeFlightRadioMessage1_2", 10f, false, false, false, false);
        _radio.EnqueueMsg(radioMsg2);
        RadioMsg radioMsg3 = ScriptableObject.CreateInstance<RadioMsg>();
        string lastMessage = "FreeFlightRadioMessage1_3";
        if (App.User.SelectedAirplane.IsGlider)
        {
            lastMessage = "FreeFlightRadioMessage1_4";
        }
        radioMsg3.Init(lastMessage, 60f, false, true, false, false);
        _radio.EnqueueMsg(radioMsg3);
        UpdateRadar();
        ShowHud();
        if (App.User.SelectedAirplane.IsGlider)
        {
            foreach (PushUpAirTrigger pushUpAirTrigger in FindObjectsOfType<PushUpAirTrigger>())
            {
                pushUpAirTrigger.EventEnterAirCurrent += EnterAirCurrent;
                pushUpAirTrigger.EventExitAirCurrent += ExitAirCurrent;
            }
            _hudScreen.SetThrottleState(false);
        }
        string tip = "FreeFlight";
        if (App.User.SelectedAirplane.IsGlider)
        {
            tip += "Glider";
        }
        // The intro tip is FreeFlight or FreeFlightGlider, shown at once and hidden after 5 s. The
        // leave tip follows from 30 s to 35 s.
        TipSystemManager.ShowTip(tip, 0f);
        TipSystemManager.Hide(tip, 5f);
        TipSystemManager.ShowTip("FreeFlightLeaveTip", 30f);
        TipSystemManager.Hide("FreeFlightLeaveTip", 35f);
        _hudScreen.SetupPowerup(App.User.SelectedAirplane.PowerupData);
    }

    /// <summary>
    /// If the airplane's asset bundle is not ready, it is requested and the player is sent back to
    /// mode select, leaving _airplane null, on which the overview coroutines stop.
    /// </summary>
    private void SpawnAirplane(Transform spawnPoint)
    {
        if (!App.User.SelectedAirplane.IsReady)
        {
            App.User.SelectedAirplane.Request();
            Debug.LogWarning("[Bundles] Selected plane is not ready. Returning to Region selection.");
            App.GotoModeSelect(App.User.Regions.Selected);
        }
        else
        {
            _airplane = _airplaneSpawner.SpawnAirplane(App.User.SelectedAirplane, spawnPoint);
            _airplane.EventStateChanged += AiplaneStateChanged;
            _airplane.EventEnterDropZone += AiplaneEnterDropZone;
            _airplane.EventExitDropZone += AiplaneExitDropZone;
            _airplane.EventObjectDropped += AiplaneObjectDropped;
            _airplane.StartEngines();
            SetControlArcade();
            // On the first tutorial level all steering stays off until tutorial triggers turn it
            // back on. Trigger 2 enables the elevator, and trigger 3 enables steering, aileron and
            // rudder.
            if (!TipSystemManager.IsTipDone("Accelerate") && _currentLevelNumber == 0)
            {
                _airplane.SteerEnabled = false;
                _airplane.AileronEnabled = false;
                _airplane.RudderEnabled = false;
                _airplane.ElevatorEnabled = false;
            }
        }
    }

    /// <summary>
    /// Raised by the navigator when the surrounding set changes. UpdateDiff only rebuilds the work
    /// lists; the loading and unloading happen over later frames in ProcessIn and ProcessOut.
    /// </summary>
    private void OnRegionsChanged()
    {
        UpdateDiff();
    }

    /// <summary>
    /// Unloads pooled instances for regions that left the view, at most _inOutAmountPerFrame (10)
    /// per call, resuming from _currentOutRegionIndex/_currentOutElementIndex on the next frame.
    /// Elements whose Instance is already null do not count toward the budget: the window end is
    /// pushed one further so the frame still tries to free 10 real objects.
    /// </summary>
    private void ProcessOut()
    {
        int freed = 0;
        while (_currentOutRegionIndex < _regionsDiffOut.Count)
        {
            SpaceSubdivisionData.SubdivisionRegion subdivisionRegion = _regionsDiffOut[_currentOutRegionIndex];
            // This frame's window of elements. With a budget of 10 and 4 already freed in an
            // earlier region, at most 6 more are tried here. Starting at index 0 with three
            // leading null instances, end grows from 10 to 13 and 10 objects are freed.
            int end = Mathf.Clamp(_currentOutElementIndex + _inOutAmountPerFrame - freed, 0, subdivisionRegion.Elements.Count);
            while (_currentOutElementIndex < end)
            {
                SpaceSubdivisionData.SubdivisionElement subdivisionElement = subdivisionRegion.Elements[_currentOutElementIndex];
                if (subdivisionElement.Instance == null)
                {
                    end = Mathf.Clamp(end + 1, 0, subdivisionRegion.Elements.Count);
                }
                else
                {
                    SceneGameObjectPool.Pool.Destroy(subdivisionElement.Instance, 0f);
                    subdivisionElement.Instance = null;
                    freed++;
                }
                _currentOutElementIndex++;
            }
            // A region is finished only when its last element has been passed. Until then the
            // indices stay where they are and the next frame resumes inside that region.
            if (_currentOutElementIndex == subdivisionRegion.Elements.Count)
            {
                _currentOutElementIndex = 0;
                _currentOutRegionIndex++;
            }
            // Stops once exactly the budget has been spent. Because the window never lets freed
            // exceed the budget, this equality is the only exit before the list is exhausted.
            if (freed == _inOutAmountPerFrame)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Mirror of ProcessOut for regions now in view: instantiates pooled objects for elements with
    /// no Instance, at most _inOutAmountPerFrame per call. Elements that already have an instance
    /// are skipped without using up the budget.
    /// </summary>
    private void ProcessIn()
    {
        int created = 0;
        while (_currentInRegionIndex < _regionsDiffIn.Count)
        {
            SpaceSubdivisionData.SubdivisionRegion subdivisionRegion = _regionsDiffIn[_currentInRegionIndex];
            // Uses the same budget window as ProcessOut, counting created objects. Each element
            // that already has an instance moves end one further.
            int end = Mathf.Clamp(_currentInElementIndex + _inOutAmountPerFrame - created, 0, subdivisionRegion.Elements.Count);
            while (_currentInElementIndex < end)
            {
                SpaceSubdivisionData.SubdivisionElement subdivisionElement = subdivisionRegion.Elements[_currentInElementIndex];
                if (subdivisionElement.Instance != null)
                {
                    end = Mathf.Clamp(end + 1, 0, subdivisionRegion.Elements.Count);
                }
                else
                {
                    // Takes an object from the pool at the element's stored position and rotation.
                    // ProcessOut later returns this Instance to the pool.
                    subdivisionElement.Instance = SceneGameObjectPool.Pool.Instantiate(subdivisionElement.Object, subdivisionElement.Position, subdivisionElement.Rotation) as GameObject;
                    created++;
                }
                _currentInElementIndex++;
            }
            if (_currentInElementIndex == subdivisionRegion.Elements.Count)
            {
                _currentInElementIndex = 0;
                _currentInRegionIndex++;
            }
            if (created == _inOutAmountPerFrame)
            {
                break;
            }
        }
    }

    private void UpdateDiff()
    {
        // An unfinished unload pass keeps its list and indices. New departures are appended after
        // it, so ProcessOut reaches them once the current ones are done.
        if (_currentOutRegionIndex == _regionsDiffOut.Count)
        {
            _regionsDiffOut.Clear();
            _currentOutElementIndex = 0;
            _currentOutRegionIndex = 0;
        }
        // The load list is rebuilt from scratch with every surrounding region, not just the new
        // ones. ProcessIn skips elements that already have an instance, so regions still in view
        // cost only a scan.
        _regionsDiffIn.Clear();
        _currentInElementIndex = 0;
        _currentInRegionIndex = 0;
        if (_surroundingRegions != null)
        {
            foreach (SpaceSubdivisionData.SubdivisionRegion item in _surroundingRegions)
            {
                _regionsDiffIn.Add(item);
            }
        }
        // Regions in the previous set but not in the current one are queued for unloading. With no
        // current set, every previous region goes out.
        if (_lastSurroundingRegions != null)
        {
            foreach (SpaceSubdivisionData.SubdivisionRegion lastSurroundingRegion in _lastSurroundingRegions)
            {
                if (_surroundingRegions == null || !_surroundingRegions.Contains(lastSurroundingRegion))
                {
                    _regionsDiffOut.Add(lastSurroundingRegion);
                }
            }
        }
        // The current set becomes the baseline for the next change.
        _lastSurroundingRegions.Clear();
        if (_surroundingRegions != null)
        {
            _lastSurroundingRegions.AddRange(_surroundingRegions);
        }
    }

    private IEnumerator FreeFlightOverview()
    {
        // The camera starts at the overview position. A fresh visit shows the home screen and
        // picks a random spot; a return from save uses the spot stored in the first saved
        // objective.
        Camera.main.transform.position = _freeFlightController.OverviewCameraPosition.position;
        Camera.main.transform.rotation = _freeFlightController.OverviewCameraPosition.rotation;
        MissionSpot missionSpot;
        if (!_returningFromSave)
        {
            _homeScreen.Show();
            _homeScreen.SetLocationDescription((App.User.Regions.SelectedLevel as MissionData).Location);
            missionSpot = _freeFlightController.RandomMissionSpot;
        }
        else
        {
            missionSpot = _freeFlightController.GetMissionSpot(App.SavedObjectives[0]._from);
        }
        SpawnAirplane(missionSpot.AirplaneSpawnPoint);
        if (_airplane == null)
        {
            yield break;
        }
        // Amphibious airplanes that start on a water spot have their landing gear toggled through
        // the HUD.
        if (missionSpot.SpotType == MissionSpot.SpotPlaceType.Water && App.User.SelectedAirplane.IsAmphibius)
        {
            _hudScreen.ToggleLandingGear();
        }
        if (App.User.SelectedAirplane.IsWater)
        {
            _hudScreen.SetBreaksGroupState(false);
        }
        // Gliders start from the stored in-air snapshot at full throttle, with the gear toggled
        // when it is not fixed.
        if (App.User.SelectedAirplane.IsGlider)
        {
            _airplane.RestoreSnapshot(_freeFlightController.AirplaneStart.AirplaneSnapshot);
            ThrottleChanged(1f);
            _hudScreen.SetThrottle(1f);
            if (!App.User.SelectedAirplane.FixedLandingGear)
            {
                _hudScreen.ToggleLandingGear();
            }
        }
        _mapBounds.SetTarget(_airplane.transform);
        _freeFlightController.Init(_airplane);
        _checkpointController.Init(_airplane);
        missionSpot.ClearMission();
        // A return from save skips the 2.5 s overview pause and the fade to black.
        if (!_returningFromSave)
        {
            yield return new WaitForSeconds(2.5f);
            yield return App.ScreenOverlay.FadeToBlack();
        }
        _homeScreen.Hide();
        // The HUD and free-flight setup happen before the switch to the airplane camera and the
        // fade back in.
        StartFreeFlight();
        _airplane.Aircraft.ChangeCamera();
        _airplane.Aircraft.AircraftCamera.Reset();
        if (_rain != null)
        {
            _rain.InitAirplaneRain(_airplane);
        }
        yield return App.ScreenOverlay.FadeFromBlack();
    }

    private IEnumerator MissionOverview()
    {
        // The mission version of the overview: overview camera and home screen for 2.5 s, fade to
        // black, StartMission, airplane camera, then fade in.
        Camera.main.transform.position = _missionController.OverviewCameraPosition.position;
        Camera.main.transform.rotation = _missionController.OverviewCameraPosition.rotation;
        _homeScreen.Show();
        _homeScreen.SetLocationDescription((App.User.Regions.SelectedLevel as MissionData).Location);
        SpawnAirplane(_missionController.AirplaneSpawnPoint);
        if (_airplane == null)
        {
            yield break;
        }
        _missionController.Init(_airplane);
        if (App.User.SelectedAirplane.IsWater)
        {
            _hudScreen.SetBreaksGroupState(false);
        }
        // Missions with an AirplaneStart begin from its snapshot at full throttle, with the gear
        // toggled when it is not fixed.
        if (_missionController.AirplaneStart != null)
        {
            _airplane.RestoreSnapshot(_missionController.AirplaneStart.AirplaneSnapshot);
            ThrottleChanged(1f);
            _hudScreen.SetThrottle(1f);
            if (!App.User.SelectedAirplane.FixedLandingGear)
            {
                _hudScreen.ToggleLandingGear();
            }
        }
        _mapBounds.SetTarget(_airplane.transform);
        _checkpointController.Init(_airplane);
        if (_missionController != null && _airplane != null && _missionController.LoudWindSound)
        {
            _strongWindAudio.Play();
        }
        yield return new WaitForSeconds(2.5f);
        yield return App.ScreenOverlay.FadeToBlack();
        _homeScreen.Hide();
        StartMission();
        _airplane.Aircraft.ChangeCamera();
        _airplane.Aircraft.AircraftCamera.Reset();
        if (_rain != null)
        {
            _rain.InitAirplaneRain(_airplane);
        }
        yield return App.ScreenOverlay.FadeFromBlack();
    }

    private IEnumerator EndMissionCutscene(bool star1, bool star2, bool star3, int reward, int videoReward, int previousXP, int xpReward)
    {
        // Without a cutscene camera the result screen shows at once. Otherwise the airplane moves
        // from the start to the end position over 2.5 s while a fixed camera watches, and the 2.5
        // s wait matches that move.
        if (_missionController.EndCutseneCameraPosition == null)
        {
            PauseLogic();
            _missionCompleteScreen.Show(star1, star2, star3, reward, videoReward, previousXP, xpReward);
        }
        else
        {
            _airplane.StartCutseneState(_missionController.EndCutseneStartPosition, _missionController.EndCutseneEndPosition, 2.5f);
            _airplane.Aircraft.DisableAllCameras();
            Camera.main.transform.position = _missionController.EndCutseneCameraPosition.position;
            Camera.main.transform.rotation = _missionController.EndCutseneCameraPosition.rotation;
            _hudScreen.Hide();
            if (_rain != null)
            {
                _rain.InitCameraRain();
            }
            yield return new WaitForSeconds(2.5f);
            // The simulation is frozen only after the cutscene, so the airplane can finish its
            // move.
            PauseLogic();
            _missionCompleteScreen.Show(star1, star2, star3, reward, videoReward, previousXP, xpReward);
        }
    }

    private void SetControlArcade()
    {
        // Each control scheme is set through the spawner, which returns the controller that the
        // input handlers below then drive. Only the keyboard scheme shows the rudder.
        _airPlaneController = _airplaneSpawner.SetControlType<ArcadeAirplaneController>(_airplane);
        _hudScreen.ShowRudder(false);
    }

    private void SetControlSimulation()
    {
        _airPlaneController = _airplaneSpawner.SetControlType<SimulationAirplaneController>(_airplane);
        _hudScreen.ShowRudder(false);
    }

    private void SetControlKeyboard()
    {
        _airPlaneController = _airplaneSpawner.SetControlType<KeyboardAirplaneController>(_airplane);
        _hudScreen.ShowRudder(true);
    }

    /// <summary>
    /// The overviews and the LandingReduceSpeed state also call this directly, with 1 or 0. On the
    /// ground with the brakes on, any throttle change flips the HUD brake toggle.
    /// </summary>
    private void ThrottleChanged(float value)
    {
        _airPlaneController.SetThrottle(value);
        if (_airplane.GetCurrentState() == Airplane.State.Landed && _airplane.BrakesEnabled)
        {
            _hudScreen.ToggleBrakes();
        }
        // Tutorial 1 ends when the throttle passes 0.8. Tutorial 7, which hides SlowDown, needs
        // tutorial 5 to have fired and the throttle to be under 0.2.
        _tutorial1EndTrigger.CheckCondition(value > 0.8f);
        _tutorial7StartTrigger.CheckCondition(_tutorial5StartTrigger.Activated && value < 0.2f);
    }

    private void RudderChanged(float value)
    {
        _airPlaneController.SetRudder(value);
    }

    private void ToggleEngines(bool enabled)
    {
        if (enabled)
        {
            _airPlaneController.StartEngines();
        }
        else
        {
            _airPlaneController.StopEngines();
        }
    }

    private void ToggleBrakes(bool enabled)
    {
        // While _landing is set, the brake alert shows exactly when the brakes are off.
        if (enabled)
        {
            _airPlaneController.ActivateWheelsBrake();
            if (_landing)
            {
                _hudScreen.SetBreakAlertState(false);
            }
        }
        else
        {
            _airPlaneController.ReleaseWheelsBrake();
            if (_landing)
            {
                _hudScreen.SetBreakAlertState(true);
            }
        }
    }

    private void TogglePowerUp()
    {
        _airPlaneController.TogglePowerUp();
    }

    private void ToggleLandingGear(bool enabled)
    {
        if (enabled)
        {
            _airPlaneController.OpenLandingGear();
        }
        else
        {
            _airPlaneController.CloseLandingGear();
        }
    }

    private void Calibrate()
    {
        _airPlaneController.Calibrate();
    }

    private void OutOfBounds()
    {
        // A crash already ends the mission, so leaving the bounds after a crash starts no
        // countdown.
        if (_airplane.GetCurrentState() != Airplane.State.Crashed)
        {
            _remaning = _outOfBoundsTime;
            _outOfBounds = true;
            _warningOutOfBounds.Show();
        }
    }

    private void BackToBounds()
    {
        // MissionCompleted and ShowMissionFail also call this, to clear any running countdown and
        // its warning.
        _outOfBounds = false;
        _warningOutOfBounds.Hide();
    }

    private void AiplaneStateChanged(Airplane aiplane, Airplane.State previous, Airplane.State current)
    {
        // Turbulence stops in any state but Flying. Crosswind stops only in states other than
        // Flying and Landing. Their coroutines exit on their next poll.
        if (current != Airplane.State.Flying)
        {
            _turbulence = false;
        }
        if (_crosswind && current != Airplane.State.Flying && current != Airplane.State.Landing)
        {
            _crosswind = false;
        }
        if (current == Airplane.State.Crashed)
        {
            PauseLogic();
            _hudScreen.Hide();
            // The fail screen comes 2 s after the crash through Invoke by method name, with the
            // simulation already frozen.
            Invoke("ShowMissionFailCrash", 2f);
        }
        else if (current == Airplane.State.LandingReduceSpeed)
        {
            // The throttle is cut on both the HUD slider and the controller, so the two stay in
            // step.
            _hudScreen.SetThrottle(0f);
            ThrottleChanged(0f);
        }
    }

    private void AiplaneEnterDropZone()
    {
        _hudScreen.SetDropButtonActive(true);
    }

    private void AiplaneExitDropZone()
    {
        _hudScreen.SetDropButtonActive(false);
    }

    public void AiplaneObjectDropped(DropObject dropObject)
    {
        _hudScreen.SetDropButtonActive(false);
    }

    public void MissionCompleted()
    {
        if (_missionController != null && _airplane != null && _missionController.LoudWindSound)
        {
            _strongWindAudio.Stop();
        }
        _hudScreen.Hide();
        BackToBounds();
        // Star rules: the first star is always given, the second for collecting any star, and the
        // third for finishing without a checkpoint retry.
        bool star1 = true;
        bool star2 = _collectedStars > 0;
        bool star3 = _usedRetrys == 0;
        // XP is read before ApplyXpReward adds this run's gain, so the result screen receives both
        // the old value and the gain.
        int previousXP = App.User.XP;
        int xpReward = ApplyXpReward();
        int reward = ApplyReward(star1, star2, star3);
        int videoReward = 0;
        // The video bonus uses up the availability flag. A reward of 200 with VideoBonusPercentage
        // 0.5 adds 100 coins, and the bonus is never negative.
        if (App.User.VideoRewardAvailable)
        {
            App.User.VideoRewardAvailable = false;
            videoReward = Mathf.RoundToInt(reward * App.Ads.VideoBonusPercentage);
            videoReward = Mathf.Max(0, videoReward);
            App.User.SoftCurrency += videoReward;
        }
        // The unlock check and the save run after every reward is added, so the saved game
        // includes them.
        CheckRegionUnlocked();
        App.SaveGame();
        // Adds one to two persistent PlayerPrefs counters for each completed mission.
        int count = PlayerPrefs.GetInt("OneTimeOfferCount", 0);
        PlayerPrefs.SetInt("OneTimeOfferCount", count + 1);
        count = PlayerPrefs.GetInt("RouletteCount", 0);
        PlayerPrefs.SetInt("RouletteCount", count + 1);
        Analytics.WinLevel(App.LastPlayedLevel.Level, App.LastPlayedLevel.Level.NumberOfStars, _usedRetrys);
        Analytics.CurrencyVariation("MissionReward", null, reward + videoReward);
        // The result screen is shown by EndMissionCutscene, which freezes the simulation first.
        StartCoroutine(EndMissionCutscene(star1, star2, star3, reward, videoReward, previousXP, xpReward));
        App.User.HasCompletedMission = true;
        AMenu.mInstance.showNativeInterstitial(2, 1);
    }

    /// <summary>
    /// A region with a required level unlocks when that level is completed, whatever the star
    /// count. Any other region unlocks once the player's total stars reach StarsNeeded; 24 stars
    /// against StarsNeeded 24 unlocks it.
    /// </summary>
    private void CheckRegionUnlocked()
    {
        int totalStars = App.User.TotalStars();
        foreach (RegionData region in App.User.Regions)
        {
            if (region.LevelRequiredToUnlock != null)
            {
                if (!region.IsUnlocked && region.LevelRequiredToUnlock.IsCompleted)
                {
                    region.Unlock();
                    _regionJustUnlocked = true;
                }
            }
            else if (totalStars >= region.StarsNeeded && !region.IsUnlocked)
            {
                region.Unlock();
                _regionJustUnlocked = true;
            }
        }
    }

    /// <summary>
    /// Star bonuses count only for stars not yet completed on this level, so a replay for the same
    /// stars earns just FixedReward. Win is called last, after the checks have read the old star
    /// state. Only FixedReward is added to SoftCurrency here; the star amounts in the returned
    /// total come from ApplyRewardForStar.
    /// </summary>
    private int ApplyReward(bool star1, bool star2, bool star3)
    {
        MissionData missionData = App.User.Regions.SelectedLevel as MissionData;
        int reward = missionData.FixedReward;
        if (star1 && !missionData.Star1IsCompleted)
        {
            reward += missionData.ApplyRewardForStar(0);
        }
        if (star2 && !missionData.Star2IsCompleted)
        {
            reward += missionData.ApplyRewardForStar(1);
        }
        if (star3 && !missionData.Star3IsCompleted)
        {
            reward += missionData.ApplyRewardForStar(2);
        }
        App.User.SoftCurrency += missionData.FixedReward;
        App.User.Regions.SelectedLevel.Win(star1, star2, star3);
        return reward;
    }

    /// <summary>
    /// FixedXpReward is given every time. XpReward is added on top only while xpAwarded is false on
    /// the mission data.
    /// </summary>
    private int ApplyXpReward()
    {
        MissionData missionData = App.User.Regions.SelectedLevel as MissionData;
        int xpReward = missionData.FixedXpReward;
        if (!missionData.xpAwarded)
        {
            xpReward += missionData.XpReward;
        }
        App.User.XP += xpReward;
        return xpReward;
    }

    private void OnRadioMessage(RadioMsg msg)
    {
        _hudScreen.SetCurrentObjectiveDescription(msg.Message, msg.RadarAlert);
        audio.PlayOneShot(_radioAudio);
    }

    private void ObjectiveStarted(MissionObjective started)
    {
        _currentObjective = started;
        foreach (RadioMsg radioMessage in started.RadioMessages)
        {
            _radio.EnqueueMsg(radioMessage);
        }
        // An objective without radio messages still gets a 4 s message made from its description,
        // so the HUD objective text changes.
        if (started.RadioMessages.Count == 0)
        {
            RadioMsg radioMsg = ScriptableObject.CreateInstance<RadioMsg>();
            radioMsg.Init(started.Description, 4f, false, false, false, false);
            _radio.EnqueueMsg(radioMsg);
        }
        _hudScreen.SetTargetDistanceVisible(false);
        // Follow-target objectives show the distance instead of a timer, even when they are timed.
        if (started.IsTimedObjective && !(started is FollowTargetMissionObjective))
        {
            _hudScreen.SetTargetTimeVisible(true);
            _hudScreen.SetTargetTime(started.RemaningTime);
        }
        if (started is FollowTargetMissionObjective)
        {
            FollowTargetMissionObjective followTargetMissionObjective = started as FollowTargetMissionObjective;
            // The tracker lives until the objective completes or the distance check reports Fail.
            // UpdateDistanceTotarget polls it every frame.
            _airplaneTracker = new FollowAirplaneTracker(_airplane.transform, followTargetMissionObjective.Target, followTargetMissionObjective.MinDistance, followTargetMissionObjective.MaxDistance, followTargetMissionObjective.ToleranceNear, followTargetMissionObjective.ToleranceFar);
            _hudScreen.SetTargetDistanceVisible(true);
            _hudScreen.SetTargetFocusState(true);
            UpdateDistanceTotarget();
        }
        _hudScreen.SetMissionProgressVisible(started.IsProgressMission);
        if (started.IsProgressMission)
        {
            _hudScreen.SetMissionProgress(_currentObjective.GetProgress());
        }
    }

    private void ObjectiveCompleted(MissionObjective completed, MissionObjective next)
    {
        // With no current objective, the checkpoint time save and the HUD timer fall back to the
        // mission timer until the next objective starts.
        _currentObjective = null;
        _airplaneTracker = null;
        _hudScreen.SetTargetDistanceVisible(false);
        _hudScreen.SetTargetFocusState(false);
        if (completed.IsEngineFail)
        {
            _hudScreen.SetEngineFailLabelState(true);
        }
        else
        {
            _hudScreen.SetEngineFailLabelState(false);
        }
        _hudScreen.SetTargetTimeVisible(_missionController.IsTimedMission);
        Analytics.ObjectiveCompleted(App.LastPlayedLevel.Level, completed.Number);
    }

    private void EnterAirCurrent()
    {
        _hudScreen.SetGliderWindState(true);
    }

    private void ExitAirCurrent()
    {
        _hudScreen.SetGliderWindState(false);
    }

    private void ObjectiveTimeOut(MissionObjective objective)
    {
        // Keeps the timed-out objective as current, so a retry can restore its saved remaining
        // time.
        _currentObjective = objective;
        ShowMissionFailOutOfTime();
    }

    private void MissionTimeOut()
    {
        ShowMissionFailOutOfTime();
    }

    private void MissionSpotsLoaded(List<MissionSpot> spots)
    {
        // Landing on a spot opens the free-flight mission window, and leaving the spot closes it.
        _spots = spots;
        foreach (MissionSpot spot in spots)
        {
            spot.LandedSpotEvent += OnLandedSpot;
            spot.LeaveSpotEvent += OnLeaveSpot;
        }
    }

    private void FreeflightObjectiveCompleted(FreeFlightObjective objective)
    {
        App.User.SoftCurrency += objective.GetReward();
        int missionXpReward = App.User.Regions.Selected.FreeFlight.MissionXpReward;
        // The level-up handler is hooked only around this one XP addition, so only this gain can
        // open the popup.
        if (missionXpReward > 0)
        {
            App.User.EventLevelUP += LevelUp;
            App.User.XP += missionXpReward;
            App.User.EventLevelUP -= LevelUp;
        }
        App.SaveGame();
        _hudScreen.ShowMissionCompleted(objective.GetReward(), missionXpReward);
        Analytics.CurrencyVariation("FreeflightMissionReward", null, objective.GetReward());
        CheckEnoughtCoins();
        // Turns back on every radar marker that FreeflightObjectiveStarted limited to the mission
        // spot.
        foreach (VisibleOnRadar item in _visibleOnRadar)
        {
            item.enabled = true;
        }
        _hudScreen.ClearRadarObjectives();
        if (objective.IsProgressMission)
        {
            _hudScreen.SetPassengerCounterState(false);
        }
        // Replaces any remaining objective messages with the completion message and the standard
        // prompt.
        _radio.Clear();
        RadioMsg radioMsg = ScriptableObject.CreateInstance<RadioMsg>();
        radioMsg.Init("FreeFlightRadioMessage1_5", 10f, false, false, false, false);
        _radio.EnqueueMsg(radioMsg);
        RadioMsg radioMsg2 = ScriptableObject.CreateInstance<RadioMsg>();
        radioMsg2.Init("FreeFlightRadioMessage1_3", 30f, false, true, false, false);
        _radio.EnqueueMsg(radioMsg2);
        Analytics.CompleteMissionFreeFlight(objective, 0f);
    }

    private void FreeflightObjectiveStarted(FreeFlightObjective objective)
    {
        foreach (VisibleOnRadar item in _visibleOnRadar)
        {
            // Only the objective's own mission spot stays on radar while it runs.
            item.enabled = item.gameObject == objective.MissionSpot.gameObject;
        }
        _hudScreen.AddFreeFlightObjective(objective);
        _radio.Clear();
        foreach (RadioMsg message in objective.RadioMessages())
        {
            _radio.EnqueueMsg(message);
        }
    }

    private void FreeflightObjectiveTimeOut(FreeFlightObjective objective)
    {
        foreach (VisibleOnRadar item in _visibleOnRadar)
        {
            item.enabled = true;
        }
        _hudScreen.ClearRadarObjectives();
        if (objective.IsProgressMission)
        {
            _hudScreen.SetPassengerCounterState(false);
        }
    }

    private void FreeflightObjectiveProgress(int partial, int total)
    {
        _hudScreen.UpdatePassengerCounter(partial, total);
        // Until the count reaches the total, the HUD shows the passenger flux for a full airplane
        // load.
        if (partial != total)
        {
            _hudScreen.ShowPassengerFlux(App.User.SelectedAirplane.PassengersCapacity, false);
        }
    }

    private void FreeflightObjectiveProgressPrepare(int partial)
    {
        _hudScreen.ShowPassengerFlux(partial, true);
    }

    public void OnLandedSpotRandom()
    {
        // Needs MissionSpotsLoaded to have filled _spots. Random.Range with int arguments excludes
        // the upper bound, so the index is always within the list.
        OnLandedSpot(_spots[UnityEngine.Random.Range(0, _spots.Count)]);
    }

    private void OnLandedSpot(MissionSpot spot)
    {
        if (App.User.SelectedAirplane.IsGlider)
        {
            _hudScreen.GliderFlyAgainState(true);
        }
        // Landing while an objective is active offers nothing. Otherwise a coin spot pays the
        // flight-time reward and is cleared, and then any objectives the spot offers are listed.
        if (!_freeFlightController.IsObjectiveActive())
        {
            if (spot.CurrentType == MissionSpot.MissionType.Coin)
            {
                int rewardFlightTime = _freeFlightController.GetRewardFlightTime();
                App.User.SoftCurrency += rewardFlightTime;
                _hudScreen.GainedCash(rewardFlightTime);
                CheckEnoughtCoins();
                spot.ClearMission();
                Analytics.CurrencyVariation("FreeflightMissionReward", null, rewardFlightTime);
            }
            List<FreeFlightObjective> list = spot.GetObjectives();
            if (list.Count > 0)
            {
                _freeFlightMissionScreen.ShowWindow(true);
                _freeFlightMissionScreen.SetUpList(list);
            }
        }
        Analytics.AirportLandFreeFlight(spot);
    }

    private void StartFreeFlightMission(FreeFlightObjective objective)
    {
        _freeFlightMissionScreen.HideWindow();
        _freeFlightController.StartObjective(objective);
        // Progress objectives get the passenger counter, starting at the objective's current
        // count.
        if (objective.IsProgressMission)
        {
            _hudScreen.SetPassengerCounterState(true);
            _hudScreen.UpdatePassengerCounter(objective.ProgressPartial, objective.ProgressTotal);
        }
        Analytics.StarMissionFreeFlight(objective);
    }

    private void OnLeaveSpot(MissionSpot spot)
    {
        _freeFlightMissionScreen.HideWindow();
    }

    private void StarCollected(CollectableStar star)
    {
        _collectedStars++;
        audio.PlayOneShot(_collectStarAudio);
        _hudScreen.ShowCollectStar();
    }

    private void FailLogic()
    {
        // Shared teardown for every failure: stops the wind sound, freezes the simulation, hides
        // the HUD, and hides and resets the landing tips.
        if (_missionController != null && _airplane != null && _missionController.LoudWindSound)
        {
            _strongWindAudio.Stop();
        }
        PauseLogic();
        _hudScreen.Hide();
        TipSystemManager.Hide("SlowDown", 0f);
        TipSystemManager.Reset("SlowDown");
        TipSystemManager.Hide("WheelBrake", 0f);
        TipSystemManager.Reset("WheelBrake");
    }

    private void ShowMissionFailCrash()
    {
        FailLogic();
        ShowMissionFail(Localization.Get("MissionFailCauseCrash"));
    }

    private void ShowMissionFailOutOfTime()
    {
        FailLogic();
        ShowMissionFail(Localization.Get("MissionFailCauseOutOfTime"));
    }

    private void ShowMissionFailDistance()
    {
        FailLogic();
        ShowMissionFail(Localization.Get("MissionFailCheckDistance"));
    }

    public void ShowMissionFailAngle()
    {
        FailLogic();
        ShowMissionFail(Localization.Get("MissionFailCheckAngle"));
    }

    private void ShowMissionFailOutOfBounds()
    {
        FailLogic();
        // Out-of-bounds and max-altitude failures pass canRetry false, so no checkpoint retry is
        // offered.
        ShowMissionFail(Localization.Get("MissionFailOutOfBounds"), false);
    }

    private void ShowMissionFailMaxAltitude()
    {
        FailLogic();
        ShowMissionFail(Localization.Get("MissionFailMaxAltitude"), false);
    }

    private void MissionFail(int position)
    {
        FailLogic();
        // The position gets an ordinal suffix: 1, 2 and 3 have their own keys, and any other value
        // uses the fourth key. For example, 2 becomes "2" followed by the second-place
        // abbreviation.
        string place = position.ToString();
        if (position == 1)
        {
            place += Localization.Get("HudRaceAbreviationFirst");
        }
        else if (position == 2)
        {
            place += Localization.Get("HudRaceAbreviationSecond");
        }
        else if (position == 3)
        {
            place += Localization.Get("HudRaceAbreviationThird");
        }
        else
        {
            place += Localization.Get("HudRaceAbreviationForth");
        }
        ShowMissionFail(string.Format(Localization.Get("MissionFailRacePlace"), place));
    }

    private void MissionFailWing()
    {
        FailLogic();
        ShowMissionFail(Localization.Get("MissionFailWingWalkerFell"));
    }

    private void ShowMissionFail(string cause, bool canRetry = true)
    {
        // Retry is offered only when a checkpoint has been reached and the cause allows it.
        _missionFailScreen.Show(_retryMissionPrice, _checkpointController.HasCheckpoint() && canRetry, cause);
        BackToBounds();
        Analytics.FailLevel(App.LastPlayedLevel.Level);
        if (_freeFlightController != null)
        {
            Analytics.CrashedFreeFlight();
        }
        AMenu.mInstance.showNativeInterstitial(2, 0);
    }

    private void ChangedRacePosition(int position)
    {
        _hudScreen.ChangePosition(position);
    }

    private void ShowHud()
    {
        _homeScreen.Hide();
        _hudScreen.Show();
    }

    private void ShowHome()
    {
        _homeScreen.Show();
        _hudScreen.Hide();
    }

    private void ExitMission()
    {
        if (_freeFlightController != null)
        {
            Analytics.ExitFreeFlight();
        }
        App.SaveGame();
        App.GotoModeSelect(App.User.Regions.Selected);
    }

    private void MissionContinue()
    {
        if (_regionJustUnlocked)
        {
            App.GotoModeSelect(App.User.Regions.Top);
        }
        else
        {
            App.GotoModeSelect(App.User.Regions.Selected);
        }
    }

    private void RestartMission()
    {
        // Reloads the whole level, unlike RetryMission, which keeps the scene and jumps back to a
        // checkpoint.
        App.PlayLevel(App.LastPlayedLevel.Level);
    }

    private void RetryMission()
    {
        // Each retry costs the third star. GameTime, the controller and the moving objects are
        // resumed here, then the checkpoint controller places the airplane: AutoRestore in free
        // flight, the last checkpoint in missions.
        _usedRetrys++;
        _landing = false;
        GameTime.Resume();
        _airPlaneController.Calibrate();
        _airPlaneController.Resume();
        foreach (FollowTrackAI followTrackAI in _movingObjects)
        {
            followTrackAI.Resume();
        }
        _missionFailScreen.Hide();
        _hudScreen.Show();
        CheckpointTrigger checkpointTrigger = _freeFlightController != null ? _checkpointController.AutoRestore() : _checkpointController.RestoreLastCheckPoint(0);
        _hudScreen.SetThrottle(1f);
        // Restores the time saved in OnEnterCheckpoint, to the mission timer if it has one,
        // otherwise to the current timed objective.
        if (_missionController != null && _missionController.IsTimedMission)
        {
            _missionController.RemaningTime = _currentMissionSavedRemaningTime;
        }
        else if (_currentObjective != null && _currentObjective.IsTimedObjective)
        {
            _currentObjective.RemaningTime = _currentMissionSavedRemaningTime;
        }
        if (checkpointTrigger != null)
        {
            Analytics.RetryLevel(App.LastPlayedLevel.Level, checkpointTrigger);
        }
        if (_freeFlightController != null)
        {
            Analytics.RespawnAirplaneFreeFlight(_freeFlightController.GetObjective());
        }
        // Tutorial triggers 5, 6 and 7 are reset for the retried approach.
        _tutorial5StartTrigger.Reset();
        _tutorial7StartTrigger.Reset();
        _tutorial6StartTrigger.Reset();
    }

    private IEnumerator RetryMissionFade()
    {
        // Runs RetryMission behind a fade to black so the checkpoint jump is hidden, then shows
        // the try-again message after fading back in.
        yield return App.ScreenOverlay.FadeToBlack();
        RetryMission();
        yield return App.ScreenOverlay.FadeFromBlack();
        _hudScreen.ShowTryAgain();
    }

    private void OnEnterCheckpoint()
    {
        _hudScreen.ShowCheckPoint();
        // When saving, the mission-wide timer takes priority over the objective timer.
        if (_missionController != null && _missionController.IsTimedMission)
        {
            _currentMissionSavedRemaningTime = _missionController.RemaningTime;
        }
        else if (_currentObjective != null && _currentObjective.IsTimedObjective)
        {
            _currentMissionSavedRemaningTime = _currentObjective.RemaningTime;
        }
        audio.PlayOneShot(_checkpointAudio);
    }

    private void ToglePauseGame()
    {
        // Pausing also requests an interstitial; resuming does not.
        if (_paused)
        {
            Resume();
            return;
        }
        Pause();
        AMenu.mInstance.showInterstitial(4,0);
    }

    private void DropPressed()
    {
        if (_airplane != null)
        {
            if (_currentObjective != null)
            {
                // With an objective active, the drop count and interval come from it as a
                // DropMissionObjective. With none, one object drops at a 0.1 interval.
                DropMissionObjective dropMissionObjective = (DropMissionObjective)_currentObjective;
                _airplane.DropObject(dropMissionObjective.NumberOfObjects, dropMissionObjective.DropsInterval);
            }
            else
            {
                _airplane.DropObject(1, 0.1f);
            }
        }
    }

    public void PauseLogic()
    {
        // Freezes game time, the controller, the airplane and the track-following objects without
        // touching the UI or _paused. Result screens and popups call it directly, and Pause and
        // LevelUpPause wrap it.
        GameTime.Pause();
        if (_airPlaneController)
        {
            _airPlaneController.Pause();
        }
        if (_airplane)
        {
            _airplane.Pause();
        }
        foreach (FollowTrackAI followTrackAI in _movingObjects)
        {
            followTrackAI.Pause();
        }
    }

    public void Pause()
    {
        // Full player pause. It also shows the pause screen (with the free-flight flag), mutes
        // audio, unlocks rotation and ends the turbulence and crosswind loops, which Resume starts
        // again.
        _paused = true;
        PauseLogic();
        _pauseScreen.Show(_freeFlightController != null);
        _hudScreen.Hide();
        AudioListener.volume = 0f;
        App.EnableRotation();
        _turbulence = false;
        _crosswind = false;
    }

    public void LevelUpPause()
    {
        // Level-up version of Pause. It sets _paused so Update stops, but shows no pause screen
        // and leaves rotation and the weather loops alone.
        _paused = true;
        PauseLogic();
        _hudScreen.Hide();
        AudioListener.volume = 0f;
    }

    public void LevelUpResume()
    {
        _paused = false;
        ResumeLogic();
        _hudScreen.Show();
        AudioListener.volume = 1f;
    }

    public void ResumeLogic()
    {
        GameTime.Resume();
        // The controller is recalibrated before it resumes, as RetryMission also does.
        _airPlaneController.Calibrate();
        _airPlaneController.Resume();
        _airplane.Resume();
        foreach (FollowTrackAI followTrackAI in _movingObjects)
        {
            followTrackAI.Resume();
        }
    }

    public void Resume()
    {
        _paused = false;
        ResumeLogic();
        _pauseScreen.Hide();
        _hudScreen.Show();
        AudioListener.volume = 1f;
        App.LockRotation();
        // Turbulence restarts every time, and its coroutine decides each tick by altitude.
        // Crosswind restarts only in Flying or Landing, the states in which AiplaneStateChanged
        // keeps it.
        SetupTurbulence();
        if (_airplane.GetCurrentState() == Airplane.State.Flying || _airplane.GetCurrentState() == Airplane.State.Landing)
        {
            SetupCrosswind();
        }
    }

    private void UpdateRadar()
    {
        if (_hudScreen != null)
        {
            // The radar uses the airplane's ground-plane position (x, z) and its heading in
            // degrees.
            _hudScreen.UpdateRadar(new Vector2(_airplane.Position.x, _airplane.Position.z), _airplane.Aircraft.GetHeadingDegrees());
        }
    }

    private void UpdateDistanceTotarget()
    {
        if (_airplaneTracker != null)
        {
            float distance = 0f;
            FollowAirplaneTracker.State state = _airplaneTracker.Calculate(out distance);
            // The tracker reports distance in meters, and the HUD shows it in feet. The TooClose
            // and TooFar states drive the HUD warning flags.
            _hudScreen.SetTargetDistance(distance * Conversions.MetersToFeet, state == FollowAirplaneTracker.State.TooClose, state == FollowAirplaneTracker.State.TooFar);
            _hudScreen.UpdateTargetFocus(_airplaneTracker.GetTargetPosition());
            if (state == FollowAirplaneTracker.State.Fail)
            {
                // The tracker is dropped before the failure, so the next frame cannot report Fail
                // again.
                _airplaneTracker = null;
                _hudScreen.SetTargetFocusState(false);
                ShowMissionFailDistance();
            }
        }
    }

    private void UpdateMissionProgress()
    {
        if (_currentObjective != null && _currentObjective.IsProgressMission)
        {
            _hudScreen.SetMissionProgress(_currentObjective.GetProgress());
        }
    }

    /// <summary>
    /// Tutorial callbacks. Awake binds each to one TriggerHelper, and each fires from that helper's
    /// CheckCondition calls in Update, ThrottleChanged or the CheckTutorial methods below.
    /// </summary>
    private void OnTutorial1Trigger()
    {
        TipSystemManager.Hide("Accelerate", 0f);
    }

    private void OnTutorial2Trigger()
    {
        _airplane.ElevatorEnabled = true;
        TipSystemManager.ShowTip("TiltToPull", 0f);
    }

    private void OnTutorial3Trigger()
    {
        TipSystemManager.Hide("TiltToPull", 0f);
        TipSystemManager.ShowTip("TiltSideways", 1f);
        TipSystemManager.Hide("TiltSideways", 6f);
        _airplane.SteerEnabled = true;
        _airplane.AileronEnabled = true;
        _airplane.RudderEnabled = true;
    }

    private void OnTutorial4Trigger()
    {
        TipSystemManager.ShowTip("Objectives", 0f);
        TipSystemManager.Hide("Objectives", 7f);
    }

    private void OnTutorial5Trigger()
    {
        TipSystemManager.ShowTip("SlowDown", 0f);
    }

    private void OnTutorial6Trigger()
    {
        TipSystemManager.ShowTip("WheelBrake", 0f);
        TipSystemManager.Hide("WheelBrake", 8f);
    }

    private void OnTutorial7Trigger()
    {
        TipSystemManager.Hide("SlowDown", 0f);
    }

    private void OnTutorial8Trigger()
    {
        TipSystemManager.ShowTip("LandingGear", 0f);
        TipSystemManager.Hide("LandingGear", 8f);
    }

    private void OnTutorial9Trigger()
    {
        TipSystemManager.ShowTip("Checkpoints", 0f);
        TipSystemManager.Hide("Checkpoints", 8f);
    }

    private void OnTutorial10Trigger()
    {
        TipSystemManager.ShowTip("GameSpeed", 2f);
        TipSystemManager.Hide("GameSpeed", 8f);
    }

    private void OnAchievementTrigger()
    {
        App.Achievements.RegisterAchievement(AchievementManager.AchievementType.SpeedOfSound, 100f);
    }

    private void CheckTutorial1Conditions()
    {
        // On level 0, trigger 2 needs over 70 knots during Takeoff or GainAltitude. Trigger 3
        // needs more than 700 units from the first objective or an altitude above 40. Triggers 9
        // and 10 follow at 1200 and 2700 units.
        if (_currentLevelNumber == 0)
        {
            float distance = Vector3.Distance(_airplane.Position, _missionController.GetFirstObjective().transform.position);
            _tutorial2StartTrigger.CheckCondition((_airplane.GetCurrentState() == Airplane.State.Takeoff || _airplane.GetCurrentState() == Airplane.State.GainAltitude) && _airplane.Aircraft.GetAirspeedKnots() > 70f);
            _tutorial3StartTrigger.CheckCondition(distance > 700f || _airplane.GetRelativeAltitude() > 40f);
            _tutorial9StartTrigger.CheckCondition(distance > 1200f);
            _tutorial10StartTrigger.CheckCondition(distance > 2700f);
        }
    }

    private void CheckTutorial2Conditions()
    {
        // On level 11, trigger 5 needs the airplane within 2000 units of the last objective.
        // Trigger 6 needs trigger 5 to have fired and the airplane to be landing, taxiing or
        // taking off.
        if (_currentLevelNumber == 11)
        {
            float distance = Vector3.Distance(_airplane.Position, _missionController.GetLastObjective().transform.position);
            _tutorial5StartTrigger.CheckCondition(distance < 2000f);
            _tutorial6StartTrigger.CheckCondition(_tutorial5StartTrigger.Activated && (_airplane.GetCurrentState() == Airplane.State.Landing || _airplane.GetCurrentState() == Airplane.State.Taxing || _airplane.GetCurrentState() == Airplane.State.Takeoff));
        }
    }

    private void CheckTutorial3Conditions()
    {
        // On level 3, trigger 8 needs the airplane to be Flying more than 700 units from the first
        // objective.
        if (_currentLevelNumber == 3)
        {
            float distance = Vector3.Distance(_airplane.Position, _missionController.GetFirstObjective().transform.position);
            _tutorial8StartTrigger.CheckCondition(distance > 700f && _airplane.GetCurrentState() == Airplane.State.Flying);
        }
    }

    private void CheckTutorial4Conditions()
    {
        // On level 1, trigger 4 needs the airplane more than 900 units from the first objective.
        if (_currentLevelNumber == 1)
        {
            float distance = Vector3.Distance(_airplane.Position, _missionController.GetFirstObjective().transform.position);
            _tutorial4StartTrigger.CheckCondition(distance > 900f);
        }
    }

    private void Update()
    {
        // While paused nothing below runs, so the out-of-bounds and altitude countdowns also stop.
        if (_paused)
        {
            return;
        }
        if (_airplane != null)
        {
            float airspeedKnots = _airplane.Aircraft.GetAirspeedKnots();
            _hudScreen.SetHudInfo(airspeedKnots, _airplane.GetRelativeAltitude(), _airplane.Aircraft.GetRateOfClimbFPM());
            // Each frame, airspeed above 659 knots is passed to the achievement trigger.
            _achievementTrigger.CheckCondition(airspeedKnots > 659f);
            if (TipSystemManager.Enabled)
            {
                CheckTutorial1Conditions();
                CheckTutorial2Conditions();
                CheckTutorial3Conditions();
                CheckTutorial4Conditions();
            }
            UpdateRadar();
            // Streaming runs only when terrain detail is on in the quality settings. Each frame
            // moves at most _inOutAmountPerFrame objects out and the same number in.
            if (_navigator != null && App.Quality.TerrainDetail)
            {
                _navigator.UpdateSurroundingRegions(_airplane.Position, _mapDetailViewRegions, ref _surroundingRegions);
                ProcessOut();
                ProcessIn();
            }
            // Gear alert rules. Between altitude 10 and 250, descending and under 80% of
            // CruiseSpeedEnd, it warns when the gear is up. Above 250 and under 70%, it warns when
            // the gear is down. With CruiseSpeedEnd 100, altitude 120, 75 knots and descending, it
            // alerts if the gear is up.
            if (_airplane.GetRelativeAltitude() > 10f && _airplane.GetRelativeAltitude() < 250f && airspeedKnots < App.User.SelectedAirplane.CruiseSpeedEnd * 0.8f && _airplane.Aircraft.GetRateOfClimbFPM() < 0f)
            {
                if (!_airplane.LandingGearEnabled)
                {
                    _hudScreen.SetLandingGearAlertState(true);
                }
                else
                {
                    _hudScreen.SetLandingGearAlertState(false);
                }
            }
            else if (_airplane.GetRelativeAltitude() > 250f && airspeedKnots < App.User.SelectedAirplane.CruiseSpeedEnd * 0.7f)
            {
                if (_airplane.LandingGearEnabled)
                {
                    _hudScreen.SetLandingGearAlertState(true);
                }
                else
                {
                    _hudScreen.SetLandingGearAlertState(false);
                }
            }
            else
            {
                _hudScreen.SetLandingGearAlertState(false);
            }
            // The brake alert is forced off unless landing. Entering Landing with the brakes off
            // turns it on and sets _landing, and reaching Flying again clears _landing.
            if (!_landing)
            {
                _hudScreen.SetBreakAlertState(false);
            }
            if (_airplane.GetCurrentState() == Airplane.State.Landing && !_landing && !_airplane.BrakesEnabled)
            {
                _hudScreen.SetBreakAlertState(true);
                _landing = true;
            }
            if (_airplane.GetCurrentState() == Airplane.State.Flying)
            {
                _landing = false;
            }
        }
        if (_outOfBounds)
        {
            // The countdown shows whole seconds rounded up, so 12.3 left shows 13. Going below
            // zero fails the mission without a retry.
            if ((_remaning -= GameTime.DeltaTime) < 0f)
            {
                _outOfBounds = false;
                ShowMissionFailOutOfBounds();
            }
            else
            {
                _warningOutOfBounds.SetCountDownValue(Mathf.CeilToInt(_remaning));
            }
        }
        if (_isOverMaxAltitude)
        {
            // On expiry, _altitudeCheck is cleared to stop the altitude coroutine before the fail
            // screen opens.
            if ((_altitudeTimer -= GameTime.DeltaTime) < 0f)
            {
                _isOverMaxAltitude = false;
                _altitudeCheck = false;
                _warningMaxAltitude.Hide();
                ShowMissionFailMaxAltitude();
            }
            else
            {
                _warningMaxAltitude.SetCountDownValue(Mathf.CeilToInt(_altitudeTimer));
            }
        }
        // An objective timer takes priority over the mission timer on the HUD.
        if (_currentObjective != null && _currentObjective.IsTimedObjective)
        {
            _hudScreen.SetTargetTime(_currentObjective.RemaningTime);
        }
        else if (_missionController != null && _missionController.IsTimedMission)
        {
            _hudScreen.SetTargetTime(_missionController.RemaningTime);
        }
        UpdateDistanceTotarget();
        UpdateMissionProgress();
        if (_missionController != null && _airplane != null && _missionController.IsWingWalking)
        {
            // Wing-walking passes the airplane's roll as its z Euler angle, which Unity reports in
            // the 0..360 range.
            _hudScreen.UpdateWingAngle(_airplane.transform.eulerAngles.z);
        }
    }

    private void ToggleTimeScale()
    {
        // Cycles the speed 1 → 2 → 1.
        if (_timeScale < 2)
        {
            _timeScale++;
        }
        else
        {
            _timeScale = 1;
        }
        Time.timeScale = _timeScale;
    }

    private void OnApplicationPause(bool paused)
    {
        // Unity calls this with false when the app comes back to the foreground. Unless a result
        // screen is open, the game then returns paused.
        if (!paused && !_missionFailScreen.IsActive() && !_missionCompleteScreen.IsActive())
        {
            Pause();
        }
    }

    private void BalloonCollected()
    {
        // The coin reward is at least 100 and the XP is capped at 10, so BalloonReward 50 pays 100
        // and BalloonXpReward 25 gives 10. The XP uses the same short-lived level-up hook as
        // free-flight objectives.
        int reward = Mathf.Max(100, App.User.Regions.Selected.FreeFlight.BalloonReward);
        _hudScreen.GainedCash(reward);
        App.User.SoftCurrency += reward;
        Analytics.CurrencyVariation("FreeflightBalloon", null, reward);
        audio.PlayOneShot(_collectBalloonAudio);
        CheckEnoughtCoins();
        int xpReward = Mathf.Clamp(App.User.Regions.Selected.FreeFlight.BalloonXpReward, 0, 10);
        if (xpReward > 0)
        {
            App.User.EventLevelUP += LevelUp;
            App.User.XP += xpReward;
            _hudScreen.GainedXp(xpReward);
            App.User.EventLevelUP -= LevelUp;
        }
    }

    private void LevelUp(int level)
    {
        // Freezes the game without the pause screen until the popup closes. The close handler
        // unhooks itself, so one close resumes once.
        _levelUpPopup.EventPopUpClosed += LevelUpPopUpClose;
        _levelUpPopup.Show();
        LevelUpPause();
    }

    private void LevelUpPopUpClose()
    {
        _levelUpPopup.EventPopUpClosed -= LevelUpPopUpClose;
        LevelUpResume();
    }

    private void CheckEnoughtCoins()
    {
        // Checks the airplanes of the mission at index 3 of the Top region. An airplane with no
        // IapId that isn't owned, costing more than the start mark but no more than the current
        // balance, opens the popup 2 s later. Start 900, cost 1000 and balance 1050 alert and
        // raise the mark to 1050, so that airplane cannot alert again.
        MissionData missionData = App.User.Regions.Top[3] as MissionData;
        int softCurrency = App.User.SoftCurrency;
        bool enoughCoins = false;
        foreach (AirplaneData missionAirplane in missionData.MissionAirplanes)
        {
            if (missionAirplane.StoreItem.IapId == null && !App.User.Inventory.Contains(missionAirplane) && _startSoftCurrency < missionAirplane.StoreItem.SoftCurrencyCost && softCurrency >= missionAirplane.StoreItem.SoftCurrencyCost)
            {
                _startSoftCurrency = softCurrency;
                enoughCoins = true;
                break;
            }
        }
        if (enoughCoins)
        {
            Invoke("AlertEnoughCoins", 2f);
        }
    }

    private void AlertEnoughCoins()
    {
        // Freezes through PauseLogic only and leaves _paused as it was. CancelPopup reads that
        // flag to decide how to resume.
        PauseLogic();
        InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        screen.Show();
        screen.Setup(Localization.Get("PopupTitlePilot"), string.Format(Localization.Get("FreeFlightEnoughtCoins"), App.User.Regions.Top.Title), InfoPopupScreen.PopupButtonNo, InfoPopupScreen.PopupButtonYes);
        screen.EventButtonPressed += GotoSpecialMission;
        screen.EventCancelPressed += CancelPopup;
    }

    private void GotoSpecialMission()
    {
        InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        screen.EventButtonPressed -= GotoSpecialMission;
        screen.EventCancelPressed -= CancelPopup;
        // Stores the free-flight objectives in App.SavedObjectives before leaving. LevelLoaded
        // restores them on the next free-flight load.
        App.SavedObjectives = _freeFlightController.SaveObjectives();
        App.GotoModeSelect(null);
    }

    private void CancelPopup()
    {
        InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        screen.EventButtonPressed -= GotoSpecialMission;
        screen.EventCancelPressed -= CancelPopup;
        // If the player had paused, toggling runs the full Resume. Otherwise only the PauseLogic
        // freeze from AlertEnoughCoins is undone.
        if (_paused)
        {
            ToglePauseGame();
        }
        else
        {
            ResumeLogic();
        }
    }

    private void ResetGliderFreeFlight()
    {
        // Handler for the glider fly-again button, which Awake hooks only when the selected
        // airplane is a glider.
        _freeFlightController.ResetGlider();
    }
}
