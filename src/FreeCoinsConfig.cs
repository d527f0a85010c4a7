/// <summary>
/// Fixed soft-currency rewards: 500 per watched video and 5000 per cross reward.
/// </summary>
public class FreeCoinsConfig
{
    public const int coinsPerVideo = 500;

    public const int coinsPerCrossReward = 5000;
}
