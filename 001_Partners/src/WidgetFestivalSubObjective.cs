/*
 * Row for one sub-objective of a festival objective. populate binds the objective pair and fills
 * the goal text and reward. refresh then derives progress and toggles the state displays. The row
 * listens for festival-currency changes for its whole lifetime but refreshes only while it is
 * active and bound. A null objective or sub-objective hides the row.
 */
using UnityEngine;

public class WidgetFestivalSubObjective : MonoBehaviour
{
    [SerializeField] private GameObject m_display_claimed;
    [SerializeField] private GameObject m_display_complete;
    [SerializeField] private GameObject m_display_incomplete;
    [SerializeField] private GameObject m_display_locked;
    [SerializeField] private GameObject m_display_ready;
    [SerializeField] private GameObject m_display_unlocked;

    [SerializeField] private UILabel m_label_goal;
    [SerializeField] private UILabel m_label_progress;
    [SerializeField] private UILabel m_label_reward_name;

    [SerializeField] private UISprite m_progress_bar;

    [SerializeField] private WidgetReward m_widget_reward;

    private FestivalObjective m_festival_objective;
    private FestivalObjective.SubObjective m_sub_objective;

    public void on_claim_click()
    {
        // Claims this sub-objective's reward, so populate must have bound a non-null sub-objective
        // first.
        PopupManager.handle_reward(m_sub_objective.Reward, false, UIShowSource.ScreenFestivalObjectivesButtonClaim);
    }

    public void populate(FestivalObjective objective, FestivalObjective.SubObjective sub_objective)
    {
        m_festival_objective = objective;
        m_sub_objective = sub_objective;

        // Both fields are stored before the null test, so a hidden row keeps a null sub-objective
        // and refresh and the listener then do nothing.
        if (m_festival_objective == null || m_sub_objective == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(gameObject, true);

        UIHelper.set_loc(m_label_goal, "PHRASE_COLLECT", StringDefinitions.build_string(FestivalManager.ActiveCurrencyFestival, m_sub_objective.Goal));
        UIHelper.set_value(m_label_reward_name, m_sub_objective.Reward.DisplayName);
        m_widget_reward.populate(m_sub_objective.Reward);

        refresh();
    }

    public void refresh()
    {
        if (m_sub_objective == null)
            return;

        double goal = m_sub_objective.Goal;
        // Progress is stored as a fraction of the goal; for example, 0.4 with a goal of 50 shows
        // 20 / 50 and a bar fill of 0.4.
        double progress = m_sub_objective.Progress * goal;
        // The lock state comes from the parent objective's requirement compared with the player's
        // current festival currency, not from this sub-objective.
        bool isLocked = m_festival_objective.Requirement > PlayerResourceManager.get_amount(FestivalManager.ActiveCurrencyFestival);

        UIHelper.set_progress(m_label_progress, progress, goal);
        // A zero goal counts as a full bar, which avoids dividing by zero.
        m_progress_bar.fillAmount = goal == 0 ? 1 : (float)progress / (float)goal;

        // A claimed row shows both claimed and complete. Ready means the goal is reached but not
        // yet claimed, and incomplete is shown only when neither complete nor claimed.
        NGUITools.SetActive(m_display_claimed, m_sub_objective.IsClaimed);
        NGUITools.SetActive(m_display_complete, progress >= goal || m_sub_objective.IsClaimed);
        NGUITools.SetActive(m_display_incomplete, progress < goal && !m_sub_objective.IsClaimed);
        NGUITools.SetActive(m_display_locked, isLocked);
        NGUITools.SetActive(m_display_ready, progress >= goal && !m_sub_objective.IsClaimed);
        NGUITools.SetActive(m_display_unlocked, !isLocked);
    }

    private void add_listeners()
    {
        // Unsubscribed in OnDestroy; the handler skips inactive or empty rows.
        PlayerResource.on_currency_festival_changed_event += on_currency_festival_changed_listener;
    }

    private void on_currency_festival_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
    {
        // Events also reach rows that are inactive or unbound; those rows skip the refresh.
        if (!gameObject.activeInHierarchy || m_sub_objective == null)
            return;

        refresh();
    }

    private void Awake()
    {
        add_listeners();
    }

    private void OnDestroy()
    {
        PlayerResource.on_currency_festival_changed_event -= on_currency_festival_changed_listener;
    }
}
