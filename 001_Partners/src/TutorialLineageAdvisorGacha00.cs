/*
 * Highlights the product grid of the advisor gacha popup the first time it opens while Space is
 * the active lineage. If the lineage or popup check fails, the listener stays subscribed, so a
 * later opening on Space can still trigger it. Once shown, any screen being shown dismisses it.
 */
using UnityEngine;

public class TutorialLineageAdvisorGacha00 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineageAdvisorGacha00>())
            return;

        PopupBase.on_popup_show_event += on_popup_show_listener;
    }

    protected override void on_dismiss_start()
	{
        base.on_dismiss_start();

		ScreenBase.on_screen_show_event -= on_screen_show_listener;
	}

    protected override void add_listeners()
    {
        base.add_listeners();

		ScreenBase.on_screen_show_event += on_screen_show_listener;
    }

	protected override Transform fetch_widget_transform()
	{
		PopupAdvisorGacha popup = PopupManager.get<PopupAdvisorGacha>();

		if (popup == null)
			return null;

		return popup.WidgetProductGrid;
	}

    private void on_screen_show_listener(ScreenBase screen)
    {
        // Any screen type dismisses the tutorial, not only a particular one.
        dismiss();
    }

    private static void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupAdvisorGacha)
            unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
        if (KingdomManager.ActiveLineage != LineageType.Space)
            return;

        if (!PopupManager.is_active<PopupAdvisorGacha>())
            return;

        PopupBase.on_popup_show_event -= on_popup_show_listener;

		TutorialManager.show<TutorialLineageAdvisorGacha00>();
	}
}
