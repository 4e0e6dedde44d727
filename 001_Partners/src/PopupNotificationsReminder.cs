/*
 * Shows a popup asking the player to turn on notifications, at most SHOW_LIMIT times across
 * sessions. show_if_pending clears the static Pending flag first and then refuses in several
 * cases: notifications are already on, the show limit is reached, the enabled reward was already
 * collected, or no profit-boost time remains for the active lineage. Cooldown and TimesShown are
 * stored through SaveSystem, so they persist between runs. Confirm and decline set
 * Main.NotificationsOn, dismiss this popup and open the matching follow-up popup.
 */
using UnityEngine;

public class PopupNotificationsReminder : PopupBase
{
    private const string SAVE_KEY_COOLDOWN = "PopupNotificationsReminder::Cooldown";
    private const string SAVE_KEY_TIMES_SHOWN = "PopupNotificationsReminder::TimesShown";

    private const int SHOW_LIMIT = 3;



    /* PROPERTIES: STATIC */

    public static bool Pending { get; set; }

    private static int Cooldown
    {
        get { return SaveSystem.get_int(SAVE_KEY_COOLDOWN, 0); }
        set { SaveSystem.set_int(SAVE_KEY_COOLDOWN, value); }
    }

    private static int TimesShown
    {
        get { return SaveSystem.get_int(SAVE_KEY_TIMES_SHOWN, 0); }
        set { SaveSystem.set_int(SAVE_KEY_TIMES_SHOWN, value); }
    }



    /* METHODS: PUBLIC - Button (Click) */

    public void on_confirm_click()
    {
        Main.NotificationsOn = true;

        dismiss();

        PopupManager.show<PopupNotificationsEnabled>();
    }

    public void on_decline_click()
    {
        Main.NotificationsOn = false;

        dismiss();

        PopupManager.show<PopupNotificationsDeclined>();
    }



    /* METHODS: PUBLIC - Popup Show If Pending (Static)*/

    public static bool show_if_pending()
    {
        if (!Pending) return false;
        // Pending is cleared before the other checks, so a request that fails them is dropped
        // rather than kept for a later call.
        Pending = false;

        if (Main.NotificationsOn || TimesShown >= SHOW_LIMIT || PopupNotificationsEnabled.CollectedReward)
            return false;

        if (ProfitBoostManager.get_seconds_remaining(KingdomManager.ActiveLineage) <= 0)
            return false;

        // Enforece cooldown period
        if (Cooldown > 0)
        {
            // Each pending check made while the cooldown is positive uses up one unit and shows
            // nothing; for example, Cooldown 2 skips the next two checks.
            Cooldown--;
            return false;
        }

        PopupManager.show<PopupNotificationsReminder>();

        ++TimesShown;
        return true;
    }



    /* MEMBERS */

    [SerializeField] private UILabel m_label_reward = null;
    

   

    /* METHODS: PROTECTED */

    protected override void on_show_start()
    {
        base.on_show_start();

        UIHelper.set_value(m_label_reward, ABVariables.NOTIFICATIONS_ENABLED_CURRENCY_PREMIUM_REWARD.Value);
    }
}
