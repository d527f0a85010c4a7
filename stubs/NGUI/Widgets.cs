// Stand-in for the NGUI widgets the screens use: UILabel, UISprite, UITexture, UIButton, TweenAlpha, UIRoot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

/// <summary>
/// Fades the alpha of the widget on its object from `from` to `to` and back while enabled.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1;
    public float to;
    public float duration = 0.5f;
    public float tweenFactor;

    public void PlayForward() { enabled = true; }

    public void ResetToBeginning()
    {
        tweenFactor = 0;
        Apply();
    }

    private void Update()
    {
        tweenFactor = Mathf.Repeat(tweenFactor + Time.deltaTime / duration, 2);
        Apply();
    }

    private void Apply()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = Mathf.Lerp(from, to, tweenFactor > 1 ? 2 - tweenFactor : tweenFactor);
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in FindObjectsOfType<UIRoot>())
        {
            root.gameObject.BroadcastMessage(funcName);
        }
    }
}
