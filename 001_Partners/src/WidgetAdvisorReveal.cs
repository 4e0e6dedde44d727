/*
 * Presents an advisor on a reveal screen and steps its display from the previous level to the
 * current one. populate fills in the portrait, name, perk descriptions, perk icons, level widget
 * and rarity star. Through calculate_perks it also records each perk's value before and after a
 * gacha level-up in two parallel arrays. The reveal and increment_ methods are called afterwards
 * to play the rarity sound, animate the passive bonus, show per-perk deltas and fill the XP bar.
 * They read the advisor and arrays that populate stored, so populate must run first, and Awake
 * caches the perk icons before any of this.
 */
using UnityEngine;


public class WidgetAdvisorReveal : MonoBehaviour
{
	#region Fields

	[SerializeField] private GameObject m_display_max_level;
	[SerializeField] private GameObject m_display_standard;

	[SerializeField] private WidgetAdvisorLevel m_widget_level;

	[SerializeField] private Transform m_portrait_attach;

	[SerializeField] private UIGrid m_grid_perk_labels;
	[SerializeField] private UIGrid m_grid_perk_sprites;
	[SerializeField] private UILabel m_label_passive;
	[SerializeField] private UILabel m_label_passive_delta;
	[SerializeField] private UILabel[] m_label_name;
	[SerializeField] private UILabel[] m_label_perk_description;
	[SerializeField] private UILabel[] m_label_perk_value_delta;
	[SerializeField] private GameObject[] m_icons_star;

	[SerializeField] private float m_frame_delta_passive = 0.1f;

	private AdvisorBase m_advisor;

	private WidgetIcon2D[] m_sprites_perks;

	/// <summary>
	/// Perk values at the level before the reveal and at the current level, indexed like the
	/// advisor's perks; percent perks are stored multiplied by 100.
	/// </summary>
	private double[] m_perk_values_previous;
	private double[] m_perk_values_current;

	#endregion Fields

	#region Public Methods

	public void reveal()
	{
		// Nothing is revealed until populate has stored a non-null advisor.
		if (m_advisor == null)
		{
			return;
		}

		NGUITools.SetActive(this, true);

		switch (m_advisor.Rarity)
		{
			case AdvisorRarity.OneStar:
			SoundManager.play_sound(SoundType.UIAdvisorWheelReveal1);
			break;

			case AdvisorRarity.TwoStar:
			SoundManager.play_sound(SoundType.UIAdvisorWheelReveal2);
			break;

			case AdvisorRarity.ThreeStar:
			SoundManager.play_sound(SoundType.UIAdvisorWheelReveal3);
			break;

			case AdvisorRarity.FourStar:
			SoundManager.play_sound(SoundType.UIAdvisorWheelReveal4);
			break;

			case AdvisorRarity.FiveStar:
			SoundManager.play_sound(SoundType.UIAdvisorWheelReveal5);
			break;
		}

		m_grid_perk_labels.Reposition();
		m_grid_perk_sprites.Reposition();
	}

	public void populate(AdvisorBase advisor)
	{
		m_advisor = advisor;

		if (m_advisor == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		NGUITools.SetActive(gameObject, true);

		// Every perk description and delta label starts hidden; descriptions for existing perks
		// are shown again below, and deltas appear only through increment_perk_value.
		NGUITools.SetActive(m_label_perk_description, false);
		NGUITools.SetActive(m_label_perk_value_delta, false);

		UIHelper.attach_advisor_portrait(m_portrait_attach, m_advisor);
		UIHelper.set_value(m_label_name, m_advisor.DisplayName);

		// Must run before the level widget and descriptions, which both depend on whether this
		// reveal counts as a level-up.
		bool advisor_higher_level = calculate_perks();

		// Non-gacha advisors, and any advisor while the gacha holds a duplicate refund, take the
		// plain populate path; only other gacha results pass the level-up flag to the level
		// widget.
		if (!m_advisor.IsGacha || AdvisorManager.Gacha.DuplicateRefund != null)
		{
			m_widget_level.populate(m_advisor);
		}
		else
		{
			m_widget_level.prepopulate(m_advisor, advisor_higher_level);
		}

		// Descriptions start at the previous level so increment_perk_value can later switch them
		// to the current one; the description label array needs at least as many entries as the
		// advisor has perks.
		for (int i = 0; i < m_advisor.Perks.Length; ++i)
		{
			NGUITools.SetActive(m_label_perk_description[i], true);
			UIHelper.set_value(m_label_perk_description[i], m_advisor.Perks[i].get_description(m_advisor.Level - (advisor_higher_level ? 1 : 0)));
		}

		if (m_sprites_perks != null)
		{
			for (int i = 0; i < m_sprites_perks.Length; ++i)
			{
				if (m_sprites_perks[i] == null)
				{
					continue;
				}

				// Icons beyond the advisor's perk count are hidden; a null perk within range is
				// still shown, with an empty sprite name.
				NGUITools.SetActive(m_sprites_perks[i], m_advisor.Perks.is_index_valid(i));

				if (m_advisor.Perks.is_index_valid(i))
				{
					m_sprites_perks[i].change_sprite(m_advisor.Perks[i] != null ? m_advisor.Perks[i].SpriteName : string.Empty);
				}
			}
		}

		NGUITools.SetActive(m_display_max_level, m_advisor.IsMaxLevel);
		NGUITools.SetActive(m_display_standard, !m_advisor.IsMaxLevel);

		// Only the star icon whose index equals the rarity's integer value stays active.
		for (int i = 0; i < m_icons_star.Length; ++i)
		{
			NGUITools.SetActive(m_icons_star[i], (i == (int)m_advisor.Rarity));
		}

		m_grid_perk_labels.Reposition();
		m_grid_perk_sprites.Reposition();
	}

	public void increment_passive_bonus()
	{
		// Shows the passive bonus rising from the previous level to the current one, e.g. level
		// bonuses 0.10 and 0.15 with a 0.05 perk total give 15% animated to 20%, with a +5% delta
		// label.
		double total_passive = m_advisor.get_total_value(PerkType.AdvisorPassiveBonus, KingdomManager.ActiveLineage);

		double passive1 = (AdvisorManager.get_level_bonus(m_advisor.Level - 1) + total_passive) * 100.0d;
		double passive2 = (AdvisorManager.get_level_bonus(m_advisor.Level) + total_passive) * 100.0d;

		UIHelper.set_value(m_label_passive_delta, string.Format("+{0}%", StringDefinitions.double_to_string(passive2 - passive1)));
		UIHelper.set_value(m_label_passive, string.Format("{0}%", StringDefinitions.double_to_string(passive1)));

		UIHelper.incrememnt_text(m_label_passive, passive1, passive2, "{0}%", m_frame_delta_passive);
	}

	public void increment_perk_value(int index)
	{
		// Both arrays come from calculate_perks; an index outside either one does nothing.
		if (!m_perk_values_current.is_index_valid(index) || !m_perk_values_previous.is_index_valid(index))
		{
			return;
		}

		// Unchanged perks keep their delta label hidden.
		if (m_perk_values_current[index] == m_perk_values_previous[index])
		{
			return;
		}

		NGUITools.SetActive(m_label_perk_value_delta[index], true);

		double delta_value = m_perk_values_current[index] - m_perk_values_previous[index];

		// Positive deltas get an explicit plus sign; negative ones are passed as a number so their
		// own minus sign shows.
		if (delta_value > 0.0d)
		{
			UIHelper.set_value(m_label_perk_value_delta[index], string.Format("+{0}", StringDefinitions.double_to_string(delta_value)));
		}
		else
		{
			UIHelper.set_value(m_label_perk_value_delta[index], delta_value);
		}

		// The description moves from the previous level's text to the current level's.
		UIHelper.set_value(m_label_perk_description[index], m_advisor.Perks[index].get_description(m_advisor.Level));

		m_grid_perk_labels.Reposition();
		m_grid_perk_sprites.Reposition();
	}

	public void increment_xp_bar()
	{
		if (m_widget_level != null)
		{
			// When the bar finishes, on_xp_bar_complete reads IsMaxLevel again to swap the
			// max-level and standard displays.
			m_widget_level.increment_xp_bar(on_xp_bar_complete);
		}
	}

	public void increment_xp_label()
	{
		if (m_widget_level != null)
		{
			m_widget_level.increment_xp_label();
		}
	}

	#endregion Public Methods

	#region Private Methods

	private bool calculate_perks()
	{
		// A level-up is assumed when a gacha advisor is above level zero with zero progress, e.g.
		// level 3 with progress 0 gives previous values at level 2 and current values at level 3;
		// otherwise both arrays hold the same level's values.
		bool advisor_higher_level = (m_advisor.Level > 0 && m_advisor.LevelProgress == 0.0f && m_advisor.IsGacha);
		int num_perks = m_advisor.Perks.Length;

		m_perk_values_previous = new double[num_perks];
		m_perk_values_current = new double[num_perks];

		for (int i = 0; i < num_perks; ++i)
		{
			m_perk_values_previous[i] = m_advisor.Perks[i].get_value(m_advisor.Level - (advisor_higher_level ? 1 : 0));
			m_perk_values_current[i] = m_advisor.Perks[i].get_value(m_advisor.Level);

			// Percent perks are scaled so 0.05 becomes 5 for display and delta arithmetic.
			if (m_advisor.Perks[i].IsPercent)
			{
				m_perk_values_previous[i] *= 100;
				m_perk_values_current[i] *= 100;
			}
		}

		return advisor_higher_level;
	}

	private void on_xp_bar_complete()
	{
		NGUITools.SetActive(m_display_max_level, m_advisor.IsMaxLevel);
		NGUITools.SetActive(m_display_standard, !m_advisor.IsMaxLevel);
	}

	private void Awake()
	{
		if (m_grid_perk_sprites != null)
		{
			// Cached once in the grid's sorted child order, so icon index i lines up with perk
			// index i.
			m_sprites_perks = m_grid_perk_sprites.get_sorted_components_in_direct_children<WidgetIcon2D>();
		}
	}

	#endregion Private Methods
}
