/*
 * Warning for an expiring premium currency sale, gated by an A/B flag, that fires an
 * A/B-configured warning time before the sale ends.
 */
using System;

public class GameNotificationExpiringCurrencyPremiumSale : GameNotificationBase
{
    public override string AlertTypeId
    {
        get { return EnumCache.NOTIFICATION_TYPE[NotificationType.ExpiringCurrencyPremiumSale]; }
    }

    public override NotificationType NotificationType
    {
        get { return NotificationType.ExpiringCurrencyPremiumSale; }
    }

    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_SALE_EXPIRING.Value)
            {
                return false;
            }
            else
            {
                return CurrencyPremiumSale.SecondsRemaining > SECONDS_THIRTY;
            }
        }
    }

    public override DateTime OriginalFireTime
    {
        get
        {
            // Example: 3600 seconds left with a 600 second warning time fires in 3000 seconds; a
            // warning longer than the time left clamps to SECONDS_THIRTY.
            double total_seconds = Math.Max(SECONDS_THIRTY, CurrencyPremiumSale.SecondsRemaining - ABVariables.CURRENCY_PREMIUM_SALE_WARNING_TIME.Value);
            return DateTime.Now.AddSeconds(total_seconds);
        }
    }
}
