// Stand-in for UnityFS's InputController: one control button that code presses and releases.
[System.Serializable]
public class InputController
{
    public bool Button;

    public bool GetButton()
    {
        return Button;
    }
}
