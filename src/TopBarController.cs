using UnityEngine;

/// <summary>
/// The top bar: the coin counter, the more-coins button and the back button a screen can hold.
/// </summary>
public class TopBarController : MonoBehaviour
{
    [SerializeField]
    private UILabel _coins;

    public System.Action EventMoreCoinsPressed;

    private System.Action _back;

    public void RegisterBack(System.Action back)
    {
        _back += back;
    }

    public void UnregisterBack(System.Action back)
    {
        _back -= back;
    }

    public bool IsBackRegistered()
    {
        return _back != null;
    }

    public void ShowCoins(bool show)
    {
        _coins.gameObject.SetActive(show);
    }

    public void MoreCoins()
    {
        if (EventMoreCoinsPressed != null)
        {
            EventMoreCoinsPressed();
        }
    }

    public void Back()
    {
        if (_back != null)
        {
            _back();
        }
    }

    private void Update()
    {
        _coins.text = App.User.SoftCurrency.ToString();
    }
}
