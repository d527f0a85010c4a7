/// <summary>
/// Options screen with its back and restore-purchases buttons.
/// </summary>
public class OptionsScreen : UIScreen
{
    public System.Action EventBackPressed;

    public System.Action EventRestorePurchasesPressed;

    public void OnBack()
    {
        if (EventBackPressed != null)
        {
            EventBackPressed();
        }
    }

    public void OnRestorePurchases()
    {
        if (EventRestorePurchasesPressed != null)
        {
            EventRestorePurchasesPressed();
        }
    }
}
