/// <summary>
/// Identifies the left-without-milestone immediate notification by mapping its NotificationType to
/// an alert type id through the enum cache, and overrides its schedulability check, which reads an
/// A/B flag.
/// </summary>
public class GameNotificationLeftWithoutMilestone : GameNotificationImmediate
{
    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutMilestone]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutMilestone; } }
    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_MILESTONE.Value)
            {
                return false;
            }

            return false;
        }
    }
}
