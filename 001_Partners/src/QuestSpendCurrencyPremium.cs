/*
 * A quest to spend premium currency up to a fixed goal. setup replaces the weight with an A/B
 * variable value after the base setup has run.
 */
using UnityEngine;

public class QuestSpendCurrencyPremium : QuestBase
{
    public override double Goal
    {
        get { return m_goal_value; }
    }

    public override void setup()
    {
        base.setup();

        m_weight = ABVariables.QUEST_WEIGHT_SPEND_CURRENCY_PREMIUM.Value;
    }

    public override void editor_validate()
    {
        base.editor_validate();

        m_quest_type = QuestType.SpendCurrencyPremium;
    }

    [SerializeField]
    double m_goal_value;
}
