/*
 * Serializable table that groups weighted advisor rewards into puddles keyed by percentile and
 * picks a random advisor for a given percentile. A lookup scans the puddles in list order, takes
 * the first one whose percentile matches, and then makes a weighted random pick inside it. When no
 * puddle matches, or the pick yields nothing, the result is null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

[System.Serializable]
public class TournamentAdvisorPool
{
	#region Serialize Fields (private)

	[SerializeField] private List<Puddle> m_puddles = null;

	#endregion Serialize Fields

	#region Public Methods

	[Conditional("UNITY_EDITOR")]
	public void editor_validate()
	{
		m_puddles.ForEach(x =>
		{

		});
	}

	/// <summary>
	/// If two puddles share a percentile, only the first in the list is ever used.
	/// </summary>
	public AdvisorBase get_random_advisor(Percentile percentile)
	{
		for (int i = 0; i < m_puddles.Count; ++i)
		{
			Puddle puddle = m_puddles[i];

			if (puddle.Percentile == percentile)
			{
				return puddle.get_random_advisor();
			}
		}

		return null;
	}

	#endregion Public Methods

	#region Classes

	[System.Serializable]
	private class Puddle : DefinitionBase
	{
		#region Serialize Fields

		[SerializeField] private Percentile m_percentile = Percentile.Invalid;
		[SerializeField] private List<RewardAdvisor> m_advisors = null;

		#endregion Serialize Fields

		#region Properties

		public override string DisplayName
		{
			// The display name comes from the localization key mapped to this puddle's percentile.
			get { return Localization.Get(StringDefinitions.KEYS_DISPLAY_NAME_PERCENTILE[m_percentile]); }
		}

		public override int SortWeight
		{
			// Puddles sort by the integer value of their percentile, and assignments to SortWeight
			// are discarded.
			get { return (int)m_percentile; }
			set { }
		}

		public override string UniqueID
		{
			get { return string.Empty; }
		}

		public Percentile Percentile
		{
			get { return m_percentile; }
		}

		#endregion Properties

		#region Public Methods

		public override void editor_validate()
		{
			m_advisors.ForEach(x =>
			{

			});

			// The localized name is copied into the editor display name so the inspector list
			// shows each puddle's percentile.
			m_editor_display_name = DisplayName;
			AdvisorRarity rarity = m_advisors.Count > 0 ? m_advisors[0].editor_get_advisor().Rarity : AdvisorRarity.OneStar;
		}

		public AdvisorBase get_random_advisor()
		{
			// The weighted pick is made over this puddle's reward entries; a null entry yields a
			// null advisor.
			RewardAdvisor ra = WeightedObjectHelper.get_random_weighted_entry(m_advisors);

			return ra != null ? ra.Advisor : null;
		}

		#endregion Public Methods
	}

	#endregion Classes
}
