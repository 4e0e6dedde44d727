/*
 * Counts down the festival on a toast while it is active or concluding, showing one of two
 * displays by state along with the festival's localized title. show stops any running countdown
 * and calls refresh. refresh dismisses the toast when the festival is neither active nor
 * concluding, and otherwise starts one timer coroutine. When the seconds run out, the coroutine
 * clears its handle and calls refresh again, so the toast switches display or is dismissed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Toast counting down the active festival; a tap opens the festival launcher while the festival
/// runs, or its objectives to claim prizes once it concludes.
/// </summary>
public class ToastFestivalTimer : ToastBase
{
	#region Fields

	[SerializeField] private GameObject m_display_active;
	[SerializeField] private GameObject m_display_concluding;
	[SerializeField] private UILabel m_label_title;
	[SerializeField] private UILabel[] m_label_timer = new UILabel[0];

	private Coroutine m_timer_coroutine = null;

	#endregion

	#region ToastBase

	public override void show()
	{
		base.show();

		// Stopping and clearing the old handle keeps two countdowns from writing the labels, and
		// lets refresh start a new one.
		if (m_timer_coroutine != null) { StopCoroutine(m_timer_coroutine); }
		m_timer_coroutine = null;

		refresh();
	}

	public override bool is_relevant()
	{
		return FestivalManager.FeatureState == FeatureState.Active || FestivalManager.FeatureState == FeatureState.Concluding;
	}

	public override void on_click()
	{
		base.on_click();

		if (FestivalManager.FeatureState == FeatureState.Active)
		{
			ScreenManager.show<ScreenFestivalLauncher>();
		}
		else if (FestivalManager.FeatureState == FeatureState.Concluding)
		{
			ScreenManager.show<ScreenFestivalObjectives>();
		}
	}

	#endregion

	#region Private Methods

	private void refresh()
	{
		if (!is_relevant())
		{
			dismiss(true);
			return;
		}

		bool is_active = FestivalManager.FeatureState == FeatureState.Active;
		NGUITools.SetActive(m_display_active, is_active);
		NGUITools.SetActive(m_display_concluding, !is_active);
		UIHelper.set_value(m_label_title, StringDefinitions.DISPLAY_NAMES_FESTIVAL[FestivalManager.ActiveFestival]);

		// Unity cannot start a coroutine on an inactive object, and the null check keeps the
		// countdown to one.
		if (m_timer_coroutine == null && gameObject.activeInHierarchy)
		{
			m_timer_coroutine = StartCoroutine(timer_coroutine());
		}
	}

	private IEnumerator timer_coroutine()
	{
		// Stops once the remaining seconds reach zero or less.
		while (FestivalManager.SecondsRemaining > 0)
		{
			UIHelper.set_timer(m_label_timer, FestivalManager.SecondsRemaining);
			yield return UIManager.WAIT_FOR_TIMER;
		}

		m_timer_coroutine = null;
		refresh();
	}

	private void OnDisable()
	{
		// OnDisable also runs when the object is deactivated, which stops its coroutines; clearing
		// the handle lets the next refresh start one again.
		m_timer_coroutine = null;
	}

	#endregion
}
