/*
 * Shows the advisor gacha popup. On top of the product popup base, it fills the title, description
 * and unlock-count labels for the active lineage and the running festival, and it cycles a
 * two-slot showcase of eligible advisors. Awake builds the filtered advisor list and finds the
 * showcase widgets. Each on_show_start reshuffles that list into the widgets and starts the
 * rotation coroutine, which then keeps swapping the two widgets. The countdown uses the spin
 * product's remaining time and falls back to the festival's.
 */
using UnityEngine;
using System.Collections;

public class PopupAdvisorGacha : PopupProducts
{
	[SerializeField] AdvisorRarity m_min_showcase_rarity;
	[SerializeField] GameObject	m_display_festival			= null;
	[SerializeField] GameObject	m_display_showcase			= null;
	[SerializeField] UILabel	m_label_advisor_count		= null;
	[SerializeField] UILabel	m_label_advisors			= null;
	[SerializeField] UILabel	m_label_description			= null;
	[SerializeField] UILabel	m_label_festival_count		= null;
	[SerializeField] UILabel	m_label_title				= null;
	[SerializeField] UILabel	m_label_timer_festival		= null;
	[SerializeField] float		m_showcase_delay;

	/// <summary>
	/// Takes the first entry of the sorted spin-widget list. WidgetProductGrid returns that
	/// widget's parent, or null when there is no widget.
	/// </summary>
	public Transform WidgetProductAdvisor00
	{ get { var widget = GameHelper.get_sorted_component_list<WidgetProductAdvisorGachaSpin>(this, false)[0]; return widget != null ? widget.transform : null; } }

	public Transform WidgetProductGrid
	{ get { return WidgetProductAdvisor00 != null ? WidgetProductAdvisor00.parent : null; } }

	public void on_view_all_click()
	{
		ScreenManager.show<ScreenAdvisorCollection>();
	}

	public void on_view_festival_click()
	{
		PopupManager.show<PopupAdvisorFestival>();
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		var lineage = KingdomManager.ActiveLineage;
		populate_showcase();
		StartCoroutine(showcase_coroutine());
		int min = 0; int max = 0;
		// The same min and max out variables are reused: first for the lineage's unlocked count,
		// then overwritten with the active festival's count.
		AdvisorManager.get_num_advisors_unlocked(lineage, true, out min, out max);
		UIHelper.set_progress(m_label_advisor_count, min, max);
		UIHelper.set_value(m_label_advisors, StringDefinitions.PHRASE_ADVISORS_TYPE[lineage]);
		UIHelper.set_value(m_label_title, StringDefinitions.TITLE_ADVISOR_GACHA[lineage]);
		UIHelper.set_value(m_label_description, StringDefinitions.DESCRIPTIONS_ADVISOR_GACHA[lineage]);
		AdvisorManager.get_num_advisors_unlocked(FestivalManager.ActiveFestival, true, out min, out max);
		UIHelper.set_progress(m_label_festival_count, min, max);
		UIHelper.set_timer(m_label_timer_festival, FestivalManager.SecondsRemaining);
		NGUITools.SetActive(m_display_festival, FestivalManager.FeatureState == FeatureState.Active);
		StartCoroutine(timer_coroutine());
	}

	protected override void fetch_products()
	{ m_products = ProductManager.ProductsAdvisorGachaSpin; }

	protected override void fetch_seconds()
	{
		// Prefers the first spin product's remaining seconds. When that is zero or less and a
		// festival is running, the festival's remaining seconds are used instead. With no
		// products, m_seconds keeps whatever value it already had.
		if (m_products != null && m_products.Length > 0)
		{ m_seconds = (m_products[0] as ProductAdvisorGachaSpin).SecondsRemaining; }
		if (m_seconds <= 0 && FestivalManager.SecondsRemaining > 0)
		{ m_seconds = FestivalManager.SecondsRemaining; }
	}

	protected override void on_timer_changed()
	{
		base.on_timer_changed();
		UIHelper.set_timer(m_label_timer_festival, FestivalManager.SecondsRemaining);
	}

	private void fetch_showcase_advisors()
	{
		if (!IsShowing) { m_showcase_advisors = new AdvisorBase[0]; }
		var advisors	= AdvisorManager.get_advisors(KingdomManager.ActiveLineage, true);
		var list		= new System.Collections.Generic.List<AdvisorBase>(advisors.Count);
		for (int i = 0; i < advisors.Count; ++i)
		{
			var advisor = advisors[i];
			// Only gacha advisors qualify. A festival advisor qualifies only while the festival
			// feature is active and its festival is the active one. Every remaining candidate must
			// reach m_min_showcase_rarity and not be hidden.
			if (!advisor.IsGacha)														{ continue; }
			if (advisor.FestivalType != FestivalType.Invalid && (FestivalManager.FeatureState != FeatureState.Active ||
																 advisor.FestivalType != FestivalManager.ActiveFestival))
			{ continue; }
			if (advisor.Rarity >= m_min_showcase_rarity && !advisor.IsHidden)			{ list.Add(advisor); }
		}
		m_showcase_advisors = list.ToArray();
	}

	private void populate_showcase()
	{
		// The list is shuffled in place on every show, so the starting pair varies. Widgets with
		// no advisor at their index are hidden.
		m_showcase_advisors.shuffle();
		for (int i = 0; i < m_showcase_widgets.Length; i++)
		{
			if (m_showcase_advisors.is_index_valid(i))
			{ m_showcase_widgets[i].populate(m_showcase_advisors[i]); }
			else
			{ NGUITools.SetActive(m_showcase_widgets[i], false); }
		}
	}

	private IEnumerator showcase_coroutine()
	{
		// The rotation needs at least one advisor and exactly two widgets, so one widget is shown
		// while the other is repopulated.
		if (m_showcase_advisors.Length == 0)	{ yield break; }
		if (m_showcase_widgets.Length != 2)		{ yield break; }
		// Because the loop pre-increments, the first swap uses this index plus one. For example,
		// with 5 advisors it starts at 2 and first shows advisor 3. With 1 advisor, every swap
		// reuses advisor 0.
		var advisor_index						= m_showcase_widgets.Length % m_showcase_advisors.Length;
		var widget_index						= 0;
		var wait_for_delay						= new WaitForSeconds(m_showcase_delay);
		while (true)
		{
			// Widget indices alternate 1, 0, 1, and so on. The current widget plays its animation
			// with false, one UI refresh is awaited, and then the other widget plays with true and
			// receives the next advisor.
			widget_index						= ++widget_index % m_showcase_widgets.Length;
			advisor_index						= ++advisor_index % m_showcase_advisors.Length;
			m_showcase_widgets[widget_index].play_showcase_animation(false);
			yield return UIManager.WAIT_FOR_UI_REFRESH;
			var other							= widget_index == 0 ? 1 : 0;
			m_showcase_widgets[other].play_showcase_animation(true);
			m_showcase_widgets[other].populate(m_showcase_advisors[advisor_index]);
			yield return wait_for_delay;
		}
	}

	private WidgetScrollableAdvisorShowcase[] m_showcase_widgets;
	private AdvisorBase[] m_showcase_advisors;

    protected override void Awake()
    {
		base.Awake();
		// The showcase list is built only here, so later shows just reshuffle the same advisors.
		fetch_showcase_advisors();
		m_showcase_widgets					= m_display_showcase.GetComponentsInChildren<WidgetScrollableAdvisorShowcase>(true);
    }
}
