/// <summary>
/// Allows the left-without-offer-wall-rewards notification when its A/B flag is on and
/// IncentivizeManager holds at least one Tapjoy offer wall reward entry.
/// </summary>
public class GameNotificationLeftWithoutOfferWallRewards : GameNotificationImmediate
{
    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutOfferWallRewards]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutOfferWallRewards; } }
    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_OFFERWALL_REWARDS.Value)
            {
                return false;
            }

            return IncentivizeManager.TapjoyOfferWallRewards.Count > 0;
        }
    }
}
