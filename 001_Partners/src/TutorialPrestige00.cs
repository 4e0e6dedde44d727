/*
 * First prestige step, which guides the player to the menu button. TimeAvailable is a saved time
 * before which the tutorial may not show. Several static listeners move it later, and never
 * earlier, because each one keeps the larger of the stored value and the new one. On each
 * heartbeat the tutorial shows only when the UI is not busy, the map is showing, there is no
 * cooldown, the requirements below are met and no prestige reminders remain. Opening ScreenMenu
 * dismisses it.
 */
using UnityEngine;
using System;

public class TutorialPrestige00 : TutorialInteractionHighlight
{
    private const string SAVE_KEY_TIME_AVAILABLE = "TutorialPrestige00::TimeAvailable";

    /// <summary>
    /// The value is read and written through SaveSystem under SAVE_KEY_TIME_AVAILABLE rather than
    /// kept in a field.
    /// </summary>
    public static double TimeAvailable
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_AVAILABLE); }
        private set { SaveSystem.set_double(SAVE_KEY_TIME_AVAILABLE, value); }
    }
    public static bool AreRequirementsMet
    {
        get
        {
            if (!PlayerManager.is_prestige_available(LineageType.Earth)) { return false; }

            // Don't show while the player holds more than half of their peak soft currency
            if (PlayerResourceManager.get_amount(PlayerResourceType.CurrencySoftA) > (Statistics.get_max_amount(PlayerResourceType.CurrencySoftA) * 0.5)) { return false; }

            // Example with a peak of 1000: holding 600 fails the half-peak check because 600 >
            // 500, while holding 400 passes and leaves only this time comparison.
            return (Main.CurrentTime >= TimeAvailable);
        }
    }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialPrestige00, TutorialPrestige04>())
        {
            return;
        }
        
        LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
        PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
        ProductBase.on_purchased_event += on_purchase_listener;
        ProfitBoostManager.on_profit_boost_changed_event += on_profit_boost_changed_listener;
        RewardBase.on_reward_claim_event += on_reward_claim_listener;
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        ScreenBase.on_screen_show_event -= on_screen_show_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        ScreenBase.on_screen_show_event += on_screen_show_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        UIHelper.restore_buttons(UIManager.HUDTop.ButtonMenuTransform);
        return UIManager.HUDTop.ButtonMenuTransform;
    }

    private void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenMenu)
        {
            dismiss();
        }
    }
    private static void on_currency_premium_changed_listener(double amount, double delta, PlayerResourceSource source)
    {
        if (source == PlayerResourceSource.IAP ||
            source == PlayerResourceSource.IAPEntitlement ||
            source == PlayerResourceSource.IAPSubscription ||
            delta < 0)
        {
            // Purchase sources, or any spend (a negative delta), push the time to 3600 past now
            // unless it is already later. With TimeAvailable at 5000 and CurrentTime at 2000, the
            // result is Max(5000, 5600) = 5600.
            TimeAvailable = Math.Max(TimeAvailable, Main.CurrentTime + 3600d);
        }
    }
    private static void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
    {
        // The added delay is the lucky event's remaining seconds, but never less than 30: 10
        // remaining adds 30, while 90 remaining adds 90.
        TimeAvailable = Math.Max(TimeAvailable, Main.CurrentTime + Math.Max(30d, LuckyEventManager.SecondsRemaining));
    }
    private static void on_profit_boost_changed_listener(LineageType lineage_Type, bool is_active, PlayerResourceChangeData cost)
    {
        if (is_active)
        {
            // Only activation moves the time; turning a boost off leaves it unchanged.
            TimeAvailable = Math.Max(TimeAvailable, Main.CurrentTime + 3600d);
        }
    }
    private static void on_purchase_listener(ProductBase product, ProductSource source)
    {
        ProductShop product_shop = product as ProductShop;
        if (product_shop != null)
        {
            if (product_shop.ProductVariant == ProductShop.Variant.CurrencySoftOne ||
                product_shop.ProductVariant == ProductShop.Variant.CurrencySoftTwo)
            {

                // Only the two soft currency shop variants count, and they add the largest push,
                // 14400. Other products leave TimeAvailable unchanged.
                TimeAvailable = Math.Max(TimeAvailable, Main.CurrentTime + 14400d);
            }
        }
    }
    private static void on_reward_claim_listener(RewardBase reward)
    {
        RewardPlayerResource reward_resource = reward as RewardPlayerResource;
        if (reward_resource == null)
        {
            return;
        }

        PlayerResourceChangeData change_data = reward_resource.PlayerResourceChangeData;
        if (change_data != null && change_data.PlayerResourceType == PlayerResourceType.CurrencySoftA)
        {
            TimeAvailable = Math.Max(TimeAvailable, Main.CurrentTime + 3600d);
        }
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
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

        if (!AreRequirementsMet)
        {
            return;
        }

        // The heartbeat subscription stays in place while reminders remain, so the check repeats
        // until none are left.
        if (PopupPrestigeReminder.NumRemaining > 0)
        {
            return;
        }

        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        // If the player has already prestiged on Earth, the listed prestige steps are skipped
        // instead of shown.
        if (Statistics.get_num_prestiges(LineageType.Earth) > 0)
        {
            TutorialManager.skip<TutorialPrestige00>();
            TutorialManager.skip<TutorialPrestige01>();
            TutorialManager.skip<TutorialPrestige02>();
            TutorialManager.skip<TutorialPrestige04>();
            TutorialManager.skip<TutorialPrestige05>();
            TutorialManager.skip<TutorialPrestige06>();
            TutorialManager.skip<TutorialPrestige07>();
            return;
        }

        TutorialManager.show<TutorialPrestige00>();
    }
}
