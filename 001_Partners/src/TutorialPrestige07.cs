/*
 * Follows TutorialPrestige06 by highlighting the same socket and counting building upgrades made
 * while multi-upgrade is active, closing once 15 have been made. Each frame, Update asks the
 * FireworkFoundry franchise for upgrade info at UPGRADE_COUNT. It closes the step when that
 * upgrade is not valid, or when it is a milestone and TutorialMilestone01 is not yet complete.
 */
using UnityEngine;

public class TutorialPrestige07 : TutorialInteractionHighlight
{
	/// <summary>
	/// Used both as the upgrade total that ends the step and as the count passed to
	/// get_upgrade_info in Update.
	/// </summary>
	private const int UPGRADE_COUNT = 15;
	private int m_counter;

	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestige07>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		BuildingBase.on_building_upgraded_event -= on_building_upgraded_listener;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		TutorialPrestige06.Socket.toggle_widgets(true);
	}

	protected override Transform fetch_widget_transform()
	{
		fetch_widget_upgrade_info(TutorialPrestige06.Socket);

		if (m_widget_map_building_info != null && m_widget_map_building_info.IsShowingInfo)
		{
			m_widget_map_building_info.toggle_info();
		}

		return TutorialPrestige06.Socket.transform;
	}

	private void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		if (!WidgetMapBuildingInfo.IsMultiUpgradeActive)
		{
			return;
		}

		// Counts upgrade levels, not events: e.g. upgrades of 10 and then 5 reach 15 and dismiss.
		m_counter += upgrade_info.Count;

		if (m_counter < UPGRADE_COUNT)
		{
			return;
		}

		dismiss();
	}

	private void Update()
	{
		BuildingBase.UpgradeInfo upgrade_info = null;

		BuildingFranchise building_franchise = BuildingManager.get_franchise(FranchiseType.FireworkFoundry);
		building_franchise.get_upgrade_info(ref upgrade_info, UPGRADE_COUNT, false);

		if (!upgrade_info.IsValid)
		{
			dismiss();
			return;
		}

		if (upgrade_info.IsMilestone && !TutorialManager.has_completed<TutorialMilestone01>())
		{
			dismiss();
			return;
		}
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialPrestige06)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		// With no stored socket, the listener stays subscribed and this step is not shown.
		if (TutorialPrestige06.Socket == null)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialPrestige07>();
	}
	#endregion
}
