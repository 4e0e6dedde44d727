/*
 * Scrollable row for one festival objective, holding a grid of sub-objective rows. Awake
 * subscribes to festival-currency and reward-claim events and collects the sub rows from the
 * grid's direct children. populate binds the objective and gives each sub row its entry by
 * position. refresh updates the sub rows, then shows how many sub-objectives are done and toggles
 * the state displays. A null objective hides the row.
 */
using UnityEngine;

public class WidgetScrollableFestivalObjective : WidgetScrollable
{
    [SerializeField] private GameObject m_display_claimed;
    [SerializeField] private GameObject m_display_complete;
    [SerializeField] private GameObject m_display_incomplete;
    [SerializeField] private GameObject m_display_locked;
    [SerializeField] private GameObject m_display_ready;
    [SerializeField] private GameObject m_display_unlocked;

    [SerializeField] private UILabel m_label_display_name;
    [SerializeField] private UILabel m_label_locked;
    [SerializeField] private UILabel m_label_progress;

    [SerializeField] private UISprite m_progress_bar;

    [SerializeField] private UIGrid m_grid;
    [SerializeField] private WidgetReward m_widget_reward;

    private WidgetFestivalSubObjective[] m_widgets_sub_objective;

    private FestivalObjective m_festival_objective;
    private AdvisorBase m_advisor;

    public override ISortable Data
    {
        // Returns the bound objective as this row's sortable data.
        get { return m_festival_objective; }
    }

    public void on_advisor_info_click()
    {
        if (m_advisor != null)
            PopupManager.show<PopupAdvisorInfo>(m_advisor);
    }

    public void on_claim_click()
    {
        PopupManager.handle_reward(m_festival_objective.Reward, false, UIShowSource.ScreenFestivalObjectivesButtonClaim);
    }

    public override void populate(object data)
    {
        // Any data that is not a FestivalObjective hides the row.
        m_festival_objective = data as FestivalObjective;
        if (m_festival_objective == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(gameObject, true);

        UIHelper.set_value(m_label_display_name, m_festival_objective.DisplayName);
        UIHelper.set_loc(m_label_locked, "PHRASE_COLLECT", StringDefinitions.build_string(FestivalManager.ActiveCurrencyFestival, m_festival_objective.Requirement));
        m_widget_reward.populate(m_festival_objective.Reward);

        // Sub rows are matched to sub-objectives by position in the grid's sorted order; a row
        // that receives null for its index hides itself.
        for (int individualIndex = 0; individualIndex < m_widgets_sub_objective.Length; individualIndex++)
            m_widgets_sub_objective[individualIndex].populate(m_festival_objective, m_festival_objective.SubObjectives.value_or_default(individualIndex));

        // Only an advisor reward sets the advisor used by the info button.
        if (m_festival_objective.Reward is RewardAdvisor)
            m_advisor = (m_festival_objective.Reward as RewardAdvisor).Advisor;

        refresh();
    }

    public override void refresh()
    {
        if (m_festival_objective == null)
            return;

        for (int individualIndex = 0; individualIndex < m_widgets_sub_objective.Length; individualIndex++)
            m_widgets_sub_objective[individualIndex].refresh();

        // Progress counts finished sub-objectives from the objective's fraction, rounded down; 0.7
        // across 3 sub-objectives shows 2 / 3.
        int goal = m_festival_objective.SubObjectives.Length;
        int progress = Mathf.FloorToInt(m_festival_objective.Progress * goal);
        // Locked while the player holds less festival currency than the requirement, the same
        // amount shown in the locked label.
        bool isLocked = m_festival_objective.Requirement > PlayerResourceManager.get_amount(FestivalManager.ActiveCurrencyFestival);

        UIHelper.set_progress(m_label_progress, progress, goal);
        // Zero sub-objectives count as a full bar, which avoids dividing by zero.
        m_progress_bar.fillAmount = goal == 0 ? 1 : (float)progress / (float)goal;

        NGUITools.SetActive(m_display_claimed, m_festival_objective.IsClaimed);
        NGUITools.SetActive(m_display_complete, progress >= goal || m_festival_objective.IsClaimed);
        NGUITools.SetActive(m_display_incomplete, progress < goal && !m_festival_objective.IsClaimed);
        NGUITools.SetActive(m_display_locked, isLocked);
        NGUITools.SetActive(m_display_ready, !m_festival_objective.IsClaimed);
        NGUITools.SetActive(m_display_unlocked, !isLocked);
    }

    private void add_listeners()
    {
        PlayerResource.on_currency_festival_changed_event += on_currency_festival_changed_listener;
        RewardBase.on_reward_claim_event += on_reward_claim_listener;
    }

    private void on_currency_festival_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
    {
        // Events also reach rows that are inactive or unbound; those rows skip the refresh.
        if (!gameObject.activeInHierarchy || m_festival_objective == null)
            return;



        refresh();
    }

    private void on_reward_claim_listener(RewardBase reward)
    {
        // A claimed reward can change the claimed displays, so the row refreshes under the same
        // conditions as on currency changes.
        if (!gameObject.activeInHierarchy || m_festival_objective == null)
            return;

        refresh();
    }

    private void Awake()
    {
        add_listeners();

        // Sub rows are collected once here, so populate and refresh depend on Awake having run
        // first.
        m_widgets_sub_objective = GameHelper.get_sorted_components_in_direct_children<WidgetFestivalSubObjective>(m_grid);
    }
}
