/*
 * Chooses which end-of-map panel to show: a hidden-kingdom teaser until the final kingdom of the
 * active lineage is unlocked, then the coming-soon and lineage-cap panels. It redraws on enable
 * and on each kingdom progression event from KingdomManager. Subscribing in Awake keeps events
 * arriving while the widget is disabled.
 */
using UnityEngine;

public class WidgetMapComingSoon : MonoBehaviour
{
	#region Variables
	[SerializeField] private GameObject m_display_coming_soon;
	[SerializeField] private GameObject m_display_hidden_kingdom;
	[SerializeField] private GameObject m_display_lineage_cap;
	#endregion
	
	public void refresh()
	{
		if (KingdomManager.has_final_kingdom_been_unlocked(KingdomManager.ActiveLineage))
		{
			LineageType final_lineage = KingdomManager.FinalLineage;
			// The cap shows when the final lineage is past Earth in enum order. Coming-soon shows
			// when the player is already in the final lineage or when that final lineage is Earth.
			NGUITools.SetActive(m_display_lineage_cap, final_lineage > LineageType.Earth);
			NGUITools.SetActive(m_display_coming_soon, KingdomManager.ActiveLineage == final_lineage || final_lineage == LineageType.Earth);
			NGUITools.SetActive(m_display_hidden_kingdom, false);
		}
		else
		{
			NGUITools.SetActive(m_display_coming_soon, false);
			NGUITools.SetActive(m_display_hidden_kingdom, true);
		}
	}

	#region Event Handlers
	private void on_kingdom_progression_listener(KingdomType kingdom_type)
	{
		refresh();
	}
	#endregion

	#region Overrides
	private void OnEnable()
	{
		refresh();
	}
	#endregion
	
	#region Initialization
	private void Awake()
	{
		KingdomManager.on_kingdom_progression_event += on_kingdom_progression_listener;
	}

	private void OnDestroy()
	{
		KingdomManager.on_kingdom_progression_event -= on_kingdom_progression_listener;
	}
	#endregion
}
