using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 15: festivals and tournaments, each from the start.</summary>
	public class FestivalsTournamentsTests
	{
		/// <summary>The Easter festival (ABVariableOverrides: active Dec 8-27 2026) needs session 2+, an Earth advisor,
		/// player level 9 and its bundle on the bundle server (FestivalManager.setup / check_asset_bundle).</summary>
		[Fact]
		public void festival_objectives_count_are_claimed_crates_are_bought_and_the_save_keeps_them()
		{
			PlayerRun run = new PlayerRun();
			// Session 1: the first tutorials, then the free bronze spin hires an Earth advisor.
			string first = run.play( [.. StartTests.FIRST_TUTORIALS, "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_advisors_click",
				"wait 1", "click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 3", "quit"] );
			Assert.DoesNotContain( "Exception", first );
			// Level 9 means buying Coffee Bean Bistro (60 * 11^8 cash), out of a test's reach: the saved level is raised.
			run.set_saved( "int", "Player::Level", 9 );
			Directory.CreateDirectory( Path.Combine( run.DataFolder, "bundle-server" ) );
			File.WriteAllText( Path.Combine( run.DataFolder, "bundle-server", "festival_easter.bundle" ), "easter" );

			// Session 2: taps find eggs (2%), three videos a day give some; the first objective's prizes are claimed, a crate bought.
			string[] videos = { "click ScreenFestivalObjectives on_watch_click", "wait 3", "click PopupReward on_claim_click", "wait 2" };
			string[] days = [.. videos, .. videos, .. videos, "wait 21600", .. videos, .. videos, .. videos, "wait 86400",
				.. videos, .. videos, .. videos, "wait 86400", .. videos, .. videos, .. videos];
			string second = run.play( [ "wait 5", "screen", .. Enumerable.Repeat( "click WidgetMapSocket#0 on_click", 1000 ),
				"click ToastFestivalTimer on_click", "wait 2", "screen", "click ScreenFestivalLauncher on_objectives_click", "wait 2",
				.. days, "screen", "click WidgetFestivalSubObjective#0 on_claim_click", "wait 2", "screen", "click PopupReward on_claim_click",
				"wait 2", "click WidgetScrollableFestivalObjective#0 on_claim_click", "wait 2", "screen", "click PopupReward on_claim_click", "wait 2",
				"click ScreenFestivalObjectives on_currency_festival_click", "wait 2", "screen", "click WidgetProductFestivalCrate#0 on_purchase_click",
				"wait 2", "screen", "click PopupReward on_claim_click", "wait 2", "quit" ] );
			Assert.DoesNotContain( "Exception", second );
			Assert.Contains( "label_title: Easter", second );
			Assert.Contains( "[ScreenFestivalLauncher]", second );
			int eggs = int.Parse( Regex.Match( second, @"label_progress: (\d+)/250" ).Groups[1].Value );
			Assert.True( eggs >= 100, second );
			Assert.Contains( "label_progress: 50/50", second );
			Assert.Contains( "You got 10 Eggs!", second );
			Assert.Contains( "You got 10 Gems!", second );
			Assert.Contains( "label_name: Bronze Crate", second );
			Assert.Contains( "label_currency_festival: 50 Eggs", second );
			string saved = run.save_text();
			Assert.Contains( "\"Festival::EasterFestivalEasterObjective0\":1", saved );
			Assert.Contains( "\"Festival::EasterFestivalEasterObjective0FestivalEasterObjective0Sub\":1", saved );
			Assert.Contains( "\"ProductFestivalCrateBronzeNumPurchases\":1", saved );

			// Session 3: the eggs and the claimed prizes come back.
			string kept = Regex.Match( saved, "\"ResourceCurrencyFestivalEaster\":(\\d+)" ).Groups[1].Value;
			string third = run.play( "wait 5", "click PopupOfflineIncome on_decline_click", "wait 1", "click ToastFestivalTimer on_click", "wait 2",
				"click ScreenFestivalLauncher on_objectives_click", "wait 2", "screen", "quit" );
			Assert.DoesNotContain( "Exception", third );
			Assert.Contains( "label_progress: " + kept + "/250", third );
			Assert.Contains( "\"Festival::EasterFestivalEasterObjective0\":1", run.save_text() );
		}
	}
}
