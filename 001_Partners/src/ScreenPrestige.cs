/*
 * Shows prestige status for the active lineage: current and potential prestige currency, profit
 * bonus, and a perk list that switches between owned and purchasable perks. on_show_start sets the
 * lineage and currency labels, builds the list, and starts a coroutine that calls refresh every
 * second until Unity stops it. A pending prestige gain, passed to show or reported by the
 * prestige-complete event, plays as resource flyoffs with input disabled. If the screen is not
 * showing, the gain waits until it is showing or until a popup is dismissed. Buying a perk takes
 * its cost, activates it, re-fetches the list and plays one purchase effect at a time.
 */
using UnityEngine;
using System;
using System.Collections;

public class ScreenPrestige : ScreenScrollable
{
  #region Fields

  /// <summary>
  /// Passed to is_prestige_premature to choose between the warning popup and the confirmation
  /// popup.
  /// </summary>
  private const double PREMATURE_COEFFICIENT = 0.5;

  [SerializeField]
  private int m_unaffordable_prestige_tiers;

  [SerializeField]
  private Transform m_widget_anchor_prestige;

  [SerializeField]
  private WidgetPlayerResource m_widget_currency_prestige;

  [SerializeField]
  private WidgetPlayerResource m_widget_token_prestige;

  [SerializeField]
  private UIButton m_button_perks_active;

  [SerializeField]
  private UIButton m_button_perks_inactive;

  [SerializeField]
  private UIButton m_button_claim;

  [SerializeField]
  private UILabel m_label_claim;

  [SerializeField]
  private UILabel m_label_current_header;

  [SerializeField]
  private UILabel m_label_prestige_info;

  [SerializeField]
  private UILabel m_label_potential_header;

  [SerializeField]
  private UILabel m_label_profit_bonus_header;

  [SerializeField]
  private UILabel m_label_profit_bonus_per_currency_prestige;

  [SerializeField]
  private UILabel m_label_title;

  [SerializeField]
  private GameObject[] m_display_potential;

  [SerializeField]
  private GameObject[] m_display_potential_advisor;

  [SerializeField]
  private GameObject[] m_display_potential_advisor_vip;

  [SerializeField]
  private GameObject[] m_display_potential_vip;

  [SerializeField]
  private GameObject[] m_display_profit_bonus;

  [SerializeField]
  private GameObject[] m_display_profit_bonus_advisor;

  [SerializeField]
  private GameObject[] m_display_purchase_effect;

  [SerializeField]
  private GameObject[] m_display_unlock;

  [SerializeField]
  private UILabel[] m_label_profit_bonus_current;

  [SerializeField]
  private UILabel[] m_label_profit_bonus_delta;

  [SerializeField]
  private UILabel[] m_label_prestige_delta;

  [SerializeField]
  private UILabel[] m_label_unlock_currency_soft;

  [SerializeField]
  private UITweener[] m_tweens_purchase_effect;

  private LineageType m_lineage_type = LineageType.Invalid;
  /// <summary>
  /// Prestige gain still waiting to be shown as flyoffs. It is null when nothing is pending.
  /// </summary>
  private PlayerResourceChangeData m_pending_currency_prestige;
  /// <summary>
  /// Non-null while the purchase effect is running, which stops a second effect from starting.
  /// </summary>
  private Coroutine m_purchase_effect_coroutine;
  /// <summary>
  /// True shows active perks and false shows inactive ones. on_show_start resets it to false.
  /// </summary>
  private bool m_show_active_perks;

  #endregion

  #region Properties

  public Transform ButtonClaimTransform
  {
    get { return m_button_claim.transform; }
  }

  public WidgetPlayerResource WidgetCurrencyPrestige
  {
    get { return m_widget_currency_prestige; }
  }

  #endregion

  #region Screen Methods

  public override void show(params object[] args)
  {
    if(args.Length > 0)
    {
      // The gain is stored before base.show so that on_show_start can play it as flyoffs.
      m_pending_currency_prestige = args.get<PlayerResourceChangeData>();
    }

    base.show(args);
  }

  #endregion

  #region Public Methods

  public void on_prestige_click()
  {
    dismiss();

    // The check uses the kingdom's active lineage rather than m_lineage_type.
    if(PlayerManager.is_prestige_premature(KingdomManager.ActiveLineage, PREMATURE_COEFFICIENT))
    {
      PopupManager.show<PopupPrestigeWarning>();
    }
    else
    {
      PopupManager.show<PopupPrestigeConfirmation>();
    }
  }

  public void on_perks_active_click()
  {
    m_show_active_perks = true;
    // The list data is fetched again under the new filter, and the two buttons then swap
    // visibility.
    m_scrollable_base.update_data(fetch_data());
    refresh_buttons();
  }

  public void on_perks_inactive_click()
  {
    m_show_active_perks = false;
    m_scrollable_base.update_data(fetch_data());
    refresh_buttons();
  }

  public void on_prestige_unavailable_click()
  {
    // The amount gathered since the last prestige is added to the required soft currency. The
    // total is formatted in the active soft currency and shown in the info widget.
    double amount_needed = PlayerManager.get_required_currency_soft_for_prestige(PlayerManager.get_min_currency_prestige(), KingdomManager.ActiveLineage);
    amount_needed += PlayerResourceManager.get_amount_since_prestige(KingdomManager.ActiveCurrencySoft);
    string amount_needed_string = StringDefinitions.build_string(KingdomManager.ActiveCurrencySoft, amount_needed);
    string description = Localization.Format("DESCRIPTION_LOCKED_CURRENCY_SOFT", amount_needed_string);
    show_widget_unavailable_info(m_widget_anchor_prestige, description);
  }

  public void on_perk_click(PerkPrestige perk)
  {
    // A null perk or a perk that is already active is ignored.
    if(perk == null || perk.IsActive)
    {
      return;
    }

    PlayerResourceChangeData cost = perk.get_cost(true);
    // The affordability check comes first so the player sees an error. If remove_amount still
    // fails, the method returns silently.
    if(!PlayerResourceManager.has_amount(cost))
    {
      PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_NOT_ENOUGH_CURRENCY"));
      return;
    }

    if(!PlayerResourceManager.remove_amount(cost, PlayerResourceSource.Perk))
    {
      return;
    }

    perk.activate(PerkPrestige.ActivateSource.Buy);

    // Labels refresh before the list is re-fetched, so the perk shows as bought.
    refresh();
    m_scrollable_base.update_data(fetch_data());

    // A purchase made while the effect is still running does not restart it.
    if(m_purchase_effect_coroutine == null)
    {
      m_purchase_effect_coroutine = StartCoroutine(purchase_effect_coroutine());
    }
  }

  protected override ISortable[] fetch_data()
  {
    if(m_lineage_type == LineageType.Invalid)
    {
      // Before the first show the lineage is Invalid, so the list is empty.
      return new ISortable[0];
    }

    var perk_array = PerkManager.get_perks(m_lineage_type);
    var data_prestige = new System.Collections.Generic.List<PerkPrestige>(perk_array.Count);
    int num_unaffordable = 0;
    for(int i = 0; i < perk_array.Count; i++)
    {
      PerkPrestige perk = perk_array[i];
      // In active mode only active perks are kept. In inactive mode, inactive perks are kept in
      // order, and each unaffordable one adds to the count.
      if(m_show_active_perks)
      {
        if(perk.IsActive)
        {
          data_prestige.Add(perk);
        }
      }
      else if(!perk.IsActive)
      {
        PlayerResourceChangeData total_requirement = perk.get_requirement(true);
        if(!PlayerResourceManager.has_amount(total_requirement))
        {
          ++num_unaffordable;
          // Once the count passes the limit, the loop stops. With a limit of 1 and perks
          // affordable, unaffordable, unaffordable, affordable, only the first two are listed, and
          // the fourth is never checked.
          if(num_unaffordable > m_unaffordable_prestige_tiers)
          {
            break;
          }
        }
        data_prestige.Add(perk);
      }
    }

    return data_prestige.ToArray();
  }

  public override void refresh()
  {
    base.refresh();

    // base.refresh always runs, but the labels are skipped until a lineage is set.
    if(m_lineage_type == LineageType.Invalid)
    {
      return;
    }

    // Every variant display is hidden first, so only the ones chosen below are visible.
    NGUITools.SetActive(m_display_potential_advisor,      false);
    NGUITools.SetActive(m_display_potential_advisor_vip,  false);
    NGUITools.SetActive(m_display_potential,              false);
    NGUITools.SetActive(m_display_potential_vip,          false);
    NGUITools.SetActive(m_display_profit_bonus_advisor,   false);
    NGUITools.SetActive(m_display_profit_bonus,           false);
    NGUITools.SetActive(m_display_unlock,                 false);
    NGUITools.SetActive(m_widget_token_prestige,          false);

    // Each flag is true only when its value is greater than zero. The potency flags sum advisor
    // perks for this lineage with no kingdom or tier filter.
    bool has_vip = VIPManager.CoefficientCurrencyPrestige > 0d;
    bool has_advisor = AdvisorManager.get_total_value(PerkType.PrestigePotency, m_lineage_type, KingdomType.Invalid, null, TierType.Invalid) > 0d;
    bool has_advisor_currency_prestige = AdvisorManager.get_total_value(PerkType.CurrencyPrestigePotency, m_lineage_type, KingdomType.Invalid, null, TierType.Invalid) > 0d;

    double potential_currency_prestige = PlayerManager.get_potential_currency_prestige(m_lineage_type, true, true, true, true);
    double bonus = PlayerManager.get_prestige_income_bonus(m_lineage_type);

    UIHelper.set_percent(m_label_profit_bonus_current, bonus);
    UIHelper.set_percent(m_label_profit_bonus_per_currency_prestige, PlayerManager.get_prestige_income_bonus(m_lineage_type, 1d));
    // Element 0 of the profit-bonus displays is set on every refresh, while element 1 is set only
    // when prestige is available.
    NGUITools.SetActive(m_display_profit_bonus_advisor[0], has_advisor_currency_prestige);
    NGUITools.SetActive(m_display_profit_bonus[0], !has_advisor_currency_prestige);

    if(!PlayerManager.is_prestige_available(m_lineage_type))
    {
      // While prestige is locked, the unlock display shows the soft currency needed for the
      // minimum prestige, both deltas read zero, and claiming is disabled.
      NGUITools.SetActive(m_display_unlock, true);

      double min_currency_prestige = PlayerManager.get_min_currency_prestige(m_lineage_type);
      double required_currency_soft = PlayerManager.get_required_currency_soft_for_prestige(min_currency_prestige, m_lineage_type);

      UIHelper.set_percent(m_label_profit_bonus_delta, 0d);
      UIHelper.set_value(m_label_prestige_delta, 0d);
      UIHelper.set_value(m_label_unlock_currency_soft, KingdomManager.ActiveCurrencySoft, required_currency_soft, decimals: 0);

      m_button_claim.IsAvailable = false;
    }
    else
    {
      // A potential of 1e308 or more is treated as overflow, close to the double maximum of about
      // 1.8e308. The bonus delta then shows 0.
      double bonus_delta = potential_currency_prestige < 1e308 ?
                           PlayerManager.get_prestige_income_bonus(m_lineage_type, potential_currency_prestige) : 0d;

      UIHelper.set_percent(m_label_profit_bonus_delta, bonus_delta, 1);
      UIHelper.set_value(m_label_prestige_delta, potential_currency_prestige, 1);

      // Claiming is possible only when the potential is strictly between 0 and 1e308.
      m_button_claim.IsAvailable = potential_currency_prestige > 0d && potential_currency_prestige < 1e308;

      // The four branches cover each combination of advisor and VIP, so exactly one potential
      // display is turned on.
      if(has_advisor && !has_vip)
      {
        NGUITools.SetActive(m_display_potential_advisor, true);
      }
      else if(has_advisor && has_vip)
      {
        NGUITools.SetActive(m_display_potential_advisor_vip, true);
      }
      else if(!has_advisor && !has_vip)
      {
        NGUITools.SetActive(m_display_potential, true);
      }
      else if(!has_advisor && has_vip)
      {
        NGUITools.SetActive(m_display_potential_vip, true);
      }

      NGUITools.SetActive(m_display_profit_bonus_advisor[1], has_advisor_currency_prestige);
      NGUITools.SetActive(m_display_profit_bonus[1], !has_advisor_currency_prestige);

      // The token widget appears only when claiming is possible and the player owns at least one
      // prestige token.
      NGUITools.SetActive(m_widget_token_prestige, m_button_claim.IsAvailable && PlayerResourceManager.has_amount(PlayerResourceType.TokenPrestige, 1d));
    }
  }

  protected override void on_show_start()
  {
    base.on_show_start();
    
    m_show_active_perks = false;
    // The lineage is set before the list is built, because fetch_data filters on it.
    m_lineage_type = KingdomManager.ActiveLineage;
    PlayerResourceType currency_prestige_type = KingdomManager.ActiveCurrencyPrestige;
    string currency_prestige_name = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[currency_prestige_type];

    m_widget_currency_prestige.change_player_resource_type(currency_prestige_type);

    UIHelper.set_loc(m_label_claim, "LABEL_ACTIVATE_CURRENCY_PRESTIGE", currency_prestige_name);
    UIHelper.set_loc(m_label_current_header, "PHRASE_CURRENTLY_OWNED", currency_prestige_name);
    UIHelper.set_loc(m_label_potential_header, "PHRASE_ACTIVATE_PRESTIGE_CURRENCY", currency_prestige_name);
    UIHelper.set_loc(m_label_prestige_info, "DESCRIPTION_PRESTIGE", currency_prestige_name);
    UIHelper.set_loc(m_label_profit_bonus_header, "PHRASE_PROFIT_BONUS_PER_PRESTIGE_CURRENCY", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[currency_prestige_type]);
    UIHelper.set_value(m_label_title, currency_prestige_name);

    // rebuild is used here, while the perk-mode clicks use update_data.
    m_scrollable_base.rebuild(fetch_data());
    refresh_buttons();

    // refresh runs once, then again after each WAIT_FOR_SECOND yield.
    StartCoroutine(refresh_coroutine());
    show_currency_prestige_flyoffs();
    // The handle is cleared and the effect hidden, so the first purchase after showing starts a
    // new effect.
    m_purchase_effect_coroutine = null;
    NGUITools.SetActive(m_display_purchase_effect, false);

    if(NoticeManager.is_notice_active(NoticeType.Prestige))
    {
      // While this screen is open, the prestige notice is suppressed as long as it is active.
      NoticeManager.IsPrestigeSuppressed = true;
    }
  }

  protected override void add_listeners()
  {
    base.add_listeners();
    // The listener lets a prestige completion queue flyoffs for this screen.
    PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
  }

  protected override void on_popup_dismiss_listener(PopupBase popup)
  {
    base.on_popup_dismiss_listener(popup);

    // If no gain is pending, a popup dismissal does nothing more. A pending gain rebuilds the list
    // and then plays the flyoffs.
    if(m_pending_currency_prestige == null)
    {
      return;
    }

    m_scrollable_base.rebuild(fetch_data());
    show_currency_prestige_flyoffs();
  }

  #endregion

  #region Private Methods

  private void refresh_buttons()
  {
    NGUITools.SetActive(m_button_perks_active, !m_show_active_perks);
    NGUITools.SetActive(m_button_perks_inactive, m_show_active_perks);
  }

  private void show_currency_prestige_flyoffs()
  {
    // If the screen is not showing, the gain stays pending for a later show or popup dismissal.
    if(IsShowing && m_pending_currency_prestige != null)
    {
      disable_input(this);

      m_widget_currency_prestige.pause(-1f);
      // The flyoffs start at the claim button and return a delay, which is used to enable input
      // again.
      var delay = FlyoffManager.show_popup_resource_flyoffs(this, m_pending_currency_prestige, 1f, m_button_claim.transform);

      // Clearing the pending gain makes each gain play once.
      m_pending_currency_prestige = null;
      GameHelper.wait_to_call(this, () => enable_input(this), delay);
    }
  }

  private IEnumerator refresh_coroutine()
  {
    while(true)
    {
      refresh();

      yield return GameHelperTycoon.WAIT_FOR_SECOND;
    }
  }

  private IEnumerator purchase_effect_coroutine()
  {
    NGUITools.SetActive(m_display_purchase_effect, true);

    // The effect lasts as long as the final tween, then it is hidden and the handle cleared so the
    // next purchase can start a new one.
    UITweener final_tween = UIHelper.play(m_tweens_purchase_effect, true, true);

    yield return new WaitForSeconds(UIHelper.get_duration(final_tween));

    NGUITools.SetActive(m_display_purchase_effect, false);

    m_purchase_effect_coroutine = null;
  }

  private void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
  {
    // The stored delta plays at once if the screen is showing; otherwise it waits.
    m_pending_currency_prestige = currency_prestige_delta;
    show_currency_prestige_flyoffs();
  }

  #endregion
}
