/*
 * Shows a one-time premium currency reward popup whose amount comes from a configured value.
 * Collecting, by the button or by back navigation, credits the player, plays flyoffs from the
 * reward label and dismisses the popup once they finish.
 */
using UnityEngine;

public class PopupNotificationRewardCurrencyPremium : PopupBase
{
	[SerializeField] private UILabel m_label_description;
	[SerializeField] private UILabel m_label_reward;
	public static bool Pending { get; set; }
	
	
	public new static bool show_if_pending()
	{
		if (!Pending)
		{
			return false;
		}
		PopupManager.show<PopupNotificationRewardCurrencyPremium>();
		Pending = false;
		return true;
	}
	
	/// <summary>
	/// Back navigation is refused while any input-disable request remains, which also blocks a
	/// second collect once the first has disabled input.
	/// </summary>
	public override bool navigate_backwards()
	{
		validate_disable_input_requests();
		if (m_disable_input_requests.Count > 0)
		{
			return false;
		}
		on_collect_click();
		return true;
	}
	
	public void on_collect_click()
	{
		disable_input(this);
		// The credit is applied before the flyoffs start, and input stays disabled until
		// on_flyoffs_complete re-enables it.
		PlayerResourceManager.add_amount(PlayerResourceType.CurrencyPremium, ABVariables.NOTIFICATIONS_CHURN_RETURN_CURRENCY_PREMIUM_REWARD.Value, PlayerResourceSource.Tutorial);
		float t = FlyoffManager.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, ABVariables.NOTIFICATIONS_CHURN_RETURN_CURRENCY_PREMIUM_REWARD.Value, 0.0f, m_label_reward.transform);
		GameHelper.wait_to_call(this, on_flyoffs_complete, t);
	}
	
	protected override void on_show_start()
	{
		base.on_show_start();
		
		UIHelper.set_value(m_label_reward, PlayerResourceType.CurrencyPremium, ABVariables.NOTIFICATIONS_CHURN_RETURN_CURRENCY_PREMIUM_REWARD.Value);
		// The reward label is filled first because its text is inserted into the description.
		UIHelper.set_loc(m_label_description, "DESCRIPTION_NOTIFICATION_REWARD_01", m_label_reward.text);
	}
	
	private void on_flyoffs_complete()
	{
		enable_input(this);
		dismiss();
	}
}
