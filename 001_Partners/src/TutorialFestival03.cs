/*
 * Shows a highlight on the first objective widget of the festival objectives screen, the first
 * time that screen appears. register subscribes a static screen-show listener unless the tutorial
 * is already completed. That listener ignores every other screen, and for the objectives screen it
 * unsubscribes itself before asking TutorialManager to show the tutorial, so it fires at most once
 * per registration.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Festival Complete
 WHEN - Once the player has opened up the objective screen.
 WHAT - Highlight 'complete' or 'claim' button on the first objective for the festival.
 ==========================================================================================*/
public class TutorialFestival03 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFestival03>())
            return;

        ScreenBase.on_screen_show_event += on_screen_show_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        ScreenFestivalObjectives screen = ScreenManager.get<ScreenFestivalObjectives>();
        if (screen == null)
            return null;

        // Takes the first entry of the sorted widget list. The result is null when the screen is
        // not found or has no objective widgets.
        WidgetScrollableFestivalObjective objective = GameHelper.get_sorted_component_list<WidgetScrollableFestivalObjective>(screen).first();
        return objective == null ? null : objective.transform;
    }

    #region Event Callbacks
    private static void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenFestivalObjectives)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        ScreenBase.on_screen_show_event -= on_screen_show_listener;
        TutorialManager.show<TutorialFestival03>();
    }
    #endregion
}
