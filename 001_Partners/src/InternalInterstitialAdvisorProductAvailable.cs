/*
 * Offers an advisor product popup as an internal interstitial once the base checks pass, the
 * player meets a level threshold and a persisted cooldown has run out. can_show picks a random
 * eligible advisor into the static s_advisor and succeeds only if one was found. show relies on
 * can_show, or the debug hook, having run first to fill s_advisor. It then opens the popup for
 * that advisor, hooks shop-click and dismiss listeners and restarts the cooldown.
 */
using System; 
using System.Diagnostics;
using System.Collections.Generic;
using Diagnostics = System.Diagnostics; // NOTE: Need this to get around UnityEngine.Debug confusion!

using UnityEngine;

public class InternalInterstitialAdvisorProductAvailable : InternalInterstitialPopupBase
{
	public override string Identifier { get { return "PopupAdvisorProductAvailable"; } }

	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialAdvisorProductAvailable::TimeCanShow";
	public static double TimeCanShow
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	/// <summary>
	/// Clamped at zero, so any positive value means the cooldown is still running.
	/// </summary>
	public static double SecondsUntilCanShow { get { return Math.Max(0d, TimeCanShow - Main.CurrentTime); } }

	// DEBUG
	[Diagnostics.Conditional("DEBUG")]
	[Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false)
	{
		TimeCanShow = Main.CurrentTime + seconds;
		assign_advisor();
	}

	// PRIVATE METHODS

	private static AdvisorBase s_advisor = null;
	/// <summary>
	/// Skips missing or max-level advisors and keeps those that are active or have a shop count
	/// above zero. The loop casts every integer from AdvisorOne to AdvisorThree, so it relies on
	/// those variant values being consecutive.
	/// </summary>
	private static void assign_advisor()
	{
		// Get a random advisor for popup to show

		s_advisor = null;

		List<AdvisorBase> list = new List<AdvisorBase>(3);

		for (int i = (int)ProductShop.Variant.AdvisorOne; i <= (int)ProductShop.Variant.AdvisorThree; i++)
		{
			AdvisorBase a = ProductManager.get_advisor((ProductShop.Variant)i);
			if (a == null || a.IsMaxLevel)
				continue;

			if (AdvisorManager.is_active(a) || a.CurrentCountShop > 0)
				list.Add(a);
		}

		// Select at random
		s_advisor = list.get_random_entry();
	}

	// PUBLIC INTERFACE

	// InternalInterstitialBase - Override

	public override bool can_show()
	{
		// Base class requirements
		if (!base.can_show())
			return false;

		// Player level
		if (PlayerManager.Level < ABVariables.ADVISOR_PRODUCT_NOTICE_AVAILABLE_REQUIRED_LEVEL.Value)
			return false;

		// Show time
		if (SecondsUntilCanShow > 0d)
			return false;

		// Advisor to display
		assign_advisor();
		return (s_advisor != null);
	}

	public override void show(string placement_alias, string placement_id)
	{
		PopupAdvisorProductAvailable.on_shop_click_event += on_shop_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupAdvisorProductAvailable>(s_advisor, UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.ADVISOR_PRODUCT_INTERSTITIAL_COOLDOWN.Value;
		base.show(placement_alias, placement_id);
	}

	private void on_shop_click_listener()
	{
		PopupAdvisorProductAvailable.on_shop_click_event -= on_shop_click_listener;
		on_click("ShopButton");
	}
	
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// on_popup_dismiss_event is static and raised for any popup, so dismissals of other popup
		// types are ignored and both listeners stay subscribed.
		if (!(popup is PopupAdvisorProductAvailable))
			return;

		PopupAdvisorProductAvailable.on_shop_click_event -= on_shop_click_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}
}
