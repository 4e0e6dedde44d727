/*
 * Shows the tournament entry screen: the top-one reward, an enroll button and a countdown.
 * Enrolling closes this screen and opens the Facebook info popup if no user is logged in, or the
 * prestige popup otherwise. While enrollment is unavailable, refresh checks again every second.
 * Any change in tournament state dismisses the screen.
 */
using UnityEngine;

public class ScreenTournamentLauncher : ScreenBase
{
	#region FIELDS

	[SerializeField]
	private UIButton					m_button_enroll			= null;

	[SerializeField]
	private WidgetTournamentReward		m_widget_reward			= null;

	#endregion

	#region DALRATEC

	public Transform ButtonEnrollTransform {
		get { return m_button_enroll.transform; }
	}

	public Transform WidgetTournamentRewardTransform {
		get { return m_widget_reward.transform; }
	}

	public void on_advisors_click() {
		PopupManager.show<PopupAdvisorTournament>(UIShowSource.ScreenTournamentLauncherButtonAdvisors);
	}

	/// <summary>
	/// The screen is dismissed before the next popup is chosen, so that popup replaces it.
	/// </summary>
	public void on_enroll_click() {
		dismiss();

		if (!GCFacebookManager.Instance.IsLoggedIn || GCFacebookManager.Instance.CurrentUser == null) {
			PopupManager.show<PopupFacebookInfo>(UIShowSource.ScreenTournamentLauncherButtonEnroll);
		}
		else {
			PopupManager.show<PopupTournamentPrestige>(UIShowSource.ScreenTournamentLauncherButtonEnroll);
		}
	}

	public void on_rewards_click() {
		ScreenManager.show<ScreenTournamentRewards>(UIShowSource.ScreenTournamentLauncherButtonRewards);
	}

	public override void refresh() {
		base.refresh();

		bool is_enroll_available = TournamentManager.is_enroll_available();
		m_button_enroll.IsAvailable = is_enroll_available;

		// Rescheduling every second lets the button become available on its own when the timer
		// reaches a new state. Once enrollment is available, no further refresh is scheduled.
		if (!is_enroll_available) {
			// Coroutine ended, caching refresh is required when timer reaches new state
			GameHelper.wait_to_call(this, refresh, 1);
		}
	}

	protected override void on_show_start() {
		base.on_show_start();

		m_widget_reward.populate(TournamentManager.get_reward(Percentile.TopOne));

		refresh();
		StartCoroutine(timer_coroutine());
	}

	protected override void fetch_seconds() {
		m_seconds = TournamentManager.SecondsRemaining;
	}

	protected override void add_listeners() {
		base.add_listeners();

		TournamentManager.on_tournament_state_changed_event += on_tournament_state_changed_listener;
	}

	private void on_tournament_state_changed_listener() {
		dismiss();
	}

	#endregion
}
