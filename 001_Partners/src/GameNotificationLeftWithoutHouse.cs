/// <summary>
/// Allows the left-without-house notification when its A/B flag is on and BuildingManager finds an
/// affordable house in the active lineage; the first franchise also counts as a house here.
/// </summary>
public class GameNotificationLeftWithoutHouse : GameNotificationImmediate
{
    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutHouse]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutHouse; } }
    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_HOUSE.Value)
            {
                return false;
            }

            return BuildingManager.get_affordable_house(KingdomManager.ActiveLineage, include_first_franchise: true) != null;
        }
    }
}
