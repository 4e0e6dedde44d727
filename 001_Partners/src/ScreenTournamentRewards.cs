/*
 * Lists the tournament rewards for the current league. The list is rebuilt on show only when
 * enrollment or a tournament state change has marked the data dirty. fetch_data clears the dirty
 * flag whenever it runs.
 */
using UnityEngine;

public class ScreenTournamentRewards : ScreenScrollable
{
	#region FIELDS

	private bool m_is_data_dirty = false;
	#endregion

	#region DALRATEC

	public void on_advisors_click() {
		PopupManager.show<PopupAdvisorTournament>(UIShowSource.ScreenTournamentRewardsButtonAdvisors);
	}

	protected override void on_show_start() {
		base.on_show_start();

		// Passes the dirty flag so the list is rebuilt only after an enroll or state-change event.
		// Otherwise the cached list is kept.
		refresh_scrollable_base(m_is_data_dirty);
		refresh();
	}

	protected override ISortable[] fetch_data() {
		// The flag is cleared before the showing check, so a fetch while hidden also counts as
		// handled.
		m_is_data_dirty = false;

		if (!IsShowing) {
			return new ISortable[0];
		}
		return TournamentManager.get_rewards(TournamentManager.CurrentLeague).ToArray();
	}

	protected override void add_listeners() {
		base.add_listeners();

		TournamentManager.on_tournament_enroll_event += on_tournament_enroll_listener;
		TournamentManager.on_tournament_state_changed_event +=
			on_tournament_state_changed_listener;
	}

	private void on_tournament_enroll_listener() {
		m_is_data_dirty = true;
	}

	private void on_tournament_state_changed_listener() {
		m_is_data_dirty = true;
	}

	#endregion
}
