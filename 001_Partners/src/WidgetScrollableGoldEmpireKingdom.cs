/*
 * Scroll-list row for one kingdom's gold empire progress. Progress is the gilded levels of its
 * purchased franchises, and the goal is the sum of MaxGildedLevel over its franchises; both are
 * shown as a label and a bar. The kingdom's advisor can be claimed once the goal is reached.
 * populate computes the goal and binds the franchise widgets, update_progress sums progress from
 * those widgets, and refresh draws the claim state. Gilded-level events for this kingdom recompute
 * progress and restart the fill coroutine.
 */
using UnityEngine;

public class WidgetScrollableGoldEmpireKingdom : WidgetScrollable
{
	/// <summary>
	/// Fill per second, so an empty-to-full animation takes one second.
	/// </summary>
	private const float PROGRESS_BAR_FILL_SPEED = 1f;

	#region Variables
	[SerializeField] private GameObject m_display_claimable;
	[SerializeField] private GameObject m_display_unclaimable;
	[SerializeField] private GameObject m_display_max;
	[SerializeField] private UILabel m_label_kingdom_name;
	[SerializeField] private UILabel m_label_progress;
	[SerializeField] private UISprite m_progress_bar;
	[SerializeField] private WidgetIcon2D m_icon_kingdom;
	[SerializeField] private UIGrid m_grid_franchises;
	[SerializeField] private WidgetScrollableAdvisor m_widget_advisor;

	private KingdomDefinition m_kingdom;
	private AdvisorBase m_advisor;
	/// <summary>
	/// The goal counts every franchise given a widget, including unpurchased ones, while progress
	/// counts only purchased ones. Two franchises of max 5, one bought at level 3, give 3/10.
	/// </summary>
	private int m_upgrade_goal = 0;
	private int m_upgrade_progress = 0;
	private WidgetGoldEmpireFranchise[] m_widgets_franchise;
	#endregion

	#region Properties
	public override ISortable Data { get { return m_kingdom; } }
	#endregion

	#region Callbacks
	public void on_advisor_info_click()
	{
		PopupManager.show<PopupAdvisorInfo>(m_advisor);
	}

	public void on_advisor_claim_click()
	{
		GoldEmpireManager.claim_advisor(m_kingdom.KingdomType);
		PopupManager.show<PopupAdvisorReveal>(m_advisor);
		// Redraws so the row switches from claimable to its claimed state.
		refresh();
	}
	#endregion

	public override void populate(object data)
	{
		m_kingdom = data as KingdomDefinition;
		if (m_kingdom == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		else
			NGUITools.SetActive(gameObject, true);

		UIHelper.set_value(m_label_kingdom_name, m_kingdom.DisplayName);
		m_icon_kingdom.change_sprite(KingdomManager.get_kingdom_sprite_name(m_kingdom.KingdomType));
		m_advisor = GoldEmpireManager.get_advisor(m_kingdom.KingdomType);
		if (m_widget_advisor != null)
			m_widget_advisor.populate(m_advisor);

		m_upgrade_goal = 0;
		var franchises = BuildingManager.get_franchises(m_kingdom.KingdomType);
		// The loop runs over widgets, so franchises beyond the widget count add nothing to the
		// goal.
		for (int i = 0; i < m_widgets_franchise.Length; ++i)
		{
			var franchise = franchises.value_or_default(i);
			if (franchise == null)
				m_widgets_franchise[i].populate(null);
			else
			{
				// Unpurchased franchises bind as null, so update_progress skips them.
				m_widgets_franchise[i].populate(Statistics.get_num_purchases(franchise.FranchiseType) > 0 ? franchise : null);
				m_upgrade_goal += franchise.Definition.MaxGildedLevel;
			}
		}

		update_progress();
		refresh();
	}

	public override void refresh()
	{
		if (m_kingdom == null)
			return;

		UIHelper.set_progress(m_label_progress, m_upgrade_progress, m_upgrade_goal);
		// A goal of 0 counts as complete and draws a full bar.
		m_progress_bar.fillAmount = m_upgrade_goal == 0 ? 1f : (float)m_upgrade_progress / (float)m_upgrade_goal;

		bool has_claimed_advisor = GoldEmpireManager.has_claimed_advisor(m_kingdom.KingdomType);
		// Claimable means the goal is reached and the advisor is unclaimed. Once the goal is
		// reached and the advisor is claimed, the unclaimable and max displays are both active.
		NGUITools.SetActive(m_display_claimable, m_upgrade_progress >= m_upgrade_goal && !has_claimed_advisor);
		NGUITools.SetActive(m_display_unclaimable, m_upgrade_progress < m_upgrade_goal || has_claimed_advisor);
		NGUITools.SetActive(m_display_max, m_upgrade_progress >= m_upgrade_goal && has_claimed_advisor);
	}

	private System.Collections.IEnumerator fill_progress_bar_coroutine()
	{
		// Only fills upward: if the bar is already at or above target, the loop is skipped and the
		// final line sets it to the target.
		float target_fill_amount = m_upgrade_goal == 0 ? 1f : (float)m_upgrade_progress / (float)m_upgrade_goal;
		while (m_progress_bar.fillAmount < target_fill_amount)
		{
			m_progress_bar.fillAmount = Mathf.Min(target_fill_amount, m_progress_bar.fillAmount + PROGRESS_BAR_FILL_SPEED * Time.deltaTime);
			yield return null;
		}
		m_progress_bar.fillAmount = target_fill_amount;
	}

	private void on_franchise_gilded_level_listener(BuildingFranchise franchise, int gilded_level)
	{
		// Events are ignored while inactive; populate recomputes everything when the row is next
		// bound.
		if (!gameObject.activeInHierarchy)
			return;

		if (m_kingdom == null || franchise.KingdomType != m_kingdom.KingdomType)
			return;

		update_progress();
		refresh();

		// Stops any earlier fill so two coroutines never drive the bar together.
		StopAllCoroutines();
		StartCoroutine(fill_progress_bar_coroutine());
	}

	private void update_progress()
	{
		m_upgrade_progress = 0;
		for (int i = 0; i < m_widgets_franchise.Length; ++i)
		{
			// Each franchise widget is refreshed before its Franchise is read, so the sum uses
			// current gilded levels.
			m_widgets_franchise[i].refresh();
			if (m_widgets_franchise[i].Franchise != null)
				m_upgrade_progress += m_widgets_franchise[i].Franchise.GildedLevel;
		}
	}

	private void Awake()
	{
		#region Component Allocation
		// Widgets are collected once from direct children, in sorted order. Their count fixes how
		// many franchises the row shows.
		m_widgets_franchise = GameHelper.get_sorted_components_in_direct_children<WidgetGoldEmpireFranchise>(this, true);
		#endregion

		#region Event Allocation
		BuildingFranchise.on_franchise_gilded_level_event += on_franchise_gilded_level_listener;
		#endregion
	}
}
