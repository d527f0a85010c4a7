using UnityEngine;

/// <summary>
/// Warns the player back into the map, with the seconds left.
/// </summary>
public class WarningOutOfBounds : UIScreen
{
    [SerializeField] private UILabel _countDownLabel;

    private void Awake()
    {
        Hide();
    }

    public void SetCountDownValue(int value)
    {
        _countDownLabel.text = value.ToString();
    }
}
