/*
 * Highlights the festival reward toast once it is up on the map. register hooks two static
 * triggers, the end of any toast's show tweens and the tutorial heartbeat, and both run
 * unsubscribe_and_show. That method checks its conditions and only then removes both hooks and
 * shows the tutorial. While shown, the instance listens for screen shows and dismisses itself when
 * the objectives screen opens; add_listeners and on_dismiss_start keep that subscription paired.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Festival Complete
 WHEN - After pressing 'complete' on the objective.
 WHAT - Highlight 'Claim Now' button on the reward toast.
 ==========================================================================================*/
public class TutorialFestival04 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFestival04>())
            return;

        ToastBase.on_show_tweens_finished_event += on_toast_show_tweens_finished_listener;
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    #region Helpers
    protected override void on_show_start()
    {
        base.on_show_start();
        // Runs after the base setup and raises the reward toast to ultra priority for as long as
        // the highlight starts up.
        UIManager.Toaster.get<ToastFestivalReward>().set_to_ultra_priority();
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
        ToastFestivalReward toast = UIManager.Toaster.get<ToastFestivalReward>();
        // Restores the toast's buttons before its transform is handed back as the highlight
        // target.
        UIHelper.restore_buttons(toast);
        return toast.transform;
    }
    #endregion

    #region Event Callbacks
    private void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenFestivalObjectives)
            dismiss();
    }

    private static void on_toast_show_tweens_finished_listener(ToastBase toast)
    {
        if (toast is ToastFestivalReward)
            unsubscribe_and_show();
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Each guard returns early without unsubscribing, so a failed check leaves both triggers
        // in place and the next heartbeat or toast retries. To pass, the festival must be Active
        // or Concluding, the UI not busy, the map screen active and the reward toast showing.
        if (FestivalManager.FeatureState != FeatureState.Active && FestivalManager.FeatureState != FeatureState.Concluding)
            return;

        if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
            return;

        if (!ScreenManager.is_active<ScreenMap>())
            return;

        if (!UIManager.Toaster.is_active<ToastFestivalReward>())
            return;

        ToastBase.on_show_tweens_finished_event -= on_toast_show_tweens_finished_listener;
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        TutorialManager.show<TutorialFestival04>();
    }
    #endregion
}
