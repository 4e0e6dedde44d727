/// <summary>
/// Schedules a reminder that the player can afford a prestige perk and names that lineage's
/// prestige currency in the ticker text. IsSchedulable searches the lineages in list order from
/// index 1 and stores the first one with a qualifying perk in m_lineage_type. TickerText reads that
/// field, so the text is meaningful only after IsSchedulable has run; otherwise it is null.
/// </summary>
public class GameNotificationLeftWithoutPerks : GameNotificationImmediate
{
    /// <summary>
    /// Written only by IsSchedulable; stays Invalid when no lineage qualifies.
    /// </summary>
    private LineageType m_lineage_type = LineageType.Invalid;

    public override string TickerText
    {
        get
        {
            if (m_lineage_type == LineageType.Invalid)
            {
                return null;
            }

            return Localization.Format("NOTIFICATION_LEFT_WITHOUT_PERKS", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[KingdomManager.CURRENCY_PRESTIGE[m_lineage_type]]);
        }
    }

    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutPerks; } }
    public override bool IsSchedulable
    {
        get
        {
            // Cleared first so that a lineage from an earlier call never survives a false result.
            m_lineage_type = LineageType.Invalid;
            if (!IsAvailable)
            {
                return false;
            }

            // Index 0 of the lineage list is never examined.
            for (int a = 1; a < EnumList.LINEAGE_TYPE.Length; a++)
            {
                LineageType lineage_type = EnumList.LINEAGE_TYPE[a];
                // is_perk_relevent compares against m_lineage_type, so it holds the searched
                // lineage while searching and is reset when that lineage has no match.
                m_lineage_type = lineage_type;
                if (PerkManager.get_perks(lineage_type).Find(x => is_perk_relevent(x)) != null)
                {
                    break;
                }
                m_lineage_type = LineageType.Invalid;
            }

            return m_lineage_type != LineageType.Invalid;
        }
    }

    private bool IsAvailable
    {
        get
        {
            return ABVariables.NOTIFICATIONS_LEFT_WITHOUT_PERKS.Value;
        }
    }

    /// <summary>
    /// A perk qualifies only if it applies to no specific kingdom, is not yet active, has a
    /// coefficient-adjusted requirement paid in the searched lineage's prestige currency, and the
    /// player holds that amount.
    /// </summary>
    private bool is_perk_relevent(PerkPrestige perk)
    {
        if (perk.KingdomType != KingdomType.Invalid)
        {
            return false;
        }

        if (perk.IsActive)
        {
            return false;
        }

        PlayerResourceChangeData requirement = perk.get_requirement(apply_coefficients: true);
        if (requirement.PlayerResourceType != KingdomManager.CURRENCY_PRESTIGE[m_lineage_type])
        {
            return false;
        }

        if (!PlayerResourceManager.has_amount(requirement))
        {
            return false;
        }

        return true;
    }
}
