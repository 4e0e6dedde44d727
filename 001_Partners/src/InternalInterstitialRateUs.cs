public class InternalInterstitialRateUs : InternalInterstitialPopupBase
{
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialRateUs::TimeCanShow";
	private const string SAVE_KEY_VIEW_COUNT = "PopupRateUs::ViewCount{0}";

	public static string LastPlacementAlias { get; private set; }

	public override string Identifier { get { return "PopupRateUs"; }}

	public static double TimeCanShow
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW, 0D); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	public static int ViewCount { get { return SaveSystem.get_int(SAVE_KEY_VIEW_COUNT, 0); } private set { SaveSystem.set_int(SAVE_KEY_VIEW_COUNT, value); }}
	/// <summary>
	/// Never negative; 0 means the cooldown has passed.
	/// </summary>
	public static double SecondsUntilCanShow { get { return System.Math.Max(0D, TimeCanShow - Main.CurrentTime); }}

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false)
	{
		TimeCanShow = Main.CurrentTime + seconds;
	}

	public override bool can_show()
	{
		if(base.can_show() == false)
		{
			return false;
		}
		if(NetworkStateManager.isConnected == false)
		{
			return false;
		}
		if(SecondsUntilCanShow > 0D)
		{
			return false;
		}
		// The popup appears only once the player has reached the required number of sessions and
		// has not hit the maximum number of views.
		if(Main.Session < ABVariables.RATE_US_SESSION_REQUIREMENT.Value)
		{
			return false;
		}
		return (ViewCount < ABVariables.RATE_US_MAX_VIEWS.Value);
	}

	public override void show(string placement_alias, string placement_id)
	{
		// Every handler is removed on dismiss, which keeps repeated shows from stacking
		// subscriptions.
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		PopupRateUs.on_decline_click_event += on_rate_us_decline_click_listener;
		PopupRateUs.on_feedback_click_event += on_rate_us_feedback_click_listener;
		PopupRateUs.on_rate_click_event += on_rate_us_rate_click_listener;
		PopupManager.show<PopupRateUs>(UIShowSource.InternalInterstitial);
		// The view is counted and the cooldown starts as the popup opens, whatever the player
		// chooses.
		++ViewCount;
		LastPlacementAlias = placement_alias;
		TimeCanShow = Main.CurrentTime + ABVariables.RATE_US_POPUP_COOLDOWN.Value;
		base.show(placement_alias, placement_id);
	}

	private void on_rate_us_decline_click_listener()
	{
		PopupRateUs.on_decline_click_event -= on_rate_us_decline_click_listener;
		on_click("DeclineButton");
	}

	private void on_rate_us_feedback_click_listener()
	{
		PopupRateUs.on_feedback_click_event -= on_rate_us_feedback_click_listener;
		on_click("FeedbackButton");
	}

	private void on_rate_us_rate_click_listener()
	{
		// Rating sets the counter to the maximum, so can_show never passes again.
		ViewCount = ABVariables.RATE_US_MAX_VIEWS.Value;
		PopupRateUs.on_rate_click_event -= on_rate_us_rate_click_listener;
		on_click("RateButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if((popup is PopupRateUs) == false)
		{
			return;
		}
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		PopupRateUs.on_decline_click_event -= on_rate_us_decline_click_listener;
		PopupRateUs.on_feedback_click_event -= on_rate_us_feedback_click_listener;
		PopupRateUs.on_rate_click_event -= on_rate_us_rate_click_listener;
		dismiss();
	}
}
