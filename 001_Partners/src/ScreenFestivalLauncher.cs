/*
 * Shows the running festival's localized title and starts a countdown whose seconds come from
 * FestivalManager. Its buttons open the objectives screen (dismissing this one first), the crates
 * popup or the advisor gacha popup. While shown, a festival state listener dismisses it once the
 * festival is no longer active.
 */
using UnityEngine;

/// <summary>
/// Entry to the running festival: its name and countdown, and buttons to its objectives, its crates
/// and its advisors.
/// </summary>
public class ScreenFestivalLauncher : ScreenBase
{
	#region Fields

	[SerializeField] private UIGrid m_grid_buttons;
	[SerializeField] private UIButton m_button_objectives;
	[SerializeField] private UILabel m_label_title;

	#endregion

	#region Properties

	/// <summary>
	/// Falls back to the screen's own transform when the grid is unassigned, so callers get a
	/// usable Transform either way.
	/// </summary>
	public Transform ButtonGridTransform { get { return m_grid_buttons != null ? m_grid_buttons.transform : transform; } }
	public Transform ButtonObjectivesTransform { get { return m_button_objectives != null ? m_button_objectives.transform : transform; } }

	#endregion

	#region Button Events

	public void on_objectives_click()
	{
		dismiss();
		ScreenManager.show<ScreenFestivalObjectives>();
	}

	public void on_crates_click()
	{
		PopupManager.show<PopupFestivalCrates>();
	}

	public void on_advisor_gacha_click()
	{
		// The show source passed to the popup tells it which button opened it.
		PopupManager.show<PopupAdvisorGacha>(UIShowSource.ScreenFestivalLauncherButtonAdvisorGacha);
	}

	#endregion

	#region ScreenBase

	protected override void on_show_start()
	{
		base.on_show_start();

		// The indexer throws on a missing key, so StringDefinitions.setup must have filled the
		// table before this screen is shown.
		UIHelper.set_value(m_label_title, StringDefinitions.DISPLAY_NAMES_FESTIVAL[FestivalManager.ActiveFestival]);
		StartCoroutine(timer_coroutine());
	}

	protected override void fetch_seconds()
	{
		// Called in place of a stored value, so each read reflects the festival's current
		// remaining time.
		m_seconds = FestivalManager.SecondsRemaining;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		FestivalManager.on_festival_state_changed_event += on_festival_state_changed_listener;
	}

	protected override void remove_listeners()
	{
		base.remove_listeners();

		FestivalManager.on_festival_state_changed_event -= on_festival_state_changed_listener;
	}

	#endregion

	#region Private Methods

	// The launcher only serves a running festival.
	private void on_festival_state_changed_listener()
	{
		// Active is the only state kept; a change to any other state while shown closes the
		// screen.
		if (IsShowing && FestivalManager.FeatureState != FeatureState.Active)
		{
			dismiss();
		}
	}

	#endregion
}
