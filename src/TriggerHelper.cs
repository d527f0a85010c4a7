using System;

/// <summary>
/// Raises ResultEvent the first time its condition holds, until Reset.
/// </summary>
public class TriggerHelper
{
    public Action ResultEvent;

    public bool Activated { get; private set; }

    public void CheckCondition(bool condition)
    {
        if (condition && !Activated)
        {
            Activated = true;
            ResultEvent?.Invoke();
        }
    }

    public void Reset()
    {
        Activated = false;
    }
}
