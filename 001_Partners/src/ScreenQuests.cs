/*
 * Shows the active daily quests, progress toward their expiry, a paid refresh and a reward crate.
 * Quest widgets are matched by index to QuestManager.ActiveQuests. populate_quests binds each
 * widget to its quest and then calls refresh, which updates the completion, reward and refresh
 * displays. Listeners on quest reward collection and quest selection redraw the screen only while
 * it is showing. Collecting plays the crate animation with input disabled, then picks and hands
 * over a reward.
 */
using UnityEngine;
using System.Collections;

public class ScreenQuests : ScreenBase
{
	#region FIELDS

	[SerializeField]
	private GameObject[]		m_display_check_marks		= null;

	[SerializeField]
	private GameObject[]		m_display_refresh_available	= null;
	[SerializeField]
	private GameObject[]		m_display_refresh_unavailable = null;

	[SerializeField]
	private GameObject			m_display_reward_collected	= null;
	[SerializeField]
	private GameObject			m_display_reward_uncollected = null;

	[SerializeField]
	private GameObject[]		m_display_quests_complete = null;
	[SerializeField]
	private GameObject[]		m_display_quests_incomplete = null;

	[SerializeField]
	private Transform			m_widget_quest_parent		= null;

	[SerializeField]
	private UIGrid				m_grid_footer_buttons		= null;

	[SerializeField]
	private UILabel				m_label_refresh_price		= null;
	[SerializeField]
	private UILabel				m_label_timer_unavailable	= null;

	[SerializeField]
	private UISprite			m_progress_bar				= null;

	[SerializeField]
	private WidgetRewardCrate	m_widget_reward_crate		= null;

	/// <summary>
	/// Gathered once, on the first show. It is indexed in parallel with ActiveQuests, so it needs
	/// at least as many widgets as there are active quests.
	/// </summary>
	private WidgetQuest[] m_widgets_quest = null;

	#endregion

	#region DALRATEC

	public void on_collect_click() {
		StartCoroutine(collect_coroutine());
	}

	public void on_refresh_click() {
		// Refreshes only when the player can afford the price. Otherwise it shows the
		// not-enough-currency popup with that price.
		if (PlayerResourceManager.has_amount(QuestManager.RefreshPrice)) {
			QuestManager.refresh_quests();
			populate_quests();
		}
		else {
			PopupManager.show<PopupNotEnoughCurrency>(QuestManager.RefreshPrice, UIShowSource.ScreenQuestsButtonRefresh);
		}
	}

	/// <summary>
	/// Counts the completed widgets and lights the check mark for that count. Example: 2 complete
	/// lights index 1. With 0 complete the index is -1, which is_index_valid rejects. The full
	/// refresh runs half a second later.
	/// </summary>
	public void on_quest_complete(WidgetQuest widget) {
		int num_complete = 0;
		for (int i = 0; i < QuestManager.ActiveQuests.Length; ++i) {
			if (m_widgets_quest[i].IsComplete) {
				++num_complete;
			}
		}

		if (m_display_check_marks.is_index_valid(num_complete - 1)) {
			NGUITools.SetActive(m_display_check_marks[num_complete - 1], true);
		}

		GameHelper.wait_to_call(this, refresh, 0.5f);
	}

	protected override void fetch_seconds() {
		m_seconds = QuestManager.SecondsUntilQuestsExpire;
	}

	protected override void add_listeners() {
		base.add_listeners();

		QuestManager.on_quests_reward_collected_event += on_quest_reward_collected_listener;
		QuestManager.on_quests_selected_event += on_quests_selected_listener;
	}

	protected override void on_show_start() {
		base.on_show_start();

		if (m_widgets_quest == null) {
			m_widgets_quest = GameHelper.get_sorted_components_in_direct_children<WidgetQuest>(m_widget_quest_parent, false);
		}

		populate_quests();

		// Ensure each progress of quests are correct
		for (int i = 0; i < QuestManager.ActiveQuests.Length; ++i) {
			m_widgets_quest[i].fill_progress_bar();
		}
	}

	protected override void on_timer_changed() {
		base.on_timer_changed();

		UIHelper.set_value(m_label_timer_unavailable, m_label_timer.text);
		// 86400 is the seconds in a day, so the bar shows the elapsed fraction. Example: 21600
		// seconds left gives 1 - 0.25 = 0.75.
		m_progress_bar.fillAmount = 1 - (QuestManager.SecondsUntilQuestsExpire / 86400f);
	}

	public override void refresh() {
		base.refresh();
		// The base screen may call refresh before on_show_start has gathered the widgets, so this
		// guard returns early.
		if (m_widgets_quest == null)
			return;

		bool is_all_complete = true;
		// Every widget counts toward the all-complete check, but only widgets bound to a quest are
		// refreshed.
		for (int i = 0; i < QuestManager.ActiveQuests.Length; ++i) {
			if (m_widgets_quest[i].Quest != null) {
				m_widgets_quest[i].refresh();
			}
			is_all_complete = is_all_complete && m_widgets_quest[i].IsComplete;
		}

		NGUITools.SetActive(m_display_quests_complete, is_all_complete);
		NGUITools.SetActive(m_display_quests_incomplete, !is_all_complete);
		NGUITools.SetActive(m_display_reward_collected, QuestManager.HasRewardBeenCollected);
		NGUITools.SetActive(m_display_reward_uncollected, !QuestManager.HasRewardBeenCollected);
		// The refresh option shows as available while today's refresh count is below the limit.
		NGUITools.SetActive(m_display_refresh_available, QuestManager.NumRefreshesDaily < QuestManager.REFRESH_LIMIT);
		NGUITools.SetActive(m_display_refresh_unavailable, QuestManager.NumRefreshesDaily >= QuestManager.REFRESH_LIMIT);
		UIHelper.set_value(m_label_refresh_price, QuestManager.RefreshPrice.Amount);
		// Buttons inside the footer grid may have been toggled, so the grid is laid out again.
		m_grid_footer_buttons.Reposition();
	}

	private void populate_quests() {
		for (int i = 0; i < QuestManager.ActiveQuests.Length; ++i) {
			m_widgets_quest[i].populate(QuestManager.ActiveQuests[i]);
		}

		refresh();
	}

	/// <summary>
	/// Input stays disabled for exactly the crate animation's length. The reward is chosen only
	/// after input returns.
	/// </summary>
	private IEnumerator collect_coroutine() {
		disable_input(this);

		float open_anim_length = m_widget_reward_crate.play_open_animation();

		yield return new WaitForSeconds(open_anim_length);

		enable_input(this);

		RewardBase reward = QuestManager.choose_reward();
		PopupManager.handle_reward(reward, false, UIShowSource.ScreenQuestsButtonCollect);
	}

	private void on_quest_reward_collected_listener(RewardPlayerResource reward) {
		if (IsShowing) {
			refresh();
		}
	}

	private void on_quests_selected_listener() {
		if (IsShowing) {
			populate_quests();
		}
	}

	#endregion
}
