/*
 * Decides whether the advisor gacha sale popup may be shown as an internal interstitial, then
 * shows it and reports its outcome. can_show adds its own checks to the base ones: a network
 * connection, the sale being available, the player's token holdings and a persisted cooldown. show
 * hooks a gacha-click listener and a dismiss listener, opens the popup and restarts the cooldown
 * from the A/B value. Dismissing this popup type removes both listeners and ends the interstitial.
 */
using System.Diagnostics;
using Diagnostics = System.Diagnostics; // NOTE: Need this to get around UnityEngine.Debug confusion!

using UnityEngine;

public class InternalInterstitialAdvisorGachaSale : InternalInterstitialPopupBase
{
	public override string Identifier { get { return "PopupAdvisorGachaSale"; } }

	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialAdvisorGachaSale::TimeCanShow";
	/// <summary>
	/// Stored through SaveSystem so it survives restarts; only show and the debug hook can move it.
	/// </summary>
	public static double TimeCanShow
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW); }
		private set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	public static float SecondsUntilCanShow { get { return (float)(TimeCanShow - Main.CurrentTime); } }

	// DEBUG
	[Diagnostics.Conditional("UNITY_EDITOR")]
	[Diagnostics.Conditional("DEBUG")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false)
	{
		TimeCanShow = Main.CurrentTime + seconds;
	}

	// PUBLIC INTERFACE

	// InternalInterstitialBase - Override

	public override bool can_show()
	{
		// Base class requirements
		if (!base.can_show())
			return false;

		// Need Internet connection!
		if (!NetworkStateManager.isConnected)
			return false;

		// Sale available?
		if (!AdvisorGachaSale.IsAvailable)
			return false;

		// Already have 1 silver gacha token and 1 gold gacha token?
		if (PlayerResourceManager.get_amount(PlayerResourceType.TokenGachaSilver) > 0d &&
			PlayerResourceManager.get_amount(PlayerResourceType.TokenGachaGold) > 0d)
		{
			// The offer is blocked only when both token kinds are held; silver 1 with gold 0 still
			// lets it through.
			return false;
		}

		// Else we're good!
		return (Main.CurrentTime >= TimeCanShow);
	}

	public override void show(string placement_alias, string placement_id)
	{
		PopupAdvisorGachaSale.on_gacha_click_event += on_gacha_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupAdvisorGachaSale>(UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.ADVISOR_GACHA_SALE_INTERSTITIAL_COOLDOWN.Value;
		base.show(placement_alias, placement_id);
	}

	// PRIVATE METHODS

	private void on_gacha_click_listener()
	{
		// Removed on the first click, so further clicks on the same popup are not reported again.
		PopupAdvisorGachaSale.on_gacha_click_event -= on_gacha_click_listener;
		on_click("GetCurrencyButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if (!(popup is PopupAdvisorGachaSale))
			return;

		PopupAdvisorGachaSale.on_gacha_click_event -= on_gacha_click_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}
}
