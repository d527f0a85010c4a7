using UnityEngine;

/// <summary>
/// The free coins button; hidden for good once every airplane is unlocked.
/// </summary>
public class WidgetFreeCoins : MonoBehaviour
{
    public bool Visible
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    private void Start()
    {
        Visible = PlayerPrefs.GetInt("unlock.all.aircraft") == 0;
    }

    private void OnClick()
    {
        FindObjectOfType<ScreenController>().GetScreen<FreeCoinsPopUp>().Show();
    }
}
