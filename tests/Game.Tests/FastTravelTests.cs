using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>Kingdoms, lineages and fast travel, each from the start, after the first tutorials (Franchise00-03).</summary>
	public class FastTravelTests
	{
		static readonly string[] TUTORIALS = { "wait 5", "click TutorialFranchise00 dismiss", "wait 1", "click TutorialFranchise01 on_socket_click", "wait 4", "click TutorialFranchise03 on_socket_click", "wait 1" };

		[Fact]
		public void fast_travel_lists_the_kingdoms_shown_on_the_map_of_the_lineage()
		{
			string output = new PlayerRun().play( "wait 5", "click HUDBottom on_fast_travel_click", "wait 1", "screen", "quit" );
			Assert.DoesNotContain( "Exception", output );
			string popup = output.Substring( output.IndexOf( "[PopupFastTravel]" ) );
			// Dust Valley is open, Moto City's house is for sale, nothing past it is listed yet.
			Assert.Contains( "label_name: Dust Valley", popup );
			Assert.Contains( "label_name: Moto City", popup );
			Assert.DoesNotContain( "Capitalist Hill", popup );
			Assert.Contains( "label_active_lineage: Earth", popup );
		}

		[Fact]
		public void travel_to_an_unlocked_kingdom_shows_it_and_the_save_keeps_it()
		{
			PlayerRun run = new PlayerRun();
			// Buy the other Dust Valley franchises as the cash comes in, then Moto City's house ($500,000).
			string output = run.play( TUTORIALS.Concat( new[] {
				"wait 700", "click WidgetMapBuildingInfo#1 on_for_sale_click", "wait 3000", "click WidgetMapBuildingInfo#2 on_for_sale_click",
				"wait 16000", "click WidgetMapBuildingInfo#3 on_for_sale_click", "wait 60000", "click WidgetMapBuildingInfo#4 on_for_sale_click", "wait 5",
				"click HUDBottom on_fast_travel_click", "wait 1", "click WidgetFastTravelKingdom#1 on_click", "wait 1", "screen", "quit" } ).ToArray() );
			Assert.DoesNotContain( "Exception", output );
			// The map's kingdom banner names where it stopped.
			string map = output.Substring( output.LastIndexOf( "[ScreenMap]" ) );
			Assert.Contains( "label_name: Moto City\n", map.Substring( 0, map.IndexOf( "[HUDBottom]" ) ).Replace( "\r", "" ) );
			Assert.Contains( "\"KingdomManager::MaxKingdomUnlockedEarth\":1", run.save_text() );
			Assert.Contains( "\"ScreenMap::SelectedKingdomEarth\":1", run.save_text() );
		}

		[Fact]
		public void a_locked_lineage_or_kingdom_answers_with_its_unlock_price()
		{
			string output = new PlayerRun().play( "wait 5", "click HUDBottom on_fast_travel_click", "wait 1", "click WidgetFastTravelLineage#1 on_unavailable_click", "wait 0.5", "screen",
				"click PopupFastTravel dismiss", "wait 1", "click WidgetMapBuildingInfo#4 on_unavailable_click", "wait 1", "screen", "quit" );
			Assert.DoesNotContain( "Exception", output );
			// Space opens with the house of Rocket to Space (3e26); Moto City's house offers the missing cash for gems.
			Assert.Contains( "label: Needs 300 Septillion", output );
			Assert.Contains( "[PopupNotEnoughCurrency]", output );
			Assert.Contains( "label_description: You have $75.", output );
		}

		[Fact]
		public void the_rocket_house_unlocks_space_and_picking_it_shows_its_map_and_currency_and_is_kept()
		{
			PlayerRun run = new PlayerRun();
			Assert.DoesNotContain( "Exception", run.play( [.. StartTests.FIRST_TUTORIALS, "quit"] ) );
			// The houses up to Rocket to Space cost about 3e26 cash, out of a test's reach: the saved cash is raised.
			run.set_saved( "double", "ResourceCurrencySoftA", 1e27 );
			// Each kingdom's map offers the next kingdom's house; Tycoon Island's is Rocket to Space, whose socket opens fast travel.
			string[] houses = [.. Enumerable.Range( 1, 5 ).SelectMany( kingdom => new[] { "click HUDBottom on_fast_travel_click", "wait 1",
				"click WidgetFastTravelKingdom#" + kingdom + " on_click", "wait 2", "click WidgetMapBuildingInfo#4 on_for_sale_click", "wait 3" } )];
			string output = run.play( [ "wait 5", "click WidgetMapBuildingInfo#4 on_for_sale_click", "wait 3",
				.. houses, "click WidgetMapSocket#30 on_click", "wait 1", "screen", "click WidgetFastTravelLineage#1 on_click", "wait 5", "quit" ] );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[PopupFastTravel]", output );
			Assert.Contains( "label_name: Rocket to Space", output );
			Assert.Contains( "\"KingdomManager::ActiveLineage\":1", run.save_text() );
			// The next start opens on Space's first kingdom, in Space's own soft currency.
			string kept = run.play( "wait 5", "screen", "quit" );
			Assert.Contains( "label_name: Ray Gun Emporium", kept );
			Assert.Contains( "Label: \u00a775", kept );
		}
	}
}
