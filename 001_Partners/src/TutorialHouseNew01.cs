using UnityEngine;

/// <summary>
/// Second step of the new-house flow. After TutorialHouseNew00 is dismissed, it highlights a Moto
/// City house socket and forwards a click to that socket's for-sale action.
/// </summary>
public class TutorialHouseNew01 : TutorialInteractionHighlight
{
	private const int HOUSE_INDEX = 5;

	public static WidgetMapSocket Socket { get; private set; }

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialHouseNew01>())
		{
			return;
		}


		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	// Called by serialized button in editor
	public void on_socket_click()
	{
		if (m_widget_map_building_info != null)
		{
			m_widget_map_building_info.on_for_sale_click();
		}

		// Dismiss
		dismiss();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// Socket is assigned in unsubscribe_and_show before show is called, so it is non-null
		// here.
		Socket.toggle_widgets(true);

		UIManager.Toaster.get<ToastHouse>().set_to_ultra_priority();
	}

	protected override Transform fetch_widget_transform()
	{
		fetch_widget_upgrade_info(Socket);
		return Socket.transform;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		// If we are the dismiss subject, already show ourselves
		if (tutorial is TutorialHouseNew00)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		// The listener is removed first, so it runs at most once per subscription.
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		// If the map screen is not available, we will wait for another occurrence
		ScreenMap screen = ScreenManager.get<ScreenMap>();
		if (screen == null)
		{
			return;
		}

		// If we are not on Moto City
		KingdomType visible_kingdom = screen.VisibleKingdomType;
		if (visible_kingdom != KingdomType.MotoCity)
		{
			return;
		}

		if (!UIManager.Toaster.is_active<ToastHouse>())
		{
			return;
		}

		// We will focus on the socket with an available item for sale
		Socket = TutorialManager.focus_on_socket<TutorialHouseNew01>(BuildingType.House, KingdomType.MotoCity, false);

		if (Socket == null)
		{
			// With no socket to highlight, the step is skipped rather than retried.
			TutorialManager.skip<TutorialHouseNew01>();
			return;
		}

		// Finally show the tutorial
		TutorialManager.show<TutorialHouseNew01>();
	}
}
