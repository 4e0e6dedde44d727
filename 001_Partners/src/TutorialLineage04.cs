/*
 * Highlights the first unpurchased franchise socket of the first Space kingdom right after
 * TutorialLineage03 is dismissed. unsubscribe_and_show stores that socket in the static Socket.
 * fetch_widget_transform and on_show_start read Socket, so it must be set before show is called.
 * Clicking the socket forwards the for-sale click when building info was fetched, then dismisses.
 */
using UnityEngine;

public class TutorialLineage04 : TutorialInteractionHighlight
{
    public static WidgetMapSocket  Socket { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineage04>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    public void on_socket_click()
	{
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

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialLineage03)
            unsubscribe_and_show();
    }
    
    private static void unsubscribe_and_show()
    {
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		Socket = TutorialManager.focus_on_socket<TutorialLineage04>(BuildingType.Franchise, KingdomManager.KINGDOMS[LineageType.Space].first(), is_purchased: false);

        // If focus_on_socket finds no unpurchased franchise socket, the tutorial is skipped and
        // never shown.
        if (Socket == null)
        {
            TutorialManager.skip<TutorialLineage04>();
            return;
        }

		TutorialManager.show<TutorialLineage04>();
	}
}
