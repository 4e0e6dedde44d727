/*
 * A quest to buy a fixed number of perks, set in the inspector, within one lineage. The
 * description names that lineage's prestige currency. editor_validate picks the matching quest
 * type, or Invalid when the lineage is not Earth, Space or Jungle.
 */
using UnityEngine;

public class QuestBuyPerks : QuestBase
{
    public override double Goal
    {
        get { return m_goal_value; }
    }

    public override LineageType LineageType
    {
        get { return m_lineage_type; }
    }

    public override void localize_strings()
    {
        PlayerResourceType currency_premium = KingdomManager.CURRENCY_PRESTIGE[LineageType];

        // The format arguments are the goal with two decimals, then the singular display name of
        // the currency, unlike the plural form used by the prestige-currency quest.
        m_description = Localization.Format(m_localization_key, new object[]
        {
            StringDefinitions.double_to_string(Goal, 2, true),
            StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[currency_premium]
        });
    }

    public override void editor_validate()
    {
        base.editor_validate();

        switch (LineageType)
        {
            case LineageType.Earth: m_quest_type = QuestType.BuyPerksA; break;
            case LineageType.Space: m_quest_type = QuestType.BuyPerksB; break;
            case LineageType.Jungle: m_quest_type = QuestType.BuyPerksC; break;
            default: m_quest_type = QuestType.Invalid; break;
        }
    }

    [SerializeField]
    double m_goal_value;

    [SerializeField]
    LineageType m_lineage_type = LineageType.Invalid;
}
