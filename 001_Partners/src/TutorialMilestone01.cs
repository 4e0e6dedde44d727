/*
 * Follow-up to TutorialMilestone00 that reuses its Socket: it keeps the socket's info panel
 * expanded and highlights it. A click on the highlight calls on_release on the building info and
 * then dismisses. If the Firework Foundry's next upgrade is no longer a milestone when the show
 * starts, the tutorial dismisses itself through wait_to_call.
 */
using UnityEngine;

public class TutorialMilestone01 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialMilestone01>())
        {
            return;
        }

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    // Called by serialized button in editor
    public void on_socket_click()
    {
        if (m_widget_map_building_info != null)
        {
            m_widget_map_building_info.on_release();
        }

        // Dismiss
        dismiss();
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        TutorialMilestone00.Socket.toggle_widgets(true);

        BuildingFranchise franchise = BuildingManager.get_franchise(FranchiseType.FireworkFoundry);
        BuildingBase.UpgradeInfo upgrade_info = franchise.get_upgrade_info();

        if (!upgrade_info.IsMilestone)
        {
            GameHelper.wait_to_call(this, dismiss);
        }
    }

    protected override Transform fetch_widget_transform()
    {
        if (!TutorialMilestone00.Socket.IsInfoExpanded)
        {
            TutorialMilestone00.Socket.on_click();
        }

        fetch_widget_upgrade_info(TutorialMilestone00.Socket);
        return TutorialMilestone00.Socket.transform;
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        // If we are the dismiss subject, already show ourselves
        if (tutorial is TutorialMilestone00)
        {
            unsubscribe_and_show();
        }
    }

    private static void unsubscribe_and_show()
    {
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // A null Socket means step 00 never focused a socket, so this step is skipped instead of
        // shown.
        if (TutorialMilestone00.Socket == null)
        {
            TutorialManager.skip<TutorialMilestone01>();
            return;
        }

        // The same expand check runs again in fetch_widget_transform. Each guard calls on_click
        // only when IsInfoExpanded is false.
        if (!TutorialMilestone00.Socket.IsInfoExpanded)
        {
            TutorialMilestone00.Socket.on_click();
        }

        // Finally show the tutorial
        TutorialManager.show<TutorialMilestone01>();
    }
}
