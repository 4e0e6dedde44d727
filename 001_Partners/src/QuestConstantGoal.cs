/*
 * A quest whose goal is a fixed inspector value, with validation left entirely to the base class.
 */
using UnityEngine;

public class QuestConstantGoal : QuestBase
{
    public override double Goal
    {
        get { return m_goal_value; }
    }

    public override void editor_validate()
    {
        base.editor_validate();
    }

    [SerializeField]
    double m_goal_value;
}
