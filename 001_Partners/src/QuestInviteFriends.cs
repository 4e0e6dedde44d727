/*
 * An invite-friends quest with a fixed goal. setup takes its weight from an A/B variable, and the
 * Weight getter zeroes it whenever the reward manager is unavailable.
 */
using UnityEngine;

public class QuestInviteFriends : QuestBase
{
    public override double Goal
    {
        get { return m_goal_value; }
    }

    public override int Weight
    {
        get { return FacebookRewardManager.IsAvailable ? base.Weight : 0; }
    }

    public override void setup()
    {
        base.setup();

        // This runs after base.setup, so it overrides whatever weight the base assigned.
        m_weight = ABVariables.QUEST_WEIGHT_INVITE_FRIENDS.Value;
    }

    public override void editor_validate()
    {
        base.editor_validate();

        m_quest_type = QuestType.InviteFriends;
    }

    [SerializeField]
    double m_goal_value;
}
