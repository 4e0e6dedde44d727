/*
 * Schedules the second coupon-expiry warning under the same availability rule as the first
 * warning, but aims for fifteen minutes before expiry and reuses the first warning's alert id.
 */
using System;

public class GameNotificationProductCouponExpiringB : GameNotificationBase
{
	private const double SECONDS_FIFTEEN_MINUTES = 60 * 15;
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.ProductCouponExpiringA]; } }
	public override NotificationType NotificationType { get { return NotificationType.ProductCouponExpiringB; } }
	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_COUPON_EXPIRING_B.Value)
			{
				return false;
			}
			return (ProductCoupon.IsAvailable && ProductCoupon.SecondsRemaining > 30);
		}
	}
	/// <summary>
	/// With 20 minutes left it fires in 300 seconds; with 10 minutes left the clamp gives 30
	/// seconds.
	/// </summary>
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, ProductCoupon.SecondsRemaining - SECONDS_FIFTEEN_MINUTES)); } }
}
