/// <summary>
/// Allows the left-without-lucky-event notification when its A/B flag is on, the lucky event
/// countdown has run out and a lucky event type is pending.
/// </summary>
public class GameNotificationLeftWithoutLuckyEvent : GameNotificationImmediate
{
    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutLuckyEvent]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutLuckyEvent; } }
    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_LUCKY_EVENT.Value)
            {
                return false;
            }

            // Any time left on the countdown, even a fraction of a second, blocks the
            // notification.
            if (LuckyEventManager.SecondsRemaining > 0f)
            {
                return false;
            }

            return LuckyEventManager.PendingLuckyEventType != LuckyEventType.Invalid;
        }
    }
}
