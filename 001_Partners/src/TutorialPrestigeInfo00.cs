/*
 * Starts a three-step prestige info sequence the first time the prestige screen is shown and
 * active. If the player has already prestiged on Earth or finished TutorialPrestige00, all three
 * info steps are skipped instead.
 */
using UnityEngine;

public class TutorialPrestigeInfo00 : TutorialBase
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestigeInfo00, TutorialPrestigeInfo02>())
		{
			return;
		}

		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}

	private static void on_screen_show_listener(ScreenBase screen)
	{
		if (screen is ScreenPrestige)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		// If the screen is not active yet, the listener stays and retries on the next screen show.
		if (!ScreenManager.is_active<ScreenPrestige>())
		{
			return;
		}

		ScreenBase.on_screen_show_event -= on_screen_show_listener;

		int num_prestiges = Statistics.get_num_prestiges(LineageType.Earth);
		if (num_prestiges > 0 || TutorialManager.has_completed<TutorialPrestige00>())
		{
			TutorialManager.skip<TutorialPrestigeInfo00>();
			TutorialManager.skip<TutorialPrestigeInfo01>();
			TutorialManager.skip<TutorialPrestigeInfo02>();

			return;
		}

		TutorialManager.show<TutorialPrestigeInfo00>();
	}
	#endregion
}
