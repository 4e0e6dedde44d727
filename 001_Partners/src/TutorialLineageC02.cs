/*
 * Highlights the first unpurchased franchise socket of the first Jungle kingdom once the Jungle
 * map is up. Map-load completion and the heartbeat both call unsubscribe_and_show. It waits for a
 * free UI, an active map that has finished loading, and Jungle as the active lineage. It then
 * removes both listeners and stores the socket in the static Socket, which fetch_widget_transform
 * and on_show_start read. With no socket, the tutorial is skipped.
 */
using UnityEngine;

public class TutorialLineageC02 : TutorialInteractionHighlight
{
    public static WidgetMapSocket Socket { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineageC02>())
            return;

        ScreenMap.on_load_map_complete_event += on_load_map_complete_listener;
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    public void on_socket_click()
	{
		// Forwards the click to the for-sale handler when building info was fetched, then
		// dismisses, so the purchase flow and the end of the tutorial happen together.
		if (m_widget_map_building_info != null)
			m_widget_map_building_info.on_for_sale_click();

		dismiss();
	}

    protected override void on_show_start()
    {
        base.on_show_start();

        Socket.toggle_widgets(true);
    }

    protected override Transform fetch_widget_transform()
    {
        fetch_widget_upgrade_info(Socket);

        return Socket.transform;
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

        if (ScreenMap.IsLoading)
            return;

        if (KingdomManager.ActiveLineage != LineageType.Jungle)
            return;

        // Listeners are removed before the socket lookup, so a missing socket ends in a skip
        // rather than another retry.
        ScreenMap.on_load_map_complete_event -= on_load_map_complete_listener;
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		Socket = TutorialManager.focus_on_socket<TutorialLineageC02>(BuildingType.Franchise, KingdomManager.KINGDOMS[LineageType.Jungle].first(), is_purchased: false);

        if (Socket == null)
        {
            TutorialManager.skip<TutorialLineageC02>();
            return;
        }

		TutorialManager.show<TutorialLineageC02>();
	}
}
