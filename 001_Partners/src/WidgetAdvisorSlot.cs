using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One advisor slot of a lineage in the HUD or the selection screen: shows the advisor active in it,
/// and a notice while it is empty and an unlocked advisor could fill it. A click opens the advisor
/// selection for this slot.
/// </summary>
public class WidgetAdvisorSlot : MonoBehaviour
{
	#region Fields

	[SerializeField] private int m_slot = 0;
	[SerializeField] private WidgetScrollableAdvisor m_widget_advisor;
	[SerializeField] private GameObject m_display_notice;

	private LineageType m_lineage_type = LineageType.Invalid;

	#endregion

	#region Properties

	public LineageType LineageType
	{
		get { return m_lineage_type; }
		set
		{
			m_lineage_type = value;
			refresh();
		}
	}

	public bool IsNoticeEnabled
	{
		get
		{
			if (m_lineage_type == LineageType.Invalid || AdvisorManager.get_active_advisor(m_lineage_type, m_slot) != null)
			{
				return false;
			}

			List<AdvisorBase> advisors = AdvisorManager.get_advisors(m_lineage_type, true);
			for (int i = 0; i < advisors.Count; ++i)
			{
				if (advisors[i].IsUnlocked && !AdvisorManager.is_active(advisors[i]))
				{
					return true;
				}
			}

			return false;
		}
	}

	#endregion

	#region Public Methods

	public void on_click()
	{
		if (m_lineage_type == LineageType.Invalid) { return; }

		ScreenManager.show<ScreenAdvisorSelection>(m_lineage_type, m_slot, UIShowSource.HUDBottomAdvisorSlot);
	}

	public void refresh()
	{
		if (m_widget_advisor != null)
		{
			m_widget_advisor.populate(AdvisorManager.get_active_advisor(m_lineage_type, m_slot));
		}

		NGUITools.SetActive(m_display_notice, IsNoticeEnabled);
	}

	#endregion

	#region Private Methods

	private void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase advisor, AdvisorBase advisor_previous)
	{
		if (lineage_type == m_lineage_type)
		{
			refresh();
		}
	}

	private void Awake()
	{
		AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
	}

	private void OnDestroy()
	{
		AdvisorManager.on_advisor_activated_event -= on_advisor_activated_listener;
	}

	#endregion
}
