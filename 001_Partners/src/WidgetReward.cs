/*
 * Displays one reward. Advisor rewards fill every advisor widget, and player resource rewards fill
 * every resource widget. Both sets are hidden first so nothing from a previous reward remains.
 * Dispatch uses the overloads with `as`, so a reward of neither type leaves both sets hidden.
 */
using UnityEngine;

public class WidgetReward : MonoBehaviour
{
	[SerializeField] private WidgetScrollableAdvisor[] m_widget_advisor;
	[SerializeField] private WidgetPlayerResourceChangeData[] m_widget_player_resource;

	private RewardBase m_reward;
	private AdvisorBase m_advisor;

	public void populate(RewardBase reward)
	{
		m_reward = reward;

		if (reward == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		NGUITools.SetActive(gameObject, true);

		// clear the previous state
		NGUITools.SetActive(m_widget_advisor, false);
		NGUITools.SetActive(m_widget_player_resource, false);

		// populate for this particular element
		populate(m_reward as RewardAdvisor);
		populate(m_reward as RewardPlayerResource);
	}
	
	/// <summary>
	/// Staggers fly-offs: delay grows by delay_step only after a widget reports a positive
	/// duration. The longest reported duration is returned. With durations 1.0, 0, 0.8 and
	/// defaults, the start delays are 0, 0.25 and 0.25, and 1.0 is returned.
	/// </summary>
	public float show_flyoffs(float delay = 0f, float delay_step = 0.25f)
	{
		float total_duration = 0f;
		for (int i = 0; i < m_widget_player_resource.Length; ++i)
		{
			float duration = m_widget_player_resource[i].show_flyoffs(delay);
			if (duration > 0f)
				delay += delay_step;

			total_duration = Mathf.Max(duration, total_duration);
		}

		return total_duration;
	}

	#region Helpers
	private void populate(RewardAdvisor reward)
	{
		if (reward == null)
			return;

		m_advisor = reward.Advisor;
		if (m_advisor == null)
			return;

		for (int i = 0; i < m_widget_advisor.Length; ++i)
		{
			// A random advisor reward hides the portrait and shows the random-advisor phrase
			// instead of the advisor's identity.
			if (reward.IsRandom)
				m_widget_advisor[i].populate(m_advisor, WidgetScrollableAdvisor.PortraitVisibility.Hidden, "PHRASE_RANDOM_ADVISOR");
			else
				m_widget_advisor[i].populate(m_advisor);
		}
	}

	private void populate(RewardPlayerResource reward)
	{
		if (reward == null)
			return;

		for (int i = 0; i < m_widget_player_resource.Length; ++i)
			m_widget_player_resource[i].populate(reward);
	}
	#endregion
}
