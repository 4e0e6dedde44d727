/*
 * Serialized village festival that keys itself by FestivalType and lists objectives, decorations
 * and per-tier reward currency. Its save key is "Festival::" plus the cached type name, and setup
 * and clear_data hand that key to each objective. The lookups scan arrays linearly and return the
 * first match or null.
 */
using UnityEngine;

// This defines a festival for the village mode
[System.Serializable]
public class FestivalDefinition : DefinitionBase
{
	/// <summary>
	/// Pairs a TierType with the currency granted for that tier; its ID and sort weight come from
	/// the tier.
	/// </summary>
	[System.Serializable]
	public class RewardCurrency : DefinitionBase
	{
		[SerializeField]
		private PlayerResourceChangeData m_currency = null;
		[SerializeField]
		private TierType m_tier_type = TierType.Invalid;

		public override string UniqueID
		{
			get { return EnumCache.TIER_TYPE[m_tier_type]; }
		}

		public override int SortWeight
		{
			get { return (int)m_tier_type; }
			set {}
		}

		public TierType TierType
		{
			get { return m_tier_type; }
		}

		public PlayerResourceChangeData Currency
		{
			get { return m_currency; }
		}
	}

	[SerializeField]
	private FestivalType m_festival_type = FestivalType.Invalid;
	[SerializeField]
	private string m_display_name = null;
	[SerializeField]
	private FestivalObjective[] m_objectives = null;
	[SerializeField]
	private RewardCurrency[] m_reward_currency = null;
	[SerializeField]
	private DecorationDefinition[] m_decorations = null;

	public override string UniqueID
	{
		get { return EnumCache.FESTIVAL_TYPE[m_festival_type]; }
	}

	public override int SortWeight
	{
		get { return (int)m_festival_type; }
		set {}
	}

	public override string DisplayName
	{
		get { return m_display_name; }
	}

	public FestivalType FestivalType
	{
		get { return m_festival_type; }
	}
	
	public PlayerResourceType PlayerResourceType
	{
		// Resolved through FestivalManager's per-festival currency table rather than serialized
		// here.
		get { return FestivalManager.CURRENCY_FESTIVAL[m_festival_type]; }
	}

	public FestivalObjective[] Objectives
	{
		get { return m_objectives; }
	}

	public DecorationDefinition[] Decorations
	{
		get { return m_decorations; }
	}

	//--------------------------------------------------
	public override void editor_validate()
	{
		// Array.ForEach throws ArgumentNullException on a null array, so these empty loops make
		// validation fail when either array is unset.
		System.Array.ForEach(m_objectives, x => {});
		System.Array.ForEach(m_decorations, x => {});

		// A decoration's sort weight is its DecorationType value, so this orders decorations by
		// type.
		SortingHelper.sort(m_decorations, SortType.Weight);
	}

	//--------------------------------------------------
	public void setup()
	{
		// Computed once so every objective shares the same festival key.
		string save_key = get_save_key();

		for (int i = 0; i < m_objectives.Length; i++)
		{
			m_objectives[i].setup(m_festival_type, save_key);
		}
	}

	//--------------------------------------------------
	public void clear_data()
	{
		string save_key = get_save_key();

		for (int i = 0; i < m_objectives.Length; i++)
		{
			m_objectives[i].clear_data(save_key);
		}
	}

	//--------------------------------------------------
	public ResourceID get_resource_id(DecorationType decoration_type)
	{
		for (int i = 0; i < m_decorations.Length; i++)
		{
			DecorationDefinition decor = m_decorations[i];
			// Returns the first decoration of the type, or null when none matches.
			if (decor.DecorationType == decoration_type)
			{
				return decor.ResourceID;
			}
		}

		return null;
	}

	//--------------------------------------------------
	public PlayerResourceChangeData get_reward_currency(TierType tier_type)
	{
		for (int i = 0; i < m_reward_currency.Length; i++)
		{
			RewardCurrency currency = m_reward_currency[i];
			// The first entry for the tier wins; null if the tier has none.
			if (currency.TierType == tier_type)
			{
				return currency.Currency;
			}
		}

		return null;
	}

	//--------------------------------------------------
	public string get_save_key()
	{
		// A festival type cached as "Spring" gives "Festival::Spring".
		return "Festival::" + EnumCache.FESTIVAL_TYPE[m_festival_type];
	}
}
