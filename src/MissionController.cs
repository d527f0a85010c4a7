/*
 * Runs one mission. Awake gathers the child objectives, Init binds the airplane and finds the
 * scene's stars and AI racers, and StartMission starts the clocks and the first objective. On each
 * unpaused frame, Update ticks the mission and objective timers, collects stars, tracks race
 * position and wing-walker roll, and moves to the next objective once the current one reports
 * done. Results leave only through the Event* actions, and Init must precede StartMission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings for a crosswind: a direction taken from a transform, plus an intensity.
/// </summary>
[Serializable]
public class Crosswind
{
    public Transform Direction;
    public float Intensity;
}

[Serializable]
public class Turbulence
{
    public float Intensity;
}

/// <summary>
/// Runs a mission: its child objectives in order, the clock, stars, race and wing walker.
/// </summary>
public class MissionController : MonoBehaviour
{
    public bool IsRace;
    public bool IsWingWalking;
    public float MaxWingAngle = 45f;
    public float MaxAllowedAltitude;
    public bool LoudWindSound;
    public float RadarViewScale = 1f;
    public Crosswind Crosswind;
    public Turbulence Turbulence;
    public AirplaneStart AirplaneStart;
    public Transform OverviewCameraPosition;
    public Transform AirplaneSpawnPoint;
    public Transform EndCutseneCameraPosition;
    public Transform EndCutseneStartPosition;
    public Transform EndCutseneEndPosition;
    public float MissionTime;
    public Action EventMissionCompleted;
    public Action<MissionObjective, MissionObjective> EventObjectiveCompleted;
    public Action<MissionObjective> EventObjectiveStarted;
    public Action<MissionObjective> EventObjectiveTimeOut;
    public Action EventMissionTimeOut;
    public Action<CollectableStar> EventStarCollected;
    public Action<int> EventObjectiveFailRace;
    public Action<int> EventChangedRacePosition;
    public Action EventObjectiveFailWing;
    private Airplane _airplane;
    private CollectableStar[] _stars;
    private FollowTrackAI[] _racers;
    private int _current = -1;
    private int _racePosition = 1;
    private bool _raceLost;
    private bool _wingFell;

    public List<MissionObjective> Objectives { get; private set; }

    public float RemaningTime { get; set; }

    public bool IsTimedMission { get { return MissionTime > 0f; } }

    private void Awake()
    {
        // Includes inactive children. Numbers run from 1 in hierarchy order, and each objective
        // starts disabled so that only StartObjective enables it.
        Objectives = new List<MissionObjective>(GetComponentsInChildren<MissionObjective>(true));
        for (int i = 0; i < Objectives.Count; i++)
        {
            Objectives[i].Number = i + 1;
            Objectives[i].enabled = false;
        }
    }

    public MissionObjective GetFirstObjective()
    {
        // GetFirstObjective and GetLastObjective need at least one objective.
        return Objectives[0];
    }

    public MissionObjective GetLastObjective()
    {
        return Objectives[Objectives.Count - 1];
    }

    public void Init(Airplane airplane)
    {
        _airplane = airplane;
        _stars = FindObjectsOfType<CollectableStar>();
        // Racers are gathered only for races; otherwise an empty array makes the racer loops run
        // over nothing.
        _racers = IsRace ? FindObjectsOfType<FollowTrackAI>() : new FollowTrackAI[0];
    }

    public void StartMission()
    {
        RemaningTime = MissionTime;
        foreach (FollowTrackAI racer in _racers)
        {
            racer.Begin(3f);
        }
        StartObjective(0);
    }

    private void StartObjective(int index)
    {
        _current = index;
        MissionObjective objective = Objectives[index];
        objective.enabled = true;
        objective.Begin(_airplane);
        EventObjectiveStarted?.Invoke(objective);
    }

    private void Update()
    {
        // _current is -1 before StartMission and equals Count after the last objective, so nothing
        // runs at those times.
        if (_current < 0 || _current >= Objectives.Count || _airplane == null)
        {
            return;
        }
        // Zero while paused, so timers stand still and no objective completes.
        float dt = GameTime.DeltaTime;
        MissionObjective objective = Objectives[_current];
        // Counts down only while positive, so the event fires once, on the frame the timer crosses
        // zero. For example, 0.01 left with dt 0.02 reaches -0.01, fires, then stops. A zero
        // MissionTime never fires.
        if (IsTimedMission && RemaningTime > 0f && (RemaningTime -= dt) <= 0f)
        {
            EventMissionTimeOut?.Invoke();
        }
        if (objective.IsTimedObjective && objective.RemaningTime > 0f && (objective.RemaningTime -= dt) <= 0f)
        {
            EventObjectiveTimeOut?.Invoke(objective);
        }
        foreach (CollectableStar star in _stars)
        {
            // Each star is tested every frame against the airplane position, and the event fires
            // whenever Collect returns true.
            if (star.Collect(_airplane.Position))
            {
                EventStarCollected?.Invoke(star);
            }
        }
        if (IsRace)
        {
            UpdateRace();
        }
        if (IsWingWalking)
        {
            // Maps the roll to -180..180, so 350° counts as 10° off level. The fail event fires
            // only on the frame the roll passes the limit, and again only after the plane
            // recovers.
            bool fell = Mathf.Abs(Mathf.DeltaAngle(0f, _airplane.transform.eulerAngles.z)) > MaxWingAngle;
            if (fell && !_wingFell)
            {
                EventObjectiveFailWing?.Invoke();
            }
            _wingFell = fell;
        }
        if (dt > 0f && objective.IsDone(_airplane))
        {
            CompleteObjective(objective);
        }
    }

    private void CompleteObjective(MissionObjective objective)
    {
        objective.enabled = false;
        if (objective.IsEngineFail)
        {
            _airplane.StopEngines();
        }
        // Listeners learn the next objective, or null after the last one, before that objective
        // starts.
        MissionObjective next = _current + 1 < Objectives.Count ? Objectives[_current + 1] : null;
        EventObjectiveCompleted?.Invoke(objective, next);
        if (next != null)
        {
            StartObjective(_current + 1);
            return;
        }
        // Sets the index past the end, so Update stops.
        _current = Objectives.Count;
        EventMissionCompleted?.Invoke();
    }

    private void UpdateRace()
    {
        Vector3 finish = GetLastObjective().transform.position;
        float distance = Vector3.Distance(_airplane.Position, finish);
        // Place is one plus the number of racers nearer the finish (the last objective) in
        // straight-line distance; for example, two racers closer gives third place.
        int position = 1;
        bool finished = false;
        foreach (FollowTrackAI racer in _racers)
        {
            if (Vector3.Distance(racer.transform.position, finish) < distance)
            {
                position++;
            }
            finished |= racer.Finished;
        }
        if (position != _racePosition)
        {
            _racePosition = position;
            EventChangedRacePosition?.Invoke(position);
        }
        // The race is lost when any racer finishes; this is reported once, with the player's place
        // at that moment.
        if (finished && !_raceLost)
        {
            _raceLost = true;
            EventObjectiveFailRace?.Invoke(position);
        }
    }
}
