/*
 * Gifts Gold Empire currency so that the first franchise in the active lineage's first kingdom can
 * reach its second gilded tier. It is triggered when ScreenGoldEmpire is shown or when
 * TutorialGoldEmpire01 is dismissed. unsubscribe_and_show then waits, or skips the whole chain if
 * currency was already spent, or computes the gift into s_upgrade_price and shows. on_show_start
 * grants that amount, plays flyoffs and keeps the continue button disabled until they finish.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Gold Empire
 WHEN - After entering Gold Empire screen.
 WHAT - Gifts the user with some currency so that they can start upgrading a franchise.
 ==========================================================================================*/
public class TutorialGoldEmpire02 : TutorialBase
{
    private const double EXTRA_CURRENCY_GOLD_EMPIRE = 100;

    [SerializeField] private UIButton m_button_continue;
    [SerializeField] private UILabel m_label_currency;
    [SerializeField] private Transform m_flyoff_origin;

    /// <summary>
    /// Shared between the static check and the instance: it is set just before show and read in
    /// on_show_start.
    /// </summary>
    private static double s_upgrade_price = 0;

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialGoldEmpire02>())
            return;

        ScreenBase.on_screen_show_event += on_screen_show_listener;
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    #region Helpers
    protected override void on_show_start()
    {
        base.on_show_start();
        m_button_continue.IsAvailable = false;
        UIHelper.set_loc(m_label_currency, "TUTORIAL_GOLD_EMPIRE_02", s_upgrade_price);

        // Marks this tutorial as skipped as soon as it appears, before the currency is added.
        TutorialManager.skip<TutorialGoldEmpire02>();

        PlayerResourceManager.add_amount(PlayerResourceType.CurrencyGoldEmpire, s_upgrade_price, PlayerResourceSource.Tutorial);
        // The flyoff length returned here is the delay before the continue button is enabled
        // again.
        float length = FlyoffManager.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyGoldEmpire, s_upgrade_price, 1, m_flyoff_origin);
        GameHelper.wait_to_call(this, on_flyoffs_complete, length, is_realtime: false);
    }

    private void on_flyoffs_complete()
    {
        m_button_continue.IsAvailable = true;
    }
    #endregion

    #region Event Callbacks
    private static void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenGoldEmpire)
            unsubscribe_and_show();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialGoldEmpire01)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Returns while any tutorial is active, keeping both triggers subscribed.
        if (TutorialManager.is_any_active())
            return;

        KingdomType valley = KingdomManager.KINGDOMS[KingdomManager.ActiveLineage].first();
        System.Collections.Generic.List<BuildingFranchise> franchises = BuildingManager.get_franchises(valley);
        if (franchises.Count == 0)
            return;

        // First franchise must be purchased and have at least two tiers.
        BuildingFranchise franchise = franchises[0];
        if (!franchise.IsPurchased || franchise.Definition.TiersGoldEmpire.Length < 2)
            return;

        // If they've spent Gold Empire currency, skip the tutorial.
        if (Statistics.get_num_spent(PlayerResourceType.CurrencyGoldEmpire) > 0)
        {
            TutorialManager.skip<TutorialGoldEmpire00>();
            TutorialManager.skip<TutorialGoldEmpire01>();
            TutorialManager.skip<TutorialGoldEmpire02>();
            TutorialManager.skip<TutorialGoldEmpire03>();
            return;
        }

        // Gift enough currency to reach the second tier, plus some extra.
        s_upgrade_price = EXTRA_CURRENCY_GOLD_EMPIRE;
        // Sums the gilded cost of each level from the second tier's level down to just above
        // GildedLevel, on top of the 100 extra. For example, a tier level of 10 and a GildedLevel
        // of 7 add the costs of levels 10, 9 and 8.
        for (int level = franchise.Definition.TiersGoldEmpire[1].Level; level > franchise.GildedLevel; level--)
            s_upgrade_price += franchise.Definition.get_gilded_upgrade_cost(level);
        // If the player can already afford the amount, nothing is gifted and both triggers stay
        // subscribed.
        if (PlayerResourceManager.has_amount(PlayerResourceType.CurrencyGoldEmpire, s_upgrade_price))
            return;

        ScreenBase.on_screen_show_event -= on_screen_show_listener;
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // The earlier steps are skipped because the screen-show trigger can reach this point
        // without them.
        TutorialManager.skip<TutorialGoldEmpire00>();
        TutorialManager.skip<TutorialGoldEmpire01>();
        TutorialManager.show<TutorialGoldEmpire02>();
    }
    #endregion
}
