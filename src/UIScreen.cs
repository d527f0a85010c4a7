using UnityEngine;

/// <summary>
/// Base of the menu screens: a screen is shown by activating its object.
/// </summary>
public class UIScreen : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }
}
