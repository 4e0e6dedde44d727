using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>Quests, achievements and statistics, each from the start, after the first tutorials.</summary>
	public class QuestsAchievementsStatsTests
	{
		// The first franchise completes Franchisee's first tier: TutorialAchievement00 points at the menu, 01 at the
		// achievements button; claiming it pays 5 gems.
		static readonly string[] ACHIEVEMENTS = {
			"wait 15", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_achievements_click", "wait 2" };

		static string[] repeat( string command, int count )
		{
			return Enumerable.Repeat( command, count ).ToArray();
		}

		[Fact]
		public void quests_answer_locked_in_the_first_session()
		{
			string output = new PlayerRun().play( [.. StartTests.FIRST_TUTORIALS, "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_quests_unavailable_click", "wait 1", "screen", "quit"] );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[ScreenMenu]\n  label: Keep playing to unlock", output.Replace( "\r", "" ) );
		}

		[Fact]
		public void an_achievement_tier_shows_its_toast_is_listed_claimed_kept_and_passed_to_the_platform()
		{
			PlayerRun run = new PlayerRun();
			string first = run.play( [.. StartTests.FIRST_TUTORIALS, .. ACHIEVEMENTS, "screen", "click WidgetScrollableAchievement#1 on_claim_click",
				"wait 1", "click ScreenAchievements dismiss", "wait 2", .. repeat( "click WidgetMapSocket#0 on_click", 50 ), "wait 3",
				"click ToastAchievement on_click", "wait 2", "screen", "quit"] );
			Assert.DoesNotContain( "Exception", first );
			string[] screens = first.Replace( "\r", "" ).Split( "[ScreenAchievements]" ).Skip( 1 ).ToArray();
			Assert.Contains( "label_name: Franchisee\n  label_description: Buy 1 franchises\n  label_progress: 1/1", screens[0] );
			// 50 house taps complete Tapper's first tier: its toast shows and a tap on it opens the list.
			Assert.Contains( "clicked ToastAchievement on_click", first );
			Assert.Contains( "label_name: Tapper\n  label_description: Tap 50 times\n  label_progress: 50/50", screens[1] );
			Assert.Contains( "label_name: Franchisee\n  label_description: Buy 4 franchises\n  label_progress: 1/4", screens[1] );
			Assert.Contains( "\"Achievement::AchievementFranchiseeTierCurrent\":1", run.save_text() );
			// The platform's achievements are handed to the sign-in stand-in's adapter.
			Assert.Contains( "\"Achievements::Local::Tapitalism 1\"", System.IO.File.ReadAllText( System.IO.Path.Combine( run.DataFolder, "playerprefs.json" ) ) );

			string second = run.play( "wait 3", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_achievements_click", "wait 2", "screen", "quit" );
			Assert.DoesNotContain( "Exception", second );
			Assert.Contains( "label_name: Franchisee\n  label_description: Buy 4 franchises\n  label_progress: 1/4", second.Replace( "\r", "" ) );
			Assert.Contains( "label_name: Tapper\n  label_description: Tap 50 times\n  label_progress: 50/50", second.Replace( "\r", "" ) );
		}

		[Fact]
		public void statistics_show_what_the_player_did_and_survive_a_restart()
		{
			PlayerRun run = new PlayerRun();
			string first = run.play( [.. StartTests.FIRST_TUTORIALS, .. ACHIEVEMENTS, "click ScreenAchievements on_stats_click", "wait 2", "screen", "quit"] );
			Assert.DoesNotContain( "Exception", first );
			Assert.Contains( "[ScreenStats]", first );
			Assert.Contains( "label_num_franchises_purchased: 1", first );
			Assert.Contains( "label_franchise_level_max: 2; Firework Foundry", first );
			Assert.Contains( "label_kingdom_max: Dust Valley", first );

			string second = run.play( "wait 3", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_achievements_click", "wait 2", "click ScreenAchievements on_stats_click", "wait 2", "screen", "quit" );
			Assert.DoesNotContain( "Exception", second );
			Assert.Contains( "label_num_franchises_purchased: 1", second );
			Assert.Contains( "label_franchise_level_max: 2; Firework Foundry", second );
		}

		[Fact]
		public void quests_unlock_with_an_advisor_progress_by_play_complete_collect_and_refresh()
		{
			PlayerRun run = new PlayerRun();
			// Session 1: tutorials, Franchisee claimed (30 gems), cash for the advisor spin tutorial.
			Assert.DoesNotContain( "Exception", run.play( [.. StartTests.FIRST_TUTORIALS, .. ACHIEVEMENTS, "click WidgetScrollableAchievement#1 on_claim_click", "wait 1", "click ScreenAchievements dismiss", "wait 10000", "quit"] ) );
			// Session 2: the first advisor (the free bronze spin) unlocks the quests; the first three are fixed.
			Assert.DoesNotContain( "Exception", run.play( "wait 3", "click PopupOfflineIncome on_decline_click", "wait 2", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_advisors_click", "wait 2", "click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 3", "quit" ) );
			Assert.Contains( "\"QuestManager::ActiveQuest0\":11,", run.save_text() );	// TapHouse, AcceptLuckyEvents, UpgradeFranchise

			// Session 3: 60 house taps and 10 franchise levels; the progress is kept.
			Assert.DoesNotContain( "Exception", run.play( [ "wait 3", .. repeat( "click WidgetMapSocket#0 on_click", 60 ), .. repeat( "click WidgetMapBuildingInfo#0 on_release", 10 ), "wait 1", "quit"] ) );
			Assert.Contains( "\"Quest::TapHouseProgress\":60", run.save_text() );

			// Session 4: 40 more taps finish the kept 60; one quest is completed for gems, the reward collected, then a
			// paid refresh draws three new quests.
			string fourth = run.play( [ "wait 3", "click PopupOfflineIncome on_decline_click", "wait 2", .. repeat( "click WidgetMapSocket#0 on_click", 40 ),
				"click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_quests_click", "wait 15", "screen",
				"click WidgetQuest#1 on_complete_click", "wait 12", "screen", "click ScreenQuests on_collect_click", "wait 5", "screen",
				"click PopupReward on_claim_click", "wait 3", "click ScreenQuests on_refresh_click", "wait 3", "screen", "quit" ] );
			Assert.DoesNotContain( "Exception", fourth );
			string[] screens = fourth.Replace( "\r", "" ).Split( "[ScreenQuests]" ).Skip( 1 ).ToArray();
			Assert.Contains( "label_description: Tap houses 100 times\n  label_complete_price: 1\n  label_progress: 100/100", screens[0] );
			Assert.Contains( "label_description: Upgrade franchises 12 levels\n  label_complete_price: 1\n  label_progress: 12/12", screens[0] );
			Assert.Contains( "label_description: Accept 2 Lucky Events\n  label_complete_price: 20\n  label_progress: 2/2", screens[1] );
			Assert.Contains( "[PopupReward]\n  label_amount: 1\n  label_description: Bronze Advisor Tokens", screens[2] );
			Assert.DoesNotContain( "Tap houses 100 times", screens[3] );
			string save = run.save_text();
			Assert.Contains( "\"QuestManager::NumRewardsCollected\":1", save );
			Assert.Contains( "\"QuestManager::NumRefreshesDaily\":1", save );
			Assert.Contains( "\"QuestManager::RewardTier\":2", save );	// the first refresh is Gold
			Assert.Contains( "\"Quest::AcceptLuckyEventsWasCompletedEarly\":1", save );	// paid in gems
		}
	}
}
