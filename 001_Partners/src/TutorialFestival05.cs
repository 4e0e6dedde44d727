/*
 * Highlights the first sub-objective of the first festival objective once its reward is ready to
 * claim. It is triggered either by the objectives screen being shown or by TutorialFestival04
 * being dismissed. unsubscribe_and_show then skips, waits, or removes both triggers and shows.
 * While shown, any popup appearing or any reward being claimed dismisses it, and add_listeners and
 * on_dismiss_start pair those two subscriptions.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Festival Complete
 WHEN - Once the player has opened up the objective screen.
 WHAT - Highlight 'complete' or 'claim' button on the first objective for the festival.
 ==========================================================================================*/
public class TutorialFestival05 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFestival05>())
            return;

        ScreenBase.on_screen_show_event += on_screen_show_listener;
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    #region Helpers
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        RewardBase.on_reward_claim_event -= on_reward_claim_listener;
        PopupBase.on_popup_show_event -= on_popup_show_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();
        RewardBase.on_reward_claim_event += on_reward_claim_listener;
        PopupBase.on_popup_show_event += on_popup_show_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        ScreenFestivalObjectives screen = ScreenManager.get<ScreenFestivalObjectives>();
        if (screen == null)
            return null;

        WidgetScrollableFestivalObjective objective = GameHelper.get_sorted_component_list<WidgetScrollableFestivalObjective>(screen).first();
        if (objective == null)
            return null;

        // Drills down two levels: the first objective widget on the screen, then the first
        // sub-objective widget inside it. A missing level at either step yields null.
        WidgetFestivalSubObjective sub_objective = GameHelper.get_sorted_component_list<WidgetFestivalSubObjective>(objective).first();
        return sub_objective == null ? null : sub_objective.transform;
    }
    #endregion

    #region Event Callbacks
    private void on_popup_show_listener(PopupBase popup)
    {
        // Any popup showing ends the highlight, whatever its type.
        dismiss();
    }

    private void on_reward_claim_listener(RewardBase reward)
    {
        dismiss();
    }

    private static void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenFestivalObjectives)
            unsubscribe_and_show();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase screen)
    {
        if (screen is TutorialFestival04)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Returns early, keeping both triggers subscribed, when no rewards are unclaimed, the UI
        // is busy, or there are no objectives or sub-objectives to point at.
        if (FestivalManager.NumUnclaimedRewards == 0)
            return;

        if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
            return;

        FestivalObjective[] objectives = FestivalManager.get_objectives();
        if (objectives.is_null_empty() || objectives[0].SubObjectives.is_null_empty())
            return;

        FestivalObjective.SubObjective objective = objectives[0].SubObjectives[0];
        // A null or already claimed first sub-objective leaves nothing to teach, so the tutorial
        // is skipped rather than retried. An unclaimed one whose reward is not yet ready just
        // waits for a later trigger.
        if (objective == null || objective.IsClaimed)
        {
            TutorialManager.skip<TutorialFestival05>();
            return;
        }

        if (!objective.IsRewardReady)
            return;

        ScreenBase.on_screen_show_event -= on_screen_show_listener;
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialFestival05>();
    }
    #endregion
}
