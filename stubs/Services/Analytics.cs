// Stand-in for the analytics service: logs each event.
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Analytics
{
    public static void StartFreeFlight(float time, int loons) { Log(time, loons); }
    public static void CurrencyVariation(string source, object item, int amount) { Log(source, item, amount); }
    public static void WinLevel(object level, int stars, int retries) { Log(level, stars, retries); }
    public static void FailLevel(object level) { Log(level); }
    public static void ObjectiveCompleted(object level, int objective) { Log(level, objective); }
    public static void RetryLevel(object level, object checkpoint) { Log(level, checkpoint); }
    public static void CompleteMissionFreeFlight(object objective, float time) { Log(objective, time); }
    public static void AirportLandFreeFlight(object spot) { Log(spot); }
    public static void StarMissionFreeFlight(object objective) { Log(objective); }
    public static void CrashedFreeFlight() { Log(); }
    public static void ExitFreeFlight() { Log(); }
    public static void RespawnAirplaneFreeFlight(object objective) { Log(objective); }
    public static void LogAskCrossRewards() { Log(); }
    public static void LogWatchedVideoAd() { Log(); }

    private static void Log(object a = null, object b = null, object c = null, [CallerMemberName] string name = null)
    {
        Debug.Log(("Analytics: " + name + " " + string.Join(", ", a, b, c)).TrimEnd(',', ' '));
    }
}
