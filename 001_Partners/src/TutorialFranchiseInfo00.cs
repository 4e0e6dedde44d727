/*
 * Waits on the tutorial heartbeat until the map is idle and at least two Earth advisors are
 * active. It then focuses the DustValley franchise socket and shows an explanation step. The
 * socket it finds is stored in the static Socket property for TutorialFranchiseInfo01.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Info
 WHEN - After the player gains access to two advisors.
 WHAT - Highlights the Toy Foundry.
 ==========================================================================================*/
public class TutorialFranchiseInfo00 : TutorialBase
{
    public static WidgetMapSocket Socket { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFranchiseInfo00, TutorialFranchiseInfo01>())
            return;

        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    #region Event Callbacks
    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Each failed check returns before the heartbeat listener is removed, so the conditions
        // are re-tested on every heartbeat. The socket must also be visible on the map.
        if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
            return;

        if (!ScreenManager.is_active<ScreenMap>())
            return;

        if (TutorialManager.is_on_cooldown())
            return;

        if (AdvisorManager.get_num_active_advisors(LineageType.Earth) < 2)
            return;

        Socket = TutorialManager.focus_on_socket<TutorialFranchiseInfo00>(BuildingType.Franchise, KingdomType.DustValley, require_visible_on_map: true);
        if (Socket == null)
            return;

        // Unsubscribes only after a socket has been found.
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;
        TutorialManager.show<TutorialFranchiseInfo00>();
    }
    #endregion
}
