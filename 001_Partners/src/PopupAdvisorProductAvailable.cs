/*
 * Popup previewing an advisor's next level. show takes the advisor from its arguments, clears
 * IsDeclined and runs the base show. on_show_start compares current- and next-level values, fills
 * the passive-bonus and per-perk delta labels, shows the star for the advisor's rarity and
 * repositions the grids. The dismiss button marks the popup declined; the shop button closes it,
 * opens the advisor shop and raises on_shop_click_event.
 */
using UnityEngine;
using System;

public class PopupAdvisorProductAvailable : PopupBase
{
	public AdvisorBase Advisor { get; private set; }

	[SerializeField] private WidgetScrollableAdvisor m_widget_advisor;

	[SerializeField] private UIGrid m_grid_perk_labels;
	[SerializeField] private UIGrid m_grid_perk_sprites;

	[SerializeField] private UILabel m_label_passive;
	[SerializeField] private UILabel m_label_passive_delta;
	[SerializeField] private UILabel[] m_label_perk_description;
	[SerializeField] private UILabel[] m_label_perk_value_delta;

	[SerializeField] private GameObject[] m_icons_star;

	private WidgetIcon2D[] m_sprites_perks;
	private double[] m_perk_values_current;
	private double[] m_perk_values_next;
	
	public static event Action on_shop_click_event;

	/// <summary>
	/// Reset on each show and set only by on_dismiss_click, so closing through the shop button
	/// leaves it false.
	/// </summary>
	public bool IsDeclined { get; private set; }

	public override void show(params System.Object[] args)
	{
		if(args.Length > 0)
			invoke_show(GameHelperTycoon.get<AdvisorBase>(args), args);
		else
			{ /* Do nothing. Right now this is ONLY called from .invoke_show */ }
	}

	public void on_dismiss_click()
	{
		IsDeclined = true;
		dismiss();
	}
	
	public void on_shop_click()
	{
		dismiss();
		ScreenManager.show<ScreenShop>(ProductShop.Variant.AdvisorOne, UIShowSource.PopupAdvisorProductAvailableButton);

		if(on_shop_click_event != null)
			on_shop_click_event();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// A show without an advisor closes at once.
		if(Advisor == null)
		{
			dismiss();
			return;
		}

		// Store current and next level perk values to calculate the deltas
		calculate_perks();

		double passive = Advisor.get_total_value(PerkType.AdvisorPassiveBonus, KingdomManager.ActiveLineage);
		// Both levels add the same passive perk total and are scaled to percent, e.g. bonuses 0.10
		// and 0.15 with passive 0.05 show "+5%" and "20%".
		double passive_current = (AdvisorManager.get_level_bonus(Advisor.Level) + passive) * 100;
		double passive_next = (AdvisorManager.get_level_bonus(Advisor.Level + 1) + passive) * 100;
		
		UIHelper.set_value(m_label_passive_delta, string.Format("+{0}%", StringDefinitions.double_to_string(passive_next - passive_current)));
		UIHelper.set_value(m_label_passive, string.Format("{0}%", StringDefinitions.double_to_string(passive_next)));

		m_widget_advisor.populate(Advisor);

		// All rows are hidden first, so rows beyond this advisor's perk count stay hidden.
		NGUITools.SetActive(m_label_perk_description, false);
		NGUITools.SetActive(m_label_perk_value_delta, false);
		NGUITools.SetActive(m_sprites_perks, false);

		// The label arrays and m_sprites_perks need at least as many entries as Advisor.Perks, or
		// indexing throws IndexOutOfRangeException.
		for(int i = 0; i < Advisor.Perks.Length; ++i)
		{
			// Activate perk labels / perk sprites as each is populated
			NGUITools.SetActive(m_label_perk_description[i], true);
			NGUITools.SetActive(m_label_perk_value_delta[i], true);
			NGUITools.SetActive(m_sprites_perks[i], true);
	
			// Populate the perk label
			double perk_current = m_perk_values_next[i] - m_perk_values_current[i];
			UIHelper.set_value(m_label_perk_value_delta[i], string.Format("+{0}", StringDefinitions.double_to_string(perk_current)));
			UIHelper.set_value(m_label_perk_description[i], Advisor.Perks[i].get_description(Advisor.Level + 1));
			m_sprites_perks[i].change_sprite(Advisor.Perks[i].SpriteName);
		}
		
		// Activate the star sprites
		for(int i = 0; i < m_icons_star.Length; ++i) NGUITools.SetActive(m_icons_star[i], i == (int)Advisor.Rarity);

		m_grid_perk_labels.Reposition();
		m_grid_perk_sprites.Reposition();
	}
	
	/// <summary>
	/// Calculates the perks for both current and next level of the advisor.
	/// </summary>	
	private void calculate_perks()
	{
		int num_perks = Advisor.Perks.Length;
		
		m_perk_values_current = new double[num_perks];
		m_perk_values_next = new double[num_perks];
		
		for(int i = 0; i < num_perks; ++i)
		{
			m_perk_values_current[i] = Advisor.Perks[i].get_value(Advisor.Level);
			m_perk_values_next[i] = Advisor.Perks[i].get_value(Advisor.Level + 1);

			// Percent perks are scaled by 100 so their deltas read as percentage points.
			if(Advisor.Perks[i].IsPercent)
			{
				m_perk_values_current[i] *= 100;
				m_perk_values_next[i] *= 100;
			}
		}
	}

	private void invoke_show(AdvisorBase advisor, params System.Object[] args)
	{
		IsDeclined = false;
		Advisor = advisor;
		base.show(args);
	}

	protected override void Awake()
	{
		base.Awake();

		// The sorted order of the grid's direct children decides which icon pairs with perk i.
		m_sprites_perks = GameHelper.get_sorted_components_in_direct_children<WidgetIcon2D>(m_grid_perk_sprites, true);
	}
}
