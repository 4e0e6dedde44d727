/*
 * Shows the name and reward previews of one tournament reward, with one preview widget per reward
 * and any widgets beyond the reward count hidden.
 */
using UnityEngine;

/// <summary>
/// The rewards of one tournament percentile: its name and one reward preview per reward.
/// </summary>
public class WidgetTournamentReward : MonoBehaviour
{
	#region Fields

	[SerializeField] private UILabel m_label_name;
	[SerializeField] private WidgetReward[] m_widgets_reward = new WidgetReward[0];

	#endregion

	#region Properties

	public TournamentReward TournamentReward { get; private set; }

	#endregion

	#region Public Methods

	public void populate(TournamentReward tournament_reward)
	{
		TournamentReward = tournament_reward;
		// A null reward only clears the property and leaves the label and widgets showing what
		// they had before.
		if (TournamentReward == null) { return; }

		UIHelper.set_value(m_label_name, TournamentReward.DisplayName);

		for (int i = 0; i < m_widgets_reward.Length; ++i)
		{
			// Widgets past the reward count are hidden and given null: with 2 rewards and 3
			// widgets, the third is hidden.
			bool has_reward = i < TournamentReward.Rewards.Count;
			NGUITools.SetActive(m_widgets_reward[i], has_reward);
			m_widgets_reward[i].populate(has_reward ? TournamentReward.Rewards[i] : null);
		}
	}

	#endregion
}
