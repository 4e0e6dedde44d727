/*
 * Fills labels and sprites with a tournament league's name, sub-tier, tier type and tier icon,
 * showing the current league whenever it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetTournamentLeague : MonoBehaviour
{
	/// <summary>
	/// One icon sprite per tier; a tier missing from this table throws on lookup in show.
	/// </summary>
	private static readonly Dictionary<TierType, string> SPRITE_NAMES = new Dictionary<TierType, string>()
	{
		{ TierType.Bronze, "IconTournamentLeagueBronze" },
		{ TierType.Silver, "IconTournamentLeagueSilver" },
		{ TierType.Gold, "IconTournamentLeagueGold" },
		{ TierType.Platinum, "IconTournamentLeaguePlatinum" },
	};

	[SerializeField] private UILabel[] m_labels_display_name = null;
	[SerializeField] private UILabel[] m_labels_sub_tier = null;
	[SerializeField] private UILabel[] m_labels_tier_type = null;
	[SerializeField] private UISprite[] m_sprites = null;

	public void show()
	{
		show(TournamentManager.CurrentLeague);
	}

	public void show(TournamentLeauge tournament_league)
	{
		// A null or invalid league leaves every label and sprite as it was.
		if (tournament_league == null || !tournament_league.IsValid)
		{
			return;
		}

		UIHelper.set_value(m_labels_display_name, tournament_league);
		// Sub-tier and tier names come from shared lookup tables keyed by the league's values.
		UIHelper.set_value(m_labels_sub_tier, StringDefinitions.DISPLAY_NAMES_SUB_TIER[tournament_league.SubTier]);
		UIHelper.set_value(m_labels_tier_type, StringDefinitions.DISPLAY_NAMES_TIER_TYPE[tournament_league.TierType]);
		UIHelper.set_sprite(m_sprites, SPRITE_NAMES[tournament_league.TierType]);
	}

	private void OnEnable()
	{
		show();
	}
}
