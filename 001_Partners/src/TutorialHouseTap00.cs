using UnityEngine;

/// <summary>
/// First step of the house-tap flow. It is polled on each tutorial heartbeat until every condition
/// holds, then hands its socket to TutorialHouseTap01.
/// </summary>
public class TutorialHouseTap00 : TutorialBase
{
    public const int TAPS_REQUIRED = 20;
    public static WidgetMapSocket Socket { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialHouseTap00, TutorialHouseTap01>())
        {
            return;
        }
        
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
        // If we are not permitted to show the tutorials
        if (TutorialManager.is_ui_busy(true))
        {
            return;
        }

        if (!ScreenManager.is_active<ScreenMap>())
        {
            return;
        }

        if (TutorialManager.is_on_cooldown())
        {
            return;
        }

        // If fewer than two franchises are built on Dust Valley
        if (BuildingManager.get_purchased_count(BuildingType.Franchise, LineageType.Earth) < 2)
        {
            return;
        }

        if (BuildingManager.can_upgrade_anything())
        {
            return;
        }

        // We will focus on a house socket
        Socket = TutorialManager.focus_on_socket<TutorialHouseTap00>(BuildingType.House, KingdomType.DustValley, true);

        if (Socket == null)
        {
            return;
        }

        // The listener is removed only once a socket is found, so every earlier return keeps
        // polling on later heartbeats.
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        // If the player is already past the number of taps, skip entirely
        if (Statistics.get_num_taps_house(LineageType.Earth) > TAPS_REQUIRED)
        {
            TutorialManager.skip<TutorialHouseTap00>();
            TutorialManager.skip<TutorialHouseTap01>();
            return;
        }

        // Finally show the tutorial
        TutorialManager.show<TutorialHouseTap00>();
    }
}
