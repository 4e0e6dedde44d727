/*
 * Third prestige step, shown right after TutorialPrestige01 is dismissed. It highlights the claim
 * button on ScreenPrestige and dismisses as soon as a PopupPrestigeConfirmation opens. register
 * leaves it out once either it or TutorialPrestige04 is completed.
 */
using UnityEngine;

public class TutorialPrestige02 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialPrestige02, TutorialPrestige04>())
        {
            return;
        }
        
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        PopupBase.on_popup_show_event -= on_popup_show_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        // The popup listener is added here and removed in on_dismiss_start, so popups shown after
        // dismissal do not reach it.
        PopupBase.on_popup_show_event += on_popup_show_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        ScreenPrestige screen_prestige = ScreenManager.get<ScreenPrestige>();
        if (screen_prestige == null)
        {
            return null;
        }

        return screen_prestige.ButtonClaimTransform;
    }

    private void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupPrestigeConfirmation)
        {
            dismiss();
        }
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        // If we are the dismiss subject, already show ourselves
        if (tutorial is TutorialPrestige01)
        {
            unsubscribe_and_show();
        }
    }

    private static void unsubscribe_and_show()
    {
        // The step unsubscribes before showing, so it shows at most once per registration.
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // Finally show the tutorial
        TutorialManager.show<TutorialPrestige02>();
    }
}
