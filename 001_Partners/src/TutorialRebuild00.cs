/*
 * Offers a rebuild after TutorialPrestige07 is dismissed, for players with at most one Earth
 * prestige who match a key in the TUTORIAL_PRESTIGE_REBUILD A/B value. Players who do not qualify
 * skip all three rebuild steps. Clicking grants one prestige token if the player lacks one, then
 * opens the rebuild popup and closes this step.
 */
using UnityEngine;

public class TutorialRebuild00 : TutorialBase
{
	private const string KEY_IAP = "IAP";
	private const string KEY_OFFER = "OFFER";
	private const string KEY_VIDEO = "VIDEO";

	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRebuild00>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	private static bool is_qualified()
	{
		int num_prestiges = Statistics.get_num_prestiges(LineageType.Earth);
		if (num_prestiges > 1)
		{
			return false;
		}

		// The value is split on '|' and each part upper-cased. E.g. "iap|video" qualifies a player
		// who has bought an in-app product or completed a video. Unknown keys match nothing.
		string[] kvps = ABVariables.TUTORIAL_PRESTIGE_REBUILD.Value.Split('|');
		for (int i = 0; i < kvps.Length; ++i)
		{
			string kvp = kvps[i].ToUpper();

			if (kvp == KEY_IAP && ProductManager.HasPurchasedProductIAP)
			{
				return true;
			}
			else if (kvp == KEY_OFFER && Statistics.NumOfferWallsCompleted > 0)
			{
				return true;
			}
			else if (kvp == KEY_VIDEO && Statistics.NumVideosCompleted > 0)
			{
				return true;
			}
		}

		return false;
	}
	#endregion


	#region Callbacks

	public void on_click()
	{
		// Adds a token only when the player holds less than one, so players who already have one
		// get no extra.
		if (!PlayerResourceManager.has_amount(PlayerResourceType.TokenPrestige, 1d))
		{
			PlayerResourceManager.add_amount(PlayerResourceType.TokenPrestige, 1d, PlayerResourceSource.Tutorial);
		}

		PopupManager.show<PopupRebuild>(false);
		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialPrestige07)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		if (!is_qualified())
		{
			TutorialManager.skip<TutorialRebuild00>();
			TutorialManager.skip<TutorialRebuild01>();
			TutorialManager.skip<TutorialRebuild02>();
			return;
		}

		TutorialManager.show<TutorialRebuild00>();
	}
	#endregion
}
