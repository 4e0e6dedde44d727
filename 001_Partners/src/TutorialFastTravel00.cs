/// <summary>
/// Starts the fast travel hint chain as a plain TutorialBase with no highlight. Two triggers share
/// one gated check: each tutorial heartbeat, and any franchise purchase at or past
/// PopupFastTravel.REQUIRED_FRANCHISE. The hint appears only when fast travel is available, the map
/// screen shows the CapitalistHill kingdom and at least three Earth houses are purchased. Both
/// listeners are then removed.
/// </summary>
public class TutorialFastTravel00 : TutorialBase
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialFastTravel00, TutorialFastTravel02 >() == true)
		{
			return;
		}

		BuildingBase.on_building_purchase_event            += on_building_purchase_listener;
		TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
	}


	private static
	void
	on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{

		// Buying any franchise from the one fast travel requires onward in enum order triggers a check;
		// other buildings are ignored.
		if ( (building.BuildingType                           != BuildingType.Franchise                 ) ||
		     ((building as BuildingFranchise).FranchiseType   <  PopupFastTravel.REQUIRED_FRANCHISE) )
		{
			return;
		}

		unsubscribe_and_show();
	}


	private static
	void
	on_tutorial_heartbeat_listener()
	{

		unsubscribe_and_show();
	}


	private static
	void
	unsubscribe_and_show()
	{

		if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
		{
			return;
		}

		if (PopupFastTravel.IsAvailable == false)
		{
			return;
		}

		ScreenMap screen = ScreenManager.get<ScreenMap>();
		if (screen == null)
		{
			// A missing map screen is handled like a wrong kingdom: the check returns and waits
			// for a later trigger.
			return;
		}

		if (screen.VisibleKingdomType != KingdomType.CapitalistHill)
		{
			return;
		}

		// Only Earth-lineage houses count toward the threshold below.
		int num_purchased = BuildingManager.get_purchased_count(BuildingType.House, LineageType.Earth);

		if (num_purchased < 3) // wait until the third house is built
		{
			return;
		}

		BuildingBase.on_building_purchase_event -= on_building_purchase_listener;
		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		TutorialManager.show<TutorialFastTravel00>();
	}
}
