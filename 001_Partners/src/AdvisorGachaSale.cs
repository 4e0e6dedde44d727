/*
 * Runs a time-limited discount on advisor gacha spins. setup subscribes to level-change and
 * purchase events and picks an end date: the configured date, or, once all three auto-sale
 * cooldowns have run out, now plus an auto duration. It turns that date into EndTime and then
 * checks eligibility. The sale is live only while AreRequirementsMet is true and EndTime is still
 * ahead of Main.CurrentTime. Advisor spin purchases store their session and time through
 * SaveSystem, and each passing check during a sale stores the last-sale time; these values drive
 * the cooldowns. Percent-off values compare normal and sale spin prices for each tier.
 */
using System;
using UnityEngine;

public static class AdvisorGachaSale
{
    /// <summary>
    /// Raised by setup only when the sale is available after the eligibility check, and by the
    /// debug helpers; every raise is guarded by a null check.
    /// </summary>
    public static event Action on_advisor_gacha_start_event;

    //--------------------------------------------------------------------------
    #region Properties
    
    public static bool AreRequirementsMet { get; private set; }

    /// <summary>
    /// EndDate and EndTime are always set together, EndTime being EndDate in seconds since
    /// Main.DEFAULT_DATE, so SecondsRemaining can subtract Main.CurrentTime from it.
    /// </summary>
    public static DateTime EndDate { get; private set; }

    public static double EndTime { get; private set; }

    public static bool IsAvailable
    {
        get { return SecondsRemaining > 0.0; }
    }

    public static double SecondsRemaining
    {
        // Ineligible players get 0, which makes IsAvailable false no matter the end date. Example:
        // EndTime 1000 and CurrentTime 400 give 600 seconds.
        get { return AreRequirementsMet ? EndTime - Main.CurrentTime : 0.0; }
    }

    public static double SecondsRemainingAutoAdvisorPurchase
    {
        // Cooldown since the last advisor spin purchase, clamped at 0. Example: delay 3600,
        // purchase 1000 seconds ago, gives 2600.
        get { return Math.Max(ABVariables.ADVISOR_GACHA_SALE_AUTO_DELAY_SPIN.Value - (Main.CurrentTime - TimeAdvisorPurchase), 0.0); }
    }

    public static double SecondsRemainingAutoLastSale
    {
        // Same cooldown shape, measured from the last time a running sale was seen by
        // check_requirements.
        get { return Math.Max(ABVariables.ADVISOR_GACHA_SALE_AUTO_DELAY_SALE.Value - (Main.CurrentTime - TimeLastSale), 0.0); }
    }

    public static int SessionsRemainingAuto
    {
        // Example: threshold 3, purchase in session 5, current session 7, gives 3 - 2 = 1 session
        // still to go.
        get { return Mathf.Max(ABVariables.ADVISOR_GACHA_SALE_AUTO_SESSION_THRESHOLD.Value - (Main.Session - SessionAdvisorPurchase), 0); }
    }

    private static string SAVE_KEY_SESSION_ADVISOR_PURCHASE = "AdvisorGachaSale::SessionAdvisorPurchase";
    public static int SessionAdvisorPurchase
    {
        // Reads 0 when no purchase was ever saved.
        get { return SaveSystem.get_int(SAVE_KEY_SESSION_ADVISOR_PURCHASE, 0); }
        private set { SaveSystem.set_int(SAVE_KEY_SESSION_ADVISOR_PURCHASE, value); }
    }

    private static string SAVE_KEY_TIME_ADVISOR_PURCHASE = "AdvisorGachaSale::TimeAdvisorPurchase";
    public static double TimeAdvisorPurchase
    {
        // Falls back to install time, so a player who never bought counts the cooldown from
        // install.
        get { return SaveSystem.get_double(SAVE_KEY_TIME_ADVISOR_PURCHASE, Main.InstallTime); }
        private set { SaveSystem.set_double(SAVE_KEY_TIME_ADVISOR_PURCHASE, value); }
    }

    private static string SAVE_KEY_TIME_LAST_SALE = "AdvisorGachaSale::TimeLastSale";
    public static double TimeLastSale
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_LAST_SALE, Main.InstallTime); }
        private set { SaveSystem.set_double(SAVE_KEY_TIME_LAST_SALE, value); }
    }

    #endregion Properties

    //--------------------------------------------------------------------------
    #region Static methods

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_end_early(double seconds)
    {
        // Only compiled into editor or DEBUG builds because of the Conditional attributes; it
        // moves the end to the given number of seconds from now.
        EndDate = Main.Date.AddSeconds(seconds);
        EndTime = (EndDate - Main.DEFAULT_DATE).TotalSeconds;

        if (on_advisor_gacha_start_event != null)
        {
            on_advisor_gacha_start_event();
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_start_early()
    {
        // Forces a one-day sale from now, though IsAvailable still needs AreRequirementsMet.
        EndDate = Main.Date.AddDays(1.0);
        EndTime = (EndDate - Main.DEFAULT_DATE).TotalSeconds;

        if (on_advisor_gacha_start_event != null)
        {
            on_advisor_gacha_start_event();
        }
    }

    public static void setup()
    {
        add_listeners();

        EndDate = GameHelperTycoon.get_date(ABVariables.ADVISOR_GACHA_SALE_END_DATE);
        // When every auto cooldown has elapsed, the configured end date is replaced by an
        // automatic sale starting now.
        if (SecondsRemainingAutoAdvisorPurchase == 0.0 && SecondsRemainingAutoLastSale == 0.0 && SessionsRemainingAuto == 0)
        {
            EndDate = Main.Date.AddSeconds((double)ABVariables.ADVISOR_GACHA_SALE_AUTO_DURATION.Value);
        }
        EndTime = (EndDate - Main.DEFAULT_DATE).TotalSeconds;

        // Must run after EndTime is set, because check_requirements reads IsAvailable to refresh
        // TimeLastSale.
        check_requirements();

        if (IsAvailable && on_advisor_gacha_start_event != null)
        {
            on_advisor_gacha_start_event();
        }
    }

    public static void check_requirements()
    {
        // Cleared first so every early return leaves the player ineligible.
        AreRequirementsMet = false;

        if (PlayerManager.Level < ABVariables.ADVISOR_GACHA_SALE_REQUIRED_LEVEL.Value)
        {
            return;
        }

        // New-player guard: players installed for less than the restriction time never qualify.
        if (Main.SecondsSinceInstall < ABVariables.ADVISOR_GACHA_SALE_NEW_USER_RESTRICTION_TIME.Value)
        {
            return;
        }
        
        // Players are bucketed by Statistics.NumCurrencyPremiumGacha, and each bucket's flag
        // decides eligibility. Example: cutoffs 10 and 100 with a value of 50 use the medium flag;
        // 100 or more uses the heavy flag.
        if (Statistics.NumCurrencyPremiumGacha < ABVariables.ADVISOR_GACHA_SALE_TARGETING_CUTOFF_BOTTOM.Value)
        {
            AreRequirementsMet = ABVariables.ADVISOR_GACHA_SALE_TARGETING_SPIN_NONE.Value;
        }
        else if (Statistics.NumCurrencyPremiumGacha < ABVariables.ADVISOR_GACHA_SALE_TARGETING_CUTOFF_TOP.Value)
        {
            AreRequirementsMet = ABVariables.ADVISOR_GACHA_SALE_TARGETING_SPIN_MEDIUM.Value;
        }
        else
        {
            AreRequirementsMet = ABVariables.ADVISOR_GACHA_SALE_TARGETING_SPIN_HEAVY.Value;
        }

        // Each passing check while a sale is running restarts the last sale timer, which delays the
        // next automatic sale.
        if (IsAvailable)
        {
            TimeLastSale = Main.CurrentTime;
        }
    }

    public static double get_max_percent_off()
    {
        // Bronze always yields 0, so only Silver and Gold are compared.
        return Math.Max(get_percent_off(TierType.Silver), get_percent_off(TierType.Gold));
    }

    public static double get_percent_off(TierType tier_type)
    {
        // Returns 0 for Bronze or when no sale is running, whatever the prices.
        if (!IsAvailable || tier_type == TierType.Bronze)
        {
            return 0.0;
        }

        double price_old = 0.0;
        double price_new = 0.0;
        switch (tier_type)
        {
        case TierType.Silver:
            price_old = ABVariables.ADVISOR_SPIN_PRICE_SILVER.Value;
            price_new = ABVariables.ADVISOR_GACHA_SALE_SPIN_PRICE_SILVER.Value;
            break;

        case TierType.Gold:
            price_old = ABVariables.ADVISOR_SPIN_PRICE_GOLD.Value;
            price_new = ABVariables.ADVISOR_GACHA_SALE_SPIN_PRICE_GOLD.Value;
            break;
        }

        // Prevents division by zero when no normal price is configured.
        if (price_old == 0.0)
        {
            return 0.0;
        }

        // Example: normal price 100 and sale price 75 give 1 - 0.75 = 0.25.
        return 1.0 - (price_new / (double)price_old);
    }

    public static double get_default_price(TierType tier_type)
    {
        switch (tier_type)
        {
        case TierType.Silver:
            return ABVariables.ADVISOR_SPIN_PRICE_SILVER.Value;

        case TierType.Gold:
            return ABVariables.ADVISOR_SPIN_PRICE_GOLD.Value;
        }

        // Bronze and any other tier have no default price.
        return 0.0;
    }

    private static void add_listeners()
    {
        PlayerManager.on_player_level_changed_event += on_player_level_changed_listener;
        ProductBase.on_purchased_event += on_product_purchased_listener;
    }

    private static void on_player_level_changed_listener()
    {
        check_requirements();
    }

    private static void on_product_purchased_listener(ProductBase product, ProductSource source)
    {
        // Only advisor gacha spin purchases affect the sale cooldowns.
        if (!(product is ProductAdvisorGachaSpin))
        {
            return;
        }

        // Recording the session and time restarts both purchase-based cooldowns before eligibility
        // is checked again.
        SessionAdvisorPurchase = Main.Session;
        TimeAdvisorPurchase = Main.CurrentTime;

        check_requirements();
    }

    #endregion Static methods
}
