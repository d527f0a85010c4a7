/*
 * Pause-menu buttons forward to public actions that the owner subscribes to; an action with no
 * subscriber does nothing. The screen hides itself in Awake so it starts closed. Show(bool) opens
 * it with the restart button removed in free flight.
 */
using System;
using UnityEngine;

/// <summary>
/// The pause menu: resume, restart, exit, calibrate and the control choice. Free flight has no restart.
/// </summary>
public class PauseScreen : UIScreen
{
    [SerializeField] private GameObject _restartButton;
    public Action EventCalibrate;
    public Action EventExitMission;
    public Action EventRestartMission;
    public Action EventTogglePause;
    public Action EventSetControlArcade;
    public Action EventSetControlSimulation;

    private void Awake()
    {
        Hide();
    }

    public void Show(bool freeFlight)
    {
        Show();
        // Set on every show, so the button comes back when a normal mission follows a free flight.
        _restartButton.SetActive(!freeFlight);
    }

    public void Calibrate()
    {
        EventCalibrate?.Invoke();
    }

    public void ExitMission()
    {
        EventExitMission?.Invoke();
    }

    public void RestartMission()
    {
        EventRestartMission?.Invoke();
    }

    public void TogglePause()
    {
        EventTogglePause?.Invoke();
    }

    public void SetControlArcade()
    {
        EventSetControlArcade?.Invoke();
    }

    public void SetControlSimulation()
    {
        EventSetControlSimulation?.Invoke();
    }
}
