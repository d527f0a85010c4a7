/// <summary>
/// News screen with its back button.
/// </summary>
public class NewsScreen : UIScreen
{
    public System.Action EventBackPressed;

    public void OnBack()
    {
        if (EventBackPressed != null)
        {
            EventBackPressed();
        }
    }
}
