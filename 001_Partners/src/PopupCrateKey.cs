using UnityEngine;

/// <summary>
/// Shown after crate keys are bought: the keys now held, and a way to the reward crates to spend
/// them.
/// </summary>
public class PopupCrateKey : PopupBase
{
	#region Fields

	[SerializeField] private UILabel m_label_amount;

	#endregion

	#region Button Events

	public void on_reward_crates_click()
	{
		dismiss();
		ScreenManager.show<ScreenRewardCrates>();
	}

	#endregion

	#region Protected Methods

	protected override void on_show_start()
	{
		base.on_show_start();

		UIHelper.set_value(m_label_amount, StringDefinitions.build_string(PlayerResourceType.CrateKey, PlayerResourceManager.get_amount(PlayerResourceType.CrateKey)));
	}

	#endregion
}
