/// <summary>
/// Immediate notification, gated by an A/B flag, that can be scheduled only while at least one
/// achievement remains unclaimed, and fires after the shared minimum delay.
/// </summary>
public class GameNotificationLeftWithoutAchievement : GameNotificationImmediate
{
    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutAchievement]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.LeftWithoutAchievement; }
    }

    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_ACHIEVEMENT.Value)
            {
                return false;
            }
            else
            {
                return (AchievementManager.NumUnclaimedAchievements > 0);
            }
        }
    }
}
