/*
 * Shows the tournament leaderboard with friends and global tabs. On show it clears the contestant
 * widgets and picks a starting tab. It then requests the current percentile, which calls refresh,
 * and the leaderboard, which goes to on_request_leaderboard_result. A connecting coroutine and a
 * timer run alongside. When the leaderboard arrives, it is stored and whichever tab is active is
 * populated again. Each populate method sets the tab buttons and the no-data display, then calls
 * cache_previous_values. The connecting coroutine dismisses the screen when the server wait runs
 * too long, and so does a tournament state change while input is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenTournamentLeaderboard : ScreenScrollable
{
	/// <summary>
	/// Compared against a counter that grows by 0.1 on each wait while the server is pending.
	/// </summary>
	private const float TIME_OUT = 20f;

	#region FIELDS

	[SerializeField] private UIButton m_button_friends;
	[SerializeField] private UIButton m_button_global;

	[SerializeField] private GameObject m_display_active;
	[SerializeField] private GameObject m_display_connecting;
	[SerializeField] private GameObject m_display_concluding;
	[SerializeField] private GameObject m_display_default;
	[SerializeField] private GameObject m_display_facebook;
	[SerializeField] private GameObject m_display_friends;
	[SerializeField] private GameObject m_display_global;
	[SerializeField] private GameObject m_display_is_reward_claimed;
	[SerializeField] private GameObject m_display_no_data;
	[SerializeField] private GameObject[] m_display_percentile_top_one;

	[SerializeField] private UILabel m_label_concluding;
	[SerializeField] private UILabel m_label_congrats;
	[SerializeField] private UILabel m_label_reward;

	[SerializeField] private UIGrid m_grid_global;

	[SerializeField] private WidgetScrollableTournamentContestant m_widget_contestant_percentile_above;
	[SerializeField] private WidgetScrollableTournamentContestant m_widget_contestant_percentile_below;

	[SerializeField] private WidgetTournamentReward m_widget_reward_next;
	[SerializeField] private WidgetTournamentReward[] m_widget_reward_current;

	private WidgetScrollableTournamentContestant[] m_widgets_contestant_global = null;

	/// <summary>
	/// Built from the leaderboard's friends and returned by fetch_data for the scrollable list.
	/// </summary>
	private TournamentContestant[] m_contestants_friends = null;
	private TournamentLeaderboard m_leaderboard = null;

	/// <summary>
	/// Reset whenever the server stops waiting, so only an unbroken wait reaches the timeout.
	/// </summary>
	float m_time_out_counter = 0;
	#endregion

	#region DALRATEC

	public void on_advisors_click() {
		PopupManager.show<PopupAdvisorTournament>(UIShowSource.ScreenTournamentLeaderboardButtonAdvisors);
	}

	/// <summary>
	/// Does nothing if the friends tab is already active. A player who is not logged in is sent to
	/// the Facebook connect flow instead.
	/// </summary>
	public void on_friends_click() {
		if (m_display_friends.activeSelf) {
			return;
		}
		if (!GCFacebookManager.Instance.IsLoggedIn) {
			on_facebook_connect_click();
			return;
		}
		populate_friends();
	}

	public void on_global_click() {
		if (m_display_global.activeSelf) {
			return;
		}
		populate_global();
	}

	public void on_rewards_click() {
		ScreenManager.show<ScreenTournamentRewards>(UIShowSource.ScreenTournamentLeaderboardButtonRewards);
	}

	public override void refresh() {
		base.refresh();

		FeatureState cached_state = TournamentManager.FeatureState;
		Percentile percentile = TournamentManager.CurrentPercentile;

		NGUITools.SetActive(m_display_active, cached_state == FeatureState.Active);
		NGUITools.SetActive(m_display_concluding, cached_state == FeatureState.Concluding);
		NGUITools.SetActive(m_display_default, GCFacebookManager.Instance.IsLoggedIn);
		NGUITools.SetActive(m_display_facebook, !GCFacebookManager.Instance.IsLoggedIn);
		NGUITools.SetActive(m_display_is_reward_claimed, TournamentManager.IsRewardClaimed);
		// The top-one percentile shows its own displays and hides the next-reward widget, since
		// there is no higher percentile to aim for.
		NGUITools.SetActive(m_display_percentile_top_one, percentile == Percentile.TopOne);
		NGUITools.SetActive(m_widget_reward_next, percentile != Percentile.TopOne);

		NGUITools.SetActive(m_label_concluding, cached_state == FeatureState.Concluding);
		NGUITools.SetActive(m_label_timer, cached_state == FeatureState.Active);

		for(int i = 0; i < m_widget_reward_current.Length; i++)
			m_widget_reward_current[i].populate(TournamentManager.get_reward(percentile));

		// The next reward is looked up only below the top percentile, so get_percentile_above is
		// never asked for a percentile above the top one.
		if (percentile != Percentile.TopOne) {
			Percentile next = TournamentManager.get_percentile_above(percentile);
			m_widget_reward_next.populate(TournamentManager.get_reward(next));
		}

		string percentile_name = Localization.Get(StringDefinitions.KEYS_DISPLAY_NAME_PERCENTILE[percentile]);
		UIHelper.set_loc(m_label_congrats, "DESCRIPTION_TOURNAMENT_CONGRATS", percentile_name);
		UIHelper.set_loc(m_label_reward, "LABEL_TOURNAMENT_REWARD", percentile_name);
	}

	protected override void on_show_start() {
		base.on_show_start();

		// Clear data sources, so partial states do not occur on cached old values
		m_widget_contestant_percentile_above.populate(null);
		m_widget_contestant_percentile_below.populate(null);
		for (int i = 0; i < m_widgets_contestant_global.Length; ++i) {
			m_widgets_contestant_global[i].populate(null);
		}

		// Show friends if the player's friend rank changed within the same percentile
		NGUITools.SetActive(m_display_friends, TournamentManager.CurrentFriendIndex != TournamentManager.PreviousFriendIndex &&
			TournamentManager.CurrentPercentile == TournamentManager.PreviousPercentile);

		NGUITools.SetActive(m_display_global, !m_display_friends.gameObject.activeSelf);

		// Request fresh data
		TournamentManager.request_current_percentile(refresh);
		TournamentManager.request_leaderboard(on_request_leaderboard_result);

		StartCoroutine(connecting_coroutine());
		StartCoroutine(timer_coroutine());

		refresh();
	}

	protected override void add_listeners() {
		base.add_listeners();

		GCFacebookManager.on_login_complete_event += on_login_complete_listner;
		TournamentManager.on_tournament_state_changed_event += on_tournament_state_changed_listener;
	}

	protected override ISortable[] fetch_data() {
		if (!IsShowing || m_contestants_friends == null) {
			return new ISortable[0];
		}
		return m_contestants_friends;
	}

	protected override void fetch_seconds() {
		m_seconds = TournamentManager.SecondsRemaining;
	}

	private void populate_global() {
		m_button_friends.IsAvailable = true;
		m_button_global.IsAvailable = false;

		NGUITools.SetActive(m_display_friends, false);
		// No-data shows when the leaderboard is missing or its global list is empty. With no
		// leaderboard, the global panel is hidden and the method returns before caching.
		NGUITools.SetActive(m_display_no_data,
			m_leaderboard == null || m_leaderboard.IsGlobalEmpty);

		if (m_leaderboard == null) {
			NGUITools.SetActive(m_display_global, false);
			return;
		}

		NGUITools.SetActive(m_display_global, true);

		m_widget_contestant_percentile_above.populate(m_leaderboard.ContestantAbove);
		m_widget_contestant_percentile_below.populate(m_leaderboard.ContestantBelow);
		for (int i = 0; i < m_widgets_contestant_global.Length; ++i) {
			m_widgets_contestant_global[i].populate(m_leaderboard.Global.value_or_default(i));
		}

		// Previous values are cached only after real data is shown, so the next show compares
		// against what the player actually saw.
		TournamentManager.cache_previous_values();
	}

	private void populate_friends() {
		m_button_friends.IsAvailable = false;
		m_button_global.IsAvailable = true;

		NGUITools.SetActive(m_display_global, false);
		NGUITools.SetActive(m_display_no_data,
			m_leaderboard == null || m_leaderboard.Friends == null || m_leaderboard.Friends.Count == 0);

		if (m_leaderboard == null) {
			NGUITools.SetActive(m_display_friends, false);
			return;
		}

		NGUITools.SetActive(m_display_friends, true);

		m_scrollable_base.rebuild(m_contestants_friends);

		TournamentManager.cache_previous_values();
	}

	private void on_request_leaderboard_result(TournamentLeaderboard leaderboard) {
		// A null result is ignored, and any earlier leaderboard is kept.
		if (leaderboard == null) {
			return;
		}

		m_leaderboard = leaderboard;
		m_contestants_friends = m_leaderboard.Friends != null
			? (TournamentContestant[])m_leaderboard.Friends.ToArray() : new TournamentContestant[0];

		// Onces complete, background updates will not modify active widgets
		if (m_display_friends.activeSelf) {
			populate_friends();
		}
		else {
			populate_global();
		}
	}

	private void on_login_complete_listner() {
		if (IsShowing) {
			refresh();
		}
	}

	private void on_tournament_state_changed_listener() {
		// A state change while input is disabled does not dismiss the screen.
		if (IsInputDisabled) {
			return;
		}
		dismiss();
	}


	/// <summary>
	/// The connecting display follows the server-wait flag each time the UI refreshes. The counter
	/// reaches TIME_OUT after 200 consecutive waiting iterations, and then the screen is dismissed.
	/// The loop itself never ends.
	/// </summary>
	private IEnumerator connecting_coroutine() {
		NGUITools.SetActive(m_display_connecting, TournamentManager.IsWaitingForServer);
		m_time_out_counter = 0f;
		while (true) {
			yield return UIManager.WAIT_FOR_UI_REFRESH;
			if (TournamentManager.IsWaitingForServer) {
				NGUITools.SetActive(m_display_connecting, true);
				m_time_out_counter += 0.1f;
			}
			else {
				NGUITools.SetActive(m_display_connecting, false);
				m_time_out_counter = 0f;
			}

			if(m_time_out_counter >= TIME_OUT) {
				dismiss();
			}
		}
	}

	#endregion

	#region MONOBEHAVIOUR

	protected override void Awake() {
		base.Awake();

		// The global widgets are gathered from the global grid in Awake, sorted, so they exist
		// before on_show_start clears them.
		m_widgets_contestant_global = GameHelper.get_sorted_component_list<WidgetScrollableTournamentContestant>(m_grid_global);
	}

	#endregion
}
