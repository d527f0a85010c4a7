/*
 * Shows why the mission failed and the retry price, and forwards continue, restart and paid retry
 * presses through its actions.
 */
using System;
using UnityEngine;

/// <summary>
/// The failure screen: the cause, and retry from the last checkpoint for its price in coins when offered.
/// </summary>
public class MissionFailScreen : UIScreen
{
    [SerializeField] private UILabel _causeLabel;
    [SerializeField] private UILabel _retryButton;
    public Action EventContinue;
    public Action EventRestartMission;
    public Action EventRetryMission;
    private int _price;

    private void Awake()
    {
        Hide();
    }

    public void Show(int price, bool canRetry, string cause)
    {
        Show();
        _price = price;
        _causeLabel.text = cause;
        _retryButton.text = price.ToString();
        // A false canRetry hides the retry button, which also blocks RetryMission.
        _retryButton.gameObject.SetActive(canRetry);
    }

    public void Continue()
    {
        EventContinue?.Invoke();
    }

    public void RestartMission()
    {
        EventRestartMission?.Invoke();
    }

    public void RetryMission()
    {
        // Retry needs the button shown and enough coins, and the price is deducted before the
        // event fires; for example, a price of 200 with 150 coins does nothing.
        if (_retryButton.gameObject.activeSelf && App.User.SoftCurrency >= _price)
        {
            App.User.SoftCurrency -= _price;
            EventRetryMission?.Invoke();
        }
    }
}
