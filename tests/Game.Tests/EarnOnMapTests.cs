using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game.Tests
{
	/// <summary>Earning on the map (tap, buy, hold-upgrade, maturation, offline income, not enough currency),
	/// each from the start, after the first tutorials (Franchise00-03) are played as their own steps ask.</summary>
	public class EarnOnMapTests
	{
		// The first tutorials: Franchise01 buys the Firework Foundry ($60 of the $75 start), Franchise02 ends by itself,
		// Franchise03's upgrade tap finds too little cash; saving is on from then on.
		static readonly string[] TUTORIALS = { "wait 5", "click TutorialFranchise00 dismiss", "wait 1", "click TutorialFranchise01 on_socket_click", "wait 4", "click TutorialFranchise03 on_socket_click", "wait 1" };

		static string[] after_tutorials( params string[] commands )
		{
			return TUTORIALS.Concat( commands ).ToArray();
		}

		// The soft currency the HUD shows on each printed screen, in order.
		static double[] cash( string output )
		{
			return Regex.Matches( output, @"\[HUDTop\]\r?\n(?:  .*\r?\n)*?  Label: \$([\d,.]+)" ).Select( m => double.Parse( m.Groups[1].Value.Replace( ",", "" ), CultureInfo.InvariantCulture ) ).ToArray();
		}

		// The level shown under each Firework Foundry name label, in order.
		static int[] levels( string output, string name )
		{
			return Regex.Matches( output, "label_name: " + name + @"\r?\n  label_level: (\d+)" ).Select( m => int.Parse( m.Groups[1].Value ) ).ToArray();
		}

		[Fact]
		public void tapping_the_house_adds_one_tap_of_income_per_tap()
		{
			string output = new PlayerRun().play( after_tutorials( Enumerable.Repeat( "click WidgetMapSocket#0 on_click", 10 ).Prepend( "screen" ).Append( "screen" ).Append( "quit" ).ToArray() ) );
			Assert.DoesNotContain( "Exception", output );
			double[] shown = cash( output );
			// Firework Foundry level 1: income 2 every 2 s, so a cash tap is ceil(1/s * 0.02) = 1 (a critical one too); one
			// maturation may fall within the second of tapping; a tap may roll gems or festival currency instead (~2%).
			Assert.InRange( shown[1] - shown[0], 6, 12 );
		}

		[Fact]
		public void buying_a_franchise_for_sale_takes_its_price_and_the_save_keeps_it()
		{
			PlayerRun run = new PlayerRun();
			string output = run.play( after_tutorials( "wait 700", "screen", "click WidgetMapBuildingInfo#1 on_for_sale_click", "screen", "quit" ) );
			Assert.DoesNotContain( "Exception", output );
			double[] shown = cash( output );
			Assert.Equal( shown[0] - 660, shown[1] );		// Payday Pawn: 60 * 11^1
			Assert.Equal( new[] { 0, 1 }, levels( output, "Payday Pawn" ) );
			Assert.Contains( "IncomePerSecond: $2.6/sec", output );	// 2/2 s + 8/5 s
			Assert.Contains( "\"Building2Level\":1", run.save_text() );
		}

		[Fact]
		public void holding_upgrade_buys_levels_until_released_and_the_milestone_speeds_up()
		{
			string output = new PlayerRun().play( after_tutorials( "wait 300", "screen",
				"click WidgetMapBuildingInfo#0 on_press", "wait 3", "click WidgetMapBuildingInfo#0 on_release", "wait 1", "screen",
				"wait 1200", "click WidgetMapBuildingInfo#0 on_press", "wait 6", "click WidgetMapBuildingInfo#0 on_release", "wait 600", "screen",
				"click WidgetMapBuildingInfo#0 on_release", "click WidgetMapBuildingInfo#0 on_release", "wait 1", "screen", "quit" ) );
			Assert.DoesNotContain( "Exception", output );
			int[] level = levels( output, "Firework Foundry" );
			double[] shown = cash( output );
			Assert.True( level[1] > 2, "the hold bought one level after another" );
			Assert.True( shown[1] < shown[0] );
			// The first hold stops short of the level-25 milestone; the taps reach it: maturation 2 s -> 1 s.
			Assert.Equal( 23, level[2] );
			Assert.Equal( 25, level[3] );
			Assert.Contains( "IncomePerSecond: $23/sec", output );
			Assert.Contains( "IncomePerSecond: $50/sec", output );
			Assert.Contains( "label_tier_bonus: Speed x2", output );
		}

		[Fact]
		public void franchises_mature_and_their_income_reaches_the_hud()
		{
			string output = new PlayerRun().play( after_tutorials( "screen", "wait 60", "screen", "quit" ) );
			Assert.DoesNotContain( "Exception", output );
			double[] shown = cash( output );
			Assert.InRange( shown[1] - shown[0], 58, 62 );	// $2 every 2 s
			Assert.Contains( "label_income: $2", output );
			Assert.Contains( "IncomePerSecond: $1/sec", output );
		}

		[Fact]
		public void coming_back_offers_the_offline_income_already_added()
		{
			PlayerRun run = new PlayerRun();
			double at_quit = cash( run.play( after_tutorials( "screen", "quit" ) ) ).Last();
			// Time away: the first run's clock ran ahead of the wall clock by its game time.
			Thread.Sleep( 20000 );
			string output = run.play( "wait 3", "screen", "click PopupOfflineIncome on_decline_click", "wait 1", "screen", "quit" );
			Assert.DoesNotContain( "Exception", output );
			Match offered = Regex.Match( output, @"\[PopupOfflineIncome\]\r?\n  label_time: \d+:\d\d\r?\n  label_income_lineage_a: \$(\d+)" );
			Assert.True( offered.Success, output );
			double income = double.Parse( offered.Groups[1].Value, CultureInfo.InvariantCulture );
			Assert.True( income > 0 );
			Assert.InRange( cash( output )[0], at_quit + income, at_quit + income + 4 );
			Assert.Single( Regex.Matches( output, @"\[PopupOfflineIncome\]" ) );
		}

		[Fact]
		public void too_little_cash_for_a_purchase_shows_not_enough_currency_and_takes_nothing()
		{
			string output = new PlayerRun().play( after_tutorials( "screen", "click WidgetMapBuildingInfo#1 on_unavailable_click", "screen", "quit" ) );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[PopupNotEnoughCurrency]", output );
			Assert.Contains( "label_title: Not enough Cash", output );
			double[] shown = cash( output );
			Assert.True( shown[1] >= shown[0] );
			Assert.Equal( new[] { 0, 0 }, levels( output, "Payday Pawn" ) );
		}
	}
}
