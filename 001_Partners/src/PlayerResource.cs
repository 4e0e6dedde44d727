/*
 * Stores one kind of player resource, such as a currency, token, key or VIP value, and keeps its
 * amounts in SaveSystem under keys built from m_save_key_id. setup() must run first: it builds
 * those keys and subscribes to advisor activation, which recomputes the daily tap limit.
 * change_amount() is the one mutating path for callers. It caps the total at AmountMax and tracks
 * the amount earned since the last prestige and today's lucky-event and tap gains. It then raises
 * a type-specific static event followed by the general on_resource_changed_event.
 * reset_amount_daily() clears the daily counters, and HasReachedDailyLimit* compares them with the
 * limits.
 */
using System;
using UnityEngine;


[Serializable]
public class PlayerResource : DefinitionBase
{
    #region Events

    /// <summary>
    /// Events declared with (double, double, source) receive the new total and the delta; the ones
    /// taking a PlayerResource receive this instance and the delta instead.
    /// </summary>
    public static event Action<double,double,PlayerResourceSource> on_crate_key_changed_event = null;
    public static event Action<PlayerResource,double,PlayerResourceSource> on_currency_festival_changed_event = null;
    public static event Action<double,double,PlayerResourceSource> on_currency_gold_empire_changed_event = null;
    public static event Action<double,double,PlayerResourceSource> on_currency_premium_changed_event = null;
    public static event Action<PlayerResource, double,PlayerResourceSource> on_currency_prestige_changed_event = null;
    public static event Action<PlayerResource, double,PlayerResourceSource> on_currency_soft_changed_event = null;
    public static event Action<PlayerResource, double,PlayerResourceSource> on_income_multiplier_changed_event = null;
    public static event Action<PlayerResource, double,PlayerResourceSource> on_token_changed_event = null;
    public static event Action<double,double,PlayerResourceSource> on_vip_changed_event = null;
    public static event Action<double,double,PlayerResourceSource> on_vip_time_changed_event = null;

    /// <summary>
    /// Raised after every change, whatever the type, so a listener here sees all resources,
    /// including types that have no case in send_events.
    /// </summary>
    public static event Action<PlayerResource,double,PlayerResourceSource> on_resource_changed_event = null;

    #endregion

    #region Properties

    public override string DisplayName
    { get { return Main.IsGameInitialized ? StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[m_player_resource_type] : EnumCache.PLAYER_RESOURCE_TYPE[m_player_resource_type]; } }

    public override string UniqueID
    { get { return m_save_key_id; } }

    public override int SortWeight { get { return (int)m_player_resource_type; } set { } }

    public PlayerResourceType PlayerResourceType
    { get { return m_player_resource_type; } }

    public double Amount
    {
        // SaveSystem is read on every access with no cached copy, so the key built in setup() must
        // exist first; m_amount_start is passed as the fallback for a key never written.
        get { return SaveSystem.get_double(m_save_key_amount, m_amount_start); }
        private set { SaveSystem.set_double(m_save_key_amount, value); }
    }

    public double AmountDailyLuckyEvent
    {
        get { return SaveSystem.get_double(m_save_key_amount_daily_lucky_event, 0); }
        private set { SaveSystem.set_double(m_save_key_amount_daily_lucky_event, value); }
    }

    public double AmountDailyTap
    {
        get { return SaveSystem.get_double(m_save_key_amount_daily_tap, 0); }
        private set
        {
            SaveSystem.set_double(m_save_key_amount_daily_tap, value);
        }
    }

    public double AmountSincePrestige
    {
        get { return SaveSystem.get_double(m_save_key_amount_since_prestige, 0); }
        private set { SaveSystem.set_double(m_save_key_amount_since_prestige, value); }
    }

    public double AmountStart { get { return m_amount_start; } }

    public double AmountMax { get { return m_amount_max; } set { m_amount_max = value; } }

    public bool IsMaxed { get { return Amount >= AmountMax; } }

    /// <summary>
    /// For CurrencyPremium the limit comes from the AB variable, and the serialized
    /// m_daily_limit_lucky_event is ignored.
    /// </summary>
    public double LimitDailyLuckyEvent { get { return m_player_resource_type == PlayerResourceType.CurrencyPremium ? ABVariables.CURRENCY_PREMIUM_DAILY_LIMIT_LUCKY_EVENT.Value : m_daily_limit_lucky_event; } }

    public double LimitDailyTap { get { return m_daily_limit_tap; } private set { m_daily_limit_tap = value; } }

    public bool HasReachedDailyLimitLuckyEvent { get { return m_player_resource_type == PlayerResourceType.CurrencyPremium
                    ? AmountDailyLuckyEvent >= ABVariables.CURRENCY_PREMIUM_DAILY_LIMIT_LUCKY_EVENT.Value
                    : m_daily_limit_lucky_event > 0 ? AmountDailyLuckyEvent >= m_daily_limit_lucky_event : false; } }

    /// <summary>
    /// m_daily_limit_tap is not serialized and stays 0 until on_advisor_activated_listener runs, so
    /// before that this always reports false.
    /// </summary>
    public bool HasReachedDailyLimitTap { get { return m_daily_limit_tap > 0 ? AmountDailyTap >= m_daily_limit_tap : false; } }

    #endregion

    #region Data Members

    [SerializeField] protected PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
    [SerializeField] protected double m_amount_start;
    [SerializeField] protected double m_amount_max;
    [SerializeField] protected double m_daily_limit_lucky_event;
    /// <summary>
    /// Base and coefficient feed the tap-limit formula in on_advisor_activated_listener.
    /// </summary>
    [SerializeField] protected double m_daily_limit_tap_base;
    [SerializeField] protected double m_daily_limit_tap_coefficient;

    [SerializeField] private string m_save_key_id;

    // NOT SERIALIZED
    private double m_daily_limit_tap;
    private string m_save_key_amount;   // constructed in setup()
    private string m_save_key_amount_daily_lucky_event; // constructed in setup()
    /// <summary>
    /// Built in setup() like the keys around it.
    /// </summary>
    private string m_save_key_amount_daily_tap;
    private string m_save_key_amount_since_prestige;    // constructed in setup()

    #endregion

    #region Public Methods

    public override void editor_validate()
    {
        m_editor_display_name = EnumCache.PLAYER_RESOURCE_TYPE[m_player_resource_type];
    }

    public virtual void setup()
    {
        // Subscribes to a static event, so calling setup() twice on one instance adds the listener
        // twice.
        add_listeners();

        // With id "X" the keys become "ResourceX", "ResourceXDailyLuckyEvent", "ResourceXDailyTap"
        // and "ResourceXSincePrestige".
        m_save_key_amount = "Resource" + m_save_key_id;
        m_save_key_amount_daily_lucky_event = m_save_key_amount + "DailyLuckyEvent";
        m_save_key_amount_daily_tap = m_save_key_amount + "DailyTap";
        m_save_key_amount_since_prestige = m_save_key_amount + "SincePrestige";

        // Keeps AmountMax inside the double range, so the AmountMax - delta comparisons in
        // change_amount stay finite.
        m_amount_max = Math.Min(m_amount_max, 1e+308);

        // A stored NaN is replaced with the value Statistics reports for this type, using
        // patch_amount so that no event fires.
        if (double.IsNaN(Amount))
        { patch_amount(Statistics.get_max_amount(m_player_resource_type)); }
    }

    /// <summary>
    /// Clears only the daily counters; Amount and AmountSincePrestige are left untouched.
    /// </summary>
    public void reset_amount_daily()
    {
        AmountDailyLuckyEvent = 0;
        AmountDailyTap = 0;
    }

    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_reset() { change_amount(AmountStart - Amount, PlayerResourceSource.DebugMenu); }

    /// <summary>
    /// Writes the stored value directly, with no cap, counters or events.
    /// </summary>
    public void patch_amount(double amount) { Amount = amount; }

    public bool has_amount(double quantity) { return Amount >= quantity; }

    public virtual void change_amount(double delta, PlayerResourceSource source)
    {
        // A zero delta returns early: no counters change and no events are raised.
        if (delta == 0)
        { return; }

        // calculate total
        if (Amount > AmountMax - delta)
        { Amount = AmountMax; }
        else
        { Amount += delta; }

        // since prestige
        if (source == PlayerResourceSource.Prestige)
        { AmountSincePrestige = 0; }
        else if (delta > 0)
        {
            // Only gains count here, with the same cap logic as Amount. Spending never lowers this
            // total.
            if (AmountSincePrestige > AmountMax - delta)
            { AmountSincePrestige = AmountMax; }
            else
            { AmountSincePrestige += delta; }
        }

        // daily limit for gems and tapjoy
        if (delta > 0)
        {
            // Only positive deltas count toward the daily caps, so refunds or spending never free
            // up room under the limit.
            if (source == PlayerResourceSource.LuckyEvent)
            { AmountDailyLuckyEvent += delta; }
            if (source == PlayerResourceSource.Tap)
            { AmountDailyTap += delta; }
        }

        // Listeners run after every stored value has been updated, so Amount read inside a handler
        // is already the new total.
        send_events(delta, source);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Each subscriber group is chosen by type. The null checks skip events that have no
    /// subscribers.
    /// </summary>
    private void send_events(double delta, PlayerResourceSource source)
    {
        switch (m_player_resource_type)
        {
            case PlayerResourceType.CrateKey:
                if (on_crate_key_changed_event != null)
                { on_crate_key_changed_event(Amount, delta,source); }
                break;
            case PlayerResourceType.CurrencyFestivalEaster:
            case PlayerResourceType.CurrencyFestivalSummer:
                if (on_currency_festival_changed_event != null)
                { on_currency_festival_changed_event(this, delta,source); }
                break;
            case PlayerResourceType.CurrencyGoldEmpire:
                if (on_currency_gold_empire_changed_event != null)
                { on_currency_gold_empire_changed_event(Amount, delta,source); }
                break;
            case PlayerResourceType.CurrencyPremium:
                if (on_currency_premium_changed_event != null)
                { on_currency_premium_changed_event(Amount, delta,source); }
                break;
            case PlayerResourceType.CurrencyPrestigeA:
            case PlayerResourceType.CurrencyPrestigeB:
            case PlayerResourceType.CurrencyPrestigeC:
                if (on_currency_prestige_changed_event != null)
                { on_currency_prestige_changed_event(this, delta,source); }
                break;
            case PlayerResourceType.CurrencySoftA:
            case PlayerResourceType.CurrencySoftB:
            case PlayerResourceType.CurrencySoftC:
                if (on_currency_soft_changed_event != null)
                { on_currency_soft_changed_event(this, delta,source); }
                break;
            case PlayerResourceType.IncomeMultiplierA:
            case PlayerResourceType.IncomeMultiplierB:
            case PlayerResourceType.IncomeMultiplierC:
                if (on_income_multiplier_changed_event != null)
                { on_income_multiplier_changed_event(this, delta,source); }
                break;
            case PlayerResourceType.TokenGachaBronze:
            case PlayerResourceType.TokenGachaSilver:
            case PlayerResourceType.TokenGachaGold:
            case PlayerResourceType.TokenPrestige:
            case PlayerResourceType.TokenProfitBoost:
            case PlayerResourceType.TokenQuest:
                if (on_token_changed_event != null)
                { on_token_changed_event(this, delta,source); }
                break;
            case PlayerResourceType.VIP:
                if (on_vip_changed_event != null)
                { on_vip_changed_event(Amount, delta,source); }
                break;
            case PlayerResourceType.VIPTime:
                if (on_vip_time_changed_event != null)
                { on_vip_time_changed_event(Amount, delta,source); }
                break;
        }

        // Fires for every type after the specific event, including types with no case above.
        if (on_resource_changed_event != null)
        { on_resource_changed_event(this, delta,source); }
    }

    private void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
    {
        // Starts from the base limit on each advisor change, so the limit is rebuilt from scratch
        // rather than scaled up repeatedly.
        m_daily_limit_tap = m_daily_limit_tap_base;

        // A coefficient of 1 or less leaves the limit at the base, and no advisor lookup is done.
        if (m_daily_limit_tap_coefficient <= 1)
        { return; }

        int count = 0;
        if (m_player_resource_type == PlayerResourceType.CrateKey)
        { count = AdvisorManager.get_num_active_advisors(PerkType.TapCrateKeyFrequency); }
        else if (PlayerResourceManager.is_currency_festival(m_player_resource_type))
        { count = AdvisorManager.get_num_active_advisors(PerkType.TapFestivalFrequency); }
        else if (m_player_resource_type == PlayerResourceType.CurrencyGoldEmpire)
        { count = AdvisorManager.get_num_active_advisors(PerkType.TapGoldEmpireFrequency); }
        else if (m_player_resource_type == PlayerResourceType.CurrencyPremium)
        {
            // For premium the base is replaced from the AB variable before scaling;
            // m_daily_limit_tap was already set from the previous base above.
            m_daily_limit_tap_base = ABVariables.CURRENCY_PREMIUM_DAILY_LIMIT_TAP.Value;
            count = AdvisorManager.get_num_active_advisors(PerkType.TapPremiumFrequency);
        }

        if (count == 0)
        { return; }

        // Example: base 10, coefficient 1.5 and 2 active advisors give ceil(30) = 30. Types with
        // no perk branch keep count 0 and returned above.
        m_daily_limit_tap = Math.Ceiling(m_daily_limit_tap_base * m_daily_limit_tap_coefficient * count);
    }

    private void add_listeners()
    {
        AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
    }

    #endregion
}
