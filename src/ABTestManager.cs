using UnityEngine;

/// <summary>
/// The user's group in each A/B test, drawn once and kept.
/// </summary>
public class ABTestManager
{
    public enum TestGroup
    {
        rouletteDiscount
    }

    private const int Groups = 4;

    public int GetGroup(TestGroup test)
    {
        string key = "ABTest" + test;
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, Random.Range(0, Groups));
        }
        return PlayerPrefs.GetInt(key);
    }
}
