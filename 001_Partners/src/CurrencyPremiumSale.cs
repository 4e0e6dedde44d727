/*
 * Tracks a time-limited premium-currency sale whose end date comes from an AB variable, and
 * whether the player qualifies for it. setup registers a level-change listener and converts the
 * end date to seconds since Main.DEFAULT_DATE so it can be compared with Main.CurrentTime. It then
 * checks the requirements and raises the start event if the sale is already running. IsAvailable
 * and SecondsRemaining both derive from that shared EndTime and the requirement flag.
 */
using UnityEngine;

using Diagnostics = System.Diagnostics;

public static class CurrencyPremiumSale
{
    #region Properties
    public static bool AreRequirementsMet { get; private set; }

    public static System.DateTime EndDate { get; private set; }
    public static double EndTime { get; private set; }

    public static bool IsAvailable
    {
        get
        {
            return SecondsRemaining > 0.0;
        }
    }

    /// <summary>
    /// Returns zero while the requirements are unmet, so IsAvailable stays false even before
    /// EndTime; once they are met, a negative result means the sale has ended.
    /// </summary>
    public static double SecondsRemaining
    {
        get
        {
            if (AreRequirementsMet)
            {
                return EndTime - Main.CurrentTime;
            }

            return 0.0;
        }
    }
    #endregion

    #region Events
    public static event System.Action on_currency_premium_sale_start_event;
    #endregion

    #region Constructors
    static CurrencyPremiumSale()
    {

    }
    #endregion

    #region Debug
    [Diagnostics::Conditional("UNITY_EDITOR"),
        Diagnostics::Conditional("DEBUG")]
    public static void debug_end_early(double seconds)
    {
        EndDate = Main.Date.AddSeconds(seconds);
        EndTime = (EndDate - Main.DEFAULT_DATE).TotalSeconds;

        if (on_currency_premium_sale_start_event != null)
        {
            on_currency_premium_sale_start_event();
        }
    }

    [Diagnostics::Conditional("UNITY_EDITOR"),
        Diagnostics::Conditional("DEBUG")]
    public static void debug_start_early()
    {
        EndDate = Main.Date.AddDays(1.0);
        EndTime = (EndDate - Main.DEFAULT_DATE).TotalSeconds;

        check_requirements();

        if (on_currency_premium_sale_start_event != null)
        {
            on_currency_premium_sale_start_event();
        }
    }
    #endregion
    #region Methods
    public static void setup()
    {
        add_listeners();

        EndDate = GameHelperTycoon.get_date(ABVariables.CURRENCY_PREMIUM_SALE_END_DATE);
        EndTime = (EndDate - Main.DEFAULT_DATE).TotalSeconds;

        check_requirements();

        // Fires at setup only when the sale is already running and the player qualifies;
        // qualifying later through a level change updates the flag without raising the event.
        if (IsAvailable && on_currency_premium_sale_start_event != null)
        {
            on_currency_premium_sale_start_event();
        }
    }

    public static void check_requirements()
    {
        // Reset first so each early return leaves the flag false; both the level threshold and the
        // install-age threshold must be reached.
        AreRequirementsMet = false;

        if (PlayerManager.Level < ABVariables.CURRENCY_PREMIUM_SALE_REQUIRED_LEVEL.Value) { return; }
        if (Main.SecondsSinceInstall < ABVariables.CURRENCY_PREMIUM_SALE_NEW_USER_RESTRICTION_TIME.Value) { return; }

        AreRequirementsMet = true;
    }

    private static void add_listeners()
    {
        PlayerManager.on_player_level_changed_event += on_player_level_changed_listener;
    }

    private static void on_player_level_changed_listener()
    {
        check_requirements();
    }
    #endregion
}
