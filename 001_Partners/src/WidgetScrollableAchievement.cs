/*
 * Shows one achievement as a list item, wrapped in WidgetData so the list can sort it by the
 * achievement's own name, ID and weight. populate sets the icon and name once and then calls
 * refresh, which redraws everything that changes with progress. The claim click claims the
 * achievement and then calls refresh again, so the claim and complete displays follow the new
 * state.
 */
using UnityEngine;

/// <summary>
/// One achievement in ScreenAchievements: its current tier, progress and reward, and a claim button
/// while a completed tier is unclaimed.
/// </summary>
public class WidgetScrollableAchievement : WidgetScrollable
{
	#region Classes

	/// <summary>
	/// The properties read straight through to the wrapped achievement, so sorting always sees its
	/// current values.
	/// </summary>
	public class WidgetData : ISortable
	{
		public WidgetData(Achievement achievement)
		{
			Achievement = achievement;
		}

		public Achievement Achievement { get; private set; }

		public string DisplayName { get { return Achievement.DisplayName; } }
		public string UniqueID { get { return Achievement.UniqueID; } }
		public int SortWeight { get { return Achievement.SortWeight; } }
	}

	#endregion

	#region Fields

	[SerializeField] private WidgetIcon2D m_icon;
	[SerializeField] private UILabel m_label_name;
	[SerializeField] private UILabel m_label_description;
	[SerializeField] private UILabel m_label_progress;
	[SerializeField] private UILabel m_label_reward;
	[SerializeField] private UISprite m_progress_bar;
	[SerializeField] private GameObject m_display_claim;
	[SerializeField] private GameObject m_display_complete;
	[SerializeField] private GameObject[] m_displays_tier = new GameObject[0];

	private WidgetData m_data;

	#endregion

	#region Properties

	public override ISortable Data { get { return m_data; } }

	#endregion

	#region Public Methods

	public override void populate(object data)
	{
		m_data = data as WidgetData;
		// Data that is not a WidgetData hides the whole widget and stops here.
		NGUITools.SetActive(gameObject, m_data != null);
		if (m_data == null) { return; }

		// The icon is set only here and not in refresh; an empty sprite name leaves the icon as it
		// was.
		m_icon.change_sprite(m_data.Achievement.Sprite);
		UIHelper.set_value(m_label_name, m_data.Achievement.DisplayName);
		refresh();
	}

	public override void refresh()
	{
		if (m_data == null) { return; }

		Achievement achievement = m_data.Achievement;

		UIHelper.set_value(m_label_description, achievement.Description);
		UIHelper.set_progress(m_label_progress, achievement.TierProgress, achievement.TierGoal);
		UIHelper.set_value(m_label_reward, achievement.NextRewardAmount);
		// A goal of zero or less shows a full bar instead of dividing by it; otherwise the
		// quotient is clamped into 0..1.
		m_progress_bar.fillAmount = achievement.TierGoal > 0 ? Mathf.Clamp01((float)(achievement.TierProgress / achievement.TierGoal)) : 1f;

		NGUITools.SetActive(m_display_claim, achievement.CanClaim);
		NGUITools.SetActive(m_display_complete, achievement.Complete);

		for (int i = 0; i < m_displays_tier.Length; ++i)
		{
			// The first TierCurrent markers are shown: with 4 markers and TierCurrent 2, markers 0
			// and 1 are on and 2 and 3 are off.
			NGUITools.SetActive(m_displays_tier[i], i < achievement.TierCurrent);
		}
	}

	#endregion

	#region Button Events

	public void on_claim_click()
	{
		// Acts only when the achievement can be claimed right now, whatever the button shows.
		if (m_data == null || !m_data.Achievement.CanClaim) { return; }

		m_data.Achievement.claim();
		refresh();
	}

	#endregion
}
