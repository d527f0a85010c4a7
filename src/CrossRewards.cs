/*
 * Grants coins at most once per 24 hours when the cross-promotion plugin reports the advertised
 * game as played. The time of the last reward is kept as UTC ticks in PlayerPrefs.
 */
using System;
using UnityEngine;

/// <summary>
/// Coins for playing an advertised partner game, once every 24 hours.
/// </summary>
public static class CrossRewards
{
    public const string advertisedGame = "WarMachines";

    private const string LastRewardKey = "CrossRewardTime";

    public static CrossPromotion plugin;

    public static void Init(CrossPromotion crossPromotion)
    {
        plugin = crossPromotion;
        // Assigning replaces any earlier handler on the plugin.
        plugin.EventGamePlayed = GamePlayed;
    }

    public static bool IsAvailable()
    {
        return TimeUntilAvailable() <= TimeSpan.Zero;
    }

    public static TimeSpan TimeUntilAvailable()
    {
        if (!PlayerPrefs.HasKey(LastRewardKey))
        {
            return TimeSpan.Zero;
        }
        // Example: a reward at 10:00 UTC gives a positive span until 10:00 the next day, and after
        // that zero or a negative span, which IsAvailable accepts.
        return new DateTime(long.Parse(PlayerPrefs.GetString(LastRewardKey))).AddHours(24) - DateTime.UtcNow;
    }

    private static void GamePlayed(string game)
    {
        if (game == advertisedGame && IsAvailable())
        {
            PlayerPrefs.SetString(LastRewardKey, DateTime.UtcNow.Ticks.ToString());
            App.User.SoftCurrency += FreeCoinsConfig.coinsPerCrossReward;
            App.SaveGame();
            Analytics.CurrencyVariation("CrossReward", game, FreeCoinsConfig.coinsPerCrossReward);
        }
    }
}
