using UnityEngine;

/// <summary>
/// Holds the screens under it. ShowScreen hides the screen it showed before; popups are shown with
/// their own Show and stay over it.
/// </summary>
public class ScreenController : MonoBehaviour
{
    private UIScreen _current;

    private UIScreen _previous;

    public T GetScreen<T>() where T : UIScreen
    {
        foreach (UIScreen screen in GetComponentsInChildren<UIScreen>(true))
        {
            if (screen is T)
            {
                return (T)screen;
            }
        }
        return null;
    }

    public T ShowScreen<T>() where T : UIScreen
    {
        T screen = GetScreen<T>();
        Show(screen);
        return screen;
    }

    public void Back()
    {
        if (_previous != null)
        {
            Show(_previous);
        }
    }

    private void Show(UIScreen screen)
    {
        if (_current != screen)
        {
            if (_current != null)
            {
                _current.Hide();
            }
            _previous = _current;
            _current = screen;
        }
        screen.Show();
    }
}
