/*
 * Schedules a notification during the concluding state, and only while an unclaimed reward exists.
 * It fires one hour before the remaining time ends, or in 30 seconds if less than an hour remains.
 */
using System;

public class GameNotificationTournamentConcludingC : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.TournamentConcludingC]; } }
	public override NotificationType NotificationType { get { return NotificationType.TournamentConcludingC; } }
	public override bool IsSchedulable { get { return (TournamentManager.FeatureState == FeatureState.Concluding && TournamentManager.get_unclaimed_reward() != null); } }
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, TournamentManager.SecondsRemaining - (60 * 60))); } }
}
