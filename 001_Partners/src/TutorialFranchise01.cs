/*
 * Highlights the franchise socket in DustValley after TutorialFranchise00 is dismissed. It
 * publishes that socket through the static Socket property, which the later franchise steps in
 * this chain read. Clicking the socket calls the building info widget's for-sale action when that
 * widget is present, then dismisses.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Sale
 WHEN - After completing TutorialFranchise00.
 WHAT - Highlights the Workshop.
 ==========================================================================================*/
public class TutorialFranchise01 : TutorialInteractionHighlight
{
    public static WidgetMapSocket Socket { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFranchise01>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    public void on_socket_click()
    {
        if (m_widget_map_building_info != null)
            m_widget_map_building_info.on_for_sale_click();

        dismiss();
    }

    #region Helpers
    protected override void on_show_start()
    {
        base.on_show_start();
        // Socket is non-null here, because show is only requested after the null check in
        // unsubscribe_and_show.
        Socket.toggle_widgets(true);
    }

    protected override Transform fetch_widget_transform()
    {
        fetch_widget_upgrade_info(Socket);
        return Socket.transform;
    }
    #endregion

    #region Event Callbacks
    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialFranchise00)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        // The listener is removed before the socket lookup. If focus_on_socket returns null, the
        // tutorial is not shown and this trigger will not retry it.
        Socket = TutorialManager.focus_on_socket<TutorialFranchise01>(BuildingType.Franchise, KingdomType.DustValley, false);
        if (Socket == null)
            return;

        TutorialManager.show<TutorialFranchise01>();
    }
    #endregion
}
