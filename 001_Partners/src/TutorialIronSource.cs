/*
 * Highlights the offer-wall toast once, after TutorialRewardCrates08 is complete. register
 * subscribes to the heartbeat only if this tutorial is incomplete and both A/B flags are on. Each
 * heartbeat checks for a free UI, the map screen, the cooldown, the prerequisite tutorial and an
 * active toast. The first pass unsubscribes and then either skips or shows. While shown, either a
 * click on the toast or the end of its dismiss tweens dismisses the tutorial.
 */
using UnityEngine;

public class TutorialIronSource : TutorialInteractionHighlight
{
	public static void register()
	{
		if (TutorialManager.has_completed<TutorialIronSource>())
			return;

		if (!ABVariables.IRON_SOURCE_OFFER_WALL_ENABLED.Value)
			return;

		if (!ABVariables.IRON_SOURCE_OFFER_WALL_TUTORIAL.Value)
			return;

		TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		UIManager.Toaster.get<ToastIronSource>().set_to_ultra_priority();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Detaches the two toast listeners added in add_listeners, so they live only while the
		// tutorial is shown.
		ToastBase.on_dismiss_tweens_finished_event -= on_dismiss_tweens_finished_listener;
		ToastBase.on_toast_click_event -= on_toast_clicked_event;
	}

    protected override void add_listeners()
    {
        base.add_listeners();

		ToastBase.on_dismiss_tweens_finished_event += on_dismiss_tweens_finished_listener;
		ToastBase.on_toast_click_event += on_toast_clicked_event;
    }

	protected override Transform fetch_widget_transform()
	{
		ToastIronSource toast = UIManager.Toaster.get<ToastIronSource>();

		UIHelper.restore_buttons(toast);

		return toast.transform;
	}

	private void on_dismiss_tweens_finished_listener(ToastBase toast)
	{
		if (toast is ToastIronSource)
			dismiss();
	}

    private void on_toast_clicked_event(ToastBase toast)
    {
        // Unlike the house tutorial, a click on this toast ends the tutorial at once instead of
        // waiting for the tweens.
        if (toast is ToastIronSource)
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

		if (!TutorialManager.has_completed<TutorialRewardCrates08>())
			return;

        if (!UIManager.Toaster.is_active<ToastIronSource>())
            return;

		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		// A non-empty reward list turns the tutorial into a skip. For example, with one reward
		// Count is 1, and show is never reached.
		if (IncentivizeManager.IronsSourceOfferWallRewards.Count > 0)
		{
			TutorialManager.skip<TutorialIronSource>();
			return;
		}

		TutorialManager.show<TutorialIronSource>();
	}
}
