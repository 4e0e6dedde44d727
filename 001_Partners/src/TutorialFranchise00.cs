using UnityEngine;

/*==========================================================================================
 
 Worldwide - Franchise Sale
 WHEN - After the player has bought its first franchise.
 WHAT - Explains that selling buildings gives money.
 ==========================================================================================*/
public class TutorialFranchise00 : TutorialBase
{
    public static WidgetMapSocket Socket { get; private set; }

    /// <summary>
    /// Phrase labels are shown for every language except English.
    /// </summary>
    [SerializeField] private UILabel[] m_labels_phrase;

    public static void register()
    {
        // Registers only while either step 00 or 01 is unfinished.
        if (TutorialManager.has_completed<TutorialFranchise00, TutorialFranchise01>())
            return;

        ScreenBase.on_screen_show_event += on_screen_show_listener;
    }

    #region Helpers
    protected override void on_show_start()
    {
        base.on_show_start();
        NGUITools.SetActive(m_labels_phrase, UIManager.Language != "English");
    }
    #endregion

    #region Event Handlers
    private static void on_screen_show_listener(ScreenBase screen)
    {
        // Any screen shown triggers the check, and the listener is removed on the first call
        // whatever the outcome.
        unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        ScreenBase.on_screen_show_event -= on_screen_show_listener;

        // If the player has already bought more than one franchise, the tutorial is not needed.
        if (Statistics.get_num_purchases(BuildingType.Franchise) > 1)
        {
            TutorialManager.skip<TutorialFranchise00>();
            TutorialManager.skip<TutorialFranchise01>();
            TutorialManager.skip<TutorialFranchise02>();
            TutorialManager.skip<TutorialFranchise03>();
            return;
        }

        TutorialManager.show<TutorialFranchise00>();
    }
    #endregion
}
