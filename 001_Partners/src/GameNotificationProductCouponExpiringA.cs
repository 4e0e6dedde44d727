/*
 * Schedules the first coupon-expiry warning while a coupon is available with over 30 seconds left,
 * aiming for two hours before expiry.
 */
using System;

public class GameNotificationProductCouponExpiringA : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.ProductCouponExpiringA]; } }
	public override NotificationType NotificationType { get { return NotificationType.ProductCouponExpiringA; } }
	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_COUPON_EXPIRING_A.Value)
			{
				return false;
			}
			return (ProductCoupon.IsAvailable && ProductCoupon.SecondsRemaining > 30);
		}
	}
	/// <summary>
	/// Never sooner than 30 seconds: with 3 hours left it fires in 1 hour, and with 1 hour left it
	/// fires in 30 seconds.
	/// </summary>
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, ProductCoupon.SecondsRemaining - (60 * 60 * 2))); } }
}
