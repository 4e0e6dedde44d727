/*
 * Second step of the Space introduction: while the fast-travel popup is open, it highlights the
 * popup's Space lineage entry. It is triggered by that popup showing or by TutorialLineage00 being
 * dismissed. Showing requires no other tutorial active, the popup active and Space unlocked.
 * Closing the fast-travel popup dismisses it, and every dismissal activates all possible Space
 * advisors.
 */
using UnityEngine;

public class TutorialLineage01 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineage01>())
            return;

        PopupBase.on_popup_show_event += on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // This runs on every dismissal, whatever its cause, before the popup-dismiss listener is
        // removed.
        AdvisorManager.activate_all_possible(LineageType.Space);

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

        // When the fast-travel popup is not open there is no widget to highlight, so null is
        // returned.
        if (popup == null)
            return null;

        return popup.get_transform_widget_lineage(LineageType.Space);
    }

    private static void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupFastTravel)
            unsubscribe_and_show();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        // Retries once TutorialLineage00 goes away, because is_any_active blocks showing while
        // that tutorial is still up.
        if (tutorial is TutorialLineage00)
            unsubscribe_and_show();
    }

    private void on_popup_dismiss_listener(PopupBase popup)
    {
        if (popup is PopupFastTravel)
        {
            // Unsubscribes before dismiss so the handler runs once; the second removal in
            // on_dismiss_start is then a no-op for C# events.
            PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;

            dismiss();
        }
    }

    private static void unsubscribe_and_show()
    {
        if (TutorialManager.is_any_active())
            return;

        if (!PopupManager.is_active<PopupFastTravel>())
            return;

        if (!KingdomManager.is_lineage_unlocked(LineageType.Space))
            return;

        PopupBase.on_popup_show_event -= on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // Same skip rule as TutorialLineage00: an unlocked Space kingdom other than Invalid skips
        // both steps.
        if (KingdomManager.get_max_kingdom_unlocked(LineageType.Space) != KingdomType.Invalid)
        {
		    TutorialManager.skip<TutorialLineage00>();
		    TutorialManager.skip<TutorialLineage01>();
            return;
        }

		TutorialManager.show<TutorialLineage01>();
	}
}
