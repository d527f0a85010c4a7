using System.Collections;
using UnityEngine;

/// <summary>
/// A full-screen black overlay faded in and out between scenes and cameras, in FadeTime (unscaled) seconds.
/// </summary>
public class ScreenOverlay
{
    private const float FadeTime = 0.5f;

    public float Alpha { get; private set; }

    public IEnumerator FadeToBlack()
    {
        return Fade(1f);
    }

    public IEnumerator FadeFromBlack()
    {
        return Fade(0f);
    }

    private IEnumerator Fade(float target)
    {
        float start = Alpha;
        for (float t = 0f; t < FadeTime; t += Time.unscaledDeltaTime)
        {
            Alpha = Mathf.Lerp(start, target, t / FadeTime);
            yield return null;
        }
        Alpha = target;
    }
}
