/*
 * Runs free flight. On Awake it gathers every MissionSpot and listens for landings and departures.
 * After Init, each frame it lets each spot check the airplane, adds up airborne time and advances
 * the active objective. A progress objective gains one unit per _boardingInterval while the
 * airplane sits on its start spot. It completes on landing at its target spot with full progress,
 * or is cleared when its timer runs out. GetRewardFlightTime turns flight time into coins and
 * resets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Free flight: the spots, the running objective on game time and the flight time paid at coin spots.
/// </summary>
public class FreeFlightController : MonoBehaviour
{
    [SerializeField]
    private Transform _overviewCameraPosition;

    [SerializeField]
    private AirplaneStart _airplaneStart;

    [SerializeField]
    private float _coinsPerMinute = 60f;

    [SerializeField]
    private float _boardingInterval = 1f;

    public Action<FreeFlightObjective> EventObjectiveCompleted;

    public Action<FreeFlightObjective> EventObjectiveStarted;

    public Action<FreeFlightObjective> EventObjectiveTimeOut;

    public Action<int, int> EventObjectiveProgress;

    public Action<int> EventObjectiveProgressPrepare;

    public Action<List<MissionSpot>> EventSpotsLoaded;

    private List<MissionSpot> _spots;

    private Airplane _airplane;

    private FreeFlightObjective _objective;

    private MissionSpot _landedSpot;

    private float _flightTime;

    private float _boarding;

    public Transform OverviewCameraPosition
    {
        get { return _overviewCameraPosition; }
    }

    public AirplaneStart AirplaneStart
    {
        get { return _airplaneStart; }
    }

    public MissionSpot RandomMissionSpot
    {
        // Range with int bounds excludes the upper one, so any spot can be picked; an empty list
        // fails.
        get { return _spots[UnityEngine.Random.Range(0, _spots.Count)]; }
    }

    private void Awake()
    {
        _spots = new List<MissionSpot>(FindObjectsOfType<MissionSpot>());
        foreach (MissionSpot spot in _spots)
        {
            spot.LandedSpotEvent += OnLandedSpot;
            spot.LeaveSpotEvent += OnLeaveSpot;
        }
    }

    private void Start()
    {
        EventSpotsLoaded?.Invoke(_spots);
    }

    public void Init(Airplane airplane)
    {
        _airplane = airplane;
    }

    public MissionSpot GetMissionSpot(string name)
    {
        return _spots.Find(s => s.name == name);
    }

    public bool IsObjectiveActive()
    {
        return _objective != null;
    }

    public FreeFlightObjective GetObjective()
    {
        return _objective;
    }

    public int GetRewardFlightTime()
    {
        // Example: 90 seconds of flight at 60 coins per minute rounds to 90 coins; at 30 per
        // minute it gives 45.
        int reward = Mathf.RoundToInt(_flightTime * _coinsPerMinute / 60f);
        _flightTime = 0f;
        return reward;
    }

    public void StartObjective(FreeFlightObjective objective)
    {
        _objective = objective;
        // The boarding timer restarts so that the first unit takes a full interval.
        _boarding = 0f;
        objective.Begin();
        EventObjectiveStarted?.Invoke(objective);
        if (objective.IsProgressMission)
        {
            EventObjectiveProgressPrepare?.Invoke(objective.ProgressTotal);
        }
    }

    public void ResetGlider()
    {
        _airplane.RestoreSnapshot(_airplaneStart.AirplaneSnapshot);
    }

    public List<SavedObjective> SaveObjectives()
    {
        // The active objective's start spot takes precedence; otherwise the spot the airplane sits
        // on is used.
        MissionSpot spot = _objective != null ? _objective.From : _landedSpot;
        if (spot == null || spot.GetObjectives().Count == 0)
        {
            return null;
        }
        // Each objective offered at that spot is saved by name, and only the running one is marked
        // active.
        return spot.GetObjectives().ConvertAll(o => new SavedObjective { _from = spot.name, _objective = o.name, _active = o == _objective });
    }

    private void Update()
    {
        if (_airplane == null)
        {
            return;
        }
        foreach (MissionSpot spot in _spots)
        {
            spot.Check(_airplane);
        }
        Airplane.State state = _airplane.GetCurrentState();
        // Every state except Landed and Taxing counts as flight time.
        if (state != Airplane.State.Landed && state != Airplane.State.Taxing)
        {
            _flightTime += GameTime.DeltaTime;
        }
        if (_objective == null)
        {
            return;
        }
        // The boarding timer advances only while the airplane is on the start spot and progress is
        // below the total, because && stops at the first false condition. It keeps its value
        // between stays.
        if (_objective.IsProgressMission && _landedSpot == _objective.From && _objective.ProgressPartial < _objective.ProgressTotal && (_boarding += GameTime.DeltaTime) >= _boardingInterval)
        {
            _boarding = 0f;
            _objective.ProgressPartial++;
            EventObjectiveProgress?.Invoke(_objective.ProgressPartial, _objective.ProgressTotal);
        }
        // The countdown runs even while boarding. The field is cleared before the event, so
        // listeners see no active objective.
        if ((_objective.RemaningTime -= GameTime.DeltaTime) < 0f)
        {
            FreeFlightObjective objective = _objective;
            _objective = null;
            EventObjectiveTimeOut?.Invoke(objective);
        }
    }

    private void OnLandedSpot(MissionSpot spot)
    {
        _landedSpot = spot;
        // Completion needs both the target spot and full progress; landing with partial progress
        // only records the spot.
        if (_objective != null && spot == _objective.MissionSpot && _objective.ProgressPartial == _objective.ProgressTotal)
        {
            FreeFlightObjective objective = _objective;
            _objective = null;
            objective.gameObject.SetActive(false);
            EventObjectiveCompleted?.Invoke(objective);
        }
    }

    private void OnLeaveSpot(MissionSpot spot)
    {
        _landedSpot = null;
    }
}
