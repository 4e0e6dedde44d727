/*
 * Highlights the same franchise socket again after TutorialFranchise02 is dismissed, reading it
 * from TutorialFranchise01.Socket. Clicking the socket calls on_release on the building info
 * widget when one is present, then dismisses.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Sale
 WHEN - After completing TutorialFranchise02.
 WHAT - Highlights the purchase button.
 ==========================================================================================*/
public class TutorialFranchise03 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFranchise03>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    public void on_socket_click()
    {
        // The widget call is skipped when no info widget is present, but dismiss still runs.
        if (m_widget_map_building_info != null)
            m_widget_map_building_info.on_release();

        dismiss();
    }

    #region Helpers
    protected override void on_show_start()
    {
        base.on_show_start();
        TutorialFranchise01.Socket.toggle_widgets(true);
    }

    protected override Transform fetch_widget_transform()
    {
        // Depends on TutorialFranchise01.Socket, which that tutorial assigns before it is shown.
        fetch_widget_upgrade_info(TutorialFranchise01.Socket);
        return TutorialFranchise01.Socket.transform;
    }
    #endregion

    #region Event Callbacks
    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialFranchise02)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Removes the dismiss listener before showing, so a later dismissal of TutorialFranchise02
        // cannot show this step again.
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialFranchise03>();
    }
    #endregion
}
