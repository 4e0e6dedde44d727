/*
 * Shows a crate-key login reward tutorial after TutorialRewardCrates02 or TutorialRewardCrates06
 * is dismissed, provided TutorialRewardCrates06 is completed. When it is shown, it fills both
 * labels with the configured reward count and stores a Facebook login reward of that many crate
 * keys.
 */
using UnityEngine;

public class TutorialRewardCrates07 : TutorialBase
{
	#region Members
	[SerializeField] private UILabel m_label_crate_keys;
	[SerializeField] private UILabel m_label_description;
	#endregion

	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialRewardCrates07>())
		{
			return;
		}
		#endregion

		// Nothing is subscribed once this tutorial is completed, so a finished tutorial never
		// hooks the dismiss event again.
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		int reward = ABVariables.SOCIAL_TUTORIAL_CRATE_KEYS_LOGIN.Value;
		
		UIHelper.set_loc(m_label_crate_keys, "LABEL_FREE_CRATE_KEYS_NUM", reward);
		
		UIHelper.set_loc(m_label_description, "TUTORIAL_REWARD_CRATES_07", reward);

		// The count read above feeds both labels and the stored reward, so the displayed number
		// always matches the granted crate keys.
		FacebookRewardManager.LoginReward = new RewardPlayerResource(PlayerResourceType.CrateKey, reward, RewardSouce.Facebook);
	}
	#endregion

	#region Handlers
	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (!TutorialManager.has_completed<TutorialRewardCrates06>())
		{
			return;
		}

		if (!(tutorial is TutorialRewardCrates02 || tutorial is TutorialRewardCrates06))
		{
			return;
		}

		unsubscribe_and_show();
	}
	#endregion

	#region Internal
	private static void unsubscribe_and_show()
	{
		// Unsubscribing before showing stops any later dismissal, including this tutorial's own,
		// from running this path again.
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		// Skip is called when the player is already logged in to Facebook or the reward is zero or
		// negative, but show is still called afterwards in both cases.
		if (GCFacebookManager.Instance.IsLoggedIn || ABVariables.SOCIAL_TUTORIAL_CRATE_KEYS_LOGIN.Value <= 0)
		{
			TutorialManager.skip<TutorialRewardCrates07>();
		}

		TutorialManager.show<TutorialRewardCrates07>();
	}
	#endregion
}
