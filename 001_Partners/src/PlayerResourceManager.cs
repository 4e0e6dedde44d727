using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// Manages all the resources available to the player.
/// <remarks>
/// Uses a singleton pattern so other scripts can access methods but it the singleton can never be instantiated.  Use editor
/// validation to ensure data list contains all resources.
/// </remarks>
public class PlayerResourceManager : MonoBehaviourSingleton<PlayerResourceManager>
{
    private const string CURRENCY_PREMIUM_TEMPLATE_EARNED = "+{0} from {1} [{2}]";
    private const string CURRENCY_PREMIUM_TEMPLATE_SPENT = "{0} on {1} [{2}]";

    private const string SAVE_KEY_CURRENCY_PREMIUM_HISTORY = "PlayerResourceManager::CurrencyPremiumHistory";
    private const string SAVE_KEY_TIME_FREE_CURRENCY_LIMIT_RESET = "PlayerResourceManager::TimeDailyCurrencyReset";
    private const string SAVE_KEY_PATCH_00 = "PlayerResourceManager::Patch00";

    private const int NUM_CURRENCY_PREMIUM_HISTORY = 100;

    [SerializeField] private List<PlayerResource> m_resources = null;

    private static readonly Dictionary<PlayerResourceType, PlayerResource> s_resource_map = new Dictionary<PlayerResourceType, PlayerResource>();
    private static Coroutine s_coroutine_reset_daily_currency = null;
    private static string[] s_currency_premium_history = null;
    private static int s_currency_premium_history_index = 0;

    public static double TimeDailyCurrencyReset
    {
        // Stored through SaveSystem, so the next reset time survives restarts.
        get { return SaveSystem.get_double(SAVE_KEY_TIME_FREE_CURRENCY_LIMIT_RESET); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_FREE_CURRENCY_LIMIT_RESET, value); }
    }

    public static bool is_currency_festival(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.CurrencyFestivalEaster:
            case PlayerResourceType.CurrencyFestivalSummer:
                return true;
            default:
                return false;
        }
    }

    public static bool is_currency_prestige(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.CurrencyPrestigeA:
            case PlayerResourceType.CurrencyPrestigeB:
            case PlayerResourceType.CurrencyPrestigeC:
                return true;
            default:
                return false;
        }
    }

    public static bool is_currency_soft(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.CurrencySoftA:
            case PlayerResourceType.CurrencySoftB:
            case PlayerResourceType.CurrencySoftC:
                return true;
            default:
                return false;
        }
    }

    public static bool is_incentivized(PlayerResourceSource player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceSource.Tapjoy:
            case PlayerResourceSource.IronSource:
            case PlayerResourceSource.AdVideo:
                return true;
            default:
                return false;
        }
    }

    public static bool is_income_multiplier(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.IncomeMultiplierA:
            case PlayerResourceType.IncomeMultiplierB:
            case PlayerResourceType.IncomeMultiplierC:
                return true;
            default:
                return false;
        }
    }

    public static bool is_token(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.TokenGachaBronze:
            case PlayerResourceType.TokenGachaSilver:
            case PlayerResourceType.TokenGachaGold:
            case PlayerResourceType.TokenPrestige:
            case PlayerResourceType.TokenProfitBoost:
            case PlayerResourceType.TokenQuest:
                return true;
            default:
                return false;
        }
    }

    public static bool is_token_gacha(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.TokenGachaBronze:
            case PlayerResourceType.TokenGachaSilver:
            case PlayerResourceType.TokenGachaGold:
                return true;
            default:
                return false;
        }
    }

    public static PlayerResourceType get_player_resource_type(string player_resource_string)
    {
        if (string.IsNullOrEmpty(player_resource_string))
        {
            return PlayerResourceType.Invalid;
        }

        try
        {
            // Matching ignores case, and a number string also parses as an enum value. Any parse
            // failure falls through to the old shop names below.
            return (PlayerResourceType)Enum.Parse(typeof(PlayerResourceType), player_resource_string.ToString(), true);
        }
        catch (Exception)
        {
            // Support the deprecated strings from shop.
            switch (player_resource_string)
            {
                // These legacy names are matched exactly, with case, and anything else returns
                // Invalid.
                case "CurrencySoft": return PlayerResourceType.CurrencySoftA;
                case "GachaSoftOneFive": return PlayerResourceType.TokenGachaBronze;
                case "GachaPremiumOneFive": return PlayerResourceType.TokenGachaSilver;
                case "GachaPremiumThreeFive": return PlayerResourceType.TokenGachaGold;
                case "PrestigeWithoutReset": return PlayerResourceType.TokenPrestige;
                case "ProfitBoostRefill": return PlayerResourceType.TokenProfitBoost;
                case "QuestCompletion": return PlayerResourceType.TokenQuest;
            }
        }

        return PlayerResourceType.Invalid;
    }

    public static void setup()
    {
        // Listeners are hooked up before loading, so premium changes during setup, except patched
        // ones, are recorded.
        add_listeners();

        var resources = Data.m_resources;
        for (var x = 0; x < resources.Count; ++x)
        {
            resources[x].setup();

            // HACK you can't lose income multipliers
            if (is_income_multiplier(resources[x].PlayerResourceType) && resources[x].Amount < 1)
            {
                resources[x].patch_amount(1);
            }
        }

        load_currency_premium_history();
        // The daily reset coroutine is started only after the history has been loaded.
        start_coroutine(reset_daily_currency_coroutine(), ref s_coroutine_reset_daily_currency);

        // Patch 00
        if (!SaveSystem.get_bool(SAVE_KEY_PATCH_00))
        {
            var prestige_counter = Statistics.get_num_spent(PlayerResourceType.TokenPrestige);
            // One-time refund for prestige purchases. Each prestige token ever spent returns its
            // shop price in premium currency, plus the token itself. For example, 3 spent at a
            // price of 50 gives +150 premium and +3 tokens. patch_amount is used so the refund
            // does not show in the premium history.
            patch_amount(PlayerResourceType.CurrencyPremium, get_amount(PlayerResourceType.CurrencyPremium) + (prestige_counter * ABVariables.SHOP_PRESTIGE_PRICE.Value));
            patch_amount(PlayerResourceType.TokenPrestige, get_amount(PlayerResourceType.TokenPrestige) + prestige_counter);
        }
        // The flag is set even when the patch did not run, so the refund can only be applied once
        // per save.
        SaveSystem.set_bool(SAVE_KEY_PATCH_00, true);
    }

    public static void add_amount(List<PlayerResourceChangeData> list, PlayerResourceSource source)
    {
        // A null list adds nothing, and each entry is added on its own with the same source.
        if (null == list) { return; }

        for (var x = 0; x < list.Count; ++x)
        {
            add_amount(list[x], source);
        }
    }

    public static void add_amount(PlayerResourceChangeData data, PlayerResourceSource source)
    {
        if (null != data)
        {
            add_amount(data.PlayerResourceType, data.Amount, source);
        }
    }

    public static void add_amount(PlayerResourceType player_resource_type, double delta, PlayerResourceSource source)
    {
        if (0 == delta) { return; }
        if (!is_valid(player_resource_type)) { return; }

        // Negative deltas are ignored here, so removals must go through remove_amount, where the
        // balance is checked.
        if (delta < 0) { return; }

        if (is_currency_festival(player_resource_type)) // only add from the active festivals
        {
            // Festival currency for a festival that isn't active is dropped without any notice.
            if (player_resource_type != FestivalManager.ActiveCurrencyFestival)
            {
                return;
            }
        }

        if (is_income_multiplier(player_resource_type))
        {
            // Income multipliers start at 1, and that base shouldn't count as earned. While the
            // amount is exactly 1, one is taken off the delta. Adding 3 to a fresh multiplier
            // changes it by 2 and leaves it at 3.
            delta -= get_amount(player_resource_type) == 1 ? 1 : 0; // this is because income multipliers start with an initial amount of 1, which shouldn't actually be registered
        }

        if (source == PlayerResourceSource.Tapjoy)
        {
            // The incentive timestamps are updated before the amount changes, whether or not the
            // change ends up registering.
            IncentivizeManager.LastTimeOfferWall = Main.CurrentTime;
        }
        else if (source == PlayerResourceSource.AdVideo)
        {
            IncentivizeManager.LastTimeVideo = Main.CurrentTime;
        }

        s_resource_map[player_resource_type].change_amount(delta, source);
    }

    /// Remove an amount of a player resource from the player.  Returns true if the amount being removed actual exists.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to remove.</param>
    /// <param name="delta">A positive number.</param>
    /// <param name="source">Where the amount came from.</param>
    /// <returns>Returns true if the amount being removed actual exists.</returns>
    /// </parameters>
    /// </summary>
    public static bool remove_amount(PlayerResourceType player_resource_type, double delta, PlayerResourceSource source)
    {
        if (0 == delta) { return false; }
        if (!is_valid(player_resource_type)) { return false; }

        if (delta < 0) { return false; }

        // Removal is all or nothing. If the balance is short, nothing changes and false is
        // returned.
        if (s_resource_map[player_resource_type].has_amount(delta))
        {
            s_resource_map[player_resource_type].change_amount(-delta, source);
            return true;
        }

        return false;
    }

    /// Remove all of a specific PlayerResource from the player.  Returns true if the amount being removed actual exists.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to remove.</param>
    /// <param name="source">Where the amount came from.</param>
    /// <returns>Returns true if the amount being removed actual exists.</returns>
    /// </parameters>
    /// </summary>
    public static bool remove_all(PlayerResourceType player_resource_type, PlayerResourceSource source)
    {
        if (!is_valid(player_resource_type)) { return false; }

        // An amount of zero makes remove_amount return false, so false here can also mean there
        // was nothing to remove.
        return remove_amount(player_resource_type, s_resource_map[player_resource_type].Amount, source);
    }

    public static string[] fetch_currency_premium_history()
    {
        // Saves first so the stored copy matches what the caller sees. The returned array is the
        // live one, and the listener may replace or change it later.
        save_currency_premium_history();
        return s_currency_premium_history;
    }

    /// Get the current amount of a player resource in possession.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the amount of a player resource currently in the player's possession.  Zero if PlayerResourceType
    /// is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_amount(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].Amount;
    }

    /// Get the amount of a player resource the player started with when the game was created.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the amount of a player resource the player started with.  Zero if PlayerResourceType
    /// is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_amount_start(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].AmountStart;
    }

    /// Get the daily amount earned so far.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the daily amount earned so far.  Zero if PlayerResourceType is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_amount_daily_lucky_event(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].AmountDailyLuckyEvent;
    }

    /// Get the daily amount earned so far.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the daily amount earned so far.  Zero if PlayerResourceType is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_amount_daily_tap(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].AmountDailyTap;
    }

    /// Get the daily limit.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the daily limit.  Zero if PlayerResourceType is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_limit_daily_lucky_event(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].LimitDailyLuckyEvent;
    }

    /// Get the daily limit.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the daily limit.  Zero if PlayerResourceType is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_limit_daily_tap(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].LimitDailyTap;
    }

    /// Get the maximum amount of this resource for diversity caps, if applicable
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the maximum amount of a player resource.  Zero if PlayerResourceType
    /// is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_amount_max(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].AmountMax;
    }

    public static void set_amount_max(PlayerResourceType player_resource_type, int value, PlayerResourceSource source)
    {
        if (!is_valid(player_resource_type)) { return; }

        // Sets the cap first and then adds value through the normal change path, so this raises
        // the amount as well as the cap.
        s_resource_map[player_resource_type].AmountMax = value;
        s_resource_map[player_resource_type].change_amount(value, source);
    }

    /// Get the amount of a player resource earned since the last prestige, or rebirth.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to query.</param>
    /// <returns>Returns the amount of a player resource earned in the player's possession since the last prestige or
    /// rebirth.  Zero if PlayerResourceType is invalid.</returns>
    /// </parameters>
    /// </summary>
    public static double get_amount_since_prestige(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return 0; }

        return s_resource_map[player_resource_type].AmountSincePrestige;
    }

    /// Return true if the player has enough of a player resource to fulfill the passed in quantity.
    /// <summary>
    /// <parameters>
    /// <param name="data">The data to check against.</param>
    /// <returns>Returns true if the player has enough of a player resource to fulfill the passed in quantity and false
    /// if they do not.</returns>
    /// </parameters>
    /// </summary>
    public static bool has_amount(PlayerResourceChangeData data)
    {
        if (null == data) { return false; }

        return has_amount(data.PlayerResourceType, data.Amount);
    }

    /// Return true if the player has enough of a player resource to fulfill the passed in quantity.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to check.</param>
    /// <param name="quantity">The quantity to compare for.</param>
    /// <returns>Returns true if the player has enough of a player resource to fulfill the passed in quantity and false
    /// if they do not.</returns>
    /// </parameters>
    /// </summary>
    public static bool has_amount(PlayerResourceType player_resource_type, double quantity)
    {
        if (!is_valid(player_resource_type)) { return false; }

        return s_resource_map[player_resource_type].has_amount(quantity);
    }

    /// Whether a resource has hit its individual diversity cap
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type of resource to query</param>
    /// <returns>Returns true if the player has reached its maximum, false otherwise.</returns>
    /// </parameters>
    public static bool is_amount_maxed(PlayerResourceType player_resource_type)
    {
        // There is no validity check here, so the type has to be in the map or the dictionary
        // lookup throws.
        return s_resource_map[player_resource_type].IsMaxed;
    }

    /// Whether any resource has hit its individual diversity cap
    /// <summary>
    /// <parameters>
    /// <returns>Returns true if any resource has reached its maximum, false otherwise.</returns>
    /// </parameters>
    public static bool is_any_amount_maxed()
    {
        // Returns on the first capped resource it finds.
        foreach (var entry in s_resource_map)
        {
            if (entry.Value.IsMaxed)
            {
                return true;
            }
        }

        return false;
    }

    /// Whether the resource has reached today's limit.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type of resource to query.</param>
    /// <returns>Returns true if the daily limit has been reached.</returns>
    /// </parameters>
    /// </summary>
    public static bool is_at_daily_limit_lucky_event(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return false; }

        return s_resource_map[player_resource_type].HasReachedDailyLimitLuckyEvent;
    }

    /// Whether the resource has reached today's limit.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type of resource to query.</param>
    /// <returns>Returns true if the daily limit has been reached.</returns>
    /// </parameters>
    /// </summary>
    public static bool is_at_daily_limit_tap(PlayerResourceType player_resource_type)
    {
        if (!is_valid(player_resource_type)) { return false; }

        return s_resource_map[player_resource_type].HasReachedDailyLimitTap;
    }

    /// Whether the passed in resource exists in this data structure.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to check.</param>
    /// <returns>Returns true if the passed in resource exists in this data structure.</returns>
    /// </parameters>
    /// </summary>
    public static bool is_valid(PlayerResourceType player_resource_type)
    {
        // Every public getter and setter depends on this check. Types missing from the serialized
        // list act as empty (zero or false) and cannot be changed.
        return s_resource_map.ContainsKey(player_resource_type);
    }

    /// Sets the amount without logging the event.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The resource to edit.</param>
    /// <param name="amount">The new amount.</param>
    /// </parameters>
    /// </summary>
    public static void patch_amount(PlayerResourceType player_resource_type, double amount)
    {
        if (!is_valid(player_resource_type)) { return; }

        // Writes the amount directly, without the festival, sign or income-multiplier rules of
        // add_amount.
        s_resource_map[player_resource_type].patch_amount(amount);
    }

    /// Remove an amount of a player resource from the player.  Returns true if the amount being removed actual exists.
    /// <summary>
    /// <parameters>
    /// <param name="data">The data to remove.</param>
    /// <param name="source">Where the amount came from.</param>
    /// <returns>Returns true if the amount being removed actual exists.</returns>
    /// </parameters>
    /// </summary>
    public static bool remove_amount(PlayerResourceChangeData data, PlayerResourceSource source)
    {
        if (null == data)
        {
            return false;
        }
        return remove_amount(data.PlayerResourceType, data.Amount, source);
    }

    /// Directly sets the amount a player resource overriding existing values.  Could result in the game potentially cheating.
    /// <summary>
    /// <parameters>
    /// <param name="player_resource_type">The type to set.</param>
    /// <param name="amount">The new value (not a delta).</param>
    /// <param name="source">The reason for the change.</param>
    /// </parameters>
    /// </summary>
    public static void set_amount(PlayerResourceType player_resource_type, double amount, PlayerResourceSource source)
    {
        // Clears the resource and then adds the new value. Because add_amount ignores zero,
        // negative, invalid and inactive festival amounts, those cases leave the resource at 0.
        // Both steps are logged with the given source.
        remove_all(player_resource_type, source);
        add_amount(player_resource_type, amount, source);
    }

    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public static void debug_reset_all()
    {
        foreach (var entry in s_resource_map)
        {
        }
    }

    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public static void debug_reset_daily_currency_amounts()
    {
        foreach (var entry in s_resource_map)
        {
            // Used in debug builds to clear the daily counters without waiting for midnight.
            entry.Value.reset_amount_daily();
        }
    }

    public override void editor_validate()
    {
        m_resources.ForEach(x => { });
        // Keeps the serialized list sorted by display name in the editor. The order doesn't matter
        // at runtime because lookups go through the map.
        m_resources.Sort((x, y) => { return x.EditorDisplayName.CompareTo(y.EditorDisplayName); });
    }

    private static void add_listeners()
    {
        Main.on_game_pause_event += on_game_pause_listener;
        Main.on_game_unpause_event += on_game_unpause_listener;
        PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
    }

    private static void save_currency_premium_history()
    {
        // Entries are joined with '|', so a '|' inside an entry would split it in two on the next
        // load.
        SaveSystem.set_string(SAVE_KEY_CURRENCY_PREMIUM_HISTORY, string.Join("|", s_currency_premium_history));
    }

    private static void load_currency_premium_history()
    {
        s_currency_premium_history = new string[NUM_CURRENCY_PREMIUM_HISTORY];
        var history = SaveSystem.get_string(SAVE_KEY_CURRENCY_PREMIUM_HISTORY);
        // Empty pieces are skipped, so an empty save or unused slots load as nothing. Loaded
        // entries fill the array from the current index upward.
        foreach (var h in history.Split('|'))
        {
            if (!string.IsNullOrEmpty(h))
            {
                s_currency_premium_history[s_currency_premium_history_index++] = h;
            }
        }
    }

    private static IEnumerator reset_daily_currency_coroutine()
    {
        // A reset time older than the install, such as the unset default, is moved to
        // Main.Midnight so that a new save doesn't reset at once.
        if (TimeDailyCurrencyReset < Main.InstallTime)
        {
            TimeDailyCurrencyReset = Main.Midnight;
        }

        while (true)
        {
            // This waits only while the stored reset time is still ahead. If it has already
            // passed, for example while the app was closed, the daily amounts reset straight away.
            if (TimeDailyCurrencyReset > Main.CurrentTime)
            {
                yield return new WaitForSeconds((float)Main.SecondsUntilMidnight);
            }

            // The next reset time is stored before the daily amounts are cleared.
            TimeDailyCurrencyReset = Main.Midnight;
            foreach (KeyValuePair<PlayerResourceType, PlayerResource> entry in s_resource_map)
            {
                entry.Value.reset_amount_daily();
            }

            // Yields one frame before the loop checks the stored time again.
            yield return null;
        }
    }

    private static void on_currency_premium_changed_listener(double amount, double delta, PlayerResourceSource source)
    {
        // The index must stay within the array even if loading filled every slot.
        s_currency_premium_history_index = Mathf.Clamp(s_currency_premium_history_index, 0, NUM_CURRENCY_PREMIUM_HISTORY - 1);

        // A gain of 5 ending at 105 reads "+5 from <source> [105]". A spend of 5 reads "-5 on
        // <source> [100]", because the negative delta keeps its own sign.
        var template = string.Format(delta > 0 ? CURRENCY_PREMIUM_TEMPLATE_EARNED : CURRENCY_PREMIUM_TEMPLATE_SPENT, delta, EnumCache.PLAYER_RESOURCE_SOURCE[source], amount);

        // Once the last slot is reached, the log scrolls. The oldest entry (slot 0) is dropped,
        // the rest shift down by one, and the new entry takes the last slot. From then on the
        // index stays at 99 and the log keeps the newest 100 changes.
        if (s_currency_premium_history_index == NUM_CURRENCY_PREMIUM_HISTORY - 1)
        {
            var tmp_list = new string[NUM_CURRENCY_PREMIUM_HISTORY];
            Array.Copy(s_currency_premium_history, 1, tmp_list, 0, NUM_CURRENCY_PREMIUM_HISTORY - 1);
            s_currency_premium_history = tmp_list;
            s_currency_premium_history[s_currency_premium_history_index] = template;
        }
        else
        {
            s_currency_premium_history[s_currency_premium_history_index++] = template;
        }
    }

    private static void on_game_pause_listener()
    {
        save_currency_premium_history();
    }

    private static void on_game_unpause_listener()
    {
        // The wait is counted in seconds measured when the coroutine started. Restarting on
        // unpause works out the time until midnight again, and resets at once if midnight passed
        // while paused.
        start_coroutine(reset_daily_currency_coroutine(), ref s_coroutine_reset_daily_currency);
    }

    protected override void Awake()
    {
        base.Awake();

        for (int x = 0; x < m_resources.Count; ++x)
        {
            // Builds the type-to-resource map that every static lookup uses, so those calls need
            // this Awake to have run. If two entries share a type, the later one wins.
            s_resource_map[m_resources[x].PlayerResourceType] = m_resources[x];
        }
    }
}
