/*
 * Shows the tournament's current state: one display per FeatureState, a Facebook display when the
 * player is not logged in, the current league, the top-one-percent reward and the timers.
 * Promotion is detected by comparing the current league with the tier type and sub tier saved for
 * the tournament's active lineage. on_show_start builds the per-lineage save keys, and
 * on_dismiss_start later writes the current league under those same keys. show_if_pending clears
 * Pending only when the popup is actually shown. Any tournament state change dismisses the popup.
 */
using UnityEngine;



/// <summary>
/// This file implements the PopupTournamentState class.
/// </summary>
public class PopupTournamentState : PopupBase
{
    #region Member Variables

    /// <summary>
    /// Format templates with a {0} slot for the lineage name, so each lineage keeps its own
    /// last-seen league.
    /// </summary>
    private const string SAVE_KEY_SUB_TIER = "PopupTournamentState::SubTier{0}";
    private const string SAVE_KEY_TIER_TYPE = "PopupTournamentState::TierType{0}";

	[SerializeField] private GameObject m_display_active = null;
    [SerializeField] private GameObject m_display_concluding = null;
    [SerializeField] private GameObject m_display_facebook = null;
    [SerializeField] private GameObject m_display_preview = null;
    [SerializeField] private GameObject m_display_promotion = null;
    [SerializeField] private GameObject m_display_scoring = null;

    [SerializeField] private WidgetTournamentReward m_widget_reward = null;

    [SerializeField] private UILabel[] m_label_leauge = new UILabel[0];
	[SerializeField] private UILabel[] m_label_timers = new UILabel[0];

	/// <summary>
	/// Filled in on_show_start from the tournament's active lineage; PreviousTierType and
	/// PreviousSubTier read and write under whatever these hold at that moment.
	/// </summary>
	string s_save_key_current_sub_tier = "";
    string s_save_key_current_tier_type = "";

	#endregion




	#region Properties

	public static bool Pending { get; set; }

    /// <summary>
    /// Last tier type stored for this lineage; Bronze is returned when nothing has been saved.
    /// </summary>
    TierType PreviousTierType
    {
        get { return SaveSystem.get_enum(s_save_key_current_tier_type, TierType.Bronze); }
        set { SaveSystem.set_enum(s_save_key_current_tier_type, value); }
    }

    SubTier PreviousSubTier
    {
        get { return SaveSystem.get_enum(s_save_key_current_sub_tier, SubTier.One); }
        set { SaveSystem.set_enum(s_save_key_current_sub_tier, value); }
    }

    #endregion



    #region Methods: Public: Static

    public static bool show_if_pending()
    {
        // Pending stays set while the tournament is unavailable, so a later call can still show
        // the popup.
        if (!Pending) return false;

        // Do not present the popup if the tournament is unavailable.
        if (!TournamentManager.IsAvailable) return false;

        PopupManager.show<PopupTournamentState>();
        Pending = false;
        return true;
    }

    #endregion



    #region Methods: Public - Button (Click)

    public void on_advisors_click()
    {
        dismiss();

        PopupManager.show<PopupAdvisorTournament>(UIShowSource.PopupTournamentStateButtonAdvisors);
    }

    // Template for 'claim' button callback.
    public void on_claim_click()
    {
        // The reward is claimed before dismissing, and the leaderboard screen opens afterwards.
        TournamentManager.claim_reward();
        dismiss();

        ScreenManager.show<ScreenTournamentLeaderboard>(UIShowSource.PopupTournamentStateButtonClaim);
    }

    // Template for 'rewards' button callback.
    public void on_rewards_click()
    {
        dismiss();

        ScreenManager.show<ScreenTournamentRewards>(UIShowSource.PopupTournamentStateButtonRewards);
    }

    #endregion



    #region Methods: Protected

    protected override void on_show_start()
    {
        base.on_show_start();

        // The keys must be built before the promotion check below reads PreviousTierType and
        // PreviousSubTier.
        string lineage = EnumCache.LINEAGE_TYPE[TournamentManager.ActiveLineage];
        s_save_key_current_sub_tier = string.Format(SAVE_KEY_SUB_TIER, lineage);
        s_save_key_current_tier_type = string.Format(SAVE_KEY_TIER_TYPE, lineage);

        FeatureState state = TournamentManager.FeatureState;

        NGUITools.SetActive(m_display_active, state == FeatureState.Active);
        NGUITools.SetActive(m_display_preview, state == FeatureState.Preview);
        NGUITools.SetActive(m_display_scoring, state == FeatureState.Scoring);
        NGUITools.SetActive(m_display_concluding, state == FeatureState.Concluding);
        NGUITools.SetActive(m_display_facebook, !GCFacebookManager.Instance.IsLoggedIn);

        // Promotion means a higher tier type, or an equal tier type with a higher sub tier; the
        // second clause is reached only when the tier type is not higher. In any state other than
        // Active, the promotion display keeps its previous activation.
        if (state == FeatureState.Active)
        {
            TournamentLeauge league = TournamentManager.CurrentLeague;
            bool promotion = league.TierType > PreviousTierType ||
                             league.TierType >= PreviousTierType && league.SubTier > PreviousSubTier;
            NGUITools.SetActive(m_display_promotion, promotion);
        }

        UIHelper.set_value(m_label_leauge, TournamentManager.CurrentLeague);

        // The reward widget always shows the top-one-percent reward, whatever the player's
        // standing.
        m_widget_reward.populate(TournamentManager.get_reward(Percentile.TopOne));

        StartCoroutine(timer_coroutine());
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // The league is saved only while Active, which is the only state that runs the promotion
        // check, so the next show compares against the league last seen.
        if (TournamentManager.FeatureState == FeatureState.Active)
        {
            TournamentLeauge league = TournamentManager.CurrentLeague;
            PreviousTierType = league.TierType;
            PreviousSubTier = league.SubTier;
        }
    }

    protected override void fetch_seconds()
    {
        m_seconds = TournamentManager.SecondsRemaining;
    }

    protected override void on_timer_changed()
    {
        // Copies the inherited timer label's text into every extra timer label.
        UIHelper.set_value(m_label_timers, m_label_timer.text);
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        // A state change closes the popup because its displays are chosen from the state only
        // once, at show time.
        TournamentManager.on_tournament_state_changed_event += on_tournament_state_changed_listener;
    }

    #endregion


    #region Methods: Private: Listeners

    void on_tournament_state_changed_listener()
    {
        dismiss();
    }

    #endregion
}
