/*
 * Panel for one franchise's gilded upgrades on the gold-empire screen. The gilded level falls
 * within tiers ordered none, gold, platinum, and update_level_progress turns it into progress
 * within one tier for the label and the bar. Buying an upgrade raises the franchise level and
 * animates the bar with screen input disabled. When the tier changes, it also runs a palette
 * reveal popup and an unlock effect. Palette changes made elsewhere refresh the panel when they
 * concern this franchise.
 */
using UnityEngine;

using System.Collections.Generic;

public class WidgetGoldEmpireFranchise : MonoBehaviour
{
    /// <summary>
    /// Fill units per second, so an empty bar takes one second to fill completely.
    /// </summary>
    private const float PROGRESS_BAR_FILL_SPEED = 1f;

    [SerializeField] private UIButton m_button_upgrade;

    [SerializeField] private GameObject m_display_max;
    [SerializeField] private GameObject m_display_upgrade_milestone;
    [SerializeField] private GameObject m_display_upgrade_standard;
    [SerializeField] private GameObject[] m_displays_locked;
    [SerializeField] private GameObject[] m_displays_next_tier;
    [SerializeField] private GameObject[] m_displays_selected;
    [SerializeField] private GameObject[] m_displays_unlocked;

    [SerializeField] private Transform m_flyoff_orgin;

    [SerializeField] private WidgetIcon2D m_icon_franchise;

    [SerializeField] private UILabel[] m_label_cost;
    [SerializeField] private UILabel m_label_income_bonus;
    [SerializeField] private UILabel m_label_name;
    [SerializeField] private UILabel m_label_progress;

    [SerializeField] private UISprite m_progress_bar;

    /// <summary>
    /// Maps each palette to the slot in m_displays_selected that marks it as active.
    /// </summary>
    private readonly Dictionary<PaletteType, int> PALETTE_INDEX = new Dictionary<PaletteType, int>()
    {
        { PaletteType.Default, 0 },
        { PaletteType.Gold, 1 },
        { PaletteType.Platinum, 2 }
    };
    /// <summary>
    /// Tier order used to index the display arrays; Invalid maps to -1 so that no slot matches it.
    /// </summary>
    private readonly Dictionary<TierType, int> TIER_TYPE_INDEX = new Dictionary<TierType, int>()
    {
        { TierType.Invalid, -1 },
        { TierType.None, 0 },
        { TierType.Gold, 1 },
        { TierType.Platinum, 2 }
    };

    private int m_level_progress;
    private int m_level_goal;

    public BuildingFranchise Franchise { get; private set; }

    public void on_palette_click()
    {
        // Ignored while any tutorial is active.
        if (TutorialManager.is_any_active())
            return;

        PopupManager.show<PopupGoldEmpirePaletteSelect>(Franchise);
    }

    public void on_upgrade_click()
    {
        // Uses the cost of the next gilded level; without enough gold-empire currency the currency
        // offer opens instead of a purchase.
        double cost = Franchise.Definition.get_gilded_upgrade_cost(Franchise.GildedLevel + 1);
        if (PlayerResourceManager.has_amount(PlayerResourceType.CurrencyGoldEmpire, cost))
            purchase();
        else
            PopupManager.show<PopupCurrencyGoldEmpireOffer>();
    }

    public void populate(BuildingFranchise franchise)
    {
        Franchise = franchise;
        if (Franchise == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(gameObject, true);

        UIHelper.set_value(m_label_name, Franchise.DisplayName);
        m_icon_franchise.change_sprite(Franchise.Definition.SpriteIcon);
        update_level_progress(Franchise.Definition.get_gilded_tier(Franchise.GildedLevel));
        // The fill is set directly here; only purchases animate it.
        m_progress_bar.fillAmount = get_progress();
    }

    public void refresh()
    {
        if (Franchise == null)
            return;

        TierType tier_type_current = Franchise.Definition.get_gilded_tier(Franchise.GildedLevel);
        TierType tier_type_next = TierType.Gold;

        // The next tier follows none, then gold, then platinum; any other tier, platinum included,
        // has no next tier.
        if (tier_type_current == TierType.None)
            tier_type_next = TierType.Gold;
        else if (tier_type_current == TierType.Gold)
            tier_type_next = TierType.Platinum;
        else
            tier_type_next = TierType.Invalid;

        // Upgrading stays available below the max gilded level; at the max the button turns off
        // and the max display shows.
        m_button_upgrade.IsAvailable = Franchise.GildedLevel < Franchise.Definition.MaxGildedLevel;
        NGUITools.SetActive(m_display_max, !m_button_upgrade.IsAvailable);

        double cost_next_tier = Franchise.Definition.get_gilded_upgrade_cost(Franchise.GildedLevel + 1);
        UIHelper.set_value(m_label_cost, cost_next_tier);
        UIHelper.set_loc(m_label_income_bonus, "PHRASE_PROFITS_DELTA", StringDefinitions.build_percent(Franchise.GildedIncomeBonus));

        // Shows progress within the current tier, or the complete label once the max level is
        // reached.
        UIHelper.set_value(m_label_progress, m_button_upgrade.IsAvailable ? StringDefinitions.build_progress(m_level_progress, m_level_goal) : Localization.Get("LABEL_COMPLETE"));

        bool is_milestone = Franchise.Definition.is_end_of_gilded_tier(Franchise.GildedLevel);
        NGUITools.SetActive(m_display_upgrade_milestone, is_milestone);
        NGUITools.SetActive(m_display_upgrade_standard, !is_milestone);

        // Next-tier slots are offset by one: slot 0 marks gold (index 1) and slot 1 marks platinum
        // (index 2). Invalid (-1) matches no slot.
        for (int i = 0; i < m_displays_next_tier.Length; i++)
            NGUITools.SetActive(m_displays_next_tier[i], i + 1 == TIER_TYPE_INDEX[tier_type_next]);

        for (int i = 0; i < m_displays_locked.Length; i++)
        {
            // A slot is locked when its index is above the current tier's index; at gold (1), only
            // slot 2 is locked. Unlocked displays are cleared because only the reveal sequence
            // turns them on.
            NGUITools.SetActive(m_displays_locked[i], (TIER_TYPE_INDEX[tier_type_current] < i));
            NGUITools.SetActive(m_displays_unlocked[i], false);
        }

        for (int i = 0; i < m_displays_selected.Length; i++)
            NGUITools.SetActive(m_displays_selected[i], i == PALETTE_INDEX[Franchise.ActivePalette]);
    }

    private float get_progress()
    {
        // A zero goal counts as a full bar, which avoids dividing by zero.
        return m_level_goal == 0 ? 1f : (float)m_level_progress / (float)m_level_goal;
    }

    private System.Collections.IEnumerator fill_progress_bar_coroutine(bool tier_upgraded)
    {
        ScreenGoldEmpire screen = ScreenManager.get<ScreenGoldEmpire>();
        // With the gold-empire screen not open, nothing animates and the bar keeps its previous
        // fill.
        if (screen == null)
            yield break;

        screen.disable_input(this);

        // The bar only fills upward. When the target is below the current fill, the loop is
        // skipped and the bar jumps straight to the target.
        float target_fill_amount = get_progress();
        while (m_progress_bar.fillAmount < target_fill_amount)
        {
            m_progress_bar.fillAmount = Mathf.Min(target_fill_amount, m_progress_bar.fillAmount + PROGRESS_BAR_FILL_SPEED * Time.deltaTime);
            yield return null;
        }
        m_progress_bar.fillAmount = target_fill_amount;

        // Only here is progress measured within the tier of the new level, which moves the bar's
        // basis to that tier before the refresh.
        TierType tier_type = Franchise.Definition.get_gilded_tier(Franchise.GildedLevel);
        update_level_progress(tier_type);
        refresh();
        screen.enable_input(this);

        // The reveal runs only when the purchase crossed into a new tier that has a valid index.
        if (!tier_upgraded || tier_type == TierType.Invalid)
            yield break;

        int index = TIER_TYPE_INDEX[tier_type];
        // Hides the selected marker in the new tier's slot during the reveal; the end of the
        // sequence turns it back on.
        NGUITools.SetActive(m_displays_selected[index], false);

        PopupManager.show<PopupGoldEmpirePaletteReveal>(Franchise);
        yield return UIManager.WAIT_FOR_UI_REFRESH; // need to do this to give time for popup to come up when scenes need to be loaded
        // Resets the fill after waiting, since the bar can show an outdated value while the popup
        // is coming up.
        m_progress_bar.fillAmount = get_progress(); // covers for the time the popup was delayed

        PopupGoldEmpirePaletteReveal popup = PopupManager.get<PopupGoldEmpirePaletteReveal>();
        // Waits for the reveal popup to close before playing the unlock effect.
        while (popup != null && popup.IsShowing)
            yield return UIManager.WAIT_FOR_UI_REFRESH;

        // Input is disabled again for the unlock effect, which lasts for the last tween's delay
        // plus its duration.
        screen.disable_input(this);
        NGUITools.SetActive(m_displays_unlocked[index], true);

        var particles = m_displays_unlocked[index].GetComponentsInChildren<ParticleSystem>(true);
        UIHelper.play(particles);

        var tweens = m_displays_unlocked[index].GetComponentsInChildren<UITweener>(true);
        var final_tween = UIHelper.play(tweens, true, true);

        yield return new WaitForSeconds(final_tween.duration + final_tween.delay);

        NGUITools.SetActive(m_displays_selected[index], true);
        NGUITools.SetActive(m_displays_unlocked[index], false);

        screen.enable_input(this);
    }

    private void purchase()
    {
        var _franchise_definition = Franchise.Definition;

        TierType tier_type = _franchise_definition.get_gilded_tier(Franchise.GildedLevel);
        Franchise.upgrade_gilded_level();
        // Progress is measured against the tier held before the upgrade. The final upgrade of a
        // tier therefore gives progress equal to the goal, and the bar fills completely before the
        // coroutine recomputes it for the new tier.
        update_level_progress(tier_type);

        TierType tier_type_current = _franchise_definition.get_gilded_tier(Franchise.GildedLevel);
        // Passes whether the tier changed, which decides whether the reveal sequence plays.
        StartCoroutine(fill_progress_bar_coroutine(tier_type != tier_type_current));

        Choreography.Options options = new Choreography.Options();
        options.ShowDelay = 0f;
        options.ChoreographyOrigin = m_flyoff_orgin;
        // The flyoff text uses the manager's income coefficient, not the franchise bonus shown in
        // refresh.
        options.Text = Localization.Format("PHRASE_PROFITS_DELTA", StringDefinitions.build_percent(GoldEmpireManager.IncomeCoefficient));
        FlyoffManager.show_flyoff<FlyoffScreenTextUp>(options);
    }

    private void update_level_progress(TierType tier_type)
    {
        BuildingDefinitionFranchise franchise_definition = Franchise.Definition;
        // If get_gilded_level gives 10 for gold and 20 for platinum, then level 14 in the gold
        // tier gives a progress of 4 and a goal of 10.
        TierType tierTypeNext = tier_type == TierType.None ? TierType.Gold : tier_type == TierType.Gold ? TierType.Platinum : TierType.Invalid;
        int tierCurrent = franchise_definition.get_gilded_level(tier_type);
        int tierNext = franchise_definition.get_gilded_level(tierTypeNext);

        m_level_progress = Franchise.GildedLevel - tierCurrent;
        m_level_goal = tierNext - tierCurrent;
    }

    private void on_franchise_palette_changed_listener(BuildingFranchise building, PaletteType palette_previous, PaletteType palette_current)
    {
        // Palette changes of other franchises are ignored.
        if (building == Franchise)
            refresh();
    }

    private void Awake()
    {
        // Unsubscribed on destroy; only changes to this panel's franchise trigger a refresh.
        BuildingFranchise.on_franchise_palette_changed_event += on_franchise_palette_changed_listener;
    }

    private void OnDestroy()
    {
        BuildingFranchise.on_franchise_palette_changed_event -= on_franchise_palette_changed_listener;
    }
}
