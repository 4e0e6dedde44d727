/*
 * Scroll-list entry that hands a tournament reward to its inner widget and reports that reward as
 * its sortable data.
 */
using UnityEngine;

public class WidgetScrollableTournamentReward : WidgetScrollable
{
	[SerializeField] private WidgetTournamentReward m_widget_reward = null;

	public override ISortable Data { get { return m_widget_reward.TournamentReward; } }

	public override void populate(object data)
	{
		// Data that isn't a TournamentReward clears the inner widget and hides the entry.
		var tournament_reward = data as TournamentReward;
		if (tournament_reward == null)
		{
			m_widget_reward.populate(null);
			NGUITools.SetActive(gameObject, false);	
			return;
		}

		NGUITools.SetActive(gameObject, true);
		m_widget_reward.populate(tournament_reward);
	}

	public override void refresh() { }
}
