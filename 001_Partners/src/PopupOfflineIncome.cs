/*
 * Shows the soft currency earned in each lineage while the player was offline, and offers a
 * rewarded video that pays those amounts again. Other code fills the static amounts and
 * SecondsOffline and sets Pending. show_if_pending opens the popup with those seconds, and
 * invoke_show stores them before on_show_start draws the labels and picks the layout. A successful
 * video grants the amounts, doubles the statics and sets Pending again, so the next
 * show_if_pending reopens the popup in its success view with the doubled totals.
 */
using System;
using UnityEngine;

public class PopupOfflineIncome : PopupBase
{
	const string SAVE_KEY_INCENT_COOLDOWN			= "PopupOfflineIncome::IncentCooldown";

	[SerializeField] WidgetFestivalDisplay			m_widget_festival_display;
	[SerializeField] GameObject						m_display_income_default;
	[SerializeField] GameObject						m_display_income_incent_offer;
	[SerializeField] GameObject						m_display_income_incent_success;
	[SerializeField] GameObject						m_display_lineage_a;
	[SerializeField] GameObject						m_display_lineage_b;
	[SerializeField] GameObject						m_display_lineage_c;
	[SerializeField] GameObject[]					m_display_vip;
	[SerializeField] UILabel[]						m_label_income_lineage_a;
	[SerializeField] UILabel[]						m_label_income_lineage_b;
	[SerializeField] UILabel[]						m_label_income_lineage_c;
	[SerializeField] UILabel[]						m_label_time;
	[SerializeField] Color m_color_income_default	= Color.white;
	[SerializeField] Color m_color_incent_success	= Color.white;
	[SerializeField] Color m_color_vip_income_default	= Color.white;
	[SerializeField] Color m_color_vip_incent_success	= Color.white;

	/// <summary>
	/// Set after a successful video and cleared on dismiss. on_watch_click dismisses before the
	/// video, so the flag set later in on_web_redirect_complete is still true when the popup
	/// reopens.
	/// </summary>
	bool							m_incent_successful;
	double							m_seconds_offline;

	public static double SecondsOffline	{ get; set; }
	public static double CurrencySoftA	{ get; set; }
	public static double CurrencySoftB	{ get; set; }
	public static double CurrencySoftC	{ get; set; }
	public static bool		Pending		{ get; set; }

	public static event System.Action on_decline_click_event	= delegate {};
	public static event System.Action on_watch_click_event		= delegate {};

	public bool IsIncentAvailable
	{
		get
		{
			// The time since the latest purchase, offer wall or video must exceed the
			// offline-income cooldown. In the editor, or when caching is not required, no cached
			// video is needed.
			return	(ABVariables.VIDEO_OFFLINE_INCOME_AVAILABLE.Value												&&
					 NetworkStateManager.isConnected																&&
					 Main.CurrentTime - Math.Max(ProductManager.LastPurchaseTime,
					 							 Math.Max(IncentivizeManager.LastTimeOfferWall, IncentivizeManager.LastTimeVideo))
					 	> ABVariables.VIDEO_OFFLINE_INCOME_COOLDOWN.Value													&&
					 PlayerManager.Level	>= ABVariables.VIDEO_OFFLINE_INCOME_REQUIRED_LEVEL.Value						&&
					 (Application.isEditor || !ABVariables.VIDEO_CACHE_REQUIRED.Value || AdSystem.has_cached_incentivized()));
		}
	}

	// STATIC FUNCTIONS
	public static bool show_if_pending()
	{
        // When no lineage earned anything, the pending show is dropped.
        if (CurrencySoftA <= 0 && CurrencySoftB <= 0 && CurrencySoftC <= 0)
        { Pending = false; }
		if (!Pending) { return false; }
		// While the gacha spin screen is active, Pending is kept, so a later call can still show
		// the popup.
		if (ScreenManager.is_active<ScreenAdvisorGachaSpin>()) { return false; }
		PopupManager.show<PopupOfflineIncome>(SecondsOffline);
		Pending = false;
		// SecondsOffline is zeroed once it has been passed to the popup. on_web_redirect_complete
		// adds the stored seconds back for the reshow.
		SecondsOffline = 0;
		return true;
	}

	public override void show(params object[] args)
	{
		if (args.Length > 0)	{ invoke_show(args.get_double(0), args); }
	}

	// COMPONENT FUNCTIONS
	public void on_decline_click()
	{
		dismiss();
		on_decline_click_event();
	}

	public void on_watch_click()
	{
		dismiss();
		PopupManager.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.OfflineIncome);
		on_watch_click_event();
	}

	public override bool on_web_redirect_complete(int points = 0)
	{
		var success = (points > 0);
		if (success)
		{
			// Grants the shown amounts a second time, then doubles the statics so the reopened
			// popup shows the total; for example, 100 of currency A becomes 200.
			PlayerResourceManager.add_amount(PlayerResourceType.CurrencySoftA, CurrencySoftA, PlayerResourceSource.AdVideo);
			PlayerResourceManager.add_amount(PlayerResourceType.CurrencySoftB, CurrencySoftB, PlayerResourceSource.AdVideo);
			PlayerResourceManager.add_amount(PlayerResourceType.CurrencySoftC, CurrencySoftC, PlayerResourceSource.AdVideo);
			m_incent_successful = true;
			Pending = true;
			CurrencySoftA += CurrencySoftA;
			CurrencySoftB += CurrencySoftB;
			CurrencySoftC += CurrencySoftC;
			SecondsOffline += m_seconds_offline;
		}
		return success;
	}

	// PROTECTED FUNCTIONS
	protected override void on_show_start()
	{
		base.on_show_start();
		var color = Color.white;
		// The label colour depends on whether a VIP offline-income bonus applies and whether the
		// video reward was earned.
		if (VIPManager.CoefficientOfflineIncome > 0)
		{ color = m_incent_successful ? m_color_vip_incent_success : m_color_vip_income_default; }
		else
		{ color = m_incent_successful ? m_color_incent_success : m_color_income_default; }

		UIHelper.set_timer(m_label_time, m_seconds_offline);
		UIHelper.set_value(m_label_income_lineage_a, 	string.Format("${0}", StringDefinitions.double_to_string(CurrencySoftA, digits_max: 2)), color);
		UIHelper.set_value(m_label_income_lineage_b, 	string.Format("§{0}", StringDefinitions.double_to_string(CurrencySoftB, digits_max: 2)), color);
		UIHelper.set_value(m_label_income_lineage_c, 	string.Format("฿{0}", StringDefinitions.double_to_string(CurrencySoftC, digits_max: 2)), color);
		NGUITools.SetActive(m_display_income_incent_success,			m_incent_successful);
		// The three income layouts exclude each other: success comes first, then the video offer
		// if it is available, otherwise the default.
		NGUITools.SetActive(m_display_income_incent_offer,				!m_display_income_incent_success.gameObject.activeSelf	&&
																	IsIncentAvailable);
		NGUITools.SetActive(m_display_income_default,				!m_display_income_incent_success.gameObject.activeSelf	&&
																	!m_display_income_incent_offer.gameObject.activeSelf);
		// Shows the highest lineage with income: C when C is positive, B when only B is, otherwise
		// A. For example, B at 5 and C at 0 shows B.
		NGUITools.SetActive(m_display_lineage_a,					CurrencySoftB <= 0 && CurrencySoftC <= 0);
		NGUITools.SetActive(m_display_lineage_b,					CurrencySoftB > 0 && CurrencySoftC <= 0);
		NGUITools.SetActive(m_display_lineage_c,					CurrencySoftC > 0);
		NGUITools.SetActive(m_display_vip,							VIPManager.CoefficientOfflineIncome > 0);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		m_incent_successful			= false;
	}

	protected override void add_listeners()
	{
		base.add_listeners();
		// A festival state change redraws the festival widget, and an application pause closes the
		// popup.
		FestivalManager.on_festival_state_changed_event		+= on_festival_state_changed_listener;
		SessionManager.OnApplicationPauseEvent				+= on_application_pause_listener;
	}

	// PRIVATE FUNCTIONS
	void on_festival_state_changed_listener()
	{
		if (m_widget_festival_display != null)
		{ m_widget_festival_display.show(); }
	}

	void invoke_show(double seconds, params object[] args)
	{
		// The seconds are stored before base.show so that on_show_start can display them.
		m_seconds_offline	= seconds;
		base.show(args);
	}

	void on_application_pause_listener(bool is_new_session_on_return)
	{
		dismiss();
	}
}
