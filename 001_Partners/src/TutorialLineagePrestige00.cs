/// <summary>
/// Shows a one-off tutorial the first time the prestige screen opens while Space is the active
/// lineage. The screen-show listener stays subscribed until both the lineage check and the
/// active-screen check pass, then unsubscribes before showing.
/// </summary>
public class TutorialLineagePrestige00 : TutorialBase
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineagePrestige00>())
            return;

        ScreenBase.on_screen_show_event += on_screen_show_listener;
    }

    private static void on_screen_show_listener(ScreenBase screen)
    {
	    if (screen is ScreenPrestige)
			unsubscribe_and_show();
    }
    
    private static void unsubscribe_and_show()
    {
        if (KingdomManager.ActiveLineage != LineageType.Space)
            return;

        if (!ScreenManager.is_active<ScreenPrestige>())
            return;

        ScreenBase.on_screen_show_event -= on_screen_show_listener;

		TutorialManager.show<TutorialLineagePrestige00>();
	}
}
