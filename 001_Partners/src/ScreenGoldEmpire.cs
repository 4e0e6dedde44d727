/*
 * Lists the active lineage's unlocked kingdoms as rows of a scrollable list, beside a gold empire
 * currency widget and a button that opens its offer popup. Showing forces a full rebuild from
 * fetch_data. A claimed advisor only refreshes the existing rows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gold Empire: one row per unlocked kingdom of the active lineage, where franchises are gilded with
/// the gold empire currency and each kingdom's advisor is claimed once all are gilded.
/// </summary>
public class ScreenGoldEmpire : ScreenScrollable
{
	#region Fields

	[SerializeField] private WidgetPlayerResource m_widget_currency_gold_empire;

	#endregion

	#region Button Events

	public void on_add_currency_click()
	{
		PopupManager.show<PopupCurrencyGoldEmpireOffer>();
	}

	#endregion

	#region ScreenScrollable

	protected override void on_show_start()
	{
		base.on_show_start();

		if (m_widget_currency_gold_empire != null)
		{
			// The widget is set to the gold empire currency on every show.
			m_widget_currency_gold_empire.change_player_resource_type(PlayerResourceType.CurrencyGoldEmpire);
		}

		refresh_scrollable_base(true);
	}

	protected override ISortable[] fetch_data()
	{
		// A hidden screen yields no rows, and refresh_scrollable_base rebuilds any empty list on
		// its next call.
		if (!IsShowing) { return new ISortable[0]; }

		LineageType lineage_type = KingdomManager.ActiveLineage;
		List<KingdomDefinition> kingdoms = KingdomManager.KingdomDefinitionsLineage[lineage_type];
		// Caps rows at the list length, e.g. max unlocked index 3 with 10 kingdoms gives 4, index
		// 12 gives 10, and index -1 gives 0.
		int count = Mathf.Min(KingdomManager.get_max_kingdom_unlocked_index(lineage_type) + 1, kingdoms.Count);

		List<ISortable> data = new List<ISortable>(count);
		for (int i = 0; i < count; ++i)
		{
			// Null entries and locked kingdoms inside the range are skipped, so the array can be
			// shorter than count.
			if (kingdoms[i] != null && KingdomManager.is_kingdom_unlocked(kingdoms[i].KingdomType))
			{
				data.Add(kingdoms[i]);
			}
		}

		return data.ToArray();
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		GoldEmpireManager.on_gold_empire_advisor_claimed_event += on_gold_empire_advisor_claimed_listener;
	}

	protected override void remove_listeners()
	{
		base.remove_listeners();

		GoldEmpireManager.on_gold_empire_advisor_claimed_event -= on_gold_empire_advisor_claimed_listener;
	}

	#endregion

	#region Private Methods

	private void on_gold_empire_advisor_claimed_listener(KingdomType kingdom_type, AdvisorBase advisor)
	{
		// No data flag, so existing rows are refreshed in place unless the list is empty.
		if (IsShowing) { refresh_scrollable_base(); }
	}

	#endregion
}
