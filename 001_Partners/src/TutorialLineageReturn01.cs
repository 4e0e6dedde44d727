/*
 * Second step of the return prompt: highlights the Earth entry in the fast-travel popup while
 * Space is the active lineage. It is checked when that popup shows or when TutorialLineageReturn00
 * is dismissed. Showing requires no other tutorial active, the popup open and Space active.
 * Closing the fast-travel popup dismisses it.
 */
using UnityEngine;

public class TutorialLineageReturn01 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineageReturn01>())
            return;

        PopupBase.on_popup_show_event += on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        PopupFastTravel popup = PopupManager.get<PopupFastTravel>();

        if (popup == null)
            return null;

        // When the fast-travel popup is not open there is no widget to highlight, so null is
        // returned.
        return popup.get_transform_widget_lineage(LineageType.Earth);
    }

    private static void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupFastTravel)
            unsubscribe_and_show();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        // Retries once TutorialLineageReturn00 goes away, because is_any_active blocks showing
        // while it is still up.
        if (tutorial is TutorialLineageReturn00)
            unsubscribe_and_show();
    }

    private void on_popup_dismiss_listener(PopupBase popup)
    {
        if (popup is PopupFastTravel)
        {
            dismiss();
        }
    }

    private static void unsubscribe_and_show()
    {
        if (TutorialManager.is_any_active())
            return;

        if (!PopupManager.is_active<PopupFastTravel>())
            return;

        if (KingdomManager.ActiveLineage != LineageType.Space)
            return;

        PopupBase.on_popup_show_event -= on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // TutorialLineageReturn00 is marked skipped before this step shows, which covers the case
        // where fast travel opened before the first step ever appeared.
        TutorialManager.skip<TutorialLineageReturn00>();

		TutorialManager.show<TutorialLineageReturn01>();
	}
}
