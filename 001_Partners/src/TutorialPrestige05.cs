/*
 * Points at the first perk widget on the prestige screen and waits for prestige currency to
 * change, then clears prestige notice suppression, closes itself and returns to the map. It arms
 * at registration by watching screen shows. When the prestige screen is shown and active and
 * TutorialPrestige04 is done, it unsubscribes and either shows the step or skips it. It skips if
 * prestige currency A has already been spent or the A/B flag does not require a perk.
 */
using UnityEngine;

public class TutorialPrestige05 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestige05>())
		{
			return;
		}

		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		PlayerResource.on_currency_prestige_changed_event -= on_currency_prestige_changed_listener;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		PlayerResource.on_currency_prestige_changed_event += on_currency_prestige_changed_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		ScreenPrestige screen_prestige = ScreenManager.get<ScreenPrestige>();
		if (screen_prestige == null)
		{
			return null;
		}

		// The first entry of the sorted perk list is the highlight target; a null list or a null
		// first entry gives no target.
		WidgetScrollablePerk[] widgets = GameHelper.get_sorted_component_list<WidgetScrollablePerk>(screen_prestige, false);
		if (widgets == null)
		{
			return null;
		}

		WidgetScrollablePerk widget = widgets.first();
		if (widget == null)
		{
			return null;
		}

		return widget.transform;
	}

	private void on_currency_prestige_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		// Unsubscribes before anything else so a second currency change cannot run the dismissal
		// and navigation again.
		PlayerResource.on_currency_prestige_changed_event -= on_currency_prestige_changed_listener;

		NoticeManager.IsPrestigeSuppressed = false;
		dismiss();
		ScreenManager.go_back_to<ScreenMap>();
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
		if (!ScreenManager.is_active<ScreenPrestige>())
		{
			return;
		}

		ScreenPrestige screen_prestige = ScreenManager.get<ScreenPrestige>();
		if (screen_prestige == null)
		{
			return;
		}

		// Returning here keeps the screen listener, so the check repeats on the next prestige
		// screen show after TutorialPrestige04 completes.
		if (!TutorialManager.has_completed<TutorialPrestige04>())
		{
			return;
		}

		ScreenBase.on_screen_show_event -= on_screen_show_listener;


		double num_prestige_a_spent = Statistics.get_num_spent(PlayerResourceType.CurrencyPrestigeA);
		if (num_prestige_a_spent > 0d || !ABVariables.TUTORIAL_PRESTIGE_REQUIRE_PERK.Value)
		{
			TutorialManager.skip<TutorialPrestige05>();
			return;
		}

		TutorialManager.show<TutorialPrestige05>();
	}
	#endregion
}
