/*
 * Runs a toast that shows the tournament countdown and the panels for the current tournament
 * state. show stops any timer already running and calls refresh. refresh dismisses the toast when
 * it is no longer relevant or the time has run out; otherwise it sets the panels, starts a local
 * countdown and checks again every five seconds while waiting for the server. A click opens the
 * popup or screen that fits the current state and lineage.
 */
using System.Collections;
using UnityEngine;

public class ToastTournamentTimer : ToastBase {
	#region var
	[SerializeField] private GameObject m_display_active;
	[SerializeField] private GameObject m_display_available;
	[SerializeField] private GameObject m_display_enrolled;
	[SerializeField] private GameObject m_display_concluding;
	[SerializeField] private GameObject m_display_default;
	[SerializeField] private GameObject m_display_preview;
	[SerializeField] private GameObject m_display_scoring;
	[SerializeField] private GameObject m_display_waiting_for_server;
	[SerializeField] private GameObject m_display_wrong_lineage;
	/// <summary>
	/// Turned on when the tournament state changes and off after a click opens a screen or popup
	/// for the current lineage.
	/// </summary>
	[SerializeField] private TweenScale m_tween_pulse;

	[SerializeField] private UILabel m_label_concluding;
	[SerializeField] private UILabel[] m_label_timer;

	private Coroutine m_timer_coroutine = null;
	/// <summary>
	/// Local countdown that the coroutine lowers; fetch_seconds sets it again from
	/// TournamentManager on refresh and on unpause.
	/// </summary>
	private double m_seconds;
	#endregion

	#region UI
	/// <summary>
	/// The checks run in order: waiting for the server, no internet, no available lineage or an
	/// invalid state, preview, wrong lineage. Each one returns early, so the pulse stops only when
	/// the final screen branch runs.
	/// </summary>
	public override void on_click() {
		base.on_click();
		if (TournamentManager.IsWaitingForServer)
			return;

		if (!NetworkStateManager.isConnected) {
			PopupManager.show<PopupNoInternet>(UIShowSource.ToastTournamentTimer);
			return;
		}

		LineageType lineage_available = TournamentManager.find_available_lineage();
		if (lineage_available == LineageType.Invalid || TournamentManager.FeatureState == FeatureState.Invalid)
			return;

		if (TournamentManager.FeatureState == FeatureState.Preview) {
			PopupManager.show<PopupTournamentState>(UIShowSource.ToastTournamentTimer);
			return;
		}

		if (lineage_available != KingdomManager.ActiveLineage) {
			string lineage_name = StringDefinitions.DISPLAY_NAMES_LINEAGE[lineage_available];
			PopupManager.show<PopupConfirmation>(Localization.Format("TITLE_TOURNAMENT_LAUNCHER", lineage_name),
				Localization.Format("DESCRIPTION_TOURNAMENT_WRONG_LINEAGE", lineage_name),
				UIShowSource.ToastTournamentTimer);
			// The confirm callback is set after the popup is shown and points to
			// on_switch_lineage_confirm.
			PopupConfirmation.OnConfirm = on_switch_lineage_confirm;
			return;
		}

		if (TournamentManager.FeatureState == FeatureState.Scoring) {
			PopupManager.show<PopupTournamentState>(UIShowSource.ToastTournamentTimer);
		} else if (TournamentManager.IsEnrolled) {
			ScreenManager.show<ScreenTournamentLeaderboard>(UIShowSource.ToastTournamentTimer);
		} else {
			ScreenManager.show<ScreenTournamentLauncher>(UIShowSource.ToastTournamentTimer);
		}

		m_tween_pulse.enabled = false;
	}
	#endregion

	#region ToastBase
	/// <summary>
	/// Stops any running timer and clears its handle so that refresh starts a fresh countdown.
	/// </summary>
	public override void show() {
		base.show();
		if (m_timer_coroutine != null) StopCoroutine(m_timer_coroutine);
		m_timer_coroutine = null;

		refresh();
	}
	/// <summary>
	/// Offline is never relevant. Preview and Active always are; Scoring and Concluding are
	/// relevant only when enrolled, and Invalid only while waiting for the server.
	/// </summary>
	public override bool is_relevant() {
		if (!NetworkStateManager.isConnected)
			return false;

		if (TournamentManager.FeatureState == FeatureState.Preview)
			return true;

		if (TournamentManager.FeatureState == FeatureState.Active)
			return true;

		if (TournamentManager.FeatureState == FeatureState.Scoring ||
			TournamentManager.FeatureState == FeatureState.Concluding) {
			return TournamentManager.IsEnrolled;
		}

		if (TournamentManager.FeatureState == FeatureState.Invalid)
			return TournamentManager.IsWaitingForServer;

		return false;
	}
	public override void add_listeners() {
		base.add_listeners();
		Main.on_game_unpause_event += on_game_unpause_listener;
		TournamentManager.on_tournament_state_changed_event += on_tournament_state_changed_listener;
	}
	#endregion

	private void refresh() {
		if (!is_relevant()) {
			dismiss(true);
			return;
		}

		FeatureState state = TournamentManager.FeatureState;
		LineageType lineage_available = TournamentManager.find_available_lineage();

		// The order of these three lines sets their priority: wrong lineage over waiting for the
		// server, and both over the default panel, because each line reads activeSelf set by the
		// lines above it.
		NGUITools.SetActive(m_display_wrong_lineage, lineage_available != KingdomManager.ActiveLineage);
		NGUITools.SetActive(m_display_waiting_for_server, !m_display_wrong_lineage.activeSelf && TournamentManager.IsWaitingForServer);
		NGUITools.SetActive(m_display_default, !m_display_wrong_lineage.activeSelf && !m_display_waiting_for_server.activeSelf);

		NGUITools.SetActive(m_display_preview, state == FeatureState.Preview);
		NGUITools.SetActive(m_display_active, state == FeatureState.Active);
		NGUITools.SetActive(m_display_available, !TournamentManager.IsEnrolled);
		NGUITools.SetActive(m_display_enrolled, TournamentManager.IsEnrolled);
		NGUITools.SetActive(m_display_scoring, state == FeatureState.Scoring);
		NGUITools.SetActive(m_display_concluding, state == FeatureState.Concluding);

		UIHelper.set_loc(m_label_concluding, TournamentManager.IsRewardClaimed ? "LABEL_TOURNAMENT_RESULTS" : "LABEL_CLAIM_PRIZES");

		fetch_seconds();
		// A remaining time of zero or less ends the toast instead of starting a timer.
		if (m_seconds <= 0) {
			dismiss(true);
			return;
		}

		// Starts a countdown only if none is running and the object is active in the hierarchy,
		// since a coroutine cannot start on an inactive object.
		if (m_timer_coroutine == null && gameObject.activeInHierarchy) {
			m_timer_coroutine = StartCoroutine(timer_coroutine());
		}

		if (TournamentManager.IsWaitingForServer) {
			// While the server is pending, refresh calls itself again after five seconds until the
			// flag clears or the toast is dismissed.
			GameHelper.wait_to_call(this, refresh, 5f);
		}
	}

	private void fetch_seconds() {
		m_seconds = TournamentManager.SecondsRemaining;
	}

	/// <summary>
	/// Subtracts half a second for each UIManager.WAIT_FOR_TIMER tick. At zero it waits one more
	/// tick, clears the handle and calls refresh, which reads the real remaining time and dismisses
	/// the toast or restarts the countdown.
	/// </summary>
	private IEnumerator timer_coroutine() {
		while (m_seconds > 0) {
			m_seconds -= 0.5;
			UIHelper.set_timer(m_label_timer, m_seconds);
			yield return UIManager.WAIT_FOR_TIMER;
		}

		yield return UIManager.WAIT_FOR_TIMER;
		m_timer_coroutine = null;
		refresh();
	}

	/// <summary>
	/// Checks the available lineage again when confirmed, and does nothing if there is none, the
	/// player is already on it, or no ScreenMap is found.
	/// </summary>
	private void on_switch_lineage_confirm() {
		LineageType target_lineage = TournamentManager.find_available_lineage();
		if (target_lineage == LineageType.Invalid || target_lineage == KingdomManager.ActiveLineage)
			return;

		ScreenMap screen_map = ScreenManager.get<ScreenMap>();
		if (screen_map == null) return;
		
		screen_map.switch_lineage(target_lineage);
		KingdomManager.set_active_lineage(target_lineage);
	}

	#region Listeners
	private void on_game_unpause_listener() {
		// Only the remaining time is updated, and a running countdown continues from the new
		// value.
		fetch_seconds();
	}
	private void on_tournament_state_changed_listener() {
		m_tween_pulse.enabled = true;
		refresh();
	}
	#endregion

	private void OnDisable() {
		// Unity stops a behaviour's coroutines when it is disabled, so the handle is cleared to
		// let refresh start a new countdown later.
		m_timer_coroutine = null;
	}
}
