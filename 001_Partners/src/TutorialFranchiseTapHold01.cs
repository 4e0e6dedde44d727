/*
 * Highlights the socket stored by TutorialFranchiseTapHold00 after that step is dismissed, then
 * waits for the player to multi-upgrade. While shown, upgrade events during an active
 * multi-upgrade add their counts to m_counter, and the step dismisses once the total reaches 3.
 * Update polls the FireworkFoundry franchise every frame. It dismisses early when a 3-count
 * upgrade is not valid, or is a milestone before TutorialMilestone01 is done.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Tap Hold
 WHEN - After completing TutorialFranchiseTapHold00.
 WHAT - Explains that tapping on socket gives info on the franchise.
 ==========================================================================================*/
public class TutorialFranchiseTapHold01 : TutorialInteractionHighlight
{
    private const int UPGRADE_COUNT = 3;
    /// <summary>
    /// Accumulates across upgrade events for one shown instance. For example, counts of 1 and then
    /// 2 reach 3 and dismiss.
    /// </summary>
    private int m_counter = 0;

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialFranchiseTapHold01>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    #region Helpers
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        BuildingBase.on_building_upgraded_event -= on_building_upgraded_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();
        BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        TutorialFranchiseTapHold00.Socket.toggle_widgets(true);
    }

    protected override Transform fetch_widget_transform()
    {
        fetch_widget_upgrade_info(TutorialFranchiseTapHold00.Socket);
        // An info panel that is already open is toggled shut before the socket transform is
        // returned.
        if (m_widget_map_building_info != null && m_widget_map_building_info.IsShowingInfo)
            m_widget_map_building_info.toggle_info();

        return TutorialFranchiseTapHold00.Socket.transform;
    }
    #endregion

    #region Event Callbacks
    private void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        // Upgrades made outside a multi-upgrade do not count toward the total.
        if (!WidgetMapBuildingInfo.IsMultiUpgradeActive)
            return;

        m_counter += upgrade_info.Count;
        if (m_counter < UPGRADE_COUNT)
            return;

        dismiss();
    }

    private void Update()
    {
        BuildingBase.UpgradeInfo info = null;
        BuildingFranchise franchise = BuildingManager.get_franchise(FranchiseType.FireworkFoundry);
        // Re-checks the same 3-count upgrade the counter aims at. The milestone branch below
        // dismisses as the inline comment says.
        franchise.get_upgrade_info(ref info, UPGRADE_COUNT, false);
        if (!info.IsValid)
            dismiss();
        else if (info.IsMilestone && !TutorialManager.has_completed<TutorialMilestone01>()) // Prevents clashing with this tutorial.
            dismiss();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialFranchiseTapHold00)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // A null socket leaves the dismiss listener subscribed for a later dismissal.
        if (TutorialFranchiseTapHold00.Socket == null)
            return;

        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialFranchiseTapHold01>();
    }
    #endregion
}
