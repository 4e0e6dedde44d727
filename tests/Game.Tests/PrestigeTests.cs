using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>A first session played up to the prestige threshold: the first tutorials, the achievement hint
	/// (menu, achievements), then buying and upgrading the Dust Valley and Moto City franchises while the
	/// income comes in, until the soft currency earned is worth more than 10 Bizbots. Played once, then quit.</summary>
	public sealed class PrestigeFixture
	{
		public PlayerRun Earned { get; } = new PlayerRun();

		public PrestigeFixture()
		{
			List<string> commands = new List<string> { "wait 5", "click TutorialFranchise00 dismiss", "wait 2", "click TutorialFranchise01 on_socket_click", "wait 10", "click TutorialFranchise03 on_socket_click", "wait 5" };
			IEnumerable<string> upgrades = Enumerable.Range( 0, 8 ).Select( i => "click WidgetMapBuildingInfo#" + i + " on_for_sale_click" );
			for ( int round = 0; round < 20; round++ )
			{
				commands.AddRange( upgrades );
				commands.Add( "wait 120" );
				if ( round == 5 )
					commands.AddRange( new[] { "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_achievements_click", "wait 2", "click ScreenAchievements dismiss", "wait 2" } );
			}
			for ( int round = 0; round < 50; round++ )
			{
				commands.AddRange( upgrades.Concat( upgrades ) );
				commands.Add( "wait 1800" );
			}
			commands.Add( "quit" );
			Earned.play( commands.ToArray() );
		}

		/// <summary>A new start on a copy of the earned save.</summary>
		public PlayerRun copy()
		{
			return Earned.copy();
		}
	}

	/// <summary>Prestige, perks and rebuild, each from the start as a player runs them.</summary>
	public class PrestigeTests : IClassFixture<PrestigeFixture>
	{
		static readonly string[] PRESTIGE = { "wait 3", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_prestige_click", "wait 3", "screen",
			"click ScreenPrestige on_prestige_click", "wait 2", "screen", "click PopupPrestigeConfirmation on_reset_click", "wait 10", "screen" };

		readonly PrestigeFixture m_fixture;

		public PrestigeTests( PrestigeFixture fixture )
		{
			m_fixture = fixture;
		}

		static int number( string output, string pattern, int index = 0 )
		{
			return int.Parse( Regex.Matches( output, pattern )[index].Groups[1].Value );
		}

		[Fact]
		public void prestige_grants_the_bizbots_the_screen_offered_and_resets_the_empire_for_good()
		{
			PlayerRun run = m_fixture.copy();
			string output = run.play( PRESTIGE.Append( "quit" ).ToArray() );
			Assert.DoesNotContain( "Exception", output );
			int offered = number( output, @"label_amount: (\d+) Bizbots" );		// the confirmation
			Assert.True( offered >= 10, "the soft currency earned is worth " + offered + " Bizbots" );
			// Reset: the start cash grows 5% per Bizbot held ($75 + 75 * 0.05 * n), the screen shows the Bizbots owned.
			MatchCollection cash = Regex.Matches( output, @"Label: \$([\d.,]+)\r?\n" );
			double start = double.Parse( cash[cash.Count - 1].Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture );
			Assert.InRange( start, System.Math.Floor( 75 + 75 * 0.05 * offered ), 75 + 75 * 0.05 * offered );
			Assert.Contains( "label: " + offered + "\n", output.Replace( "\r", "" ) );
			Assert.Contains( "\"ResourceCurrencyPrestigeA\":" + offered + ",", run.save_text() );

			string again = run.play( "wait 3", "screen", "quit" );
			Assert.DoesNotContain( "Exception", again );
			Assert.Contains( "label_name: Payday Pawn\n  label_level: 0", again.Replace( "\r", "" ) );
			Assert.Contains( "\"Statistics::NumlPrestiges\":1", run.save_text() );
		}

		[Fact]
		public void below_the_threshold_prestige_answers_what_it_needs_and_nothing_resets()
		{
			PlayerRun run = new PlayerRun();
			string output = run.play( "wait 5", "click TutorialFranchise00 dismiss", "wait 2", "click TutorialFranchise01 on_socket_click", "wait 10",
				"click TutorialFranchise03 on_socket_click", "wait 60", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_prestige_click", "wait 3",
				"click ScreenPrestige on_prestige_unavailable_click", "wait 1", "screen", "quit" );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "Needs $1 Million", output );
			string save = run.save_text();
			Assert.DoesNotContain( "NumlPrestiges", save );
			Assert.Contains( "\"Building1Level\":1", save );
		}

		// A run after a prestige: buy the franchises again (tapping a lucky event's toast when one shows) while the income comes in.
		static string[] run_again( params string[] before )
		{
			IEnumerable<string> upgrades = Enumerable.Range( 0, 8 ).Select( i => "click WidgetMapBuildingInfo#" + i + " on_for_sale_click" );
			List<string> commands = new List<string>( before );
			for ( int round = 0; round < 20; round++ )
				commands.AddRange( upgrades.Concat( new[] { "click ToastLuckyEvent on_click", "wait 1", "click PopupLuckyEvent on_accept_click", "wait 120" } ) );
			for ( int round = 0; round < 50; round++ )
				commands.AddRange( upgrades.Concat( upgrades ).Append( "wait 1800" ) );
			return commands.Append( "quit" ).ToArray();
		}

		// Gems as a player earns them: tapping the house, then claiming the achievements reached.
		static string[] earn_gems()
		{
			return Enumerable.Repeat( "click WidgetMapSocket#0 on_click", 1400 ).Prepend( "wait 3" ).Concat( new[] { "wait 1", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_achievements_click", "wait 2" } )
				.Concat( Enumerable.Repeat( Enumerable.Range( 0, 7 ).Select( i => "click WidgetScrollableAchievement#" + i + " on_claim_click" ), 3 ).SelectMany( c => c ) )
				.Concat( new[] { "click ScreenAchievements dismiss", "wait 2", "quit" } ).ToArray();
		}

		static readonly string[] PRESTIGE_AGAIN = { "wait 3", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_prestige_click", "wait 3",
			"click ScreenPrestige on_prestige_click", "wait 2", "click PopupPrestigeWarning on_confirm_click", "wait 2", "click PopupPrestigeConfirmation on_reset_click", "wait 10" };

		[Fact]
		public void from_the_second_prestige_on_a_rebuild_for_gems_brings_the_buildings_back()
		{
			PlayerRun run = m_fixture.copy();
			run.play( run_again( PRESTIGE.Append( "click ScreenPrestige dismiss" ).Append( "wait 2" ).ToArray() ) );
			// A lucky event collected (its achievement pays 15 gems), then taps and achievements.
			run.play( Enumerable.Repeat( Enumerable.Range( 0, 8 ).Select( i => "click WidgetMapBuildingInfo#" + i + " on_for_sale_click" )
				.Concat( new[] { "click ToastLuckyEvent on_click", "wait 1", "click PopupLuckyEvent on_accept_click", "wait 300" } ), 20 ).SelectMany( c => c ).Append( "quit" ).ToArray() );
			run.play( earn_gems() );
			// The second prestige offers the rebuild; declined, it leads back to the prestige screen.
			string second = run.play( run_again( PRESTIGE_AGAIN.Concat( new[] { "screen", "click PopupRebuild on_decline_click", "wait 3", "screen", "click ScreenPrestige dismiss", "wait 2" } ).ToArray() ) );
			Assert.Contains( "[PopupRebuild]", second );
			Assert.Contains( "[ScreenPrestige]", second.Substring( second.IndexOf( "PopupRebuild on_decline_click" ) ) );
			run.play( earn_gems() );

			// The third: the rebuild costs 100 gems; a few short, the game offers a video for the rest.
			string output = run.play( PRESTIGE_AGAIN.Concat( new[] { "screen", "click PopupRebuild on_purchase_click", "wait 2", "click PopupNotEnoughCurrency on_watch_click", "wait 5",
				"click PopupRebuild on_purchase_click", "wait 2", "click PopupNotEnoughCurrency on_claim_click", "wait 5", "click PopupRebuild on_purchase_click", "wait 2", "screen",
				"click PopupConfirmationPremium on_confirm_click", "wait 3", "screen", "quit" } ).ToArray() );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label_message_00: Rebuild your empire for 100 Gems?", output );
			string rebuilt = output.Substring( output.IndexOf( "PopupConfirmationPremium on_confirm_click" ) );
			Assert.Contains( "[ScreenPrestige]", rebuilt );
			int gems_before = number( output, @"\[HUDTop\]\r?\n  Label: (\d+)" );
			int gems_after = number( rebuilt, @"\[HUDTop\]\r?\n  Label: (\d+)" );
			Assert.True( gems_after < 100 && gems_after + 100 >= gems_before, gems_before + " -> " + gems_after + " gems" );
			Assert.DoesNotContain( "IncomePerSecond: $0/sec", rebuilt );

			string again = run.play( "wait 3", "screen", "quit" );
			Assert.DoesNotContain( "label_name: Payday Pawn\n  label_level: 0\n", again.Replace( "\r", "" ) );
			Assert.Contains( "\"Statistics::NumlPrestiges\":3", run.save_text() );
		}

		[Fact]
		public void a_perk_bought_with_bizbots_doubles_the_income_and_stays_bought()
		{
			PlayerRun run = m_fixture.copy();
			string output = run.play( PRESTIGE.Concat( new[] { "click ScreenPrestige dismiss", "wait 3", "click WidgetMapBuildingInfo#0 on_for_sale_click", "wait 1", "screen",
				"click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_prestige_click", "wait 3", "screen", "click WidgetScrollablePerk on_click", "wait 3", "screen",
				"click ScreenPrestige dismiss", "wait 3", "screen", "quit" } ).ToArray() );
			Assert.DoesNotContain( "Exception", output );
			int owned = number( output, @"label_amount: (\d+) Bizbots" );
			// Income 01: requires 10 Bizbots, costs 5, income x2 (the Bizbot bonus drops by 5 * 2%).
			Assert.Contains( "label_name: Income 01", output );
			Assert.Contains( "label: " + (owned - 5) + "\n", output.Replace( "\r", "" ) );
			// The HUD's income after buying the Firework Foundry again, then after the perk.
			MatchCollection shown = Regex.Matches( output.Substring( output.IndexOf( "WidgetMapBuildingInfo#0 on_for_sale_click" ) ), @"IncomePerSecond: \$([\d.]+)/sec" );
			double before = double.Parse( shown[0].Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture );
			double after = double.Parse( shown[shown.Count - 1].Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture );
			Assert.True( before > 0 && after >= 1.5 * before, "income " + before + " -> " + after );
			Assert.Contains( "\"PerkEarthIncome01\":1", run.save_text() );

			string again = run.play( "wait 3", "screen", "quit" );
			Assert.Contains( "IncomePerSecond: $" + after.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "/sec", again );
		}
	}
}
