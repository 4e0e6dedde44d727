/*
 * Schedules a notification during the concluding state, and only while an unclaimed reward exists.
 * It fires 24 hours before the remaining time ends, or in 30 seconds if less than a day remains.
 */
using System;

public class GameNotificationTournamentConcludingB : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.TournamentConcludingB]; } }
	public override NotificationType NotificationType { get { return NotificationType.TournamentConcludingB; } }
	public override bool IsSchedulable { get { return (TournamentManager.FeatureState == FeatureState.Concluding && TournamentManager.get_unclaimed_reward() != null); } }
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, TournamentManager.SecondsRemaining - (60 * 60 * 24))); } }
}
