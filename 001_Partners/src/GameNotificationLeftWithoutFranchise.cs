/// <summary>
/// Allows the left-without-franchise notification only when its A/B flag is on and the next
/// unpurchased franchise building exists, is unlocked and reports valid upgrade info.
/// </summary>
public class GameNotificationLeftWithoutFranchise : GameNotificationImmediate
{
    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutFranchise]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutFranchise; } }
    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_FRANCHISE.Value)
            {
                return false;
            }

            BuildingBase building = BuildingManager.get_unpurchased_building(BuildingType.Franchise);
            // A missing franchise or a locked one leaves nothing to remind about.
            if (building == null || !building.IsUnlocked)
            {
                return false;
            }

            return building.get_upgrade_info().IsValid;
        }
    }
}
