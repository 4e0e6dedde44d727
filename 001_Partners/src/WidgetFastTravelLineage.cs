/*
 * A fast-travel button for the lineage set in the inspector. refresh hides it when the lineage is
 * unavailable and shows a lock when it is not unlocked. It also marks the active lineage with an
 * arrow and flags the tournament's lineage. Clicks are forwarded to the fast-travel popup.
 */
using UnityEngine;

public class WidgetFastTravelLineage : MonoBehaviour
{
	[SerializeField]
	private GameObject m_display_arrow;

	[SerializeField]
	private GameObject m_display_lock;

	[SerializeField]
	private GameObject m_display_tournament;

	[SerializeField]
	private UIButton m_button_travel;

	[SerializeField]
	private LineageType m_lineage_type = LineageType.Invalid;

	public LineageType LineageType
	{
		get { return m_lineage_type; }
	}

	public void refresh()
	{
		// Button availability is set first because the lock display below reads it back.
		m_button_travel.IsAvailable = KingdomManager.is_lineage_unlocked(m_lineage_type);

		NGUITools.SetActive(gameObject, KingdomManager.is_lineage_available(m_lineage_type));
		NGUITools.SetActive(m_display_lock, !m_button_travel.IsAvailable);
		NGUITools.SetActive(m_display_arrow, m_lineage_type == KingdomManager.ActiveLineage);
		// The tournament marker needs both a tournament feature state other than Invalid and this
		// lineage being the tournament's.
		NGUITools.SetActive(m_display_tournament, TournamentManager.FeatureState != FeatureState.Invalid && m_lineage_type == TournamentManager.ActiveLineage);
	}

	public void on_click()
	{
		PopupFastTravel popup_fast_travel = PopupManager.get<PopupFastTravel>();
		if (popup_fast_travel == null)
		{
			return;
		}

		popup_fast_travel.on_lineage_click(m_lineage_type);
	}
	
	public void on_unavailable_click()
	{
		PopupFastTravel popup_fast_travel = PopupManager.get<PopupFastTravel>();
		if (popup_fast_travel == null)
		{
			return;
		}

		// Passes the widget itself rather than its lineage type.
		popup_fast_travel.on_lineage_unavailable_click(this);
	}
}
