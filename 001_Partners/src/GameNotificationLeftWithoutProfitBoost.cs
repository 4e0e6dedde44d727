/// <summary>
/// Allows the left-without-profit-boost notification when its A/B flag is on, the profit boost
/// count statistic is at least MIN_PROFIT_BOOST_COUNT, and some lineage from list index 1 onward
/// has no boost time left.
/// </summary>
public class GameNotificationLeftWithoutProfitBoost : GameNotificationImmediate
{
    private const int MIN_PROFIT_BOOST_COUNT = 2;

    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutProfitBoost]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutProfitBoost; } }
    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_PROFIT_BOOST.Value)
            {
                return false;
            }

            // Example: with a count of 1 the reminder is never scheduled, whatever the timers
            // show.
            if (Statistics.NumProfitBoost < MIN_PROFIT_BOOST_COUNT)
            {
                return false;
            }

            for (int a = 1; a < EnumList.LINEAGE_TYPE.Length; a++)
            {
                LineageType lineage_type = EnumList.LINEAGE_TYPE[a];

                // One lineage with zero or negative seconds remaining is enough.
                if (ProfitBoostManager.get_seconds_remaining(lineage_type) <= 0f)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
