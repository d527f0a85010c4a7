/*
 * Drives the flight HUD. Button handlers flip local flags or forward presses through the Event*
 * actions, while setters called by flight code update labels, alerts and widgets. Setup fixes the
 * radar's base item list, which AddFreeFlightObjective extends and ClearRadarObjectives trims
 * back; UpdateRadar then places one blip child per item on each call. Notices and passenger
 * changes flash a label that a coroutine hides three seconds later unless newer text has replaced
 * it. Setup must run before any radar method, since those methods use the list it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flight HUD: instruments, controls, radar, alerts and mission displays. Its buttons raise the Event* actions.
/// </summary>
public class HudScreen : UIScreen
{
    [SerializeField] private HudInstrumentNeedle _speedNeedle;
    [SerializeField] private UILabel _instrumentsLabel;
    [SerializeField] private UILabel _throttleLabel;
    [SerializeField] private UILabel _objectiveLabel;
    [SerializeField] private UILabel _targetTimeLabel;
    [SerializeField] private UILabel _targetDistanceLabel;
    [SerializeField] private UILabel _missionProgressLabel;
    [SerializeField] private UILabel _passengerCounterLabel;
    [SerializeField] private UILabel _passengerFluxLabel;
    [SerializeField] private UILabel _wingAngleLabel;
    [SerializeField] private UILabel _raceLabel;
    [SerializeField] private UILabel _maxAltitudeLabel;
    [SerializeField] private UILabel _noticeLabel;
    [SerializeField] private GameObject _brakesGroup;
    [SerializeField] private GameObject _landingGearButton;
    [SerializeField] private GameObject _powerUpButton;
    [SerializeField] private GameObject _rudder;
    [SerializeField] private GameObject _dropButton;
    [SerializeField] private GameObject _targetFocus;
    [SerializeField] private GameObject _engineFailLabel;
    [SerializeField] private GameObject _landingGearAlert;
    [SerializeField] private GameObject _brakeAlert;
    [SerializeField] private GameObject _gliderWind;
    [SerializeField] private GameObject _gliderFlyAgain;
    [SerializeField] private GameObject _radarAlert;
    [SerializeField] private Transform _radar;
    public Action<float> EventThrottleChanged;
    public Action<bool> EventToggleEngines;
    public Action<bool> EventToggleBrakes;
    public Action<bool> EventToggleLandingGear;
    public Action<float> EventRudderChanged;
    public Action EventTogglePause;
    public Action EventDropPressed;
    public Action EventToggleTimeScale;
    public Action EventPowerUpButtonPressed;
    public Action EventGliderFlyAgainPressed;
    /// <summary>
    /// The three toggle flags start true, so the first press of each button reports false.
    /// </summary>
    private bool _engines = true;
    private bool _brakes = true;
    private bool _landingGear = true;
    private bool _needleReady;
    private float _maxWingAngle;
    private int _racePosition = 1;
    /// <summary>
    /// Items shown as blips; entries from index _radarFixedCount onward are objective spots added
    /// after Setup.
    /// </summary>
    private List<Behaviour> _radarItems;
    private int _radarFixedCount;
    private float _radarScale;
    /// <summary>
    /// Frame of the last notice, used to stack notices raised in the same frame; -1 matches no
    /// frame.
    /// </summary>
    private int _noticeFrame = -1;

    private void Awake()
    {
        // Only these direct children start active. Every other child of the HUD, such as alerts
        // and mission labels, stays off until a setter turns it on.
        GameObject[] basic = { _speedNeedle.gameObject, _instrumentsLabel.gameObject, _throttleLabel.gameObject, _objectiveLabel.gameObject, _brakesGroup, _landingGearButton, _powerUpButton, _radar.gameObject };
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(Array.IndexOf(basic, child.gameObject) >= 0);
        }
        Hide();
    }

    public void Setup(List<MissionObjective> objectives, List<VisibleOnRadar> visibleOnRadar, float radarViewScale)
    {
        _radarItems = new List<Behaviour>(visibleOnRadar);
        if (objectives != null)
        {
            _radarItems.AddRange(objectives);
        }
        // Marks where the base items end, so ClearRadarObjectives removes only the items added
        // later.
        _radarFixedCount = _radarItems.Count;
        _radarScale = radarViewScale;
    }

    public void SetThrottle(float value)
    {
        // Throttle is a 0–1 fraction shown as a percent; for example, 0.456 shows 46%.
        _throttleLabel.text = Mathf.RoundToInt(value * 100f) + "%";
        EventThrottleChanged?.Invoke(value);
    }

    public void SetRudder(float value)
    {
        EventRudderChanged?.Invoke(value);
    }

    public void ToggleEngines()
    {
        _engines = !_engines;
        EventToggleEngines?.Invoke(_engines);
    }

    public void ToggleBrakes()
    {
        _brakes = !_brakes;
        EventToggleBrakes?.Invoke(_brakes);
    }

    public void ToggleLandingGear()
    {
        _landingGear = !_landingGear;
        EventToggleLandingGear?.Invoke(_landingGear);
    }

    public void TogglePause()
    {
        EventTogglePause?.Invoke();
    }

    public void Drop()
    {
        EventDropPressed?.Invoke();
    }

    public void ToggleTimeScale()
    {
        EventToggleTimeScale?.Invoke();
    }

    public void TogglePowerUp()
    {
        EventPowerUpButtonPressed?.Invoke();
    }

    public void FlyAgain()
    {
        EventGliderFlyAgainPressed?.Invoke();
    }

    public void SetHudInfo(float speed, float altitude, float climb)
    {
        // The needle is initialised lazily, once, on the first reading.
        if (!_needleReady)
        {
            _needleReady = true;
            _speedNeedle.Init();
        }
        _speedNeedle.SetNeedleValue(speed, altitude);
        // Altitude arrives in meters and is shown in feet, while the needle gets the raw meters
        // value; climb is rounded to whole units.
        _instrumentsLabel.text = string.Format("{0:0} kt {1:0} ft {2:0} fpm", speed, altitude * Conversions.MetersToFeet, Mathf.RoundToInt(climb));
    }

    public void UpdateRadar(Vector2 position, float heading)
    {
        // Rotating the whole radar by the heading turns every blip with it.
        _radar.localRotation = Quaternion.AngleAxis(heading, Vector3.forward);
        int i = 0;
        for (; i < _radarItems.Count; i++)
        {
            // Blips are created on demand: when the index reaches the child count, one new child
            // fills exactly that slot, so GetChild(i) below always exists. Blips are never
            // destroyed.
            if (i == _radar.childCount)
            {
                new GameObject("Blip").transform.SetParent(_radar, false);
            }
            Behaviour item = _radarItems[i];
            Vector3 p = item.transform.position;
            // Takes the world x/z offset from the airplane and scales it so that 1000 ×
            // _radarScale meters maps to one radar unit. For example, at scale 1 an item 500 m
            // east and 2000 m north gives (0.5, 2).
            Vector2 offset = new Vector2(p.x - position.x, p.z - position.y) * (1f / (1000f * _radarScale));
            Transform blip = _radar.GetChild(i);
            blip.localPosition = offset;
            // A blip shows only for an enabled, active item within one unit of the centre, so the
            // (0.5, 2) example stays hidden.
            blip.gameObject.SetActive(item.enabled && item.gameObject.activeInHierarchy && offset.magnitude <= 1f);
        }
        // Blips left over from a longer list are hidden rather than removed, ready for reuse.
        for (; i < _radar.childCount; i++)
        {
            _radar.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void AddFreeFlightObjective(FreeFlightObjective objective)
    {
        // Adds the objective's target spot to the radar after the base items, where
        // ClearRadarObjectives can remove it.
        _radarItems.Add(objective.MissionSpot);
        _objectiveLabel.text = objective.Description;
    }

    public void ClearRadarObjectives()
    {
        // Removes every item after the base count; if none were added, the range is empty and
        // nothing changes.
        _radarItems.RemoveRange(_radarFixedCount, _radarItems.Count - _radarFixedCount);
    }

    public void SetCurrentObjectiveDescription(string description, bool radarAlert)
    {
        _objectiveLabel.text = description;
        _radarAlert.SetActive(radarAlert);
    }

    public void SetTargetTimeVisible(bool visible)
    {
        _targetTimeLabel.gameObject.SetActive(visible);
    }

    public void SetTargetTime(float time)
    {
        // Negative times show as 0:00 and fractions round up; for example, 61.2 s becomes 62 and
        // shows 1:02.
        int seconds = Mathf.CeilToInt(Mathf.Max(time, 0f));
        _targetTimeLabel.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }

    public void SetTargetDistanceVisible(bool visible)
    {
        _targetDistanceLabel.gameObject.SetActive(visible);
    }

    public void SetTargetDistance(float feet, bool tooClose, bool tooFar)
    {
        // "Too close" wins when both flags are set; when neither is set, no warning text follows
        // the distance.
        string warning = tooClose ? Localization.Get("HudTooClose") : tooFar ? Localization.Get("HudTooFar") : string.Empty;
        _targetDistanceLabel.text = string.Format("{0:0} ft {1}", feet, warning);
    }

    public void SetTargetFocusState(bool state)
    {
        _targetFocus.SetActive(state);
    }

    public void UpdateTargetFocus(Vector3 position)
    {
        _targetFocus.transform.position = position;
    }

    public void SetMissionProgressVisible(bool visible)
    {
        _missionProgressLabel.gameObject.SetActive(visible);
    }

    public void SetMissionProgress(float progress)
    {
        // Progress is a 0–1 fraction; for example, 0.5 shows 50%.
        _missionProgressLabel.text = Mathf.RoundToInt(progress * 100f) + "%";
    }

    public void SetPassengerCounterState(bool state)
    {
        _passengerCounterLabel.gameObject.SetActive(state);
    }

    public void UpdatePassengerCounter(int partial, int total)
    {
        _passengerCounterLabel.text = partial + "/" + total;
    }

    public void ShowPassengerFlux(int passengers, bool boarding)
    {
        // Shows, for example, +4 for boarding and -4 for leaving, hidden again after three
        // seconds.
        Flash(_passengerFluxLabel, (boarding ? "+" : "-") + passengers);
    }

    public void SetWingAngleState(bool state, float maxAngle)
    {
        _wingAngleLabel.gameObject.SetActive(state);
        _maxWingAngle = maxAngle;
    }

    public void UpdateWingAngle(float angle)
    {
        // DeltaAngle maps the roll to -180..180, so 350° shows as -10 against the stored maximum,
        // for example -10/45.
        _wingAngleLabel.text = string.Format("{0:0}/{1:0}", Mathf.DeltaAngle(0f, angle), _maxWingAngle);
    }

    public void SetMaxRelativeAltitude(float altitude)
    {
        // A zero or negative altitude hides the label, but the text is still updated.
        _maxAltitudeLabel.gameObject.SetActive(altitude > 0f);
        _maxAltitudeLabel.text = string.Format(Localization.Get("HudMaxAltitude"), Mathf.RoundToInt(altitude * Conversions.MetersToFeet));
    }

    public void StartRaceCountdown(uint from, uint delay)
    {
        StartCoroutine(RaceCountdown(from, delay));
    }

    private IEnumerator RaceCountdown(uint from, uint delay)
    {
        // Waits the delay, then counts from `from` down to 1, one number per second; from 0 skips
        // straight to the position.
        yield return new WaitForSeconds(delay);
        _raceLabel.gameObject.SetActive(true);
        for (uint i = from; i > 0; i--)
        {
            _raceLabel.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        // Ends on the latest position, which ChangePosition may have updated during the countdown.
        ChangePosition(_racePosition);
    }

    public void ChangePosition(int position)
    {
        // Stored so that a countdown still running ends on the current position.
        _racePosition = position;
        _raceLabel.text = string.Format(Localization.Get("HudRacePosition"), position);
    }

    public void SetThrottleState(bool state)
    {
        _throttleLabel.gameObject.SetActive(state);
    }

    public void ShowRudder(bool state)
    {
        _rudder.SetActive(state);
    }

    public void SetBreaksGroupState(bool state)
    {
        _brakesGroup.SetActive(state);
    }

    public void SetLandingGearButtonActive(bool state)
    {
        _landingGearButton.SetActive(state);
    }

    public void SetDropButtonActive(bool state)
    {
        _dropButton.SetActive(state);
    }

    public void SetupPowerup(PowerupData powerup)
    {
        // The power-up button shows only when a power-up is given.
        _powerUpButton.SetActive(powerup != null);
    }

    public void SetEngineFailLabelState(bool state)
    {
        _engineFailLabel.SetActive(state);
    }

    public void SetLandingGearAlertState(bool state)
    {
        _landingGearAlert.SetActive(state);
    }

    public void SetBreakAlertState(bool state)
    {
        _brakeAlert.SetActive(state);
    }

    public void SetGliderWindState(bool state)
    {
        _gliderWind.SetActive(state);
    }

    public void GliderFlyAgainState(bool state)
    {
        _gliderFlyAgain.SetActive(state);
    }

    public void GainedCash(int cash)
    {
        Notice("HudGainedCash", cash);
    }

    public void GainedXp(int xp)
    {
        Notice("HudGainedXp", xp);
    }

    public void ShowMissionCompleted(int cash, int xp)
    {
        Notice("HudMissionCompleted", cash, xp);
    }

    public void ShowCollectStar()
    {
        Notice("HudStarCollected");
    }

    public void ShowCheckPoint()
    {
        Notice("HudCheckpoint");
    }

    public void ShowTryAgain()
    {
        Notice("HudTryAgain");
    }

    private void Notice(string key, params object[] args)
    {
        string text = string.Format(Localization.Get(key), args);
        // A second notice in the same frame is appended on a new line instead of replacing the
        // first.
        Flash(_noticeLabel, _noticeFrame == Time.frameCount ? _noticeLabel.text + "\n" + text : text);
        _noticeFrame = Time.frameCount;
    }

    private void Flash(UILabel label, string text)
    {
        label.text = text;
        label.gameObject.SetActive(true);
        // Coroutines can't start on an inactive object, so in that case the hide timer is skipped
        // and the label stays shown.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(HideLater(label, text));
        }
    }

    private IEnumerator HideLater(UILabel label, string text)
    {
        yield return new WaitForSeconds(3f);
        // Hides only if the text is unchanged, so a newer flash keeps the label up for its own
        // three seconds.
        if (label.text == text)
        {
            label.gameObject.SetActive(false);
        }
    }
}
