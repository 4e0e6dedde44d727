/*
 * Rewards the player for enabling notifications with a premium currency amount taken from an A/B
 * variable. Collecting adds the currency, sets the CollectedReward flag through SaveSystem and
 * plays flyoffs from the reward label. The popup closes once the flyoffs finish.
 */
using UnityEngine;

public class PopupNotificationsEnabled : PopupBase
{
    private const string SAVE_KEY_COLLECTED_REWARD = "PopupNotificationsEnabled::CollectedReward";

    [SerializeField]
    private UILabel m_label_reward;

    // Properties

    public static bool CollectedReward
    {
        get { return SaveSystem.get_bool(SAVE_KEY_COLLECTED_REWARD); }
        private set { SaveSystem.set_bool(SAVE_KEY_COLLECTED_REWARD, value); }
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();
        UIHelper.set_value(m_label_reward, ABVariables.NOTIFICATIONS_ENABLED_CURRENCY_PREMIUM_REWARD.Value);
    }

    // Event Handlers

    public void on_collect_click()
    {
        // Disabling input stops a second collect while the flyoffs play. on_flyoffs_complete
        // re-enables input before dismissing.
        disable_input(this);

        PlayerResourceManager.add_amount(PlayerResourceType.CurrencyPremium, ABVariables.NOTIFICATIONS_ENABLED_CURRENCY_PREMIUM_REWARD.Value,
                                         PlayerResourceSource.Tutorial);
        CollectedReward = true;
        // The returned duration sets how long the popup waits before closing.
        float flyoff_duration = FlyoffManager.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, ABVariables.NOTIFICATIONS_ENABLED_CURRENCY_PREMIUM_REWARD.Value, 0f, m_label_reward.transform);

        GameHelper.wait_to_call(this, on_flyoffs_complete, flyoff_duration);
    }

    private void on_flyoffs_complete()
    {
        enable_input(this);
        dismiss();
    }
}
