/*
 * Second warning before the premium subscription's next collection, set fifteen minutes ahead of
 * SecondsUntilCollect and gated by the same A/B flag as the first warning; it shares the Ready
 * alert type id.
 */
using System;

public class GameNotificationCurrencyPremiumSubscriptionExpiringB : GameNotificationBase
{
    private const double SECONDS_FIFTEEN_MINUTES = 900;

    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.CurrencyPremiumSubscriptionReady]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.CurrencyPremiumSubscriptionExpiringB; }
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
            // Example: 3600 seconds to collect fires in 2700 seconds; with under fifteen minutes
            // left, it fires after SECONDS_THIRTY instead.
            double total_seconds = Math.Max(SECONDS_THIRTY, CurrencyPremiumSubscription.SecondsUntilCollect - SECONDS_FIFTEEN_MINUTES);
            return DateTime.Now.AddSeconds(total_seconds);
        }
    }
}
