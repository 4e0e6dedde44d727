/*
 * A quest whose goal is an amount of its lineage's prestige currency. The goal is computed once in
 * activate and kept in the save system, so later Goal reads return the saved value, not a fresh
 * calculation. setup builds the per-quest save key and patches in a value from a fixed shared key
 * with CopyOld, so setup must run before activate or any Goal read. editor_validate maps Earth,
 * Space and Jungle to the A, B and C quest types, and any other lineage to Invalid.
 */
using System;
using UnityEngine;

public class QuestAcquireCurrencyPrestige : QuestBase
{
    public override double Goal
    {
        get { return SaveSystem.get_double(m_save_key_goal); }
    }

    public override LineageType LineageType
    {
        get { return m_lineage_type; }
    }

    private PlayerResourceType CurrencyPrestigeType
    {
        get { return KingdomManager.CURRENCY_PRESTIGE[LineageType]; }
    }

    public override void activate()
    {
        base.activate();

        double currency = PlayerResourceManager.get_amount(CurrencyPrestigeType);
        double potential = PlayerManager.get_potential_currency_prestige(LineageType, true, true, true, true);
        // The goal is current holdings scaled by m_multiplier plus the potential prestige, but
        // never below the lineage minimum. For example, 100 held with multiplier 0.5 and potential
        // 30 against a minimum of 50 gives max(80, 50) = 80.
        double goal = Math.Max(currency * m_multiplier + (double)potential, PlayerManager.get_min_currency_prestige(LineageType));
        
        // The goal is rounded up, so a fractional result such as 80.2 is saved as 81.
        SaveSystem.set_double(m_save_key_goal, Math.Ceiling(goal));
    }

    public override void localize_strings()
    {
        m_description = Localization.Format(m_localization_key, new object[] { StringDefinitions.double_to_string(Goal, 2, true), StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[CurrencyPrestigeType] });
    }

    public override void setup()
    {
        base.setup();
        
        m_save_key_goal = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "Goal";

        SaveSystem.patch_double("Quest::AcquireCurrencyPrestigeGoal", m_save_key_goal, SavePatchType.CopyOld);
    }

    public override void editor_validate()
    {
        base.editor_validate();

        switch (LineageType)
        {
            case LineageType.Earth: m_quest_type = QuestType.AcquireCurrencyPrestigeA; break;
            case LineageType.Space: m_quest_type = QuestType.AcquireCurrencyPrestigeB; break;
            case LineageType.Jungle: m_quest_type = QuestType.AcquireCurrencyPrestigeC; break;
            default: m_quest_type = QuestType.Invalid; break;
        }
    }

    [SerializeField]
    double m_multiplier;

    private string m_save_key_goal;

    [SerializeField]
    LineageType m_lineage_type = LineageType.Invalid;
}
