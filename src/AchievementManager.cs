using UnityEngine;

/// <summary>
/// Reports achievement progress to the signed-in games service.
/// </summary>
public class AchievementManager
{
    public enum AchievementType
    {
        SpeedOfSound
    }

    public void RegisterAchievement(AchievementType type, float percent)
    {
        Social.ReportProgress(type.ToString(), percent, success => Debug.Log("Achievement " + type + (success ? " reported" : " not reported")));
    }
}
