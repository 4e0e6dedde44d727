/*
 * Schedules a tournament notification only while the tournament is in preview. It fires when the
 * remaining time runs out, and never sooner than 30 seconds from now.
 */
using System;

public class GameNotificationTournamentActive : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.TournamentActive]; } }
	public override NotificationType NotificationType { get { return NotificationType.TournamentActive; } }
	public override bool IsSchedulable { get { return (TournamentManager.FeatureState == FeatureState.Preview); } }
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, TournamentManager.SecondsRemaining)); } }
}
