/*
 * First warning before the premium subscription's next collection, set two hours ahead of
 * SecondsUntilCollect and gated by the same A/B flag as the second warning; it shares the Ready
 * alert type id.
 */
using System;

public class GameNotificationCurrencyPremiumSubscriptionExpiringA : GameNotificationBase
{
    private const double SECONDS_TWO_HOURS = 7200;

    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.CurrencyPremiumSubscriptionReady]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.CurrencyPremiumSubscriptionExpiringA; }
    }

    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_EXPIRING.Value)
            {
                return false;
            }
            else
            {
                return CurrencyPremiumSubscription.IsAvailable && (CurrencyPremiumSubscription.SecondsUntilCollect > SECONDS_THIRTY);
            }
        }
    }

    public override DateTime OriginalFireTime
    {
        get
        {
            // Example: 10000 seconds to collect fires in 2800 seconds; with under two hours left,
            // it fires after SECONDS_THIRTY instead.
            double total_seconds = Math.Max(SECONDS_THIRTY, CurrencyPremiumSubscription.SecondsUntilCollect - SECONDS_TWO_HOURS);
            return DateTime.Now.AddSeconds(total_seconds);
        }
    }
}
