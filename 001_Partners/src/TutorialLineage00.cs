/*
 * Points at the fast-travel HUD button to introduce the Space lineage, as the first of a pair with
 * TutorialLineage01. Purchases in RocketToSpace and the heartbeat both feed unsubscribe_and_show.
 * It needs a free UI, the map screen, fast travel being available and Space being unlocked. On
 * success it removes both triggers, then either skips both steps or shows this one. Opening the
 * fast-travel popup dismisses it.
 */
using UnityEngine;

public class TutorialLineage00 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineage00, TutorialLineage01>())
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
        // Only RocketToSpace purchases trigger an immediate check; otherwise the heartbeat keeps
        // retrying.
        if (building.KingdomType == KingdomType.RocketToSpace)
            unsubscribe_and_show();
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private void on_popup_show_listener(PopupBase popup)
    {
        // The fast-travel popup opening dismisses this step, and that dismissal is what
        // TutorialLineage01 waits for.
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

        if (!KingdomManager.is_lineage_unlocked(LineageType.Space))
            return;

        BuildingBase.on_building_purchase_event -= on_building_purchase_listener;
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        // If the max unlocked Space kingdom is anything but Invalid, both steps of the pair are
        // skipped instead of shown.
        if (KingdomManager.get_max_kingdom_unlocked(LineageType.Space) != KingdomType.Invalid)
        {
		    TutorialManager.skip<TutorialLineage00>();
		    TutorialManager.skip<TutorialLineage01>();
            return;
        }

		TutorialManager.show<TutorialLineage00>();
	}
}
