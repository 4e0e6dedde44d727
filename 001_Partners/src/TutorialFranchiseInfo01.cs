/*
 * Highlights the socket found by TutorialFranchiseInfo00 after that step is dismissed. A click
 * toggles the building info panel before dismissing.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Info
 WHEN - After completing TutorialFranchiseInfo00.
 WHAT - Explains that tapping on socket gives info on the franchise.
 ==========================================================================================*/
public class TutorialFranchiseInfo01 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFranchiseInfo01>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    public void on_socket_click()
    {
        // The toggle is skipped when no info widget is present, but dismiss still runs.
        if (m_widget_map_building_info != null)
            m_widget_map_building_info.toggle_info();

        dismiss();
    }

    #region Helpers
    protected override void on_show_start()
    {
        base.on_show_start();
        TutorialFranchiseInfo00.Socket.toggle_widgets(true);
    }

    protected override Transform fetch_widget_transform()
    {
        fetch_widget_upgrade_info(TutorialFranchiseInfo00.Socket);
        // If the info panel is already open, it is toggled closed first, so the toggle in
        // on_socket_click opens it rather than closing it.
        if (m_widget_map_building_info != null && m_widget_map_building_info.IsShowingInfo)
            m_widget_map_building_info.toggle_info();

        return TutorialFranchiseInfo00.Socket.transform;
    }
    #endregion

    #region Event Callbacks
    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialFranchiseInfo00)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // A null socket returns without unsubscribing, so the listener stays and waits for another
        // dismissal of TutorialFranchiseInfo00.
        if (TutorialFranchiseInfo00.Socket == null)
            return;

        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialFranchiseInfo01>();
    }
    #endregion
}
