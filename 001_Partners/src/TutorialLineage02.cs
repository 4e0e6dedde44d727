/*
 * Highlights the CurrencySoftB widget in the top HUD once the player is on the Space lineage map.
 * A finished map load and the heartbeat both call unsubscribe_and_show. It waits for a free UI, an
 * active map screen that is not loading, and Space as the active lineage, then removes both
 * listeners and shows. Its dismissal starts TutorialLineage03.
 */
using UnityEngine;

public class TutorialLineage02 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineage02, TutorialLineage04>())
            return;

		ScreenMap.on_load_map_complete_event += on_load_map_complete_listener;
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        return UIManager.HUDTop.get_widget(PlayerResourceType.CurrencySoftB).transform;
    }

    private static void on_load_map_complete_listener()
    {
        unsubscribe_and_show();
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }
    
    private static void unsubscribe_and_show()
    {
        if (TutorialManager.is_ui_busy(true))
            return;

        if (!ScreenManager.is_active<ScreenMap>())
            return;

        // Bails out while the map is still loading; the load-complete event retries as soon as it
        // finishes.
        if (ScreenMap.IsLoading)
            return;

        if (KingdomManager.ActiveLineage != LineageType.Space)
            return;

        ScreenMap.on_load_map_complete_event -= on_load_map_complete_listener;
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		TutorialManager.show<TutorialLineage02>();
	}
}
