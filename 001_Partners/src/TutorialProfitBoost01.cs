/*
 * Second profit boost step. It is a plain TutorialBase rather than a highlight and starts when the
 * profit boost popup is open, no tutorial is active and the player cannot afford the activation
 * price. Its label shows that price's amount. The button grants exactly that price with the
 * Tutorial source, plays flyoffs from m_flyoff_origin and dismisses after them, and that dismissal
 * starts TutorialProfitBoost02.
 */
using UnityEngine;

public class TutorialProfitBoost01 : TutorialBase
{
    [SerializeField] private UILabel m_label_currency_premium;
    [SerializeField] private Transform m_flyoff_origin;

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialProfitBoost01>())
        {
            return;
        }

        PopupBase.on_popup_show_event += on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    // Called by serialized button in editor
    public void on_button_click()
    {
        // Input is disabled and the step is marked skipped before the grant. dismiss then waits
        // flyoff_dt, the value returned by show_popup_resource_flyoffs.
        disable_input(this);

        TutorialManager.skip<TutorialProfitBoost01>();

        PlayerResourceChangeData profit_boost_cost = ProfitBoostManager.get_activation_price(KingdomManager.ActiveLineage);
        PlayerResourceManager.add_amount(profit_boost_cost, PlayerResourceSource.Tutorial);

        float flyoff_dt = FlyoffManager.show_popup_resource_flyoffs(this, profit_boost_cost, 0f, m_flyoff_origin);
        GameHelper.wait_to_call(this, dismiss, flyoff_dt);
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        UIHelper.set_loc(m_label_currency_premium, "LABEL_FREE_CURRENCY_PREMIUM_NUM", ProfitBoostManager.get_activation_price(KingdomManager.ActiveLineage).Amount);
    }

    private static void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupProfitBoost)
        {
            unsubscribe_and_show();
        }
    }
    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialProfitBoost00)
        {
            unsubscribe_and_show();
        }
    }

    private static void unsubscribe_and_show()
    {
        if (TutorialManager.is_any_active())
        {
            return;
        }

        if (!PopupManager.is_active<PopupProfitBoost>())
        {
            return;
        }

        // If the price is already affordable, both listeners stay and the step waits for a later
        // popup show or dismissal.
        if (PlayerResourceManager.has_amount(ProfitBoostManager.get_activation_price(KingdomManager.ActiveLineage)))
        {
            return;
        }

        PopupBase.on_popup_show_event -= on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // If the player has already used a profit boost, skip entirely
        if (Statistics.NumProfitBoost > 0)
        {
            TutorialManager.skip<TutorialProfitBoost01>();
            TutorialManager.skip<TutorialProfitBoost02>();
            return;
        }

        // Finally show the tutorial
        TutorialManager.show<TutorialProfitBoost01>();
    }
}
