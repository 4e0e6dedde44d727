/*
 * Shows an explanation step after TutorialFranchise01 is dismissed, keeping the shared socket's
 * widgets visible. It closes itself after m_interaction_delay instead of waiting for input.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Sale
 WHEN - After completing TutorialFranchise01.
 WHAT - Explains that tapping on socket gives info on the franchise.
 ==========================================================================================*/
public class TutorialFranchise02 : TutorialBase
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFranchise02>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    #region Helpers
    protected override void on_show_start()
    {
        base.on_show_start();
        // Relies on TutorialFranchise01.Socket having been assigned earlier in the chain.
        TutorialFranchise01.Socket.toggle_widgets(true);
        // Schedules dismiss on this component with is_realtime false, so no click is needed to
        // move on to TutorialFranchise03.
        GameHelper.wait_to_call(this, dismiss, m_interaction_delay, is_realtime: false);
    }
    #endregion

    #region Event Callbacks
    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialFranchise01)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Shows unconditionally once the listener is removed; there are no further checks.
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialFranchise02>();
    }
    #endregion
}
