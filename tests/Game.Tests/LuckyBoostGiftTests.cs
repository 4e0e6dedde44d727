using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game.Tests
{
	/// <summary>Lucky events, profit boosts, the Midas tap and the daily gift, each from the start, after the
	/// first tutorials (Franchise00-03) and the achievements hint are played as their own steps ask.</summary>
	public class LuckyBoostGiftTests
	{
		static readonly string[] TUTORIALS = { "wait 5", "click TutorialFranchise00 dismiss", "wait 2", "click TutorialFranchise01 on_socket_click", "wait 10", "click TutorialFranchise03 on_socket_click", "wait 10" };

		// The tap-hold hint, shown once the Firework Foundry can take 23 upgrades: tap it away, then hold the upgrade button.
		static readonly string[] TAP_HOLD = { "click TutorialFranchiseTapHold00 dismiss", "wait 2", "click WidgetMapBuildingInfo#0 on_press", "wait 4", "click WidgetMapBuildingInfo#0 on_release", "wait 3" };

		// The achievements hint (menu, then achievements), then the second and third franchises: the third one brings
		// the first lucky event (LUCKY_EVENTS_INTRO_BUILDING) to the toast.
		static readonly string[] FIRST_LUCKY_EVENT = TUTORIALS.Concat( new[] { "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_achievements_click", "wait 1", "click ScreenAchievements dismiss",
			"wait 700", "click WidgetMapBuildingInfo#1 on_for_sale_click", "wait 3000", "click WidgetMapBuildingInfo#2 on_for_sale_click", "wait 5" } ).Concat( TAP_HOLD ).ToArray();

		// The offers the game shows by itself now and then (internal interstitials), closed as a player would.
		static readonly string[] CLOSE_OFFERS = new[] { "PopupProfitBoost", "PopupFacebookInfo", "PopupAdvisorProductLuckyEvent", "PopupRateUs", "PopupPrestigeReminder", "PopupLuckyEvent" }.Select( p => "click " + p + " dismiss" ).ToArray();

		static double[] hud( string output, string label )
		{
			return Regex.Matches( output, @"\[HUDTop\]\r?\n(?:  .*\r?\n)*?  " + label ).Select( m => double.Parse( m.Groups[1].Value.Replace( ",", "" ), CultureInfo.InvariantCulture ) ).ToArray();
		}

		static double[] cash( string output ) { return hud( output, @"Label: \$([\d,.]+)\r?\n" ); }
		static double[] gems( string output ) { return hud( output, @"Label: (\d+)\r?\n" ); }
		static double[] income( string output ) { return hud( output, @"IncomePerSecond: \$([\d,.]+)/sec" ); }

		[Fact]
		public void the_first_lucky_event_comes_to_its_toast_and_accepting_it_pays_the_sum_it_shows()
		{
			PlayerRun run = new PlayerRun();
			string output = run.play( FIRST_LUCKY_EVENT.Concat( new[] { "screen", "click ToastLuckyEvent on_click", "wait 1", "screen", "click PopupLuckyEvent on_accept_click", "screen", "quit" } ).ToArray() );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label: Lucky Event!", output );
			// The first event is LUCKY_EVENTS_FIRST's "CurrencySoft,Small": a lump sum of soft currency.
			double value = double.Parse( Regex.Match( output, @"\[PopupLuckyEvent\]\r?\n(?:  .*\r?\n)*?  label_event_value: \$([\d,]+)" ).Groups[1].Value.Replace( ",", "" ), CultureInfo.InvariantCulture );
			double[] shown = cash( output );
			Assert.InRange( shown[2] - shown[1], value, value + 10 );	// plus at most one maturation during the click

			// Back after the next event's time has passed: the next one waits its whole cooldown (LUCKY_EVENTS_COOLDOWN_TIERS' first
			// tier, 60 to 120 seconds), so none has come 55 seconds in.
			run.set_saved( "double", "LuckyEventManager::DateNextEvent", 0 );
			string early = run.play( "wait 5", "click PopupOfflineIncome on_decline_click", "wait 50", "screen", "quit" );
			Assert.DoesNotContain( "Exception", early );
			Assert.DoesNotContain( "Lucky Event!", early );
		}

		[Fact]
		public void a_profit_boost_from_its_toast_doubles_income_for_its_four_hours()
		{
			// Grow the first kingdom until its neighbour's house ($500,000) is bought: the boost toast comes with it.
			var commands = FIRST_LUCKY_EVENT.Concat( new[] { "click ToastLuckyEvent on_click", "wait 1", "click PopupLuckyEvent on_accept_click" } ).ToList();
			for ( int round = 0; round < 25; ++round )
			{
				commands.Add( "wait 300" );
				commands.AddRange( CLOSE_OFFERS );
				for ( int upgrade = 0; upgrade < 6; ++upgrade )
					commands.AddRange( new[] { "click WidgetMapBuildingInfo#2 on_release", "click WidgetMapBuildingInfo#1 on_release", "click WidgetMapBuildingInfo#0 on_release" } );
			}
			commands.AddRange( new[] { "wait 3000", "click WidgetMapBuildingInfo#4 on_for_sale_click", "wait 5" } );
			commands.AddRange( CLOSE_OFFERS );
			commands.AddRange( new[] { "wait 5", "screen", "click ToastProfitBoost on_click", "wait 1", "screen", "click PopupProfitBoost on_activate_click", "wait 1", "screen",
				"click PopupProfitBoost dismiss", "wait 14400", "screen", "quit" } );

			PlayerRun run = new PlayerRun();
			string output = run.play( commands.ToArray() );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label_multiplier_next: x2 profits", output );
			Assert.Contains( "label_timer: 3:59:5", output );
			double[] per_second = income( output ), premium = gems( output );
			Assert.Equal( 2 * per_second[0], per_second[2], 2 );	// PROFIT_BOOST_TIERS: the first tier is x2 for 20 gems
			Assert.Equal( per_second[0], per_second[3], 2 );		// PROFIT_BOOST_DURATION: it ends after 4 hours
			Assert.Equal( premium[0] - 20, premium[2] );

			// The save as a refilled x3 boost that ran out while the game was closed leaves it, with the 20 gems of a new boost:
			// the new boost is the first tier again, shown and saved as such.
			run.set_saved( "int", "ProfitBoostManager::IncomeMultiplierTierA", 1 );
			run.set_saved( "double", "ProfitBoostManager::IncomeMultiplierEffectADateEnd", 0 );
			run.set_saved( "double", "ResourceCurrencyPremium", 20 );
			string again = run.play( new[] { "wait 5", "click PopupOfflineIncome on_decline_click", "wait 2" }.Concat( CLOSE_OFFERS ).Concat( new[] { "click ToastProfitBoost on_click", "wait 1",
				"click PopupProfitBoost on_activate_click", "wait 1", "screen", "quit" } ).ToArray() );
			Assert.DoesNotContain( "Exception", again );
			Assert.Matches( @"\[PopupProfitBoost\][^\[]+label_multiplier_current: x2", again );
			Assert.Contains( "\"ProfitBoostManager::IncomeMultiplierTierA\":0", run.save_text() );
		}

		[Fact]
		public void the_midas_tap_bought_from_its_toast_takes_its_gems_and_raises_the_tap_tier()
		{
			// 25 gems at the start, and at least 5 + 15 + 5 from the franchise, lucky event and 50-taps achievements: the first tier's 50.
			var commands = FIRST_LUCKY_EVENT.Concat( new[] { "click ToastLuckyEvent on_click", "wait 1", "click PopupLuckyEvent on_accept_click", "wait 2" } ).ToList();
			commands.AddRange( Enumerable.Repeat( "click WidgetMapSocket#0 on_click", 50 ) );
			commands.AddRange( new[] { "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_achievements_click", "wait 1" } );
			commands.AddRange( Enumerable.Range( 0, 7 ).Select( i => "click WidgetScrollableAchievement#" + i + " on_claim_click" ) );
			commands.AddRange( new[] { "click ScreenAchievements dismiss", "wait 3", "click ToastMidasTap on_click", "wait 1", "screen", "click PopupMidasTap on_purchase_click", "wait 2", "screen", "quit" } );

			PlayerRun run = new PlayerRun();
			string output = run.play( commands.ToArray() );
			Assert.DoesNotContain( "Exception", output );
			double[] premium = gems( output );
			Assert.Equal( premium[premium.Length - 2] - 50, premium[premium.Length - 1] );
			Assert.Contains( "label_multiplier: x2 tap profits", output );		// MIDAS_TAP_TIERS "2 50|3 100|5 200"
			Assert.Contains( "label_tier_new: Lvl 1", output );
			Assert.Contains( "label_price: 100", output );						// the next tier's price
			Assert.Contains( "\"TapManager::MidasTierEarth\":0", run.save_text() );
		}

		[Fact]
		public void the_daily_gift_is_collected_once_a_day_and_the_next_day_after_the_reset()
		{
			// Session 1: the tutorials and the free first advisor (a gift needs one), then the player comes back later.
			PlayerRun run = new PlayerRun();
			string first = run.play( TUTORIALS.Concat( new[] { "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_advisors_click", "wait 1", "click WidgetProductAdvisorGachaSpin on_purchase_click",
				"wait 5", "click ScreenAdvisorGachaSpin on_reveal_click", "wait 5", "click ScreenAdvisorGachaSpin on_dismiss_click", "wait 5", "quit" } ).ToArray() );
			Assert.DoesNotContain( "Exception", first );
			Thread.Sleep( 45000 );	// longer than session 1's game time, so the return is a real absence (offline income)

			// Session 2: the gift pops up after the offline income; a second tap on collect gives nothing more. Then the
			// daily reset (04:00 UTC) passes, the tap-hold hint is played, and the gift toast offers day 2.
			string output = run.play( new[] { "wait 5", "click PopupOfflineIncome on_decline_click", "wait 3", "screen", "click PopupDailyGift on_collect_click", "click PopupDailyGift on_collect_click",
				"wait 5", "screen", "click PopupReward on_claim_click", "wait 3", "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_achievements_click", "wait 1", "click ScreenAchievements dismiss",
				"wait 3", "screen", "wait 86400" }.Concat( TAP_HOLD ).Concat( new[] { "wait 5", "click ToastDailyGift on_click", "wait 2", "screen", "click PopupDailyGift on_collect_click", "wait 5", "click PopupReward on_claim_click", "wait 3", "quit" } ).ToArray() );
			Assert.DoesNotContain( "Exception", output );
			Assert.Matches( @"\[PopupDailyGift\]\r?\n  label_day: Day 1\r?\n  current: Today", output );
			int amount = int.Parse( Regex.Match( output, @"You got (\d+) Gems!" ).Groups[1].Value );	// DAILY_GIFT_FIRST_REWARDS: gems first
			Assert.Single( Regex.Matches( output, @"You got \d+ Gems!" ) );
			double[] premium = gems( output );
			Assert.Equal( premium[0] + amount, premium[2] );
			Assert.Matches( @"\[PopupDailyGift\]\r?\n  label_day: Day 1\r?\n  claimed: Claimed\r?\n  label_day: Day 2\r?\n  current: Today", output );
			Assert.Contains( "\"Statistics::NumDailyGiftCollected\":2", run.save_text() );
		}
	}
}
