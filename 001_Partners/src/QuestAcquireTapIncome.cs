/*
 * A quest to earn soft currency from taps. Its goal is fixed at activation from the current income
 * per second of the kingdom type that Statistics reports for the lineage. The goal is saved under
 * a per-quest key built in setup, which also patches in a value from a fixed shared key with
 * CopyOld, so setup must precede activate and any Goal read. editor_validate picks the A, B or C
 * quest type by lineage, or Invalid.
 */
using System;
using UnityEngine;

public class QuestAcquireTapIncome : QuestBase
{
    public override double Goal
    {
        get { return SaveSystem.get_double(m_save_key_goal); }
    }

    public override LineageType LineageType
    {
        get { return m_lineage_type; }
    }

    public override void activate()
    {
        base.activate();

        double income_per_second = KingdomManager.get_income_per_second(Statistics.get_max_income_per_second_kingdom_type(LineageType));
        
        // For example, 200 income per second with a tap coefficient of 0.1 and a multiplier of 5
        // gives 100; the ceiling below turns 100.4 into 101.
        double goal = income_per_second * TapManager.TapIncomeCoefficient * m_multiplier;
        
        SaveSystem.set_double(m_save_key_goal, Math.Ceiling(goal));
    }

    public override void localize_strings()
    {
        // The goal is formatted as an amount of the lineage's soft currency with up to two
        // decimals.
        m_description = Localization.Format(m_localization_key, new object[] { StringDefinitions.build_string(KingdomManager.CURRENCY_SOFT[LineageType], Goal, 0, 2, true) });
    }

    public override void setup()
    {
        base.setup();

        m_save_key_goal = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "Goal";

        SaveSystem.patch_double("Quest::AcquireTapIncomeGoal", m_save_key_goal, SavePatchType.CopyOld);
    }

    public override void editor_validate()
    {
        base.editor_validate();

        switch (LineageType)
        {
            case LineageType.Earth: m_quest_type = QuestType.AcquireTapIncomeA; break;
            case LineageType.Space: m_quest_type = QuestType.AcquireTapIncomeB; break;
            case LineageType.Jungle: m_quest_type = QuestType.AcquireTapIncomeC; break;
            default: m_quest_type = QuestType.Invalid; break;
        }
    }

    [SerializeField]
    double m_multiplier;

    private string m_save_key_goal;

    [SerializeField]
    LineageType m_lineage_type = LineageType.Invalid;
}
