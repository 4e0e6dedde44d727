/*
 * Highlights a Dust Valley franchise socket on the map after a resetting prestige; clicking it
 * forwards to the building info's for-sale action. A prestige-complete listener stores the reset
 * flag in s_is_pending. The next map show or prestige screen dismissal consumes that flag, drops
 * all three static listeners and focuses the socket. The socket is kept in the static Socket
 * property, which TutorialPrestige07 also reads. If no socket with a building is found, or there
 * has been more than one Earth prestige, both steps are skipped.
 */
using UnityEngine;

public class TutorialPrestige06 : TutorialInteractionHighlight
{
	#region Static Methods

	/// <summary>
	/// Set in unsubscribe_and_show and shared with TutorialPrestige07, which highlights the same
	/// socket.
	/// </summary>
	public static WidgetMapSocket Socket { get; private set; }
	/// <summary>
	/// True between a resetting prestige completion and the first map show or prestige screen
	/// dismissal after it.
	/// </summary>
	private static bool s_is_pending = false;

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestige06>())
		{
			return;
		}

		PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dimiss_listener;
	}
	#endregion


	#region Callbacks

	public void on_socket_click()
	{
		if (m_widget_map_building_info != null)
		{
			m_widget_map_building_info.on_for_sale_click();
		}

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

	private static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
	{
		s_is_pending = reset;
	}

	private static void on_screen_show_listener(ScreenBase screen)
	{
		if (screen is ScreenMap)
		{
			unsubscribe_and_show();
		}
	}

	private static void on_screen_dimiss_listener(ScreenBase screen)
	{
		if (screen is ScreenPrestige)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		// Both trigger events land here, so the flag lets only the first one after a reset
		// prestige proceed. A non-reset prestige stores false and nothing happens.
		if (!s_is_pending)
		{
			return;
		}
		s_is_pending = false;

		PlayerManager.on_player_prestige_complete_event -= on_player_prestige_complete_listener;
		ScreenBase.on_screen_show_event -= on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event -= on_screen_dimiss_listener;

		ScreenMap screen_map = ScreenManager.get<ScreenMap>();
		// The listeners are already removed here, so a missing map or another visible kingdom
		// leaves the step neither shown nor skipped.
		if (screen_map == null || screen_map.VisibleKingdomType != KingdomType.DustValley)
		{
			return;
		}

		Socket = TutorialManager.focus_on_socket<TutorialPrestige06>(BuildingType.Franchise, KingdomType.DustValley, false);

		int num_prestiges = Statistics.get_num_prestiges(LineageType.Earth);
		// E.g. a second Earth prestige (count 2) skips both socket steps even when a socket was
		// found.
		if (Socket == null || Socket.Building == null || num_prestiges > 1)
		{
			TutorialManager.skip<TutorialPrestige06>();
			TutorialManager.skip<TutorialPrestige07>();
			return;
		}

		TutorialManager.show<TutorialPrestige06>();
	}
	#endregion
}
