/*
 * Second prestige step. It starts when TutorialPrestige00 is dismissed, highlights the prestige
 * button on ScreenMenu and dismisses when ScreenPrestige is shown. register leaves it out once
 * either this step or TutorialPrestige04 is completed.
 */
using UnityEngine;

public class TutorialPrestige01 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialPrestige01, TutorialPrestige04>())
        {
            return;
        }

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // The screen listener exists only from add_listeners until dismissal starts.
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
        {
            return null;
        }

        return screen.ButtonPrestigeTransform;
    }

    private void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenPrestige)
        {
            dismiss();
        }
    }


    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        // If we are the dismiss subject, already show ourselves
        if (tutorial is TutorialPrestige00)
        {
            unsubscribe_and_show();
        }
    }

    private static void unsubscribe_and_show()
    {
        // Unsubscribing first makes this a one-time step: later dismissals of TutorialPrestige00
        // in the same run do not show it again.
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // Finally show the tutorial
        TutorialManager.show<TutorialPrestige01>();
    }
}
