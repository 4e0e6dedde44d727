/*
 * Shows the target only while the player's level is inside a range and checks again each time the
 * component is enabled; a visible target can be moved under a destination at its origin.
 */
using UnityEngine;

public class WidgetLevelRequirement : MonoBehaviour
{
	[SerializeField] private GameObject m_target = null;
	[SerializeField] private Transform m_destination = null;
	[SerializeField] private int m_level_min = 0;
	[SerializeField] private int m_level_max = 0;
	[SerializeField] private bool m_control_visibility = true;
	
	public void refresh()
	{
		var is_visible = false;
		// A max of zero or below, or a max under the min, means no range, so the target shows; for
		// example, min 5 and max 0 shows at any level.
		if (m_level_max < m_level_min || m_level_max <= 0)
		{
			is_visible = true;
		}
		else
		{
			is_visible = PlayerManager.Level >= m_level_min && PlayerManager.Level <= m_level_max;
		}

		if (m_control_visibility)
		{
			NGUITools.SetActive(m_target, is_visible);
		}

		if (is_visible && m_destination != null)
		{
			m_target.transform.parent = m_destination;
			m_target.transform.localPosition = Vector3.zero;
		}
	}

	private void OnEnable()
	{
		refresh();
	}
}
