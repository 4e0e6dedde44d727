/*
 * Drives the top HUD bar: currency widgets found among its children, an income-per-second label, a
 * tournament badge and a premium-currency sale display with a countdown. Every popup or screen
 * show or dismiss event goes to refresh_widgets. That starts a coroutine which pulls the premium
 * and soft widgets to the foreground while the open UI requests them, then refreshes the badge and
 * the sale display. The sale countdown's seconds come from fetch_seconds, and on_timer_changed
 * moves from periodic pulses to a one-time warning as time runs low.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.iOS;

public class HUDTop : UIBase
{
	[SerializeField]
	private GameObject m_display_currency_premium_sale;
	[SerializeField]
	private GameObject m_display_tournament;
	[SerializeField]
	private UILabel m_label_income_per_second;
	[SerializeField]
	private UIButton m_button_menu;
	[SerializeField]
	private UITweener[] m_tweens_currency_premium_sale_pulse;
	[SerializeField]
	private UITweener[] m_tweens_currency_premium_sale_warning;
	
	private WidgetPlayerResource[] m_widgets;
	private double m_time_currency_premium_pulsed;
	private int m_double_precision;
	/// <summary>
	/// Frames left for update_widget_coroutine. A value above zero means a run is active, and a new
	/// request resets it to 2 instead of starting another run.
	/// </summary>
	private int m_dirty_count;
	private bool m_has_clicked_currency_premium;
	private bool m_is_currency_premium_warning;
	
	public Transform ButtonMenuTransform
	{
		get { return m_button_menu != null ? m_button_menu.transform : null; }
	}
	
	public void on_menu_click()
	{
		ScreenManager.show<ScreenMenu>();
	}
	
	public void on_add_currency_premium_click()
	{
		// Nothing opens while the shop or the VIP screen is already up.
		if(ScreenManager.is_active<ScreenShop>() || ScreenManager.is_active<ScreenVIP>()) return;
		m_has_clicked_currency_premium = true;
		ScreenManager.show<ScreenShop>(ABVariables.SHOP_HYPERLINK_HUD_CURRENCY_PREMIUM.Value, UIShowSource.HUDTopButtonCurrencyPremium);
	}
	
	public void on_add_currency_soft_click()
	{
		if(ScreenManager.is_active<ScreenShop>() || ScreenManager.is_active<ScreenVIP>()) return;
		ScreenManager.show<ScreenShop>(ABVariables.SHOP_HYPERLINK_HUD_CURRENCY_SOFT.Value, UIShowSource.HUDTopButtonCurrencySoft);
	}
	
	public void pause_all_widgets()
	{
		for(int i = 0;i < m_widgets.Length;i++)
		{
			if(m_widgets[i].gameObject.activeInHierarchy) m_widgets[i].pause();
		}
	}
	
	public void unpause_all_widgets()
	{
		for(int i = 0;i < m_widgets.Length;i++)
		{
			if(m_widgets[i].gameObject.activeInHierarchy) m_widgets[i].unpause();
		}
	}
	
	public WidgetPlayerResource get_widget(PlayerResourceType player_resource_type)
	{
		bool is_currency_soft = PlayerResourceManager.is_currency_soft(player_resource_type);
		for(int i = 0;i < m_widgets.Length;i++)
		{
			// Hidden widgets are skipped. Any soft-currency request is answered by the first
			// visible soft-currency widget, whatever soft type it currently shows.
			if(!m_widgets[i].gameObject.activeInHierarchy) continue;
			if(m_widgets[i].PlayerResourceType == player_resource_type) return m_widgets[i];
			if(is_currency_soft && PlayerResourceManager.is_currency_soft(m_widgets[i].PlayerResourceType)) return m_widgets[i];
		}
		return null;
	}
	
	protected override void on_show_start()
	{
		base.on_show_start();
		refresh_currency_premium_sale();
		WidgetPlayerResource widget_soft = get_widget(PlayerResourceType.CurrencySoftA);
		widget_soft.change_player_resource_type(KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage]);
	}
	
	protected override void fetch_seconds()
	{
		m_seconds = CurrencyPremiumSale.SecondsRemaining;
	}
	
	protected override void on_timer_changed()
	{
		base.on_timer_changed();
		// Once the warning tweens have started, no further checks run until hide_currency_sale
		// clears the flag.
		if(m_is_currency_premium_warning) return;
		if(!CurrencyPremiumSale.IsAvailable)
		{
			hide_currency_sale();
			return;
		}
		// Below the warning threshold, the warning tweens start once. Otherwise, until the premium
		// button has been clicked, the pulse tweens replay each time PULSE_TIME has passed since
		// the last pulse.
		if(CurrencyPremiumSale.SecondsRemaining < ABVariables.CURRENCY_PREMIUM_SALE_WARNING_TIME.Value)
		{
			m_is_currency_premium_warning = true;
			UIHelper.play(m_tweens_currency_premium_sale_warning, true);
		}
		else if(!m_has_clicked_currency_premium && Main.CurrentTime - m_time_currency_premium_pulsed > ABVariables.CURRENCY_PREMIUM_SALE_PULSE_TIME.Value)
		{
			m_time_currency_premium_pulsed = Main.CurrentTime;
			UIHelper.play(m_tweens_currency_premium_sale_pulse, true);
		}
	}
	
	protected override void on_timer_complete()
	{
		base.on_timer_complete();
		refresh_currency_premium_sale();
	}
	
	protected override void add_listeners()
	{
		base.add_listeners();
		CurrencyPremiumSale.on_currency_premium_sale_start_event += on_currency_premium_sale_start_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}
	
	private void hide_currency_sale()
	{
		NGUITools.SetActive(m_display_currency_premium_sale, false);
		UIHelper.reset(m_tweens_currency_premium_sale_pulse);
		UIHelper.reset(m_tweens_currency_premium_sale_warning);
		m_is_currency_premium_warning = false;
		m_seconds = 0;
	}
	
	private void refresh_currency_premium_sale()
	{
		CurrencyPremiumSale.check_requirements();
		if(!CurrencyPremiumSale.IsAvailable)
		{
			hide_currency_sale();
            return;
		}
		// The sale display shows only when PopupManager.is_any_active(false) holds and the premium
		// widget is pulled to the foreground.
		NGUITools.SetActive(m_display_currency_premium_sale, PopupManager.is_any_active(false) && get_widget(PlayerResourceType.CurrencyPremium).IsPulledToForeground);
		if(IsShowing) StartCoroutine(timer_coroutine());
	}
	
	private void refresh_widgets()
	{
		if(IsShowing) StartCoroutine(update_widget_coroutine());
	}
	
	private IEnumerator income_per_second_coroutine()
	{
		// Starting at -1 makes the first pass write the label unless income is exactly -1. After
		// that the label is rewritten only when the total changes.
		double previous_income_per_second = -1;
		while(true)
		{
			double income_per_second = BuildingManager.IncomePerSecond + TapManager.IncomePerSecond;
			if(income_per_second != previous_income_per_second && m_label_income_per_second != null)
			{
				UIHelper.set_loc(m_label_income_per_second, "LABEL_INCOME_PER_SECOND", StringDefinitions.build_string(KingdomManager.ActiveCurrencySoft, income_per_second, 0, m_double_precision));
			}
			previous_income_per_second = income_per_second;
			yield return UIManager.WAIT_FOR_UI_REFRESH;
		}
	}
	
	private IEnumerator update_widget_coroutine()
	{
		if(!IsShowing) yield break;
		if(m_dirty_count > 0)
		{
			// A run is already in progress: resetting to 2 makes it continue for at least two more
			// frames, which covers this request without a second coroutine.
			m_dirty_count = 2;
			yield break;
		}
		WidgetPlayerResource widget_premium = get_widget(PlayerResourceType.CurrencyPremium);
		WidgetPlayerResource widget_soft = get_widget(KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage]);
		m_dirty_count = 2;
		// Each pass waits one frame, then foregrounds or restores both widgets. Example: starting
		// from 2, passes on two frames bring the count to 0. A request arriving after the first
		// pass resets it to 2 and adds two more passes.
		do
		{
			yield return null;
			if(PopupManager.is_currency_premium_requested() || ScreenManager.is_currency_premium_requested())
				widget_premium.pull_to_foreground();
			else widget_premium.restore_parent();
			if(PopupManager.is_currency_soft_requested() || ScreenManager.is_currency_soft_requested())
				widget_soft.pull_to_foreground();
			else widget_soft.restore_parent();
		}
		while(--m_dirty_count > 0);
		// The tournament badge shows only when the feature is active, the player is enrolled, and
		// the tournament's lineage matches the kingdom's.
		NGUITools.SetActive(m_display_tournament, TournamentManager.FeatureState == FeatureState.Active && TournamentManager.IsEnrolled && TournamentManager.ActiveLineage == KingdomManager.ActiveLineage);
		
		refresh_currency_premium_sale();
	}
	
	private void on_currency_premium_sale_start_listener()
	{
		refresh_currency_premium_sale();
	}
	
	private void on_number_format_change()
	{
		// Scientific and AA formats get 5 digits of precision and all others get 2; Awake applies
		// the same rule.
		m_double_precision = UIManager.NumberFormat == NumberFormat.Scientific || UIManager.NumberFormat == NumberFormat.AA ? 5 : 2;
	}
	
	private void on_popup_show_listener(PopupBase popup)
	{
		refresh_widgets();
	}
	
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		refresh_widgets();
	}
	
	private void on_screen_show_listener(ScreenBase screen)
	{
		refresh_widgets();
	}
	
	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		refresh_widgets();
	}
	
	protected override void Awake()
	{
		base.Awake();
		m_widgets = GetComponentsInChildren<WidgetPlayerResource>(true);
		m_double_precision = UIManager.NumberFormat == NumberFormat.Scientific || UIManager.NumberFormat == NumberFormat.AA ? 5 : 2;
	}
	
	/// <summary>
	/// Coroutines stop when the object is disabled, so each enable starts a fresh income loop and a
	/// widget refresh.
	/// </summary>
	private void OnEnable()
	{
		refresh_widgets();
		StartCoroutine(income_per_second_coroutine());
	}
}
