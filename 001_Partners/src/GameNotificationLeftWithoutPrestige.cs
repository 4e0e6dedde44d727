/// <summary>
/// Schedules a reminder that prestiging is worthwhile and names the chosen lineage's prestige
/// currency in plural form. IsSchedulable picks the first lineage from index 1 that has prestiged
/// at least once and for which PlayerManager does not judge a prestige at factor 1 premature.
/// TickerText reads that choice and returns null until one is made.
/// </summary>
public class GameNotificationLeftWithoutPrestige : GameNotificationImmediate
{
    private LineageType m_lineage_type = LineageType.Invalid;

    public override string TickerText
    {
        get
        {
            if (m_lineage_type == LineageType.Invalid)
            {
                return null;
            }

            return Localization.Format("NOTIFICATION_LEFT_WITHOUT_PRESTIGE", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.CURRENCY_PRESTIGE[m_lineage_type]]);
        }
    }

    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutPrestige; } }
    public override bool IsSchedulable
    {
        get
        {
            // Reset on each call so that a false result leaves the ticker text null.
            m_lineage_type = LineageType.Invalid;
            if (!IsAvailable)
            {
                return false;
            }

            for (int a = 1; a < EnumList.LINEAGE_TYPE.Length; a++)
            {
                LineageType lineage_type = EnumList.LINEAGE_TYPE[a];
                // Lineages that were never prestiged are skipped, so a player who has not
                // prestiged yet never gets this reminder.
                if (Statistics.get_num_prestiges(lineage_type) == 0)
                {
                    continue;
                }

                if (!PlayerManager.is_prestige_premature(lineage_type, 1f))
                {
                    m_lineage_type = lineage_type;
                    break;
                }
            }

            return m_lineage_type != LineageType.Invalid;
        }
    }

    private bool IsAvailable
    {
        get
        {
            return ABVariables.NOTIFICATIONS_LEFT_WITHOUT_PRESTIGE.Value;
        }
    }
}
