/*
 * Highlights the house toast on the map as the first step of a pair with TutorialHouseNew01. A
 * static heartbeat listener is registered unless both steps are complete. It waits until no UI is
 * busy, the map screen is active, the cooldown has passed and the house toast is shown. It then
 * either skips both steps, if a MotoCity house was already bought, or shows this one. While shown,
 * toast events and a per-frame Update decide when to dismiss.
 */
using UnityEngine;

public class TutorialHouseNew00 : TutorialInteractionHighlight
{
    [SerializeField] private GameObject m_display;

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialHouseNew00, TutorialHouseNew01>())
            return;

        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        UIManager.Toaster.get<ToastHouse>().set_to_ultra_priority();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // Removes the two toast listeners that add_listeners attached, so a dismissed instance no
        // longer reacts to toast events.
        ToastBase.on_dismiss_tweens_finished_event -= on_dismiss_tweens_finished_listener;
        ToastBase.on_toast_click_event -= on_toast_click_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        ToastBase.on_dismiss_tweens_finished_event += on_dismiss_tweens_finished_listener;
        ToastBase.on_toast_click_event += on_toast_click_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        ToastHouse toast = UIManager.Toaster.get<ToastHouse>();

        // Button state on the toast is restored before its transform is handed back as the
        // highlight target.
        UIHelper.restore_buttons(toast);

        return toast.transform;
    }

    private void on_dismiss_tweens_finished_listener(ToastBase toast)
    {
        // Only the house toast finishing its dismiss tweens ends the tutorial; tweens of other
        // toasts are ignored.
        if (toast is ToastHouse)
            dismiss();
    }

	private void on_toast_click_listener(ToastBase toast)
	{
        if (!(toast is ToastHouse))
            return;

        // A click unsubscribes from further clicks and hides m_display, but the tutorial stays up
        // until the toast's dismiss tweens finish or Update dismisses it.
        ToastBase.on_toast_click_event -= on_toast_click_listener;

        NGUITools.SetActive(m_display, false);
	}

    private void Update()
	{
		// Runs every frame: the tutorial is dismissed once the house toast stops being relevant,
		// or once the map shows MotoCity.
		if (!UIManager.Toaster.get<ToastHouse>().is_relevant())
			dismiss();

		ScreenMap screen = ScreenManager.get<ScreenMap>();

		if (screen != null && screen.VisibleKingdomType == KingdomType.MotoCity)
			dismiss();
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

        if (TutorialManager.is_on_cooldown())
            return;

        if (!UIManager.Toaster.is_active<ToastHouse>())
            return;

        // The heartbeat is removed before the MotoCity check, so once the toast gate passes this
        // runs only once, whether it ends in skip, nothing or show.
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        // A player who already bought any MotoCity house gets both steps of the pair skipped.
        if (Statistics.get_num_house_purchases(KingdomType.MotoCity) > 0)
        {
		    TutorialManager.skip<TutorialHouseNew00>();
		    TutorialManager.skip<TutorialHouseNew01>();
            return;
        }
		
        // register subscribes unless both steps are complete, so this step alone may already be
        // done; in that case nothing is shown.
        if (TutorialManager.has_completed<TutorialHouseNew00>())
            return;

		TutorialManager.show<TutorialHouseNew00>();
	}
}
