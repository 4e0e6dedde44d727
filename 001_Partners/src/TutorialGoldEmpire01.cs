/*
 * Highlights the Gold Empire button on ScreenMenu after TutorialGoldEmpire00 is dismissed, and
 * ends when ScreenGoldEmpire is shown. The show listener belongs to the instance and lives between
 * add_listeners and on_dismiss_start. The static dismiss listener is removed just before show.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Gold Empire
 WHEN - After step 1.
 WHAT - Highlights the Gold Empire button in the main screen.
 ==========================================================================================*/
public class TutorialGoldEmpire01 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialGoldEmpire01>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    #region Helpers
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
        ScreenMenu screen = ScreenManager.get<ScreenMenu>();
        if (screen == null)
            return null;

        // The result is null when the menu screen is not found.
        return screen.ButtonGoldEmpireTransform;
    }
    #endregion

    #region Event Callbacks
    private void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenGoldEmpire)
            dismiss();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialGoldEmpire00)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Shows with no further checks as soon as TutorialGoldEmpire00 is dismissed.
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialGoldEmpire01>();
    }
    #endregion
}
