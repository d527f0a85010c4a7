/*
 * Fills a popup's title, message and button labels, hides itself when either button is pressed,
 * then raises the matching action. The confirm button appears only when Setup receives button
 * text.
 */
using UnityEngine;

/// <summary>
/// The shared popup: a title, a message, a cancel button and an optional confirm button.
/// </summary>
public class InfoPopupScreen : UIScreen
{
    /// <summary>
    /// These captions are looked up once, when the class is first initialised, not on each use.
    /// </summary>
    public static string PopupButtonOK = Localization.Get("PopupButtonOK");
    public static string PopupButtonYes = Localization.Get("PopupButtonYes");
    public static string PopupButtonNo = Localization.Get("PopupButtonNo");
    public static string PopupButtonQuit = Localization.Get("PopupButtonQuit");
    public static string PopupButtonReturn = Localization.Get("PopupButtonReturn");
    public static string PopupButtonLeave = Localization.Get("PopupButtonLeave");
    public static string PopupButtonStay = Localization.Get("PopupButtonStay");

    [SerializeField]
    private UILabel _title;

    [SerializeField]
    private UILabel _message;

    [SerializeField]
    private UILabel _cancelButton;

    [SerializeField]
    private UILabel _button;

    public System.Action EventButtonPressed;

    public System.Action EventCancelPressed;

    public void Setup(string title, string message, string cancelText)
    {
        // The three-argument form passes null, which hides the confirm button.
        Setup(title, message, cancelText, null);
    }

    public void Setup(string title, string message, string cancelText, string buttonText)
    {
        _title.text = title;
        _message.text = message;
        _cancelButton.text = cancelText;
        // Null text clears the label and hides the button, so an earlier popup's confirm button
        // does not linger.
        _button.text = buttonText ?? string.Empty;
        _button.gameObject.SetActive(buttonText != null);
    }

    public void OnButton()
    {
        // Hiding first means a handler that reopens the popup can show it without this call
        // undoing that.
        Hide();
        if (EventButtonPressed != null)
        {
            EventButtonPressed();
        }
    }

    public void OnCancel()
    {
        Hide();
        if (EventCancelPressed != null)
        {
            EventCancelPressed();
        }
    }
}
