/*
 * Runs a 30-day premium-currency subscription whose times and progress live in SaveSystem keys, so
 * its state is read back from storage on every access. start opens or extends the period and
 * raises the start event. When CanCollect holds, collect grants one day's premium currency and VIP
 * points, then schedules the next claim at Main.Midnight; on the final day it clears both times
 * and raises the end event instead. IsAvailable gates the offer by an AB flag, the required level
 * and, for players who have bought an IAP, their price tier.
 */
using UnityEngine;

using Diagnostics = System.Diagnostics;
using Math = System.Math;

public static class CurrencyPremiumSubscription
{
    private const int NUM_DAYS = 30;
    private const double DURATION_DAY = 86400.0;

    private const string SAVE_KEY_COLLECTED_AMOUNT = "CurrencyPremiumSubscription::CollectedAmount";
    private const string SAVE_KEY_COLLECTED_DAYS = "CurrencyPremiumSubscription::CollectedDays";
    private const string SAVE_KEY_COLLECT_TIME = "CurrencyPremiumSubscription::CollectTime";
    private const string SAVE_KEY_TIME_END = "CurrencyPremiumSubscription::EndTime";

    /// <summary>
    /// Holds PriceTier.Hundred until IsAvailable first replaces it with the tier looked up from the
    /// AB variable, so Hundred marks the value as not yet resolved.
    /// </summary>
    private static PriceTier s_price_tier_max = PriceTier.Hundred;

    public static event System.Action on_currency_premium_subscription_start_event;
    public static event System.Action on_currency_premium_subscription_end_event;

    #region Properties
    public static bool IsAvailable
    {
        get
        {
            if (!ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_ENABLED.Value)
            {
                return false;
            }

            if (PlayerManager.Level < ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_REQUIRED_LEVEL.Value)
            {
                return false;
            }

            // Players with no IAP purchase qualify outright; buyers qualify only while the price
            // tier of ProductTier.Zero is below the cached maximum.
            if (!ProductManager.HasPurchasedProductIAP)
            {
                return true;
            }

            if (s_price_tier_max == PriceTier.Hundred)
            {
                s_price_tier_max = ProductManager.get_price_tier(ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_PRICE_TIER_MAX.Value);
            }

            return ProductManager.get_price_tier(ProductTier.Zero) < s_price_tier_max;
        }
    }

    public static double SecondsRemaining
    {
        get
        {
            return EndTime - Main.CurrentTime;
        }
    }

    public static double SecondsUntilCollect
    {
        get
        {
            return CollectTime - Main.CurrentTime;
        }
    }

    public static int DaysRemaining
    {
        get
        {
            // Counts whole days left, rounded down: for example, 129600 s (1.5 days) gives 1, and
            // a remaining time of -0.5 days gives -1.
            return (int)Math.Floor(SecondsRemaining / 86400.0);
        }
    }

    public static double AmountPerDay
    {
        get
        {
            double amount_per_day = ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_AMOUNT.Value;
            // Adds the VIP bonus fraction and rounds up: for example, a base of 10 with a
            // coefficient of 0.25 gives ceil(12.5) = 13.
            return Math.Ceiling(amount_per_day + (amount_per_day * VIPManager.CoefficientCurrencyPremium));
        }
    }

    public static double AmountTotal
    {
        get
        {
            return AmountPerDay * NUM_DAYS;
        }
    }

    public static double AmountCollected
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_COLLECTED_AMOUNT);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_COLLECTED_AMOUNT, value);
        }
    }

    public static bool CanCollect
    {
        get
        {
            // Both bounds are inclusive, so a claim is open from CollectTime through EndTime.
            return Main.CurrentTime <= EndTime && Main.CurrentTime >= CollectTime;
        }
    }

    public static double CollectedDays
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_COLLECTED_DAYS);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_COLLECTED_DAYS, value);
        }
    }

    public static double CollectTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_COLLECT_TIME);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_COLLECT_TIME, value);
        }
    }

    public static double EndTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_TIME_END);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_TIME_END, value);
        }
    }
    #endregion

    #region Debug
    [Diagnostics::Conditional("UNITY_EDITOR"), Diagnostics::Conditional("DEBUG")]
    public static void debug_end_early(double seconds)
    {
        EndTime = Main.CurrentTime + seconds;

        if (on_currency_premium_subscription_end_event != null)
        {
            on_currency_premium_subscription_end_event();
        }
    }

    [Diagnostics::Conditional("UNITY_EDITOR"), Diagnostics::Conditional("DEBUG")]
    public static void debug_start_early()
    {
        start();
    }
    #endregion
    #region Methods
    public static void start()
    {
        // An expired or never-started subscription starts fresh: it ends 29 days past
        // Main.Midnight and can be claimed at once. An active subscription is extended by 30 days
        // without moving CollectTime.
        if (EndTime < Main.CurrentTime)
        {
            EndTime = Main.Midnight + (DURATION_DAY * (NUM_DAYS - 1));
            CollectTime = Main.CurrentTime;
        }
        else
        {
            EndTime += DURATION_DAY * NUM_DAYS;
        }

        if (on_currency_premium_subscription_start_event != null)
        {
            on_currency_premium_subscription_start_event();
        }
    }

    public static void collect()
    {
        if (!CanCollect)
        {
            return;
        }

        AmountCollected += ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_AMOUNT.Value;
        ++CollectedDays;

        PlayerResourceManager.add_amount(PlayerResourceType.CurrencyPremium, AmountPerDay, PlayerResourceSource.IAPSubscription);
        PlayerResourceManager.add_amount(PlayerResourceType.VIP, AmountPerDay, PlayerResourceSource.IAPSubscription);

        // A DaysRemaining above 0 means at least one full day is left before EndTime, so the next
        // claim opens at Main.Midnight; otherwise this was the last claim.
        if (DaysRemaining > 0)
        {
            CollectTime = Main.Midnight;
        }
        else
        {
            // Zeroing both times means a later start takes the fresh-start branch, because EndTime
            // is then below the current time.
            CollectTime = EndTime = 0.0;

            if (on_currency_premium_subscription_end_event != null)
            {
                on_currency_premium_subscription_end_event();
            }
        }
    }
    #endregion
}
