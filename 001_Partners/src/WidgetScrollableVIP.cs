/*
 * Row widget for one VIP level. WidgetData wraps a level number, sorts by it, and builds its
 * localized title and perk description from VIP manager values. populate compares the level with
 * the player's VIP level to toggle the locked or current display, the background, the stars and
 * the unlock text.
 */
using UnityEngine;
using System.Text;

public class WidgetScrollableVIP : WidgetScrollable
{
	#region Classes
	/// <summary>
	/// The level serves as sort weight, unique ID and title argument.
	/// </summary>
	public class WidgetData : ISortable
	{
		private string m_display_name;
		private string m_description;
		
		public WidgetData(int level)
		{
			Level = SortWeight = level;
		}

		public int Level { get; private set;}
		public int SortWeight { get; private set;}

		public string DisplayName
		{
			get
			{
				// Built on first access and cached for the object's lifetime.
				if (m_display_name == null)
				{
					m_display_name = Localization.Format("LABEL_LEVEL", Level.ToString());
				}
				return m_display_name;
			}
		}

		public string UniqueID
		{
			get
			{
				return Level.ToString();
			}
		}

		public string Description
		{
			get
			{
				// Each perk line is added only when its value for this level is positive, and the
				// maximum level also gets the infinite-time line. The trailing newline is trimmed.
				// The text is cached, so later changes to VIP values or the prestige currency are
				// not reflected.
				if (m_description == null)
				{
					StringBuilder ret = new StringBuilder(100);

					//currency premium
					double coefficient_currency_premium = VIPManager.get_coefficient_currency_premium(Level);
					if (coefficient_currency_premium > 0)
					{
						ret.AppendLine(Localization.Format("DESCRIPTION_VIP_LEVEL_CURRENCY_PREMIUM", StringDefinitions.build_percent(coefficient_currency_premium, 0)));
					}

					//currency prestige
					double coefficient_currency_prestige = VIPManager.get_coefficient_currency_prestige(Level);
					if (coefficient_currency_prestige > 0)
					{
						ret.AppendLine(Localization.Format("DESCRIPTION_VIP_LEVEL_CURRENCY_PRESTIGE", StringDefinitions.build_percent(coefficient_currency_prestige, 0), StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige]));
					}

					//crate keys
					int num_crate_keys = VIPManager.get_num_crate_keys(Level);
					if (num_crate_keys > 0)
					{
						ret.AppendLine(Localization.Format("DESCRIPTION_VIP_LEVEL_NUM_CRATE_KEY", StringDefinitions.build_string(PlayerResourceType.CrateKey, num_crate_keys)));
					}

					//offline income
					double coefficient_offline_income = VIPManager.get_coefficient_offline_income(Level);
					if (coefficient_offline_income > 0)
					{
						ret.AppendLine(Localization.Format("DESCRIPTION_VIP_LEVEL_OFFLINE_INCOME", StringDefinitions.build_percent(coefficient_offline_income, 0)));
					}

					//lucky event
					double seconds_lucky_event = VIPManager.get_seconds_lucky_event(Level);
					if (seconds_lucky_event > 0)
					{
						ret.AppendLine(Localization.Format("DESCRIPTION_VIP_LEVEL_LUCKY_EVENT", StringDefinitions.double_to_string(seconds_lucky_event), Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value)));
					}

					//infinite daily challenges
					if (Level == VIPManager.MaxLevel)
					{
						ret.AppendLine(Localization.Get("DESCRIPTION_VIP_INFINITE_TIME"));
					}
					
					m_description = ret.ToString().Trim();
				}
				return m_description;
			}
		}
	}
	#endregion
	
	#region Variables
	[SerializeField]
	private GameObject m_display_locked;

	[SerializeField]
	private GameObject m_display_unlocked;
	
	[SerializeField]
	private GameObject[] m_displays_background;
	
	[SerializeField]
	private GameObject[] m_displays_star;
	
	[SerializeField]
	private UIGrid m_grid_stars;
	
	[SerializeField]
	private UILabel m_label_description;
	
	[SerializeField]
	private UILabel m_label_level;
	
	[SerializeField]
	private UILabel m_label_unlock;

	private WidgetData m_data;
	#endregion
	
	#region Properties
	public override ISortable Data
	{
		get
		{
			return m_data;
		}
	}
	#endregion
	
	#region Public Functions
	public override void populate(object data)
	{
		m_data = data as WidgetData;
		
		//validation
		if (m_data == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		NGUITools.SetActive(gameObject, true);
		
		//display
		NGUITools.SetActive(m_display_locked, m_data.Level > VIPManager.Level);
		NGUITools.SetActive(m_display_unlocked, m_data.Level == VIPManager.Level);
		
		//displays
		for (int i = 0, imax = m_displays_background.Length; i < imax; ++i)
		{
			// Background i belongs to level i + 1; a level beyond the array length shows no
			// background.
			NGUITools.SetActive(m_displays_background[i], m_data.Level == i + 1);
		}
		
		//stars
		for (int i = 0, imax = m_displays_star.Length; i < imax; ++i)
		{
			// Shows one star per level up to the array length, so level 3 activates stars 0 to 2;
			// Reposition then lays out the active stars.
			NGUITools.SetActive(m_displays_star[i], m_data.Level > i);
		}
		m_grid_stars.Reposition();
		
		//labels
		if (m_data.Level == 1)
		{
			UIHelper.set_loc(m_label_unlock, "PHRASE_VIP_UNLOCK_WITH_PURCHASE");
		}
		else if (m_data.Level <= VIPManager.MaxLevel)
		{
			UIHelper.set_loc(m_label_unlock, "PHRASE_VIP_UNLOCK_POINTS", VIPManager.get_required_points(m_data.Level).ToString());
		}
		else
		{
			UIHelper.set_value(m_label_unlock, string.Empty);
		}
		UIHelper.set_value(m_label_level, m_data.DisplayName);
		UIHelper.set_value(m_label_description, m_data.Description);
	}

    public override void refresh()
    {
        if (m_data == null)
        {
            return;
        }
    }
	#endregion
}
