/*
 * Introduces holding the upgrade button by watching two events. Any building upgrade of 5 or more
 * at once skips both tap-hold steps, and each heartbeat runs unsubscribe_and_show. That check
 * requires TutorialFranchise03 completed, an idle map and no cooldown. It also requires the
 * FireworkFoundry franchise to allow a full, valid 23-count upgrade, and only then stores the
 * focused socket in Socket and shows the step.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Tap Hold
 WHEN - After the player gets access to the franchise and tier 2 has been unlocked.
 WHAT - Explains that holding on the upgrade button for 2 seconds upgrades multiple times.
 ==========================================================================================*/
public class TutorialFranchiseTapHold00 : TutorialBase
{
    private const int UPGRADE_COUNT_SKIP = 5;
    private const int UPGRADE_COUNT_TRIGGER = 23;
    private const int LEVEL_THRESHOLD_A = 20;
    private const int LEVEL_THRESHOLD_B = 24;

    public static WidgetMapSocket Socket { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFranchiseTapHold00, TutorialFranchiseTapHold01>())
            return;

        BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    private static void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        // For example, an upgrade with Count 5 or more skips both steps, while Count 4 does
        // nothing. This listener is never removed here.
        if (upgrade_info.Count >= UPGRADE_COUNT_SKIP)
        {
            TutorialManager.skip<TutorialFranchiseTapHold00>();
            TutorialManager.skip<TutorialFranchiseTapHold01>();
        }
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
        if (!TutorialManager.has_completed<TutorialFranchise03>())
            return;

        if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
            return;

        if (!ScreenManager.is_active<ScreenMap>())
            return;

        if (TutorialManager.is_on_cooldown())
            return;

        BuildingFranchise franchise = BuildingManager.get_franchise(FranchiseType.FireworkFoundry);
        // Until TutorialMilestone01 is done, levels 20 to 24 inclusive block the step. For
        // example, level 22 returns here, while 19 or 25 passes.
        if (!TutorialManager.has_completed<TutorialMilestone01>() && franchise.Level >= LEVEL_THRESHOLD_A && franchise.Level <= LEVEL_THRESHOLD_B)
            return;

        BuildingBase.UpgradeInfo info = new BuildingBase.UpgradeInfo();
        // Asks for the info of a 23-count upgrade. The step goes on only if the returned count is
        // the full 23 and the info is valid.
        franchise.get_upgrade_info(ref info, UPGRADE_COUNT_TRIGGER, false);
        if (info.Count != UPGRADE_COUNT_TRIGGER || !info.IsValid)
            return;

        Socket = TutorialManager.focus_on_socket<TutorialFranchiseTapHold00>(BuildingType.Franchise, KingdomType.DustValley, require_visible_on_map: true);
        if (Socket == null)
            return;

        // The heartbeat listener is removed only on success; the upgrade listener stays
        // subscribed.
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;
        TutorialManager.show<TutorialFranchiseTapHold00>();
    }
}
