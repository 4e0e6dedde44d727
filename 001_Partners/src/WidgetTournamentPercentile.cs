/*
 * Shows only the display that matches the given percentile and hides the other two; any other
 * percentile value hides all three.
 */
using UnityEngine;

public class WidgetTournamentPercentile : MonoBehaviour
{
	[SerializeField] private GameObject m_display_top_one = null;
	[SerializeField] private GameObject m_display_top_two = null;
	[SerializeField] private GameObject m_display_top_three = null;

	public void populate(Percentile percentile)
	{
		NGUITools.SetActive(m_display_top_one, percentile == Percentile.TopOne);
		NGUITools.SetActive(m_display_top_two, percentile == Percentile.TopTwo);
		NGUITools.SetActive(m_display_top_three, percentile == Percentile.TopThree);
	}
}
