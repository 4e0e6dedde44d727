/*
 * Notification for the end of the premium currency subscription, gated by an A/B flag; it fires
 * half an hour after the remaining time runs out and shares its alert type id with the Ready
 * notification.
 */
using System;

public class GameNotificationCurrencyPremiumSubscriptionExpired : GameNotificationBase
{
    private const double SECONDS_THIRTY_MINUTES = 1800;

    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.CurrencyPremiumSubscriptionReady]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.CurrencyPremiumSubscriptionExpired; }
    }

    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_EXPIRED.Value)
            {
                return false;
            }
            else
            {
                // Needs both an available subscription and more than SECONDS_THIRTY of time
                // remaining.
                return CurrencyPremiumSubscription.IsAvailable && (CurrencyPremiumSubscription.SecondsRemaining > SECONDS_THIRTY);
            }
        }
    }

    public override DateTime OriginalFireTime
    {
        get
        {
            // add a bit extra to the duration
            double total_seconds = Math.Max(SECONDS_THIRTY, CurrencyPremiumSubscription.SecondsRemaining + SECONDS_THIRTY_MINUTES);
            // Example: 3600 seconds remaining gives a fire time 5400 seconds away; SECONDS_THIRTY
            // is the lower bound.
            return DateTime.Now.AddSeconds(total_seconds);
        }
    }
}
