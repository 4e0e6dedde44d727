/*
 * Shows the popup for a cost the player cannot cover in soft or premium currency. invoke_show
 * records the required amount and resets the static state, and on_show_start then calls refresh.
 * refresh computes the shortfall and picks one layout: a soft-to-premium exchange, a
 * rewarded-video offer or its success view, a premium IAP product, or a plain message. Exchanges
 * finish in purchase, which runs the caller's static Callback. A successful video sets the static
 * Pending flag, so show_if_pending can reopen the popup in its success view.
 */
using System;
using UnityEngine;

public class PopupNotEnoughCurrency : PopupBase
{
	/// <summary>
	/// Identifies the pressed button for on_button_click_event and the visible layout for
	/// get_active_variant.
	/// </summary>
	public enum Variant
	{
		CurrencySoft,
		CurrencyPremium,
		OfferWall,
		Product,
		IncentOffer,
		IncentSuccess
	}

	[SerializeField] WidgetPlayerResourceChangeData	m_widget_player_resource_change_data;
	[SerializeField] WidgetProductIAP				m_widget_product_iap;
	[SerializeField] GameObject						m_display_currency_premium;
	[SerializeField] GameObject						m_display_currency_premium_incent_offer;
	[SerializeField] GameObject						m_display_currency_premium_incent_success;
	[SerializeField] GameObject						m_display_currency_premium_simple;
	[SerializeField] GameObject						m_display_currency_soft;
	[SerializeField] GameObject						m_display_currency_soft_simple;
	[SerializeField] GameObject[]					m_display_offer_wall_available;
	[SerializeField] GameObject[]					m_display_offer_wall_unavailable;
	[SerializeField] UILabel[]						m_label_description;
	[SerializeField] UILabel[]						m_label_title;
	[SerializeField] UILabel[]						m_label_price;

	PlayerResourceType				m_player_resource_type	= PlayerResourceType.Invalid;
	PlayerResourceChangeData		m_player_resource_change_data;
	PlayerResourceChangeData		m_exchange_price;
	PlayerResourceChangeData		m_incent_reward;
	double							m_currency_shortfall;
	bool							m_incent_successful;

    /// <summary>
    /// The empty delegate default lets the event be raised with no subscribers.
    /// </summary>
    public static event System.Action<Variant> on_button_click_event = delegate {};

	public static ProductIAPCurrencyPremium	Product	{ get; private set; }
	public static PriceStatus				PriceStatus { get; private set; }
	/// <summary>
	/// Cleared by invoke_show, by on_dismiss_start and by the switch to premium mode. A caller must
	/// therefore assign it after showing the popup for purchase to invoke it.
	/// </summary>
	public static System.Action				Callback { get; set; }
	public static bool						Pending	{ get; set; }
	public static bool						IsDeclined { get; private set; }

	public bool IsProductAvailable
	{
		get
		{
			// True only for a premium shortage when the product option is enabled and the player's
			// level meets the required level.
			return (m_player_resource_change_data != null												&&
					m_player_resource_type == PlayerResourceType.CurrencyPremium						&&
					ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_AVAILABLE.Value						&&
					PlayerManager.Level >= ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_REQUIRED_LEVEL.Value);
		}
	}

	public bool IsIncentAvailable
	{
		get
		{
			// Besides the premium, network and level checks, the shortfall must not exceed the
			// video cap. The time since the latest purchase, offer wall or video must also exceed
			// the cooldown; for example, at time 1000 with a last purchase at 700 and a last video
			// at 900, 100 has passed. In the editor, or when no cache is required, a cached video
			// is not needed.
			return (m_player_resource_change_data != null																			&&
					m_player_resource_type == PlayerResourceType.CurrencyPremium													&&
					m_currency_shortfall <= ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_SHORTFALL.Value							&&
					ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_AVAILABLE.Value							&&
					NetworkStateManager.isConnected															&&
					Main.CurrentTime - Math.Max(ProductManager.LastPurchaseTime, Math.Max(IncentivizeManager.LastTimeOfferWall, IncentivizeManager.LastTimeVideo)) 	> ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_COOLDOWN.Value &&
					PlayerManager.Level >= ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_REQUIRED_LEVEL.Value			&&
					(Application.isEditor	||
					 !ABVariables.VIDEO_CACHE_REQUIRED.Value	||
					 AdSystem.has_cached_incentivized()));
		}
	}

	// STATIC FUNCTIONS
	public static bool show_if_pending()
	{
		// Does nothing and returns false unless a rewarded video succeeded. Otherwise it shows the
		// popup again and clears the flag.
		if (!Pending) { return false; }
		PopupManager.show<PopupNotEnoughCurrency>();
		Pending = false;
		return true;
	}

	public override void show(params object[] args)
	{
		// Calls with no arguments are ignored. The required amount is the PlayerResourceChangeData
		// taken from args.
		if (args.Length > 0)	{ invoke_show(args.get<PlayerResourceChangeData>(), args); }
	}

	// COMPONENT FUNCTIONS
	public void on_purchase_click()
	{
		m_widget_product_iap.on_purchase_click();
		on_button_click_event(Variant.Product);
	}

	public void on_watch_click()
	{
		// The popup closes before the redirect, and the reward arrives through
		// on_web_redirect_complete.
		dismiss();
		PopupManager.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.NotEnoughCurrency);
		on_button_click_event(Variant.IncentOffer);
	}

	public override bool on_web_redirect_complete(int points = 0)
	{
		// Any positive point count is a success. The flag stays set until on_flyoffs_complete, so
		// the reopened popup shows the success layout.
		var success = (points > 0);
		if (success)
		{
			m_incent_successful = true;
			Pending = true;
		}
		return success;
	}

	public void on_claim_click()
	{
		// The reward is added before the flyoffs play. Input stays disabled until
		// on_flyoffs_complete, called after max_rotations, re-enables it and dismisses the popup.
		PlayerResourceManager.add_amount(m_incent_reward, PlayerResourceSource.AdVideo);
		disable_input(this);
		var max_rotations	= FlyoffManager.show_popup_resource_flyoffs(this, m_incent_reward.PlayerResourceType, (int)m_incent_reward.Amount);
		GameHelper.wait_to_call(this, new System.Action(on_flyoffs_complete), max_rotations);
	}

	public void on_get_premium_click()
	{
		dismiss();
		ScreenManager.show<ScreenShop>(ABVariables.SHOP_HYPERLINK_NOT_ENOUGH_CURRENCY.Value, UIShowSource.PopupNotEnoughCurrencyButtonPremium);
		on_button_click_event(Variant.CurrencyPremium);
	}

	public void on_dismiss_click()
	{
		IsDeclined = true;
		dismiss();
	}

	public override void on_offer_wall_click(WebRedirectSource web_redirect_source)
	{
		IncentivizeManager.LastOfferWallType = OfferWallType.Tapjoy;
		base.on_offer_wall_click(web_redirect_source);
		on_button_click_event(Variant.OfferWall);
	}

	public void on_soft_for_premium_click()
	{
		// If the premium exchange price is affordable, the exchange completes at once. Otherwise
		// the popup becomes a premium shortage for that price, drops the original Callback and
		// redraws. For example, a price of 30 premium with 20 held gives a shortfall of 10.
		if (PlayerResourceManager.has_amount(m_exchange_price))
		{
			purchase();
			return;
		}
		m_player_resource_type		= PlayerResourceType.CurrencyPremium;
		m_player_resource_change_data = m_exchange_price;
		m_exchange_price			= null;
		Callback					= null;
		refresh();
	}

	// PUBLIC FUNCTIONS
	public Variant get_active_variant()
	{
		// The checks run in order, so a soft shortage always reports CurrencySoft. The premium
		// variants are read from whichever layout refresh activated.
		if (PlayerResourceManager.is_currency_soft(m_player_resource_type))
		{ return Variant.CurrencySoft; }
		else if (m_display_currency_premium_incent_offer.gameObject.activeSelf)
		{ return Variant.IncentOffer; }
		else if (m_display_currency_premium_incent_success.gameObject.activeSelf)
		{ return Variant.IncentSuccess; }
		else if (m_widget_player_resource_change_data.gameObject.activeSelf)
		{ return Variant.Product; }
		else
		{ return Variant.CurrencyPremium; }
	}

	// PROTECTED FUNCTIONS
	protected override void on_show_start()
	{
		base.on_show_start();
		// An Invalid type means invoke_show never ran with a resource, so there is nothing to
		// show.
		if (m_player_resource_type == PlayerResourceType.Invalid)
		{
			dismiss();
			return;
		}
		refresh();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// A closed popup leaves no static Callback behind for other code to trigger.
		Callback					= null;
	}

	protected override void purchase()
	{
		// Adds the active lineage's soft currency by exactly the shortfall and charges the premium
		// exchange price. For example, with a cost of 100 and 60 held, 40 is added and the player
		// then holds the full 100 before Callback runs.
		if (m_currency_shortfall > 0)
		{
			var currency_type = KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage];
			PlayerResourceManager.add_amount(currency_type,  m_currency_shortfall, PlayerResourceSource.NotEnoughCurrency);
			PlayerResourceManager.remove_amount(m_exchange_price, PlayerResourceSource.NotEnoughCurrency);
		}
		if (Callback != null)
		{ Callback(); }
		dismiss();
	}

	// PRIVATE FUNCTIONS
	void invoke_show(PlayerResourceChangeData player_resource_change_data, params object[] args)
	{
		// All static state is reset for each new show.
		PriceStatus			= PriceStatus.Invalid;
		IsDeclined			= false;
		Callback			= null;
		m_incent_successful	= false;
		m_player_resource_type	= player_resource_change_data.PlayerResourceType;
		m_player_resource_change_data = player_resource_change_data;
		// When the premium shortage popup is switched off, the shop opens at its configured link
		// instead, and this popup is dismissed without base.show.
		if (m_player_resource_type == PlayerResourceType.CurrencyPremium &&	!ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_AVAILABLE.Value)
		{
			ScreenManager.show<ScreenShop>(ABVariables.SHOP_HYPERLINK_NOT_ENOUGH_CURRENCY.Value, args.get_enum(UIShowSource.Untracked));
			dismiss();
			return;
		}
		base.show(args);
	}

	void refresh()
	{
		Product				= null;
		// Shortfall is the amount required minus the amount held; for example, 150 needed with 100
		// held gives 50. Zero or less means nothing is missing.
		m_currency_shortfall = m_player_resource_change_data.Amount - PlayerResourceManager.get_amount(m_player_resource_change_data.PlayerResourceType);
		NGUITools.SetActive(m_display_offer_wall_available,			ABVariables.OFFER_WALL_SHOW_IN_NOT_ENOUGH_CURRENCY.Value);
		NGUITools.SetActive(m_display_offer_wall_unavailable,		!ABVariables.OFFER_WALL_SHOW_IN_NOT_ENOUGH_CURRENCY.Value);
		// Every layout is hidden first, so only the branch chosen below shows one. Product was
		// also cleared above for fresh selection.
		NGUITools.SetActive(m_display_currency_premium,				false);
		NGUITools.SetActive(m_display_currency_premium_simple,		false);
		NGUITools.SetActive(m_display_currency_premium_incent_offer,		false);
		NGUITools.SetActive(m_display_currency_premium_incent_success,		false);
		NGUITools.SetActive(m_display_currency_soft,				false);
		NGUITools.SetActive(m_display_currency_soft_simple,			false);
		NGUITools.SetActive(m_widget_product_iap,					false);
		if (m_player_resource_type == PlayerResourceType.CurrencyPremium)
		{ refresh_currency_premium(); }
		else
		{ refresh_currency_soft(); }
	}

	void refresh_currency_premium()
	{
		UIHelper.set_value(m_label_title, Localization.Get(ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_TITLE_LOCALIZATION_KEY.Value));
		// The branches are tried in order: success view, then video offer, then IAP product, then
		// a plain message.
		if (m_incent_successful)
		{
			NGUITools.SetActive(m_display_currency_premium_incent_success, true);
			m_widget_player_resource_change_data.populate(m_incent_reward, false);
			UIHelper.set_value(m_label_title, string.Empty);
			UIHelper.set_loc(m_label_description, "DESCRIPTION_EARNED_PLURAL", StringDefinitions.build_string(m_incent_reward, 0, 2));
			return;
		}
		else if (IsIncentAvailable)
		{
			NGUITools.SetActive(m_display_currency_premium_incent_offer, true);
			UIHelper.set_loc(m_label_description, "DESCRIPTION_NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO", m_currency_shortfall, m_incent_reward.Amount);
			return;
		}
		else if (IsProductAvailable)
		{
			var wtf = ProductManager.get_vanilla_iap_currency_premium();
			// Picks the smallest vanilla premium pack that covers the whole required amount and
			// stays within the limit. For example, with 80 required, a limit of 300 and packs of
			// 50, 100 and 500, the 100 pack is chosen.
			for (int i = 0; i < wtf.Count; i++)
			{
				var cp = wtf[i].get_amount(PlayerResourceType.CurrencyPremium, true, true);
				if (cp < m_player_resource_change_data.Amount || cp > ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_AMOUNT_LIMIT.Value)	{ continue; }
				if (Product == null)																{ Product = wtf[i]; }
				else if (cp < Product.get_amount(PlayerResourceType.CurrencyPremium, true, true))	{ Product = wtf[i]; }
			}
		}

		// Product is non-null here only if the loop above found a pack, because refresh reset it.
		if (Product != null)
		{
			NGUITools.SetActive(m_widget_product_iap, true);
			m_widget_product_iap.populate(Product);
			return;
		}

		// Both layouts use the same body text; the flag only picks the image layout or the simple
		// one.
		if (ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_LAYOUT_IMAGE.Value)
		{
			NGUITools.SetActive(m_display_currency_premium, true);
			UIHelper.set_value(m_label_description, Localization.Get(ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_BODY_LOCALIZATION_KEY.Value));
		}
		else
		{
			NGUITools.SetActive(m_display_currency_premium_simple, true);
			UIHelper.set_value(m_label_description, Localization.Get(ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_BODY_LOCALIZATION_KEY.Value));
		}
	}

	void refresh_currency_soft()
	{
		var currency_soft = KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage];
		UIHelper.set_loc(m_label_title, "TITLE_NOT_ENOUGH", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[currency_soft]);
		NGUITools.SetActive(m_display_currency_soft, ABVariables.NOT_ENOUGH_CURRENCY_SOFT_LAYOUT_IMAGE.Value);
		// Relies on the SetActive call above having already applied, so the simple layout shows
		// exactly when the image layout does not.
		NGUITools.SetActive(m_display_currency_soft_simple, !m_display_currency_soft.activeSelf);
		// With nothing missing, the popup closes before any exchange price is set.
		if (m_player_resource_change_data == null || m_currency_shortfall <= 0)
		{
			dismiss();
			return;
		}
		// The conversion is priced on the full required amount, not just the shortfall.
		var cost = ProductManager.get_currency_premium_conversion(m_player_resource_change_data.Amount);
		m_exchange_price = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, cost);
		UIHelper.set_loc(m_label_description, "DESCRIPTION_NOT_ENOUGH_CURRENCY_SOFT",
						 StringDefinitions.build_string(currency_soft, PlayerResourceManager.get_amount(currency_soft), 0, 2),
						 StringDefinitions.double_to_string(cost, digits_max: 2));
		UIHelper.set_value(m_label_price, cost);
		// invoke_show leaves PriceStatus Invalid, and only soft shortages set it here.
		PriceStatus			= PlayerResourceManager.has_amount(m_exchange_price) ? PriceStatus.Affordable : PriceStatus.NotAffordable;
	}

	void on_flyoffs_complete()
	{
		m_incent_successful = false;
		enable_input(this);
		dismiss();
	}

	protected override void Awake()
	{
		base.Awake();
		// The video reward amount is read once, at Awake.
		m_incent_reward = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_AMOUNT.Value);
	}
}
