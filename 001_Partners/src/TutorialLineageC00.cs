/*
 * Points at the fast-travel HUD button to introduce the Jungle lineage, as the first of a pair
 * with TutorialLineageC01. Purchases in PortalToJungle and the heartbeat both feed
 * unsubscribe_and_show. It needs a free UI, the map screen, fast travel being available and Jungle
 * being unlocked. On success it removes both triggers, then either skips both steps or shows this
 * one. Opening the fast-travel popup dismisses it.
 */
using UnityEngine;

public class TutorialLineageC00 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineageC00, TutorialLineageC01>())
            return;

        BuildingBase.on_building_purchase_event += on_building_purchase_listener;
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    protected override void on_dismiss_start()
	{
        base.on_dismiss_start();

        // Removes the popup-show listener added in add_listeners once the highlight goes away.
        PopupBase.on_popup_show_event -= on_popup_show_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        PopupBase.on_popup_show_event += on_popup_show_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        // Button state is restored before the button is returned as the highlight target.
        UIHelper.restore_buttons(UIManager.HUDBottom.ButtonFastTravelTransform);

        return UIManager.HUDBottom.ButtonFastTravelTransform;
    }

    private static void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        // Only PortalToJungle purchases trigger an immediate check; otherwise the heartbeat keeps
        // retrying.
        if (building.KingdomType == KingdomType.PortalToJungle)
            unsubscribe_and_show();
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private void on_popup_show_listener(PopupBase popup)
    {
        // The fast-travel popup opening dismisses this step, and that dismissal is what
        // TutorialLineageC01 waits for.
        if (popup is PopupFastTravel)
            dismiss();
    }
    
    private static void unsubscribe_and_show()
    {
        if (TutorialManager.is_ui_busy(true))
            return;

        if (!ScreenManager.is_active<ScreenMap>())
            return;

        if (!PopupFastTravel.IsAvailable)
            return;

        if (!KingdomManager.is_lineage_unlocked(LineageType.Jungle))
            return;

        BuildingBase.on_building_purchase_event -= on_building_purchase_listener;
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        // If the max unlocked Jungle kingdom is anything but Invalid, both steps of the pair are
        // skipped instead of shown.
        if (KingdomManager.get_max_kingdom_unlocked(LineageType.Jungle) != KingdomType.Invalid)
        {
		    TutorialManager.skip<TutorialLineageC00>();
		    TutorialManager.skip<TutorialLineageC01>();
            return;
        }

		TutorialManager.show<TutorialLineageC00>();
	}
}
