/*
 * Warning before the soonest profit boost ends, schedulable while any lineage after index 0 has
 * more than SECONDS_THIRTY of boost left; the warn lead time comes from an A/B variable.
 */
using System;

public class GameNotificationExpiringProfitBoost : GameNotificationBase
{
    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.ExpiringProfitBoost]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.ExpiringProfitBoost; }
    }

    public override bool IsSchedulable
    {
        get
        {
            for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; i++)
            {
                LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
                if (ProfitBoostManager.get_seconds_remaining(lineage_type) > SECONDS_THIRTY)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public override DateTime OriginalFireTime
    {
        get
        {
            double total_seconds = Double.MaxValue;
            for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; i++)
            {
                LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
                double seconds_remaining = ProfitBoostManager.get_seconds_remaining(lineage_type);
                // Boosts at or under SECONDS_THIRTY are ignored, as in IsSchedulable; if none
                // qualify, the total stays at Double.MaxValue, so this relies on IsSchedulable
                // being true.
                if ((seconds_remaining > SECONDS_THIRTY) && (seconds_remaining < total_seconds))
                {
                    total_seconds = seconds_remaining;
                }
            }
            // Example: boosts with 600 and 4000 seconds left and a 300 second warn time fire in
            // 300 seconds.
            double warn_seconds = Math.Max(SECONDS_THIRTY, total_seconds - ABVariables.NOTIFICATIONS_PROFIT_BOOST_EXPIRE_WARN_TIME.Value);
            return DateTime.Now.AddSeconds(warn_seconds);
        }
    }
}
