/*
 * A crate-key quest with a fixed goal set in the inspector. Its weight drops to 0 unless the
 * reward manager is available and the player has already acquired at least one crate key.
 */
using UnityEngine;

public class QuestAcquireCrateKeys : QuestBase
{
    public override double Goal
    {
        get { return m_goal_value; }
    }

    public override int Weight
    {
        get
        {
            return FacebookRewardManager.IsAvailable && Statistics.get_num_acquired(PlayerResourceType.CrateKey) != 0d ?
                   base.Weight : 0; 
        }
    }

    public override void editor_validate()
    {
        base.editor_validate();

        m_quest_type = QuestType.AcquireCrateKeys;
    }

    [SerializeField]
    double m_goal_value;
}
