// Stand-in for the four Google Play Games types that AMenu.cs names (no members are called).
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        InternalError = -2
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}
