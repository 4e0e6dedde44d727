/*
 * Keeps a quest's progress, last-seen progress, cooldown and completion currency in SaveSystem,
 * under keys built from the quest type, and raises a static event when progress reaches Goal.
 * setup must run before any of these stored properties is used, because it builds their keys;
 * activate then resets the stored state for a new run. Progress grows through update_progress, or
 * jumps to Goal through complete_now, which charges a quest token or a premium price. Weight is
 * zero while the quest is cooling down or while its feature is not yet in play. Subclasses supply
 * Goal and may override lineage, initial progress and text.
 */
using System;
using UnityEngine;

public abstract class QuestBase : MonoBehaviour, IWeightedObject
{
    #region Constants

    /// <summary>
    /// Shared prefix of every save key; setup appends the quest type name and a per-value suffix.
    /// </summary>
    protected const String SAVE_KEY_PREFIX = "Quest::";

    #endregion

    #region Members

    [SerializeField] protected String m_localization_key;
    [SerializeField] protected String m_sprite;
    [SerializeField] protected QuestType m_quest_type = QuestType.Invalid;
    [SerializeField] protected Int32 m_weight;
    protected String m_description;

    /// <summary>
    /// These stay null until setup fills them, so the stored properties below depend on setup
    /// having run.
    /// </summary>
    private String m_save_key_completion_type;
    private String m_save_key_cooldown;
    private String m_save_key_progress;
    private String m_save_key_progress_last_seen;

    #endregion

    #region Delegates

    /// <summary>
    /// Raised by update_progress on the call that first reaches Goal, and by every successful
    /// complete_now.
    /// </summary>
    public static event System.Action<QuestBase> on_quest_complete_event;

    #endregion

    #region Properties

    public virtual LineageType LineageType
    {
        get { return LineageType.Invalid; }
    }

    public virtual Double ProgressInitial
    {
        get { return 0; }
    }

    public virtual Int32 Weight
    {
        get
        {
            // A quest tied to a lineage weighs nothing until get_max_kingdom_unlocked returns a
            // real kingdom for that lineage.
            if (LineageType != LineageType.Invalid &&
                KingdomManager.get_max_kingdom_unlocked(LineageType) == KingdomType.Invalid) { return 0; }

            // Perk quests weigh nothing while get_num_perks reports zero perks for their matching
            // prestige currency.
            if (QuestType == QuestType.BuyPerksA && PerkManager.get_num_perks(PlayerResourceType.CurrencyPrestigeA, false) == 0) { return 0; }
            if (QuestType == QuestType.BuyPerksB && PerkManager.get_num_perks(PlayerResourceType.CurrencyPrestigeB, false) == 0) { return 0; }
            if (QuestType == QuestType.BuyPerksC && PerkManager.get_num_perks(PlayerResourceType.CurrencyPrestigeC, false) == 0) { return 0; }

            // Tap income quests weigh nothing while their lineage's buildings report zero income
            // per second.
            if (QuestType == QuestType.AcquireTapIncomeA && BuildingManager.get_income_per_second(LineageType.Earth) == 0) { return 0; }
            if (QuestType == QuestType.AcquireTapIncomeB && BuildingManager.get_income_per_second(LineageType.Space) == 0) { return 0; }
            if (QuestType == QuestType.AcquireTapIncomeC && BuildingManager.get_income_per_second(LineageType.Jungle) == 0) { return 0; }

            return Cooldown <= 0 ? m_weight : 0;
        }
    }

    public PlayerResourceType CompletionType
    {
        // Only complete_now writes a real currency here, and activate writes Invalid, so Invalid
        // means the quest was not completed early.
        get { return SaveSystem.get_enum(m_save_key_completion_type, PlayerResourceType.Invalid); }
        protected set { SaveSystem.set_enum(m_save_key_completion_type, value); }
    }

    public Int32 Cooldown
    {
        get { return SaveSystem.get_int(m_save_key_cooldown); }
        // Clamped at zero, so lowering the cooldown past zero stores 0 and makes Weight return
        // m_weight again.
        set { SaveSystem.set_int(m_save_key_cooldown, Mathf.Max(value, 0)); }
    }

    public PlayerResourceChangeData CompleteNowPrice
    {
        get
        {
            // The price scales with the share of progress still missing, counted from
            // ProgressInitial, and is rounded up. If the price constant were 10, with initial 0,
            // goal 100 and progress 35: 10 * (1 - 0.35) = 6.5, which rounds up to 7. At or past
            // Goal the price is 1.
            Double cost = Progress < Goal
                              ? Math.Ceiling(ABVariables.QUEST_COMPLETE_NOW_PRICE *
                                             (1.0d - (Progress - ProgressInitial)/(Goal - ProgressInitial)))
                              : 1;

            return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, cost);
        }
    }

    public String Description
    {
        get
        {
            // Text is built lazily on first read; an empty result is treated as not yet built, so
            // it is built again on the next read.
            if (String.IsNullOrEmpty(m_description)) { localize_strings(); }

            return m_description;
        }
    }

    public abstract Double Goal { get; }

    public Double ProgressLastSeen
    {
        // -1 is the default, and activate writes it, so -1 means progress has not been seen yet.
        get { return SaveSystem.get_double(m_save_key_progress_last_seen, -1); }
        set { SaveSystem.set_double(m_save_key_progress_last_seen, value); }
    }

    public Double Progress
    {
        get { return SaveSystem.get_double(m_save_key_progress); }
        // Clamped to Goal, so a delta that would overshoot stores exactly Goal.
        protected set { SaveSystem.set_double(m_save_key_progress, Math.Min(value, Goal)); }
    }

    public String Sprite
    {
        get { return m_sprite; }
    }

    public QuestType QuestType
    {
        get { return m_quest_type; }
    }

    #endregion

    #region Control

    /// <summary>
    /// Resets progress, the last-seen marker and the completion currency; the cooldown is left as
    /// it is.
    /// </summary>
    public virtual void activate()
    {
        Progress = 0;
        ProgressLastSeen = -1;
        CompletionType = PlayerResourceType.Invalid;
    }

    public virtual void localize_strings()
    {
        // Lucky event types, and the enum's default value, take a second format argument: the
        // localized lucky events noun, with "_PLURAL" appended to its key when Goal is above 1.
        if (QuestType == default(QuestType) || QuestType==QuestType.AcceptLuckyEventsMaturationIncome || QuestType==QuestType.AcceptLuckyEventsTapCrit)
            m_description =
                Localization.Format(
                    m_localization_key,
                    StringDefinitions.double_to_string(Goal, 2, true), Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY + (Goal>1 ? "_PLURAL" : String.Empty)));
        
        else
        {
            m_description = Localization.Get(m_localization_key);
            // A string with no {0} placeholder is used as it is.
            if (!m_description.Contains("{0}")) { return; }

            m_description =
                Localization.Format(m_localization_key, StringDefinitions.double_to_string(Goal, 2, true));
        }
    }

    public virtual void setup()
    {
        // Keys come only from the type name, so any two quests of the same type read and write the
        // same stored values.
        m_save_key_cooldown = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "Cooldown";
        m_save_key_progress = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "Progress";
        m_save_key_progress_last_seen = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "ProgressLastSeen";
        m_save_key_completion_type = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "WasCompletedEarly";

        String old_save_key = null;

        // Three types have an un-suffixed key name in old_save_key; each of their four values is
        // passed to patch_double together with the matching new key.
        switch (QuestType)
        {
            case QuestType.AcquireCurrencyPrestigeA: { old_save_key = "Quest::AcquireCurrencyPrestige"; break; }
            case QuestType.AcquireTapIncomeA: { old_save_key = "Quest::AcquireTapIncome"; break; }
            case QuestType.BuyPerksA: { old_save_key = "Quest::BuyPerks"; break; }
        }

        if (!String.IsNullOrEmpty(old_save_key))
        {
            SaveSystem.patch_double(old_save_key + "Cooldown", m_save_key_cooldown);
            SaveSystem.patch_double(old_save_key + "Progress", m_save_key_progress);
            SaveSystem.patch_double(old_save_key + "ProgressLastSeen", m_save_key_progress_last_seen);
            SaveSystem.patch_double(old_save_key + "WasCompletedEarly", m_save_key_completion_type);
        }
    }

    public void complete_now()
    {
        PlayerResourceType currency = PlayerResourceType.Invalid;

        // A quest token is tried first. Only if removing it fails is the premium price charged. If
        // both fail, the method returns and nothing changes.
        if (PlayerResourceManager.remove_amount(PlayerResourceType.TokenQuest, 1, PlayerResourceSource.Quest))
        {
            currency = PlayerResourceType.TokenQuest;
        }
        else if (PlayerResourceManager.remove_amount(CompleteNowPrice, PlayerResourceSource.Quest))
        {
            // CompleteNowPrice is computed again here; Progress has not changed in between, so the
            // result matches the amount that was charged.
            currency = CompleteNowPrice.PlayerResourceType;
        }
        else { return; }

        // Progress and currency are stored before the event fires, so listeners already see the
        // quest as complete.
        Progress = Goal;
        CompletionType = currency;

        if (on_quest_complete_event != null) { on_quest_complete_event(this); }
    }

    public void update_progress(Double delta)
    {
        // Returning early for a finished quest keeps the event from firing again.
        if (Progress >= Goal)
        {
            return;
        }

        Progress += delta;

        // Because Progress is clamped to Goal, only the call that crosses the goal gets here with
        // the quest newly complete.
        if (Progress >= Goal && on_quest_complete_event != null) { on_quest_complete_event(this); }
    }

    public virtual void editor_validate()
    {
        if(!gameObject.activeSelf) { return;}
    }

    #endregion
}
