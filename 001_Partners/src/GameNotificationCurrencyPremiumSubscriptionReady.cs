/*
 * Notification set for the moment the premium subscription's next collection comes due, scheduled
 * only when its A/B flag is on and the subscription is available.
 */
using System;

public class GameNotificationCurrencyPremiumSubscriptionReady : GameNotificationBase
{
    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.CurrencyPremiumSubscriptionReady]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.CurrencyPremiumSubscriptionReady; }
    }

    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_READY.Value)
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
            // Clamped to at least SECONDS_THIRTY, the same threshold that IsSchedulable checks
            // against SecondsUntilCollect.
            double total_seconds = Math.Max(SECONDS_THIRTY, CurrencyPremiumSubscription.SecondsUntilCollect);
            return DateTime.Now.AddSeconds(total_seconds);
        }
    }
}
