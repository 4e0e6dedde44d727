/*
 * Grants free crate keys after TutorialRewardCrates02. On show, it fills both labels with the
 * price amount of the first reward crate product, and the button adds that same price to the
 * player's resources. After the click, input is disabled, the step is marked skipped and the
 * resource flyoff plays from m_flyoff_origin. The step dismisses once the flyoff duration has
 * passed.
 */
using UnityEngine;

public class TutorialRewardCrates03 : TutorialBase
{
	[SerializeField] private UILabel m_label_crate_keys;
	[SerializeField] private UILabel m_label_description;

	[SerializeField] private Transform m_flyoff_origin;

	#region Static Core

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRewardCrates03>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}
	#endregion


	#region Callbacks

	public void on_button_click()
	{
		disable_input(this);

		TutorialManager.skip<TutorialRewardCrates03>();

		// The first reward crate's price doubles as the grant, so the player receives the amount
		// that crate costs.
		PlayerResourceChangeData resource_data = ProductManager.ProductsRewardCrate[0].Price;
		PlayerResourceManager.add_amount(resource_data, PlayerResourceSource.Tutorial);

		float flyoff_duration = FlyoffManager.show_popup_resource_flyoffs(this, resource_data, 0f, m_flyoff_origin);

		// Dismissal waits for the flyoff, because dismissing is what triggers
		// TutorialRewardCrates04.
		GameHelper.wait_to_call(this, dismiss, flyoff_duration);
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		double num_crate_keys = ProductManager.ProductsRewardCrate[0].Price.Amount;

		UIHelper.set_loc(m_label_crate_keys, "LABEL_FREE_CRATE_KEYS_NUM", num_crate_keys);
		UIHelper.set_loc(m_label_description, "TUTORIAL_REWARD_CRATES_03", num_crate_keys);
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRewardCrates02)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRewardCrates03>();
	}
	#endregion
}
