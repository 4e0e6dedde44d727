/*
 * Base for notifications that fire an A/B-configured minimum delay after scheduling; subclasses
 * decide whether they can be scheduled.
 */
using System;

public abstract class GameNotificationImmediate : GameNotificationBase
{
    public override DateTime OriginalFireTime
    {
        get { return DateTime.Now.AddSeconds(ABVariables.NOTIFICATIONS_MIN_DELAY.Value); }
    }
}
