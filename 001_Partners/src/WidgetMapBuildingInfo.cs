/*
 * Drives one building's info widget on the map. populate binds the widget to a socket's building,
 * and refresh redraws it for the for-sale or upgrade state, the level, income and advisor panels.
 * Every purchase goes through purchase(), which upgrades the building and then refreshes displays,
 * level, income and upgrade info. A polling coroutine redraws upgrade cost labels only when the
 * upgrade info differs from the cached m_previous_upgrade_info, and the listeners reset that cache
 * to force a redraw. A static field marks which widget owns the current press-and-hold upgrade
 * streak, and static events report single upgrades and the start and end of a streak.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetMapBuildingInfo : WidgetMapSocketInfo {
	/// <summary>
	/// Format key; populate fills {0} with the building's SaveKeyBase, so each building keeps its
	/// own expanded state.
	/// </summary>
	private const string SAVE_KEY_INFO_PERSISTANT = "BuildingInfo::Expanded{0}";
	/// <summary>
	/// Global flag, not per building: once set after the first milestone stop during a
	/// multi-purchase, later streaks no longer stop at milestones.
	/// </summary>
	private const string SAVE_KEY_BREAK_ON_MILESTONE = "BuildingInfo::PurchasedMilestone";
	/// <summary>
	/// Costs above this show only the formatted amount; costs at or below it are wrapped in the
	/// "LABEL_BUY_FOR_SOFT" localized text.
	/// </summary>
	private const double LABEL_BUY_THRESHOLD = 999999999;
	private const float MULTI_PURCHASE_DELAY = 0.2f;
	/// <summary>
	/// Hold delay before a press becomes a streak; a release inside this delay stops the coroutine
	/// before it claims ownership, so on_release treats it as a tap.
	/// </summary>
	private static readonly YieldInstruction WAIT_FOR_MULTI_PURCHASE = new WaitForSeconds(MULTI_PURCHASE_DELAY);
    /// <summary>
    /// Widget owning the active multi-upgrade streak, or null. multi_purchase_coroutine sets it
    /// after the hold delay, on_multi_purchase_streak_end clears it, and on_release checks it to
    /// tell a streak from a tap.
    /// </summary>
    private static WidgetMapBuildingInfo s_multi_upgrade_widget = null;
	
	// dynamic class members
	public bool IsShowingCurrencyPremium { get; private set; }
	/// <summary>
	/// Both this flag and IsShowingCurrencyPremium turn true when showing starts, but turn false
	/// only in the tween-finished callbacks, not when dismissal begins.
	/// </summary>
	public bool IsShowingInfo { get; private set; }
	
	// static class members
	public static bool IsMultiUpgradeActive { get { return s_multi_upgrade_widget != null; } }
	
    // public static events
    public static event Action<BuildingBase, BuildingBase.UpgradeInfo> on_single_upgrade_event = null;
    /// <summary>
    /// The begin event fires after the hold delay. The end event comes from
    /// on_multi_purchase_streak_end, which one streak can reach more than once.
    /// </summary>
    public static event Action<BuildingBase> on_multi_upgrade_begin_event = null;
    public static event Action<BuildingBase> on_multi_upgrade_end_event = null;

	// inspector fields
	[SerializeField]
	private WidgetMaturationBar m_maturation_bar = null;
	[SerializeField]
	private WidgetMaturationBar m_maturation_circle = null;
	[SerializeField]
	private GameObject[] m_display_advisor_income = new GameObject[]{};
	[SerializeField]
	private GameObject[] m_display_advisor_upgrade = new GameObject[]{};
	[SerializeField]
	private GameObject[] m_display_currency_premium = new GameObject[]{};
	[SerializeField]
	private GameObject m_display_for_sale = null;
	[SerializeField]
	private GameObject m_display_for_sale_effect = null;
	[SerializeField]
	private GameObject m_display_for_sale_icon = null;
	[SerializeField]
	private GameObject m_display_for_sale_lock = null;
	[SerializeField]
	private GameObject m_display_expanded = null;
	[SerializeField]
	private GameObject m_display_info = null;
	[SerializeField]
	private GameObject m_display_lucky_event = null;
	[SerializeField]
	private GameObject m_display_purchased = null;
	[SerializeField]
	private GameObject m_display_tier_bonus = null;
	[SerializeField]
	private GameObject m_display_upgrade_milestone = null;
	[SerializeField]
	private GameObject m_display_upgrade_milestone_unavailable = null;
	[SerializeField]
	private GameObject m_display_upgrade_standard = null;
	[SerializeField]
	private UIButton m_button_palette_select = null;
	[SerializeField]
	private UIButton m_button_upgrade = null;
	[SerializeField]
	private UIButton m_button_for_sale = null;
	[SerializeField]
	private UILabel m_label_name = null;
	[SerializeField]
	private UILabel m_label_level = null;
	[SerializeField]
	private UILabel m_label_tier_bonus = null;
	[SerializeField]
	private UILabel m_label_no_advisors = null;
	[SerializeField]
	private UISprite m_progress_bar_level = null;
	[SerializeField]
	private UISprite m_background_info = null;
	[SerializeField]
	private UIGrid m_grid_advisor_perks = null;
	[SerializeField]
	private UITweener m_tween_show = null;
	[SerializeField]
	private UITweener m_tween_hide = null;
	[SerializeField]
	private UITweener[] m_tweens_currency_premium_show = new UITweener[]{};
	[SerializeField]
	private UITweener[] m_tweens_currency_premium_pulse = new UITweener[]{};
	[SerializeField]
	private UITweener[] m_tweens_expand = new UITweener[]{};
	[SerializeField]
	private UITweener[] m_tweens_info = new UITweener[]{};
	[SerializeField]
	private UITweener[] m_tweens_lucky_event = new UITweener[]{};
	[SerializeField]
	private UITweener[] m_tweens_tier_bonus = new UITweener[]{};
	[SerializeField]
	private UILabel[] m_labels_advisor_perk = new UILabel[]{};
	[SerializeField]
	private UILabel[] m_labels_currency_premium = new UILabel[]{};
	[SerializeField]
	private UILabel[] m_labels_upgrade_cost = new UILabel[]{};
	[SerializeField]
	private WidgetIcon2D[] m_sprites_building_icon = new WidgetIcon2D[]{};
	[SerializeField]
	private WidgetIcon2D[] m_sprites_category_icon = new WidgetIcon2D[]{};
	[SerializeField]
	private Transform[] m_advisor_slots = new Transform[]{};
	/// <summary>
	/// Info background height used when no advisor perk label is shown.
	/// </summary>
	[SerializeField]
	private int m_info_height_no_perks = 0;
	/// <summary>
	/// Length in seconds of the accelerating phase of a held press; after it the coroutine switches
	/// to buying in Max mode every decisecond.
	/// </summary>
	[SerializeField]
	private float m_multi_purchase_max_time = 1f;
	/// <summary>
	/// Upgrades per second at the start of a hold; the curve blends from this toward
	/// m_multi_purchase_speed_max.
	/// </summary>
	[SerializeField]
	private float m_multi_purchase_speed_min = 0.1f;
	[SerializeField]
	private float m_multi_purchase_speed_max = 1f;
	/// <summary>
	/// Extra seconds the tier bonus stays fully shown between its in and out tweens.
	/// </summary>
	[SerializeField]
	private float m_tier_bonus_display_time = 0f;
	/// <summary>
	/// Evaluated at time / m_multi_purchase_max_time (0 to 1) to get the lerp factor between the
	/// min and max purchase speeds.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_multi_purchase_speed_curve = null;
	
	// private fields
	private AdvisorPortrait[] m_advisor_portraits = new AdvisorPortrait[3];
	/// <summary>
	/// Last upgrade info drawn. refresh_upgrade_info skips label work while the current info equals
	/// it, and reset_previous_upgrade_info forces a redraw.
	/// </summary>
	private BuildingBase.UpgradeInfo m_previous_upgrade_info = null;
	private BuildingBase m_building = null;
	private Coroutine m_coroutine_currency_premium = null;
	private Coroutine m_coroutine_multi_purchase = null;
	private Coroutine m_coroutine_refresh = null;
	private Action m_show_building_name_callback = null;
	/// <summary>
	/// Set by purchase when an upgrade lowers maturation on a building above level 1; on_release
	/// then shows the tier bonus, which clears it.
	/// </summary>
	private bool m_show_tier_reward = false;
	/// <summary>
	/// Next tier's MaturationCoefficient, set by refresh_level and zeroed once show_tier_bonus has
	/// shown it.
	/// </summary>
	private double m_tier_reward = 0;
	private string m_save_key_expanded = null;
	/// <summary>
	/// Inspector height of the info background with every perk label visible, captured in Awake
	/// before refresh_advisors resizes it.
	/// </summary>
	private int m_background_info_height_max = 0;
	/// <summary>
	/// Remaining premium-shortcut time; every unavailable click that shows the shortcut resets it,
	/// and each coroutine tick lowers it by 0.5.
	/// </summary>
	private float m_currency_premium_timer = 0;

#region Getters/Setters
	public Transform ButtonUpgradeTransform { get { return m_button_upgrade != null ? m_button_upgrade.transform : null; } }
	
	/// <summary>
	/// Counts as on screen only while active and with a world-space y between -1 and 1;
	/// refresh_coroutine polls ten times faster then.
	/// </summary>
	public bool IsOnScreen {
		get {
			return gameObject.activeInHierarchy && m_transform.position.y >= -1f && m_transform.position.y <= 1f;
		}
	}
	
	/// <summary>
	/// Read and written through SaveSystem under the key built in populate, so populate must run
	/// before this is used.
	/// </summary>
	public bool IsExpanded {
		get { return SaveSystem.get_bool(m_save_key_expanded, false); }
		private set { SaveSystem.set_bool(m_save_key_expanded, value); }
	}
#endregion

#region Events
	public void on_palette_swap_click() {
		// Passes the building cast to BuildingFranchise, which is null for any other building
		// type.
		PopupManager.show<PopupGoldEmpirePaletteSelect>(m_building as BuildingFranchise);
    }

	public void on_unavailable_click() {
		// The buzzer plays on every click. Everything after it runs only for an unlocked building
		// whose next upgrade is a milestone.
		SoundManager.play_sound(SoundType.UIBuzzer, 0f);
		if(!m_building.IsUnlocked || !m_building.get_upgrade_info().IsMilestone) return;
		
		// When the A/B flag is on, the premium-currency shortcut replaces the not-enough-currency
		// popup.
		if(ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_WIDGET_MAP_BUTTON_AVAILABLE.Value) {
			show_currency_premium();
			return;
		}
		
		BuildingBase.UpgradeInfo upgrade_info = m_building.get_upgrade_info();
		// Shortfall in soft currency; for example, cost 500 with 300 held gives 200. Zero or less
		// means the player can already pay, so the shortcut is dismissed.
		double amount_needed = upgrade_info.Cost.Amount - PlayerResourceManager.get_amount(m_building.CurrencySoftType);
		
		if(amount_needed <= 0) {
			dismiss_currency_premium();
			return;
		}
		
		if(!m_building.IsPurchased) {
			PopupManager.show<PopupNotEnoughCurrency>(upgrade_info.Cost, UIShowSource.WidgetMapBuildingInfoButtonPurchase);
			// The popup's callback retries the purchase: a first purchase for unbought buildings,
			// or an on_release tap for a franchise milestone.
			PopupNotEnoughCurrency.Callback = on_for_sale_click;
		} else if(m_building.BuildingType == BuildingType.Franchise && upgrade_info.IsMilestone) {
			PopupManager.show<PopupNotEnoughCurrency>(upgrade_info.Cost, UIShowSource.WidgetMapBuildingInfoButtonUpgrade);
			PopupNotEnoughCurrency.Callback = on_release;
		}
	}
	
	/// <summary>
	/// Converts the soft-currency shortfall into premium currency. It sends the player to the shop
	/// if they lack that much. Below the confirm threshold it spends at once, and otherwise it
	/// falls back to the confirming popup.
	/// </summary>
	public void on_currency_premium_click() {
		BuildingBase.UpgradeInfo upgrade_info = m_building.get_upgrade_info();
		double amount_needed = upgrade_info.Cost.Amount - PlayerResourceManager.get_amount(m_building.CurrencySoftType);
		
		if(amount_needed <= 0) {
			dismiss_currency_premium();
			return;
		}
		
		// The shop source tells an upgrade of a bought building from a first purchase.
		UIShowSource ui_source = (m_building.IsPurchased ? UIShowSource.WidgetMapBuildingInfoButtonUpgradeCurrencyPremium : UIShowSource.WidgetMapBuildingInfoButtonPurchaseCurrencyPremium);
		double currency_premium_needed = ProductManager.get_currency_premium_conversion(amount_needed);
		if(!PlayerResourceManager.has_amount(PlayerResourceType.CurrencyPremium, currency_premium_needed)) {
			ScreenManager.show<ScreenShop>(ABVariables.SHOP_HYPERLINK_NOT_ENOUGH_CURRENCY.Value, ui_source);
			return;
		}
		
		if(currency_premium_needed < ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_CONFIRM_THRESHOLD.Value) {
			// Credits exactly the shortfall in soft currency only if the premium removal succeeds,
			// then retries the purchase through the same path a tap would use.
			if(PlayerResourceManager.remove_amount(PlayerResourceType.CurrencyPremium, currency_premium_needed, PlayerResourceSource.NotEnoughCurrency)) {
				PlayerResourceManager.add_amount(m_building.CurrencySoftType, amount_needed, PlayerResourceSource.NotEnoughCurrency);
				if(m_building.IsPurchased) on_release();
				else on_for_sale_click();
			}
			return;
		}
		
		if(!m_building.IsPurchased) {
			PopupManager.show<PopupNotEnoughCurrency>(upgrade_info.Cost, UIShowSource.WidgetMapBuildingInfoButtonPurchase);
			PopupNotEnoughCurrency.Callback = on_for_sale_click;
		} else if(m_building.BuildingType == BuildingType.Franchise && upgrade_info.IsMilestone) {
			PopupManager.show<PopupNotEnoughCurrency>(upgrade_info.Cost, UIShowSource.WidgetMapBuildingInfoButtonUpgrade);
			PopupNotEnoughCurrency.Callback = on_release;
		}
	}

	public void on_for_sale_click() {
		// Purchases are blocked during prestige. After a successful buy, expand opens the panel,
		// but only for franchises.
		if(PlayerManager.IsPrestigeOccuring) return;
		
		if(purchase(m_building.get_upgrade_info())) {
			expand(true);
		}
	}

    public void on_press() {
        // Only one streak coroutine runs per widget; a new press restarts it and its hold delay.
        if(m_coroutine_multi_purchase != null) StopCoroutine(m_coroutine_multi_purchase);
        if(PlayerManager.IsPrestigeOccuring) return;
        m_coroutine_multi_purchase = StartCoroutine(multi_purchase_coroutine());
    }
    
    public void on_release() {
        // Refreshing first updates IsAvailable on the upgrade button before the tap branch below
        // reads it.
        refresh_upgrade_info();
        if(m_coroutine_multi_purchase != null) StopCoroutine(m_coroutine_multi_purchase);

        // If this widget owns a streak, releasing only ends it; otherwise the press was a tap and
        // buys a single upgrade when the button is available.
        if(s_multi_upgrade_widget == this) {
            on_multi_purchase_streak_end();
        } else if(m_button_upgrade.IsAvailable) {
            BuildingBase.UpgradeInfo upgrade_info = m_building.get_upgrade_info();
            // Read before purchasing, because the upgrade changes the building's next upgrade
            // info.
            bool is_milestone = upgrade_info.IsMilestone;
            if(purchase(upgrade_info)) {
				SoundManager.play_sound(is_milestone ? SoundType.UIBuildMilestone : SoundType.UIUpgrade, 0f);
                if(on_single_upgrade_event != null) on_single_upgrade_event(m_building, upgrade_info);
            }
        }
        
        // Shows the tier bonus flagged by purchase, whether it came from this tap or from the
        // streak.
        if(m_show_tier_reward) show_tier_bonus();
    }

	public void on_drag_out() {
        // Dragging off the button ends only a streak this widget owns, and never buys.
        if(s_multi_upgrade_widget != this) return;
        if(m_coroutine_multi_purchase != null) StopCoroutine(m_coroutine_multi_purchase);
		on_multi_purchase_streak_end();
    }
#endregion

#region Interface
	public override void populate(WidgetMapSocket socket, Transform anchor) {
		base.populate(socket, anchor);
		// Stops the refresh, streak and premium coroutines left from any earlier binding; the tier
		// bonus coroutine runs on its label and is not affected.
		StopAllCoroutines();
		NGUITools.SetActive(m_display_tier_bonus, false);
		NGUITools.SetActive(m_button_palette_select, GoldEmpireManager.IsAvailable);

		m_building = socket.Building;
		
		if(m_building == null) {
			// A socket with no building deactivates the widget.
			NGUITools.SetActive(this, false);
			return;
		}
		
		m_show_building_name_callback = socket.show_building_name;
		
		m_save_key_expanded = string.Format(SAVE_KEY_INFO_PERSISTANT, m_building.SaveKeyBase);
		
		m_show_tier_reward = false;
		NGUITools.SetActive(m_display_expanded, false);
		NGUITools.SetActive(m_display_info, false);
		NGUITools.SetActive(m_display_lucky_event, false);
		dismiss_currency_premium();
		dismiss_info(false);
		// Restores the saved expanded state, with stop_tweens so any running expand tween is
		// cancelled first.
		if(IsExpanded) expand(true);
		else shrink(true);
		// Resets the show and hide tweens so the widget starts with neither animation running.
		m_tween_hide.ResetToBeginning();
		m_tween_hide.enabled = false;
		m_tween_show.enabled = false;
		refresh();
    }
	
	/// <summary>
	/// Resets the cache so every label redraws, then restarts the polling coroutine. The
	/// franchise-only part fills name, icons, maturation, income and level; other building types
	/// return before it.
	/// </summary>
	public void refresh() {
		if(m_building == null) return;
		reset_previous_upgrade_info();
		refresh_displays();
		refresh_upgrade_info();
		start_refresh_coroutine();
		
		if(m_building.BuildingType != BuildingType.Franchise) return;
		BuildingFranchise franchise = m_building as BuildingFranchise;
		m_maturation_bar.populate(franchise);
		m_maturation_circle.populate(franchise);
		UIHelper.set_value(m_label_name, m_building.DisplayName);
		UIHelper.set_sprite(m_sprites_building_icon, m_building.DefinitionBase.SpriteIcon);
		UIHelper.set_sprite(m_sprites_category_icon, BuildingManager.get_sprite_for_franchise_category(franchise.Definition.FranchiseCategory));
		refresh_income();
		refresh_level();
    }
	
	public void assign_scroll_view(UIScrollView scroll_view) {
		// Passing true also collects drag components on inactive children, so panels shown later
		// scroll too.
		UIDragScrollView[] dragScrolls = GetComponentsInChildren<UIDragScrollView>(true);
	
		for(int index = 0; index < dragScrolls.Length; ++index) {
			dragScrolls[index].scrollView = scroll_view;
		}
	}
	
	public void show_for_sale_effect(bool visible) {
		NGUITools.SetActive(m_display_for_sale_effect, visible);
	}

	private void refresh_button_availability(UIButton button, bool upgrade_info_valid) {
		// Any outstanding disable request wins. Otherwise the button is available only for a valid
		// upgrade on an unlocked building.
		if(button.DisableRequests != null && button.DisableRequests.Count > 0) button.IsAvailable = false;
		else button.IsAvailable = (upgrade_info_valid && m_building.IsUnlocked);
	}
	
	/// <summary>
	/// Called every poll tick while on screen. Button availability is updated every time, even when
	/// the cached info matches and the rest is skipped.
	/// </summary>
	public void refresh_upgrade_info() {
		if(m_building == null) return;
		BuildingBase.UpgradeInfo upgrade_info = m_building.get_upgrade_info();
		if(upgrade_info == null) return;
		// Updates whichever button belongs to the visible state: the for-sale button while for
		// sale, else the upgrade button.
		refresh_button_availability(m_display_for_sale.activeSelf ? m_button_for_sale : m_button_upgrade, upgrade_info.IsValid);
		if(upgrade_info.is_equal(m_previous_upgrade_info)) return;
		
		NGUITools.SetActive(m_display_for_sale_lock, !m_building.IsUnlocked);
		NGUITools.SetActive(m_display_upgrade_milestone, upgrade_info.IsMilestone && !m_display_for_sale.activeSelf && m_button_upgrade.IsAvailable);
		NGUITools.SetActive(m_display_upgrade_milestone_unavailable, upgrade_info.IsMilestone && !m_display_for_sale.activeSelf && !m_button_upgrade.IsAvailable);
		// Standard upgrade art shows whenever neither milestone variant is active, including the
		// for-sale state.
		NGUITools.SetActive(m_display_upgrade_standard, !m_display_upgrade_milestone.activeSelf && !m_display_upgrade_milestone_unavailable.activeSelf);
		
		double new_upgrade_cost = upgrade_info.Cost.Amount;
		if(!m_building.IsUnlocked) {
			UIHelper.set_value(m_labels_upgrade_cost, Localization.Get("LABEL_BUY_HOUSE_UNLOCK"));
		} else if(m_building.IsMaxed) {
			UIHelper.set_value(m_labels_upgrade_cost, Localization.Get("LABEL_MAX"));
		} else if(new_upgrade_cost != m_previous_upgrade_info.Cost.Amount) {
			if(new_upgrade_cost > LABEL_BUY_THRESHOLD) UIHelper.set_value(m_labels_upgrade_cost, m_building.CurrencySoftType, new_upgrade_cost, 0, 2, true);
			else UIHelper.set_loc(m_labels_upgrade_cost, "LABEL_BUY_FOR_SOFT", StringDefinitions.build_string(m_building.CurrencySoftType, new_upgrade_cost, 0, 2, true));
		}
		
		// Parsed as (unlocked && milestone) ? milestone boost : upgrade boost.
		NGUITools.SetActive(m_display_advisor_upgrade, m_building.IsUnlocked && upgrade_info.IsMilestone ? m_building.IsMilestoneCostBoostedByAdvisor : m_building.IsUpgradeCostBoostedByAdvisor);
		
		// Caches the drawn info so the next poll with equal info returns at the is_equal check.
		m_previous_upgrade_info.copy(upgrade_info);
	}

	public void show() {
		m_tween_hide.enabled = false;
		// A widget already near full scale snaps to scale 1 instead of replaying the show tween
		// from the start.
		if(m_tween_hide.transform.localScale.x > 0.9f) { // form a smoother transition
			m_tween_show.enabled = false;
			m_tween_show.transform.localScale = Vector3.one;
		} else {
			UIHelper.play(m_tween_show, true, true);
		}
	}

	public void hide() {
		m_tween_show.enabled = false;
		// Mirrors show: a widget already near zero scale snaps to zero.
		if(m_tween_hide.transform.localScale.x < 0.1f) { // form a smoother transition
			m_tween_hide.enabled = false;
			m_tween_hide.transform.localScale = Vector3.zero;
		} else {
			UIHelper.play(m_tween_hide, true, true);
		}
		dismiss_currency_premium();
		dismiss_info(false);
	}
	
	public void expand(bool stop_tweens = false) {
		// Only bought franchises expand. Without stop_tweens, a running expand tween turns the
		// call into a no-op.
		if(!m_building.IsPurchased || m_building.BuildingType != BuildingType.Franchise) return;
		if(stop_tweens) Array.ForEach(m_tweens_expand, x => x.enabled = false);
		if(UIHelper.is_any_playing(m_tweens_expand)) return;
		
		reset_previous_upgrade_info();
		refresh_income();
		m_maturation_circle.show_bar((m_building as BuildingFranchise).IsConstant);
		m_maturation_bar.show_bar(true);
		NGUITools.SetActive(m_display_expanded, true);
		UIHelper.play(m_tweens_expand, true, true);
		// Saved as expanded at once; the shrink path saves false only after its tweens finish.
		IsExpanded = true;
	}

	public void shrink(bool stop_tweens = false) {
		if(stop_tweens) Array.ForEach(m_tweens_expand, x => x.enabled = false);
		if(UIHelper.is_any_playing(m_tweens_expand)) return;
		
		dismiss_currency_premium();
		// An open info panel is dismissed first, and its finish callback calls shrink again with
		// the flag already false.
		if(IsShowingInfo) {
			dismiss_info(true);
			return;
		}
		m_maturation_circle.show_bar(true);
		m_maturation_bar.show_bar(false);
		UITweener final_tween = UIHelper.play(m_tweens_expand, false, false);
		// The 0.01 s margin lets the reversed tweens finish before on_shrink_tweens_finished hides
		// the panel and saves the state.
		GameHelper.wait_to_call(this, on_shrink_tweens_finished, UIHelper.get_duration(final_tween, true) + 0.01f, false);
	}
	
	public void toggle_explanded() {
		if(IsExpanded) {
			shrink();
		} else {
			expand();
			// The building name callback runs only on the expand path.
			if(m_show_building_name_callback != null) m_show_building_name_callback();
		}
	}
	
	public void toggle_info() {
		if(IsShowingInfo) {
			dismiss_info(false);
		} else {
			show_info();
	    }
	}

	private void show_info() {
		if(IsShowingInfo) return;
		
		// The info panel and the premium shortcut are kept mutually exclusive.
		if(IsShowingCurrencyPremium) dismiss_currency_premium();
		
		NGUITools.SetActive(m_display_info, true);
		// Rebuilds portraits and perk labels each time the panel opens.
		refresh_advisors();
		UIHelper.play(m_tweens_info, true, false);
		IsShowingInfo = true;
	}
	
	private void dismiss_info(bool shrink_when_finished) {
		if(!IsShowingInfo) return;
		
		UITweener final_tween = UIHelper.play(m_tweens_info, false, false);
		// The lambda carries shrink_when_finished into the finish callback so shrink can continue
		// after the info closes.
		GameHelper.wait_to_call(this, () => on_dismiss_info_tweens_finished(shrink_when_finished), UIHelper.get_duration(final_tween, true) + 0.01f, false);
	}
	
	private void show_currency_premium() {
		// Each call restarts the countdown. While the shortcut is already showing, only the pulse
		// tween plays and no second coroutine starts.
		m_currency_premium_timer = ABVariables.NOT_ENOUGH_CURRENCY_PREMIUM_WIDGET_MAP_BUTTON_DURATION.Value;
		if(IsShowingCurrencyPremium) {
			UIHelper.play(m_tweens_currency_premium_pulse, true, true);
			return;
		}
		
		NGUITools.SetActive(m_display_currency_premium, true);
		UIHelper.play(m_tweens_currency_premium_show, true, true);
		IsShowingCurrencyPremium = true;
		m_coroutine_currency_premium = StartCoroutine(currency_premium_coroutine());
	}
	
	private void dismiss_currency_premium() {
		if(!IsShowingCurrencyPremium) return;
		// The flag stays true until the hide tweens finish.
		if(m_coroutine_currency_premium != null) StopCoroutine(m_coroutine_currency_premium);
		UITweener final_tween = UIHelper.play(m_tweens_currency_premium_show, false, false);
		GameHelper.wait_to_call(this, on_dismiss_currency_premium_tweens_finished, UIHelper.get_duration(final_tween, true) + 0.01f, false);
	}

	private void refresh_displays() {
		if(m_building == null) return;
		NGUITools.SetActive(m_display_tier_bonus, false);
		// The for-sale panel shows for any unbought building; the franchise-only icon and
		// purchased parts follow.
		NGUITools.SetActive(m_display_for_sale, !m_building.IsPurchased);
		NGUITools.SetActive(m_display_for_sale_effect, false);
		NGUITools.SetActive(m_display_for_sale_icon, !m_building.IsPurchased && m_building.BuildingType == BuildingType.Franchise);
		NGUITools.SetActive(m_display_purchased, m_building.IsPurchased && m_building.BuildingType == BuildingType.Franchise);
		NGUITools.SetActive(m_maturation_circle, m_building.IsPurchased && m_building.BuildingType == BuildingType.Franchise);
		NGUITools.SetActive(m_display_lucky_event, m_building.IsAffectedByLuckyEvent);
	}

	private void refresh_income() {
		// Leaves income displays unchanged for unbought buildings.
		if(!m_building.IsPurchased) return;
		if(m_building.BuildingType != BuildingType.Franchise) {
			NGUITools.SetActive(m_display_advisor_income, false);
			return;
		}
		
		BuildingFranchise franchise = m_building as BuildingFranchise;
		NGUITools.SetActive(m_display_advisor_income, franchise.IsIncomeBoostedByAdvisor);
		m_maturation_circle.show_bar(franchise.IsConstant);
		// Turns the lucky event display on but never off; on_lucky_event_complete_listener hides
		// it.
		if(m_building.IsAffectedByLuckyEvent) {
			NGUITools.SetActive(m_display_lucky_event, true);
			UIHelper.play(m_tweens_lucky_event, true, true);
		}
	}

	private void refresh_advisors() {
		// Returns every attached portrait to the pool before reattaching, so each slot holds at
		// most one portrait.
		for(int index = 0; index < m_advisor_portraits.Length; ++index) {
			if(m_advisor_portraits[index] == null) continue;
			m_advisor_portraits[index].return_to_pool();
			m_advisor_portraits[index] = null;
		}
		
		NGUITools.SetActive(m_label_no_advisors, true);
		NGUITools.SetActive(m_labels_advisor_perk, false);
		
		BuildingDefinitionFranchise definition = m_building.DefinitionBase as BuildingDefinitionFranchise;
		int portrait_offset = 0, perk_offset = 0;
		for(int index = 0; index < m_building.AffectingAdvisors.Count; ++index) {
			AdvisorBase advisor = m_building.AffectingAdvisors[index];
			if(advisor == null) continue;
			m_advisor_portraits[portrait_offset] = UIHelper.attach_advisor_portrait(m_advisor_slots[portrait_offset], advisor);
			// An advisor whose portrait fails to attach adds no perks and keeps the slot index, so
			// the next advisor reuses that slot.
			if(m_advisor_portraits[portrait_offset] == null) continue;
			NGUITools.SetActive(m_label_no_advisors, false);
			m_advisor_portraits[portrait_offset].gameObject.SetActive(true);
			m_advisor_portraits[portrait_offset].show_body(true);
			
			for(int perk_index = 0; perk_index < advisor.Perks.Length; ++perk_index) {
				AdvisorPerk perk = advisor.Perks[perk_index];
				// Only perks relevant to this building's kingdom and definition get a label; each
				// takes the next free label in order.
				if(!perk.is_relevant(m_building.KingdomType, definition, TierType.Invalid)) continue;
				NGUITools.SetActive(m_labels_advisor_perk[perk_offset], true);
				UIHelper.set_value(m_labels_advisor_perk[perk_offset], perk.get_description_short(advisor.Level));
				++perk_offset;
			}
			
			++portrait_offset;
		}

		// Hides unused rows. For example, max 300, 4 labels, 2 used and cell 40 give 300 - 2*40 =
		// 220; zero perks use m_info_height_no_perks.
		m_background_info.height = perk_offset == 0 ? m_info_height_no_perks : m_background_info_height_max - (m_labels_advisor_perk.Length-perk_offset)*(int)m_grid_advisor_perks.cellHeight;
		m_background_info.ResizeCollider();
	}

	private void refresh_level() {
		UIHelper.set_value(m_label_level, m_building.Level.ToString("N0"));
		// A maxed building shows an empty progress bar.
		if(m_progress_bar_level != null) m_progress_bar_level.fillAmount = (m_building.IsMaxed ? 0f : m_building.get_tier_progress());

		int current_tier_index = m_building.Tier;
		int next_tier_index = current_tier_index+1;
		// With no next tier, m_tier_reward keeps its earlier value.
		bool next_tier_is_valid = ListExtensions.is_index_valid(m_building.DefinitionBase.TiersBase, next_tier_index);
		BuildingDefinitionBase.TierBase next_tier = (next_tier_is_valid ? m_building.DefinitionBase.TiersBase[next_tier_index] : null);
		if(next_tier_is_valid) {
			BuildingDefinitionFranchise.TierFranchise next_tier_franchise = next_tier as BuildingDefinitionFranchise.TierFranchise;
			m_tier_reward = next_tier_franchise.MaturationCoefficient;
		}
	}
	
	private void reset_previous_upgrade_info() {
		// Created lazily; reset takes the active kingdom's soft currency.
		if(m_previous_upgrade_info == null) m_previous_upgrade_info = new BuildingBase.UpgradeInfo();
		m_previous_upgrade_info.reset(KingdomManager.ActiveCurrencySoft);
	}

	/// <summary>
	/// Returns false for null, invalid or unaffordable info. Otherwise it returns true even when
	/// upgrade() fails, so streaks only stop on those checks.
	/// </summary>
	private bool purchase(BuildingBase.UpgradeInfo upgrade_info) {
		if(upgrade_info == null || !upgrade_info.IsValid) return false;
		if(!PlayerResourceManager.has_amount(upgrade_info.Cost)) return false;
		
		double old_maturation = 0;
		BuildingFranchise franchise = m_building as BuildingFranchise;
		if(franchise != null) old_maturation = franchise.Maturation;
		// Level and maturation are read before the upgrade so the tier reward can compare before
		// and after.
		bool did_level_up = (m_building.Level > 1);
		
		if(m_building.upgrade(upgrade_info)) {
			// A drop in maturation on a building above level 1 flags the tier bonus.
			if(franchise != null) m_show_tier_reward = did_level_up && (franchise.Maturation < old_maturation);
		}

		dismiss_currency_premium();
		
		refresh_displays();
		// Level, income and upgrade info are refreshed here only for franchises.
		if(franchise != null) {
			refresh_level();
			refresh_income();
			refresh_upgrade_info();
		}
		return true;
	}
	
	private void show_tier_bonus() {
		// Skips while the bonus is already showing or the upgrade button is hidden; the pending
		// flag then stays set for a later release.
		if(m_display_tier_bonus.activeSelf || !m_button_upgrade.gameObject.activeInHierarchy) return;
		
		UIHelper.set_loc(m_label_tier_bonus, "LABEL_SPEED", StringDefinitions.double_to_string(m_tier_reward, 2, true));
		m_tier_reward = 0;
		m_show_tier_reward = false;
		
		NGUITools.SetActive(m_display_tier_bonus, true);
		// Runs on the label's behaviour, so StopAllCoroutines in populate does not cut it short.
		m_label_tier_bonus.StartCoroutine(show_tier_bonus_coroutine());
	}
	
    private void on_multi_purchase_streak_end(bool clear_static_ref = true) {
        SoundManager.stop_sound(SoundType.UIRapidUpgrade);
        // With false the static owner stays set, so the coroutine's Max-mode loop keeps running;
        // the end event is raised on every call.
        if(clear_static_ref && s_multi_upgrade_widget == this) s_multi_upgrade_widget = null;
		if(on_multi_upgrade_end_event != null) on_multi_upgrade_end_event(m_building);
    }

	private void start_refresh_coroutine() {
		// Unity cannot start a coroutine on an inactive object; OnEnable calls refresh, which
		// starts polling again.
		if(!gameObject.activeInHierarchy) return;
		if(m_coroutine_refresh != null) StopCoroutine(m_coroutine_refresh);
		m_coroutine_refresh = StartCoroutine(refresh_coroutine());
	}
#endregion

#region Coroutines
	private IEnumerator currency_premium_coroutine() {
		// Each tick shows the premium price of the full upgrade cost. A missing cost ends the
		// loop, and the loop ends by dismissing the shortcut.
		while(m_currency_premium_timer > 0) {
			BuildingBase.UpgradeInfo upgrade_info = m_building.get_upgrade_info();
			if(upgrade_info == null || upgrade_info.Cost == null) break;
			double currency_premium = ProductManager.get_currency_premium_conversion(upgrade_info.Cost.Amount);
			UIHelper.set_value(m_labels_currency_premium, currency_premium, 0, true);
			m_currency_premium_timer -= 0.5f;
			yield return UIManager.WAIT_FOR_TIMER;
		}
		
		dismiss_currency_premium();
	}

    private IEnumerator multi_purchase_coroutine() {
        // Cleared before the delay so no widget owns a streak during the hold wait.
        s_multi_upgrade_widget = null;
        yield return WAIT_FOR_MULTI_PURCHASE;
        s_multi_upgrade_widget = this;
		if(on_multi_upgrade_begin_event != null) on_multi_upgrade_begin_event(m_building);
		SoundManager.play_sound(SoundType.UIRapidUpgrade, 0f);
		
		BuildingBase.UpgradeInfo upgrade_info = new BuildingBase.UpgradeInfo();
		float time = 0;
		float purchase_counter = 0;
		bool successful_purchase_streak = true;
		
        // Accelerating phase. Each frame adds speed * deltaTime, and whole units are bought in one
        // batch. For example, at 5 per second and 0.1 s frames the counter reaches 0.5 and then
        // 1.0, giving one upgrade and leaving 0.
        while(successful_purchase_streak && time < m_multi_purchase_max_time) {
            yield return null;
            // Another widget taking ownership ends this streak at once.
            if(s_multi_upgrade_widget != this)
			{
				on_multi_purchase_streak_end();
				yield break;
			}
            // No remaining touch or mouse input means the press ended without a release callback.
            if(UICamera.CountInputSources() == 0) {
                s_multi_upgrade_widget = null;
                break;
            }
            
            time += Time.deltaTime;
            float speed = Mathf.Lerp(m_multi_purchase_speed_min, m_multi_purchase_speed_max, m_multi_purchase_speed_curve.Evaluate(time/m_multi_purchase_max_time));
            purchase_counter += (speed * Time.deltaTime);
            
            if(purchase_counter < 1) continue;
            
            int upgrade_count = (int)purchase_counter;
            purchase_counter -= upgrade_count;
			m_building.get_upgrade_info(ref upgrade_info, upgrade_count, false);
			bool break_on_milestone = false;
			// Only the first milestone hit in a FireworkFoundry stops the streak. The batch
			// shrinks until its info is no longer a milestone or the count reaches 0, that batch
			// is bought, and the global flag is saved.
			if(upgrade_info.IsMilestone && !SaveSystem.get_bool(SAVE_KEY_BREAK_ON_MILESTONE, false)) {
				BuildingFranchise franchise = m_building as BuildingFranchise;
				break_on_milestone = (franchise.FranchiseType == FranchiseType.FireworkFoundry);
				if(break_on_milestone) do m_building.get_upgrade_info(ref upgrade_info, --upgrade_count, false); while(upgrade_info.IsMilestone && upgrade_count > 0);
			}
            successful_purchase_streak = purchase(upgrade_info);
			if(break_on_milestone) {
				SaveSystem.set_bool(SAVE_KEY_BREAK_ON_MILESTONE, true);
				on_multi_purchase_streak_end();
				yield break;
			}
        }
		
		// The owner stays set after a failure, so the Max-mode loop below still runs.
		if(!successful_purchase_streak) on_multi_purchase_streak_end(false);
		// Max-mode phase: while still owner and input is held, buy the largest upgrade every
		// decisecond.
		while(s_multi_upgrade_widget == this) {
			yield return GameHelperTycoon.WAIT_FOR_DECISECOND;
            if(UICamera.CountInputSources() == 0) break;
            
			m_building.get_upgrade_info(ref upgrade_info, UpgradeMode.Max);
			bool is_milestone = upgrade_info.IsMilestone;
            // Sound and event play only once the streak is marked unsuccessful. A failed buy, or
            // the first success after a successful accelerating phase, raises the end event and
            // marks the streak unsuccessful.
            if(purchase(upgrade_info) && !successful_purchase_streak) {
				SoundManager.play_sound(is_milestone ? SoundType.UIBuildMilestone : SoundType.UIUpgrade, 0f);
				if(on_single_upgrade_event != null) on_single_upgrade_event(m_building, upgrade_info);
			} else {
				on_multi_purchase_streak_end(false);
				successful_purchase_streak = false;
			}
        }
		
		// The final call clears ownership.
		on_multi_purchase_streak_end();
    }
	
	private IEnumerator refresh_coroutine() {
		while(true) {
			YieldInstruction wait_for = GameHelperTycoon.WAIT_FOR_SECOND;
			// Polls every decisecond on screen and every second off screen, until stopped.
			if(IsOnScreen) {
				refresh_upgrade_info();
				wait_for = GameHelperTycoon.WAIT_FOR_DECISECOND;
			}
			yield return wait_for;
		}
	}

	private IEnumerator show_tier_bonus_coroutine() {
		UITweener final_tween = UIHelper.play(m_tweens_tier_bonus, true, true);
		// Waits out the in tween plus the hold time, then the out tween, before hiding.
		yield return new WaitForSeconds(UIHelper.get_duration(final_tween, true) + m_tier_bonus_display_time);
		final_tween = UIHelper.play(m_tweens_tier_bonus, false, true);
		yield return new WaitForSeconds(UIHelper.get_duration(final_tween, true));
		NGUITools.SetActive(m_display_tier_bonus, false);
	}
#endregion

#region Listeners
	private void on_shrink_tweens_finished() {
		Array.ForEach(m_tweens_expand, x => x.enabled = false);
		NGUITools.SetActive(m_display_expanded, false);
		// Saved only after the shrink tweens finish.
		IsExpanded = false;
	}

	private void on_dismiss_currency_premium_tweens_finished() {
		NGUITools.SetActive(m_display_currency_premium, false);
		IsShowingCurrencyPremium = false;
	}

	private void on_dismiss_info_tweens_finished(bool shrink_when_finished) {
		NGUITools.SetActive(m_display_info, false);
		IsShowingInfo = false;
		if(shrink_when_finished) shrink();
	}
	
	private void on_building_advisors_changed_listener(BuildingBase building) {
		// Only the expanded panel of the same building updates; the next expand resets and
		// refreshes anyway.
		if(building != m_building || !IsExpanded) return;
		reset_previous_upgrade_info();
		refresh_income();
		refresh_advisors();
	}
	
	private void on_building_maxed_listener(BuildingBase building) {
		if(building != m_building) return;
		reset_previous_upgrade_info();
	}
	
	private void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info) {
		// Reacts to any House purchase, not only this widget's building.
		if(building.BuildingType != BuildingType.House) return;
		reset_previous_upgrade_info();
	}
	
	private void on_building_rebuild_listener(BuildingBase building) {
		if(building.BuildingType != BuildingType.House) return;
		reset_previous_upgrade_info();
	}
	
	private void on_franchise_income_changed_listener(BuildingFranchise building) {
		if(building != m_building || !IsExpanded) return;
		reset_previous_upgrade_info();
		refresh_income();
	}
	
	private void on_franchise_maturation_changed_listener(BuildingFranchise building) {
		if(building != m_building || !IsExpanded) return;
		reset_previous_upgrade_info();
		refresh_income();
	}
	
	private void on_lucky_event_complete_listener(LuckyEventTimedEffect lucky_event_effect) {
		// Reacts to every completed lucky event, and hides after the out tween's duration.
		UITweener final_out_tween = UIHelper.play(m_tweens_lucky_event, false, true);
		GameHelper.wait_to_call(this, () => { NGUITools.SetActive(m_display_lucky_event, false); }, final_out_tween.duration, false);
	}

	private void on_number_format_change() {
		// Redraws everything in the new number format.
		refresh();
	}
#endregion
	
#region Unity Functions
	private void OnEnable() {
		// Coroutines stop when the GameObject is deactivated, so enabling refreshes and restarts
		// polling.
		refresh();
	}
	
	protected override void Awake() {
		base.Awake();
		// Captured before refresh_advisors shrinks it, giving the full-height base for the perk
		// layout.
		m_background_info_height_max = m_background_info.height;
		reset_previous_upgrade_info();
		Array.ForEach(m_tweens_expand, x => x.enabled = false);
	
		// Subscribes to static building, franchise and lucky event events; the handlers filter by
		// building or type themselves.
		BuildingBase.on_building_advisors_changed_event += on_building_advisors_changed_listener;
		BuildingBase.on_building_maxed_event += on_building_maxed_listener;
		BuildingBase.on_building_purchase_event += on_building_purchase_listener;
		BuildingBase.on_building_rebuild_event += on_building_rebuild_listener;
		BuildingFranchise.on_franchise_income_changed_event += on_franchise_income_changed_listener;
		BuildingFranchise.on_franchise_maturation_changed_event += on_franchise_maturation_changed_listener;
		LuckyEventManager.on_lucky_event_complete_event += on_lucky_event_complete_listener;
	}
#endregion
}
