/*
 * Profit boost notification that can be scheduled while any lineage has a boost with time left,
 * and fires when the soonest of those boosts runs out.
 */
using System;

public class GameNotificationAvailableProfitBoost : GameNotificationBase
{
    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.AvailableProfitBoost]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.AvailableProfitBoost; }
    }

    public override bool IsSchedulable
    {
        get
        {
            // Index 0 of the lineage list is skipped here and in OriginalFireTime.
            for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; i++)
            {
                LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
                if (ProfitBoostManager.get_seconds_remaining(lineage_type) > 0)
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
            // Starts at Double.MaxValue so that the first positive remaining time wins, which
            // gives a usable time only after IsSchedulable has found a running boost. Example:
            // boosts with 120 and 900 seconds left fire in 120 seconds.
            double total_seconds = Double.MaxValue;
            for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; i++)
            {
                LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
                double seconds_remaining = ProfitBoostManager.get_seconds_remaining(lineage_type);
                if ((seconds_remaining > 0) && (seconds_remaining < total_seconds))
                {
                    total_seconds = seconds_remaining;
                }
            }
            return DateTime.Now.AddSeconds(total_seconds);
        }
    }
}
