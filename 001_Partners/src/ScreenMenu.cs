/*
 * Builds the main menu: the inspector-wired buttons either navigate away or, when locked, show an
 * info widget at an anchor. Every navigating handler calls dismiss() before opening its target
 * screen or popup, while the unavailable handlers leave the menu open. on_show_start resets the
 * menu each time it appears. It pushes feature availability from QuestManager,
 * FacebookRewardManager and GoldEmpireManager into buttons and lock overlays, toggles platform and
 * A/B-flag displays, then re-lays out the button grid.
 */
using UnityEngine;

public class ScreenMenu : ScreenBase
{
    #region Properties
    public Transform ButtonAchievementsTransform { get { return m_button_achievements.transform; } }
    public Transform ButtonAdvisorTransform { get { return m_button_advisor.transform; } }
    public Transform ButtonGoldEmpireTransform { get { return m_button_gold_empire.transform; } }
    public Transform ButtonPrestigeTransform { get { return m_button_prestige.transform; } }

    /// <summary>
    /// Returns the transform of the first reward-crate button whose GameObject is active in the
    /// hierarchy, scanning in array order, or null when none is active or the array is empty.
    /// </summary>
    public Transform ButtonRewardCratesTransform
    {
        get
        {
            for (int i = 0; i < m_button_reward_crates.Length; i++)
            {
                if (m_button_reward_crates[i].gameObject.activeInHierarchy)
                    return m_button_reward_crates[i].transform;
            }
            return null;
        }
    }
    #endregion

    #region Variables
    [SerializeField]
    private UIGrid m_grid_buttons;

    [SerializeField]
    private UIButton m_button_achievements;

    [SerializeField]
    private UIButton m_button_advisor;

    [SerializeField]
    private UIButton m_button_debug;

    [SerializeField]
    private UIButton m_button_gold_empire;

    [SerializeField]
    private UIButton m_button_prestige;

    [SerializeField]
    private UIButton[] m_button_quests;

    [SerializeField]
    private UIButton[] m_button_reward_crates;

    [SerializeField]
    private UILabel m_label_prestige;

    [SerializeField]
    private GameObject m_display_gold_empire;

    [SerializeField]
    private GameObject m_display_no_gold_empire;

    [SerializeField]
    private GameObject m_display_gold_empire_lock;

    [SerializeField]
    private GameObject[] m_display_quests_lock;

    [SerializeField]
    private GameObject m_display_offer_wall;

    [SerializeField]
    private GameObject m_display_iron_source;

    [SerializeField]
    private GameObject m_display_amazon;

    [SerializeField]
    private GameObject m_display_google_play;

    [SerializeField]
    private GameObject m_display_ios;

    [SerializeField]
    private GameObject[] m_display_reward_crates_lock;

    [SerializeField]
    private Transform m_widget_anchor_gold_empire;

    [SerializeField]
    private Transform[] m_widget_anchor_quests;

    [SerializeField]
    private Transform[] m_widget_anchor_reward_crates;
    #endregion

    #region Button Methods
    public void on_debug_click() 
    {
    }

    /// <summary>
    /// Every navigating handler below follows this pattern: dismiss the menu first, then show the
    /// destination.
    /// </summary>
    public void on_advisors_click() 
    {
        dismiss();
        PopupManager.show<PopupAdvisorGacha>(UIShowSource.ScreenMenuButtonAdvisorGacha);
    }

    public void on_gold_empire_click() 
    {
        dismiss();
        ScreenManager.show<ScreenGoldEmpire>();
    }

    /// <summary>
    /// Keeps the menu open and places the unavailable description at the fixed gold empire anchor.
    /// </summary>
    public void on_gold_empire_unavailable_click() 
    {
        show_widget_unavailable_info(m_widget_anchor_gold_empire, GoldEmpireManager.DescriptionUnavailable);
    }

    public void on_prestige_click() 
    {
        dismiss();
        ScreenManager.show<ScreenPrestige>();
    }

    public void on_achievements_click() 
    {
        dismiss();
        ScreenManager.show<ScreenAchievements>();
    }

    public void on_shop_click() 
    {
        dismiss();
        ScreenManager.show<ScreenShop>(UIShowSource.ScreenMenuButtonShop);
    }

    public void on_settings_click() 
    {
        dismiss();
        ScreenManager.show<ScreenSettings>();
    }

    public void on_quests_click() 
    {
        dismiss();
        ScreenManager.show<ScreenQuests>();
    }

    /// <summary>
    /// The loop does not break, so when several quest anchors are active the last active one in
    /// array order is used. If none is active, the anchor stays null and null is passed on.
    /// </summary>
    public void on_quests_unavailable_click() 
    {
        Transform anchor = null;
        for (int i = 0; i < m_widget_anchor_quests.Length; i++)
        {
            if (m_widget_anchor_quests[i].gameObject.activeInHierarchy)
                anchor = m_widget_anchor_quests[i];
        }
        show_widget_unavailable_info(anchor, QuestManager.DescriptionUnavailable);
    }

    public void on_quit_click() 
    {
        dismiss();
        PopupManager.show<PopupQuitGame>();
    }

    public void on_free_gems_click() 
    {
        dismiss();
        // LastOfferWallType is set before branching, so both the vault popup path and the
        // offer-wall path run with Tapjoy recorded.
        IncentivizeManager.LastOfferWallType = OfferWallType.Tapjoy;
        // Pending Tapjoy rewards go to the reward vault; with a count of zero the offer wall
        // itself is opened instead.
        if (IncentivizeManager.TapjoyOfferWallRewards.Count > 0) 
            PopupManager.show<PopupRewardVault>();
        else 
            on_offer_wall_click(WebRedirectSource.FreeCurrencyPremium);
    }

    public void on_free_keys_click() 
    {
        dismiss();
        // Same flow as free gems, but records IronSource and checks the
        // IronsSourceOfferWallRewards list.
        IncentivizeManager.LastOfferWallType = OfferWallType.IronSource;
        if (IncentivizeManager.IronsSourceOfferWallRewards.Count > 0)
            PopupManager.show<PopupRewardVault>();
        else
            on_offer_wall_click(WebRedirectSource.FreeCrateKeys);
    }

    public void on_reward_crates_click()
    {
        dismiss();
        ScreenManager.show<ScreenRewardCrates>();
    }

    /// <summary>
    /// Picks the anchor the same way as the quests handler: the last active anchor wins, and null
    /// if none is active.
    /// </summary>
    public void on_reward_crates_unavailable_click()
    {
        Transform anchor = null;
        for (int i = 0; i < m_widget_anchor_reward_crates.Length; i++)
        {
            if (m_widget_anchor_reward_crates[i].gameObject.activeInHierarchy)
                anchor = m_widget_anchor_reward_crates[i];
        }
        show_widget_unavailable_info(anchor, FacebookRewardManager.DescriptionUnavailable);
    }
    #endregion

    #region ScreenBase Methods
    protected override void on_show_start()
    {
        base.on_show_start();

        // Availability is copied only onto buttons whose own GameObject is activeSelf; inactive
        // variants keep whatever state they had.
        for (int i = 0; i < m_button_reward_crates.Length; i++)
        {
            if (m_button_reward_crates[i].gameObject.activeSelf)
                m_button_reward_crates[i].IsAvailable = FacebookRewardManager.IsAvailable;
        }
        for (int i = 0; i < m_button_quests.Length; i++)
        {
            if (m_button_quests[i].gameObject.activeSelf)
                m_button_quests[i].IsAvailable = QuestManager.IsAvailable;
        }
        
        // The label shows the plural display name of the currently active prestige currency,
        // looked up by KingdomManager.ActiveCurrencyPrestige.
        UIHelper.set_value(m_label_prestige, StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige]);
        m_button_gold_empire.IsAvailable = GoldEmpireManager.IsAvailable;

        NGUITools.SetActive(m_display_gold_empire_lock, !m_button_gold_empire.IsAvailable);
        NGUITools.SetActive(m_display_quests_lock, !QuestManager.IsAvailable);
        NGUITools.SetActive(m_display_reward_crates_lock, !FacebookRewardManager.IsAvailable);
        NGUITools.SetActive(m_display_amazon, Platforms.IsAmazon);
        // The Google Play display is the fallback, shown only when the platform is neither Amazon
        // nor iOS.
        NGUITools.SetActive(m_display_google_play, !Platforms.IsAmazon && !Platforms.IsiOS);
        NGUITools.SetActive(m_display_ios, Platforms.IsiOS);
        NGUITools.SetActive(m_button_debug, DebugManager.IsDebugBuild);
        NGUITools.SetActive(m_display_gold_empire, ABVariables.GOLD_EMPIRE_AVAILABLE.Value);
        NGUITools.SetActive(m_display_no_gold_empire, !m_display_gold_empire.activeSelf);
        NGUITools.SetActive(m_display_offer_wall, ABVariables.OFFER_WALL_SHOW_IN_MENU.Value);
        // The IronSource display needs both the runtime availability and the A/B flag; if either
        // is false it is hidden.
        NGUITools.SetActive(m_display_iron_source, IncentivizeManager.IsIronSourceAvailable && ABVariables.IRON_SOURCE_OFFER_WALL_SHOW_IN_MENU.Value);
        // Repositioning comes last so the grid layout reflects every activation change made above.
        m_grid_buttons.Reposition();
    }
    #endregion
}
