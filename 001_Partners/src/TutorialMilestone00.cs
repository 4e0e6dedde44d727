/*
 * Points out a milestone upgrade on the Firework Foundry franchise. A building upgrade or a
 * tutorial heartbeat triggers the check. The map screen must be showing, the franchise must be
 * above level 1, and its next upgrade must be a single, valid milestone. A Dust Valley franchise
 * socket is then focused, its info panel expanded and the tutorial shown, and TutorialMilestone01
 * later reads the stored Socket.
 */
using UnityEngine;

public class TutorialMilestone00 : TutorialInteractionHighlight
{
    public static WidgetMapSocket Socket { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialMilestone00, TutorialMilestone01>())
        {
            return;
        }

        BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;

        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        Socket.toggle_widgets(true);
    }

    protected override Transform fetch_widget_transform()
    {
        if (!Socket.IsInfoExpanded)
        {
            Socket.on_click();
        }

        return Socket.transform;
    }

    private static void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        unsubscribe_and_show();
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
        // If we are not permitted to show the tutorials
        if (TutorialManager.is_ui_busy(false))
        {
            return;
        }

        if (!ScreenManager.is_active<ScreenMap>())
        {
            return;
        }

        BuildingFranchise eth_firefork = BuildingManager.get_franchise(FranchiseType.FireworkFoundry);
        // A level of 0 or 1 returns here and waits for a later upgrade or heartbeat.
        if (eth_firefork.Level <= 1)
        {
            return;
        }

        BuildingBase.UpgradeInfo upgrade_info = eth_firefork.get_upgrade_info();
        // Upgrade info with a count other than 1, or that is invalid, or that is not a milestone,
        // keeps the tutorial waiting.
        if (upgrade_info.Count != 1 || !upgrade_info.IsValid || !upgrade_info.IsMilestone)
        {
            return;
        }

        Socket = TutorialManager.focus_on_socket<TutorialMilestone00>(
            BuildingType.Franchise,
            KingdomType.DustValley,
            true
        );

        // Listeners are removed only after a socket is found, so a failed focus is tried again on
        // later heartbeats and upgrades.
        if (Socket == null)
        {
            return;
        }

        if (!Socket.IsInfoExpanded)
        {
            Socket.on_click();
        }

        BuildingBase.on_building_upgraded_event -= on_building_upgraded_listener;
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;
        TutorialManager.show<TutorialMilestone00>();
    }
}
