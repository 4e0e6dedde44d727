/*
 * A send-gifts quest with a fixed inspector goal. Its weight is zeroed while the reward manager is
 * unavailable.
 */
using UnityEngine;

public class QuestSendGifts : QuestBase
{
    public override double Goal
    {
        get { return m_goal_value; }
    }

    public override int Weight
    {
        get { return FacebookRewardManager.IsAvailable ? base.Weight : 0; }
    }

    public override void editor_validate()
    {
        base.editor_validate();

        m_quest_type = QuestType.SendGifts;
    }

    [SerializeField]
    double m_goal_value;
}
