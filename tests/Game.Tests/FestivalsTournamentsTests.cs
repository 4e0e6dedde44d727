using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Festivals and tournaments, each from the start.</summary>
	public class FestivalsTournamentsTests
	{
		/// <summary>The free bronze spin hires an Earth advisor.</summary>
		static readonly string[] HIRE_AN_ADVISOR = { "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_advisors_click", "wait 1",
			"click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 3" };

		/// <summary>The Easter festival (ABVariableOverrides: active Dec 8-27 2026) needs session 2+, an Earth advisor,
		/// player level 9 and its bundle on the bundle server (FestivalManager.setup / check_asset_bundle).</summary>
		[Fact]
		public void festival_objectives_count_are_claimed_crates_are_bought_and_the_save_keeps_them()
		{
			PlayerRun run = new PlayerRun();
			// Session 1: the first tutorials, then the free bronze spin hires an Earth advisor.
			string first = run.play( [.. StartTests.FIRST_TUTORIALS, .. HIRE_AN_ADVISOR, "quit"] );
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
			// The claimed objective counts as complete in the save.
			Assert.Contains( "\"FestivalManager::NumObjectivesComplete\":1", saved );

			// Session 3: the eggs and the claimed prizes come back.
			string kept = Regex.Match( saved, "\"ResourceCurrencyFestivalEaster\":(\\d+)" ).Groups[1].Value;
			string third = run.play( "wait 5", "click PopupOfflineIncome on_decline_click", "wait 1", "click ToastFestivalTimer on_click", "wait 2",
				"click ScreenFestivalLauncher on_objectives_click", "wait 2", "screen", "quit" );
			Assert.DoesNotContain( "Exception", third );
			Assert.Contains( "label_progress: " + kept + "/250", third );
			Assert.Contains( "\"Festival::EasterFestivalEasterObjective0\":1", run.save_text() );
		}

		/// <summary>The tournament (TournamentManager.setup) needs session 2+, level 9, two Earth prestiges, an Earth advisor, its bundle
		/// on the bundle server and a schedule on the tournament server's stand-in; enrolling needs a signed-in player.</summary>
		[Fact]
		public void a_tournament_is_entered_by_a_prestige_ranked_by_posted_income_and_its_reward_claimed_once()
		{
			PlayerRun run = new PlayerRun();
			Assert.DoesNotContain( "Exception", run.play( [.. StartTests.FIRST_TUTORIALS, .. ShopTests.ACHIEVEMENT_TUTORIAL, .. HIRE_AN_ADVISOR, "quit"] ) );
			// Level 9 and two prestiges are out of a test's reach: the saved level and Earth prestige count are raised.
			run.set_saved( "int", "Player::Level", 9 );
			run.set_saved( "int", "Statistics::NumlPrestiges", 2 );
			Directory.CreateDirectory( Path.Combine( run.DataFolder, "bundle-server" ) );
			File.WriteAllText( Path.Combine( run.DataFolder, "bundle-server", "tournaments.bundle" ), "tournaments" );
			File.WriteAllText( Path.Combine( run.DataFolder, "persistent", "social.json" ), "{ \"friends\": [ { \"id\": \"1001\", \"name\": \"Ann Lee\" } ] }" );
			string server = Path.Combine( run.DataFolder, "tournament-server", "tournament.json" );
			Directory.CreateDirectory( Path.GetDirectoryName( server ) );
			JsonObject tournament = new JsonObject { ["token"] = "t1", ["contestants"] = new JsonArray(
				contestant( "1001", "Ann L.", 500 ), contestant( "1002", "Bob K.", 50 ), contestant( "1003", "Cy D.", 1 ), contestant( "1004", "Di E.", 1 ),
				contestant( "1005", "Ed F.", 1 ), contestant( "1006", "Flo G.", 1 ), contestant( "1007", "Gus H.", 1 ), contestant( "1008", "Hal I.", 1 ), contestant( "1009", "Ivy J.", 1 ) ) };
			schedule( tournament, server, DateTime.UtcNow );

			// Session 2: the toast opens the launcher and its rewards; enrolling signed out asks to sign in and enrolls nothing.
			string second = run.play( "wait 5", "click TutorialTournament00 dismiss", "wait 1", "click ToastTournamentTimer on_click", "wait 2",
				"click TutorialTournament01 dismiss", "wait 1", "click TutorialTournament02 dismiss", "wait 1", "screen", "click ScreenTournamentLauncher on_rewards_click",
				"wait 2", "screen", "click ScreenTournamentRewards dismiss", "wait 2", "click ScreenTournamentLauncher on_enroll_click", "wait 2", "screen",
				// Signed in, the enroll button asks for a prestige, and the prestige enrolls the player in the league of its income.
				"click PopupFacebookInfo on_login_click", "wait 40", "click TutorialRewardCrates00 dismiss", "wait 5", "click TutorialRewardCrates03 dismiss",
				"wait 40", "click ToastTournamentTimer on_click", "wait 2", "click ScreenTournamentLauncher on_enroll_click", "wait 2",
				"click PopupTournamentPrestige on_confirm_click", "wait 2", "click PopupPrestigeConfirmation on_reset_click", "wait 10",
				"click ScreenPrestige dismiss", "wait 3", "click PopupStarterPack dismiss", "wait 2", "click PopupTournamentState dismiss", "wait 2",
				// The posted income ranks the player: $1/sec ties the seven at $1/sec below them (Top 90%), $2/sec passes them (Top 25%).
				"click WidgetMapBuildingInfo#0 on_for_sale_click", "wait 300", "click ToastTournamentTimer on_click", "wait 3",
				"click TutorialTournament05 dismiss", "screen", "click ScreenTournamentLeaderboard dismiss", "wait 2",
				"click WidgetMapBuildingInfo#0 on_for_sale_click", "click WidgetMapBuildingInfo#1 on_for_sale_click", "click WidgetMapBuildingInfo#2 on_for_sale_click",
				"wait 300", "click PopupProfitBoost dismiss", "wait 2", "click ToastTournamentTimer on_click", "wait 3", "click ScreenTournamentLeaderboard on_friends_click", "wait 1", "screen",
				"click ScreenTournamentLeaderboard on_global_click", "wait 1", "screen", "quit" );
			Assert.DoesNotContain( "Exception", second );
			// The launcher shows the Top 1% prize, and its rewards screen each bracket's, as the data gives them.
			string launcher = second.Substring( 0, second.IndexOf( "clicked ScreenTournamentLauncher on_rewards_click" ) );
			Assert.Matches( @"\[ScreenTournamentLauncher\][^\[]+label_name: Top 1%\s+label_amount: " + prize( "TopOne" ) + " Gems", launcher );
			string rewards = second.Substring( launcher.Length, second.IndexOf( "clicked ScreenTournamentRewards dismiss" ) - launcher.Length );
			foreach ( (string percentile, string name) in BRACKETS )
				Assert.Matches( @"\[ScreenTournamentRewards\][^\[]+label_name: " + name + @"\s+label_amount: " + prize( percentile ) + " Gems", rewards );
			string signed_out = second.Substring( second.IndexOf( "clicked ScreenTournamentLauncher on_enroll_click" ) );
			Assert.Contains( "[PopupFacebookInfo]", signed_out.Substring( 0, signed_out.IndexOf( "clicked PopupFacebookInfo" ) ) );
			Assert.DoesNotContain( "[PopupTournamentPrestige]", signed_out.Substring( 0, signed_out.IndexOf( "clicked PopupFacebookInfo" ) ) );
			Assert.Matches( @"label_display_name: Player\s+label_income_per_second: \$1/sec\s+label_percentile: Top 90%[^\[]+label_name: Top 90%\s+label_amount: " + prize( "TopNinety" )
				+ @" Gems\s+label_name: Top 80%\s+label_amount: " + prize( "TopEighty" ) + " Gems", second );
			Assert.Matches( @"label_display_name: Player\s+label_income_per_second: \$2/sec\s+label_percentile: Top 25%", second );
			Assert.Matches( @"label_display_name: Ann Lee\s+label_income_per_second: \$500/sec", second );
			Assert.Contains( "\"TournamentManager::ID\":\"t1\"", run.save_text() );
			Assert.Matches( "\"display_name\" : \"Player\",\\s+\"tier_type\"\\s+: \"Bronze\"", File.ReadAllText( server ) );

			// Session 3: still enrolled after the restart; once the tournament concludes, its state popup shows the Top 1% prize and claims the Top 25% one.
			int gems = gems_saved( run );
			string third = run.play( "wait 5", "click ToastTournamentTimer on_click", "wait 3", "screen", "click ScreenTournamentLeaderboard dismiss",
				"wait 3700", "click PopupVideoIncent dismiss", "wait 3", "screen", "click PopupTournamentState on_claim_click", "wait 3", "quit" );
			Assert.DoesNotContain( "Exception", third );
			Assert.Contains( "[ScreenTournamentLeaderboard]", third );
			Assert.Matches( @"\[PopupTournamentState\][^\[]+label_name: Top 1%\s+label_amount: " + prize( "TopOne" ) + " Gems", third );
			Assert.Equal( gems + prize( "TopTwentyFive" ), gems_saved( run ) );

			// Session 4, with the tournament still concluding: the claim is kept and a second one gives nothing.
			schedule( tournament, server, DateTime.UtcNow.AddHours( -2 ) );
			string fourth = run.play( "wait 5", "screen", "click PopupTournamentState on_claim_click", "wait 3", "quit" );
			Assert.DoesNotContain( "Exception", fourth );
			Assert.Contains( "[PopupTournamentState]", fourth );
			Assert.Equal( gems + prize( "TopTwentyFive" ), gems_saved( run ) );
			Assert.Contains( "\"TournamentManager::RewardClaimed\":1", run.save_text() );
		}

		static readonly (string percentile, string name)[] BRACKETS = { ( "TopOne", "Top 1%" ), ( "TopTwo", "Top 2%" ), ( "TopThree", "Top 3%" ),
			( "TopTen", "Top 10%" ), ( "TopTwentyFive", "Top 25%" ), ( "TopFifty", "Top 50%" ), ( "TopEighty", "Top 80%" ), ( "TopNinety", "Top 90%" ), ( "TopHundred", "Top 100%" ) };

		/// <summary>The gems that the data gives a bracket of Earth's Bronze One league.</summary>
		static int prize( string percentile )
		{
			JsonNode earth = JsonNode.Parse( File.ReadAllText( SettingsFeedbackTests.resources_file( "TournamentManager.json" ) ) )["components"][0]["fields"]["m_tournament_definitions"][0];
			JsonNode bronze = earth["m_tournament_leagues"].AsArray().First( league => (string) league["m_tier_type"] == "Bronze" );
			return (int) bronze["m_tournament_rewards"].AsArray().First( reward => (string) reward["m_percentile"] == percentile )["m_rewards"][0]["m_min_value"];
		}

		static JsonObject contestant( string id, string name, double income )
		{
			return new JsonObject { ["user_id"] = id, ["display_name"] = name, ["tier_type"] = "Bronze", ["sub_tier"] = "One", ["income_per_second"] = income };
		}

		/// <summary>Writes the tournament with its schedule: active since a day before the given time, scoring an hour after it.</summary>
		static void schedule( JsonObject tournament, string file, DateTime time )
		{
			string format = "yyyy-MM-dd HH:mm:ss";
			JsonObject written = File.Exists( file ) ? JsonNode.Parse( File.ReadAllText( file ) ).AsObject() : tournament;
			written["date_preview"] = time.AddDays( -2 ).ToString( format );
			written["date_active"] = time.AddDays( -1 ).ToString( format );
			written["date_scoring"] = time.AddHours( 1 ).ToString( format );
			written["date_concluding"] = time.AddHours( 1 ).AddMinutes( 1 ).ToString( format );
			written["date_end"] = time.AddDays( 3 ).ToString( format );
			File.WriteAllText( file, written.ToJsonString() );
		}

		static int gems_saved( PlayerRun run )
		{
			return int.Parse( Regex.Match( run.save_text(), "\"ResourceCurrencyPremium\":(\\d+)" ).Groups[1].Value );
		}
	}
}
