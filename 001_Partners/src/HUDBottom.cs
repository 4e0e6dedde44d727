/*
 * Drives the bottom HUD bar. It shows the fast-travel and shop buttons based on availability and
 * player level, keeps the advisor slot widgets set to the active lineage, and polls income on
 * every UI refresh to show the share that advisors add. When a prestige-confirmation popup opens,
 * the advisor display moves onto the foreground panel and a row of swappable inactive advisors
 * with the prestige-potency perk appears. Showing any other popup, or dismissing any popup, puts
 * the display back under its original parent. Awake must run first, because it caches that parent
 * and collects the slot widgets that the listeners and on_show_start loop over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUDBottom : UIBase
{
    /// <summary>
    /// Saved flag key. Once the shop button has been clicked, the button's pulse animation stays
    /// off across sessions.
    /// </summary>
    private const string SAVE_KEY_BUTTON_SHOP_CLICKED = "HUDBottom::ButtonShopClicked";

    [SerializeField]
    private UITweener[] m_tweens_button_shop_pulse;
    [SerializeField]
    private UITweener[] m_tweens_show;
    [SerializeField]
    private UILabel[] m_label_swap;
    [SerializeField]
    private GameObject m_display_advisors;
    [SerializeField]
    private GameObject m_display_advisors_swap;
    [SerializeField]
    private UIButton m_button_fast_travel;
    [SerializeField]
    private UIButton m_button_shop;
    [SerializeField]
    private UIPanel m_panel_foreground;
    [SerializeField]
    private UILabel m_label_developer;
    [SerializeField]
    private UILabel m_label_income_per_second;

    private WidgetAdvisorSlot[] m_widget_advisor_slots;
    private WidgetScrollableAdvisor[] m_widget_advisor_slots_swap;
    private Transform m_parent_advisors;
    /// <summary>
    /// Perk filter for the swap row. Invalid means no swap row is showing, and hide_advisor_swap
    /// always resets it to Invalid.
    /// </summary>
    private PerkType m_swap_perk_type = PerkType.Invalid;
    /// <summary>
    /// Decimal places for the income label: 5 for the Scientific or AA number formats, otherwise 2.
    /// </summary>
    private int m_double_precision;

    public Transform DisplayAdvisorsTransform
    {
        get
        {
            return m_display_advisors.transform;
        }
    }

    public Transform ButtonFastTravelTransform
    {
        get
        {
            return m_button_fast_travel.transform;
        }
    }

    /// <summary>
    /// Returns true as soon as one slot has its notice on, and false when there are no slots. It
    /// relies on Awake having filled the slot array.
    /// </summary>
    public bool IsAdvisorNoticeEnabled
    {
        get
        {
            for (int i = 0; i < m_widget_advisor_slots.Length; ++i)
            {
                if (m_widget_advisor_slots[i].IsNoticeEnabled)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Stored through SaveSystem rather than in a field, so refresh_shop_button sees the value from
    /// earlier sessions.
    /// </summary>
    private bool ButtonShopClicked
    {
        get
        {
            return SaveSystem.get_bool(SAVE_KEY_BUTTON_SHOP_CLICKED);
        }
        set
        {
            SaveSystem.set_bool(SAVE_KEY_BUTTON_SHOP_CLICKED, value);
        }
    }

    public void on_fast_travel_click()
    {
        PopupManager.show<PopupFastTravel>();
    }

    /// <summary>
    /// Sets the flag before resetting the pulse, so later calls to refresh_shop_button keep the
    /// pulse stopped instead of restarting it.
    /// </summary>
    public void on_shop_click()
    {
        ScreenManager.show<ScreenShop>(UIShowSource.HUDBottomButtonShop);
        ButtonShopClicked = true;
        UIHelper.reset(m_tweens_button_shop_pulse);
    }

    public void on_swap_click()
    {
        // If the lookup returns -1, the selection screen opens at index 0 and the perk filter is
        // cleared, so no filter is passed on.
        int inactive_index = AdvisorManager.get_inactive_index(KingdomManager.ActiveLineage, m_swap_perk_type);
        if (inactive_index == -1)
        {
            inactive_index = 0;
            m_swap_perk_type = PerkType.Invalid;
        }
        ScreenManager.show<ScreenAdvisorSelection>(
            UIShowSource.HUDBottomAdvisorSwap,
            KingdomManager.ActiveLineage,
            inactive_index,
            m_swap_perk_type);
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        UIHelper.play(m_tweens_show, true, true);
        // The developer label is shown only on developer devices.
        NGUITools.SetActive(m_label_developer, DebugManager.IsDeveloperDevice);
        refresh_fast_travel_button();
        refresh_shop_button();
        // Reassigns the lineage on every show, so the slots match a lineage that may have changed
        // while the HUD was hidden.
        for (int i = 0; i < m_widget_advisor_slots.Length; ++i)
        {
            m_widget_advisor_slots[i].LineageType = KingdomManager.ActiveLineage;
        }
    }

    /// <summary>
    /// Subscribes to static game events. Building purchases refresh the fast-travel button, lineage
    /// changes retarget the slots, level changes refresh the shop button, and popup show or dismiss
    /// switches the swap row.
    /// </summary>
    protected override void add_listeners()
    {
        base.add_listeners();
        BuildingBase.on_building_purchase_event += on_building_purchase_listener;
        KingdomManager.on_lineage_changed_event += on_lineage_changed_listener;
        PlayerManager.on_player_level_changed_event += on_player_level_changed_listener;
        PopupBase.on_popup_show_event += on_popup_show_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
    }

    /// <summary>
    /// Shows the swap row only when the perk is valid, no tutorial is active and at least one
    /// inactive advisor matches. In every other case it falls back to hide_advisor_swap.
    /// </summary>
    private void show_advisor_swap(PerkType perk_type = PerkType.Invalid)
    {
        m_swap_perk_type = perk_type;
        if (m_swap_perk_type == PerkType.Invalid || TutorialManager.is_any_active())
        {
            hide_advisor_swap();
            return;
        }
        List<AdvisorBase> advisors = AdvisorManager.get_inactive_advisors(KingdomManager.ActiveLineage, m_swap_perk_type, true);
        if (advisors.Count == 0)
        {
            hide_advisor_swap();
            return;
        }
        NGUITools.SetActive(m_display_advisors_swap, true);
        // Moves the advisor display under the foreground panel. The scale is set back to one after
        // reparenting so the display keeps its size under the new parent.
        UIHelper.reparent(m_display_advisors.transform, m_panel_foreground.transform, false);
        m_display_advisors.transform.localScale = Vector3.one;
        // Sorts by Rarity from highest to lowest, so the rarest advisors fill the first swap
        // slots.
        advisors.Sort((x, y) =>
            {
                return y.Rarity.CompareTo(x.Rarity);
            });
        // Each swap widget gets the advisor at its index, with value_or_default supplying the
        // entry for slots past the end of the list. A swap label shows only on the slot at index
        // Count-1: with 2 advisors and 3 slots, only slot 1 shows its label. m_label_swap needs at
        // least as many entries as there are swap widgets.
        for (int i = 0; i < m_widget_advisor_slots_swap.Length; i++)
        {
            NGUITools.SetActive(m_label_swap[i], i == advisors.Count - 1);
            m_widget_advisor_slots_swap[i].populate(advisors.value_or_default(i));
        }
    }

    /// <summary>
    /// Puts the display back under the parent cached in Awake and clears the perk filter.
    /// </summary>
    private void hide_advisor_swap()
    {
        NGUITools.SetActive(m_display_advisors_swap, false);
        UIHelper.reparent(m_display_advisors.transform, m_parent_advisors, false);
        m_display_advisors.transform.localScale = Vector3.one;
        m_swap_perk_type = PerkType.Invalid;
    }

    private void refresh_fast_travel_button()
    {
        NGUITools.SetActive(m_button_fast_travel, PopupFastTravel.IsAvailable);
    }

    private void refresh_shop_button()
    {
        // The button shows only when the A/B flag allows it and the player's level is at least the
        // required level. The pulse keeps playing until the first click is saved.
        NGUITools.SetActive(m_button_shop, ABVariables.SHOP_DISPLAY_HUD_BUTTON.Value &&
            PlayerManager.Level >= ABVariables.SHOP_HUD_BUTTON_REQUIRED_LEVEL.Value);
        if (ButtonShopClicked)
        {
            UIHelper.reset(m_tweens_button_shop_pulse);
        }
        else
        {
            UIHelper.play(m_tweens_button_shop_pulse, true);
        }
    }

    /// <summary>
    /// Polls once per UI refresh. Total income is building income plus tap income, and the label
    /// shows total minus the no-advisor income: 150 total and 100 without advisors gives 50. The
    /// label is rewritten only when the total changes. previous starts at -1, so the first pass
    /// writes the label for any nonnegative income.
    /// </summary>
    private IEnumerator income_per_second_coroutine()
    {
        double previous_income_per_second = -1;
        while (true)
        {
            double income_per_second = BuildingManager.IncomePerSecond + TapManager.IncomePerSecond;
            double income_per_second_no_advisors = BuildingManager.IncomePerSecondNoAdvisors + TapManager.IncomePerSecondNoAdvisors;
            double advisor_bonus = income_per_second - income_per_second_no_advisors;
            if (income_per_second != previous_income_per_second)
            {
                UIHelper.set_value(m_label_income_per_second, KingdomManager.ActiveCurrencySoft, advisor_bonus, 0, m_double_precision);
            }
            previous_income_per_second = income_per_second;
            yield return UIManager.WAIT_FOR_UI_REFRESH;
        }
    }

    /// <summary>
    /// Only while the HUD is showing. The refresh is deferred through GameHelper.wait_to_call
    /// rather than run right away.
    /// </summary>
    private void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        if (IsShowing)
        {
            GameHelper.wait_to_call(this, refresh_fast_travel_button);
        }
    }

    private void on_lineage_changed_listener(LineageType previous_lineage_type, LineageType new_lineage_type)
    {
        for (int i = 0; i < m_widget_advisor_slots.Length; ++i)
        {
            m_widget_advisor_slots[i].LineageType = new_lineage_type;
        }
    }

    /// <summary>
    /// Applies the same precision rule as Awake.
    /// </summary>
    private void on_number_format_change()
    {
        m_double_precision = UIManager.NumberFormat == NumberFormat.Scientific || UIManager.NumberFormat == NumberFormat.AA ? 5 : 2;
    }

    /// <summary>
    /// A prestige confirmation shows the swap row filtered to PrestigePotency. Any other popup
    /// hides the row first. A gacha popup then lifts the display back onto the foreground panel.
    /// </summary>
    private void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupPrestigeConfirmation)
        {
            show_advisor_swap(PerkType.PrestigePotency);
        }
        else
        {
            hide_advisor_swap();
            if (popup is PopupAdvisorGacha)
            {
                UIHelper.reparent(m_display_advisors.transform, m_panel_foreground.transform, false);
                m_display_advisors.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Every dismiss hides the row and returns the display to its original parent.
    /// </summary>
    private void on_popup_dismiss_listener(PopupBase popup)
    {
        hide_advisor_swap();
    }

    private void on_player_level_changed_listener()
    {
        refresh_shop_button();
    }

    /// <summary>
    /// Starts the income poll each time the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(income_per_second_coroutine());
    }

    /// <summary>
    /// Caches the original parent before any reparenting. Both hide_advisor_swap and the gacha path
    /// depend on it to restore the display.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_parent_advisors = m_display_advisors.transform.parent;
        m_widget_advisor_slots = GameHelperTycoon.get_sorted_components_in_direct_children<WidgetAdvisorSlot>(m_display_advisors, false);
        m_widget_advisor_slots_swap = GameHelperTycoon.get_sorted_components_in_direct_children<WidgetScrollableAdvisor>(m_display_advisors_swap, false);
        m_double_precision = UIManager.NumberFormat == NumberFormat.Scientific || UIManager.NumberFormat == NumberFormat.AA ? 5 : 2;
    }
}
