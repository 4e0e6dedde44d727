/*
 * Shows an advisor's level and its progress toward the next level, or a max-level display once the
 * advisor is maxed. populate binds the advisor and draws its current state. prepopulate draws the
 * state one count earlier, or one level earlier when is_level_up, so that increment_xp_bar can
 * then animate the bar up to the current LevelProgress and increment_xp_label can update the text.
 * The whole widget stays hidden unless the advisor's level is above zero and
 * AdvisorManager.HasHadDuplicate is set.
 */
using UnityEngine;

public class WidgetAdvisorLevel : MonoBehaviour
{
	[SerializeField] private GameObject m_display_max_level;
	[SerializeField] private GameObject m_display_standard;
	[SerializeField] private UILabel m_label_level;
	[SerializeField] private UILabel m_label_progress;
	[SerializeField] private UISprite m_sprite_progress;
   
	private AdvisorBase m_advisor;
    /// <summary>
    /// Fill added per second while animating, since it is scaled by Time.deltaTime; at 0.1 an
    /// empty-to-full bar takes about ten seconds.
    /// </summary>
    [SerializeField] private float m_xp_frame_delta = 0.1f;

	public void populate(AdvisorBase advisor)
	{
		m_advisor = advisor;
		refresh();
	}

	/// <summary>
	/// Uses CurrentCount - 1 to draw the bar as it stood before the latest count. With is_level_up
	/// it uses the previous level's window: Previous 10, Current 20, CurrentCount 20 gives level
	/// Level-1, "9/10", fill 0.9. Otherwise Current 20, Next 30, CurrentCount 25 gives "4/10", fill
	/// 0.4. A level of 0 forces the fill to 0.
	/// </summary>
	public void prepopulate(AdvisorBase advisor, bool is_level_up)
	{
		m_advisor = advisor;

		NGUITools.SetActive(m_display_max_level, false);
		NGUITools.SetActive(m_display_standard, true);

		if (is_level_up)
		{
			UIHelper.set_loc(m_label_level, "LABEL_LEVEL", m_advisor.Level - 1);
			UIHelper.set_value(m_label_progress, string.Format("{0}/{1}", (m_advisor.CurrentCount - 1) - m_advisor.LevelRequirementPrevious, m_advisor.LevelRequirementCurrent - m_advisor.LevelRequirementPrevious));
            m_sprite_progress.fillAmount = m_advisor.Level == 0 ? 0f : (float)((m_advisor.CurrentCount - 1) - m_advisor.LevelRequirementPrevious) / (float)(m_advisor.LevelRequirementCurrent - m_advisor.LevelRequirementPrevious);
		}
		else
		{
			UIHelper.set_loc(m_label_level, "LABEL_LEVEL", m_advisor.Level);
			UIHelper.set_value(m_label_progress, string.Format("{0}/{1}", (m_advisor.CurrentCount - 1) - m_advisor.LevelRequirementCurrent, m_advisor.LevelRequirementNext - m_advisor.LevelRequirementCurrent));
            m_sprite_progress.fillAmount = m_advisor.Level == 0 ? 0f : (float)((m_advisor.CurrentCount - 1) - m_advisor.LevelRequirementCurrent) / (float)(m_advisor.LevelRequirementNext - m_advisor.LevelRequirementCurrent);
		}

		NGUITools.SetActive(this, m_advisor.Level > 0 && AdvisorManager.HasHadDuplicate);
	}

	/// <summary>
	/// A null advisor hides the widget. Otherwise the fill snaps straight to LevelProgress with no
	/// animation.
	/// </summary>
	public void refresh()
	{
		if (m_advisor == null)
		{
			NGUITools.SetActive(this, false);
			return;
		}

		NGUITools.SetActive(m_display_max_level, m_advisor.IsMaxLevel);
		NGUITools.SetActive(m_display_standard, !m_advisor.IsMaxLevel);
		m_sprite_progress.fillAmount = m_advisor.LevelProgress;
		refresh_text();

		NGUITools.SetActive(this, m_advisor.Level > 0 && AdvisorManager.HasHadDuplicate);
	}

	/// <summary>
	/// Does nothing unless HasHadDuplicate is set. The callback is invoked only from the coroutine
	/// path.
	/// </summary>
	public void increment_xp_bar(System.Action callback)
	{
		if (!AdvisorManager.HasHadDuplicate)
			return;

		NGUITools.SetActive(this, true);
		// Activating this widget is not enough when a parent is inactive, and a coroutine cannot
		// run then, so the final state is drawn directly.
		if (!gameObject.activeInHierarchy)
		{
			// not active in the hierarchy, so show the current progress directly instead of animating the bar
			m_sprite_progress.fillAmount = m_advisor.LevelProgress;
			refresh_text();
		}
		else
		{
			// Stops any running animation so two coroutines never add to fillAmount at once.
			StopAllCoroutines();
			StartCoroutine(increment_xp_bar_coroutine(callback));
		}
	}

	public void increment_xp_label()
	{
		if (!AdvisorManager.HasHadDuplicate)
			return;

		NGUITools.SetActive(this, true);
		// A LevelProgress of 0 while the bar differs is treated as a fresh level-up. The text
		// keeps the previous level shown as full, e.g. CurrentCount 20 and Previous 10 give
		// "10/10".
		if (m_sprite_progress.fillAmount == m_advisor.LevelProgress)
		{
			refresh_text();
		}
		else
		{
			if (m_advisor.LevelProgress == 0.0f)
			{
				UIHelper.set_loc(m_label_level, "LABEL_LEVEL", m_advisor.Level - 1);
				UIHelper.set_value(m_label_progress, string.Format("{0}/{1}", m_advisor.CurrentCount - m_advisor.LevelRequirementPrevious, m_advisor.CurrentCount - m_advisor.LevelRequirementPrevious));
			}
			else
			{
				UIHelper.set_loc(m_label_level, "LABEL_LEVEL", m_advisor.Level);
				UIHelper.set_value(m_label_progress, string.Format("{0}/{1}", m_advisor.CurrentCount - m_advisor.LevelRequirementCurrent, m_advisor.LevelRequirementNext - m_advisor.LevelRequirementCurrent));
			}
		}
	}

	private void refresh_text()
	{
		UIHelper.set_loc(m_label_level, "LABEL_LEVEL", m_advisor.Level);
		if (m_advisor.IsMaxLevel)
		{
			UIHelper.set_loc(m_label_progress, "LABEL_MAX");
		}
		else
		{
			UIHelper.set_value(m_label_progress, string.Format("{0}/{1}", m_advisor.CurrentCount - m_advisor.LevelRequirementCurrent, m_advisor.LevelRequirementNext - m_advisor.LevelRequirementCurrent));
		}
	}

	private System.Collections.IEnumerator increment_xp_bar_coroutine(System.Action callback)
	{
		System.Action frame_advance = () =>
		{
            m_sprite_progress.fillAmount += m_xp_frame_delta * Time.deltaTime;
		};

        // A filled bar with LevelProgress 0 means a level was just gained, so the bar fills to 1
        // rather than stopping at 0. For example, from 0.9 it climbs to 1.
        float target = m_sprite_progress.fillAmount > 0f && m_advisor.LevelProgress == 0f ? 1f : m_advisor.LevelProgress;
		while (m_sprite_progress.fillAmount < target)
		{
			// Yields before each step, so the first frame after the start leaves the fill
			// unchanged.
			yield return null;
			frame_advance();
		}

        // After a level-up fill, pauses a quarter second so the full bar is visible before refresh
        // resets it to the new level's progress.
        if (m_sprite_progress.fillAmount == 1f && m_advisor.LevelProgress == 0f)
        {
            yield return new WaitForSeconds(0.25f);
        }

		// Snaps to the exact LevelProgress and the final text, then notifies the caller.
		refresh();

		if (callback != null)
			callback();
	}
}
