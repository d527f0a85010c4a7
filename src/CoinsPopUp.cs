/// <summary>
/// Popup offering coins; closing it raises EventCancelled.
/// </summary>
public class CoinsPopUp : UIScreen
{
    public System.Action EventCancelled;

    public void OnCancel()
    {
        Hide();
        if (EventCancelled != null)
        {
            EventCancelled();
        }
    }
}
