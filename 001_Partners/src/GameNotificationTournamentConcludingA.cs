/*
 * Schedules a tournament notification while the tournament is active. It fires one hour before the
 * remaining time ends: with 3 hours left it fires in 2 hours, and with under an hour left it fires
 * in 30 seconds.
 */
using System;

public class GameNotificationTournamentConcludingA : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.TournamentConcludingA]; } }
	public override NotificationType NotificationType { get { return NotificationType.TournamentConcludingA; } }
	public override bool IsSchedulable { get { return (TournamentManager.FeatureState == FeatureState.Active); } }
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, TournamentManager.SecondsRemaining - (60 * 60))); } }
}
