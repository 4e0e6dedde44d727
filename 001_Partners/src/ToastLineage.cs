/*
 * Toast that points the player to an affordable house in the kingdom the active lineage moves into
 * next; it shows the next lineage when displayed and dismisses itself when a house is bought.
 */
using UnityEngine;

public class ToastLineage : ToastBase
{
	#region Variables
    [SerializeField]
    private WidgetLineageDisplay m_widget_lineage;
	#endregion

	#region Properties
	#endregion

	#region Public Functions
	public override void add_listeners()
	{
		base.add_listeners();

		BuildingBase.on_building_purchase_event += on_building_purchase_listener;
	}

	/// <summary>
	/// Relevant only while a map screen exists, that screen is not already showing the destination
	/// kingdom, and the building manager reports an affordable house there.
	/// </summary>
	public override bool is_relevant()
	{
		ScreenMap map = ScreenManager.get<ScreenMap>();
		if (map == null)
		{
			return false;
		}

		//abort if map screen is still showing our home kingdom
		KingdomType kingdom_type = KingdomManager.get_transition_away(KingdomManager.ActiveLineage);
		if (map.VisibleKingdomType == kingdom_type)
		{
			return false;
		}

		//status
		BuildingHouse house = BuildingManager.get_affordable_house(kingdom_type);
		return house != null;
	}

	public override void show()
	{
		base.show();

		// The next lineage is the active lineage's enum value plus one; for example, an active
		// value of 2 displays value 3.
		LineageType lineage = (LineageType)((int)KingdomManager.ActiveLineage + 1);
		m_widget_lineage.show(lineage);
	}
	#endregion

	#region Protected Functions
	#endregion

	#region Private Functions
	private void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		//dismiss this toast if we have already purchased the next house
		if (building.BuildingType == BuildingType.House)
		{
			// Any house purchase dismisses the toast and resets its remaining wait, whatever
			// kingdom the house is in.
			dismiss(reset_remaining_wait: true);
		}
	}
	#endregion
}
