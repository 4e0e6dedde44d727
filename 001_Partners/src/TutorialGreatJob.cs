/// <summary>
/// Shows a one-off tutorial once enough Earth franchises have been bought. register subscribes to
/// the building-purchase event unless the tutorial is complete. Each purchase re-checks that the UI
/// is free and that the purchased count meets the A/B threshold; only when both pass does it
/// unsubscribe and show.
/// </summary>
public class TutorialGreatJob : TutorialBase
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialGreatJob>())
            return;

        BuildingBase.on_building_purchase_event += on_building_purchase_listener;
    }

    private static void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
        if (TutorialManager.is_ui_busy(true))
            return;

        if (BuildingManager.get_purchased_count(BuildingType.Franchise, LineageType.Earth) < ABVariables.TUTORIAL_GREAT_JOB_COUNT.Value)
            return;

        BuildingBase.on_building_purchase_event -= on_building_purchase_listener;

		TutorialManager.show<TutorialGreatJob>();
	}
}
