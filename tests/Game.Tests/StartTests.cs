/*
 * Checks that a first start reaches a playable map, and that a run saved after the tutorials loads
 * again as session two with its progress kept; FIRST_TUTORIALS is shared with other tests.
 */
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		/// <summary>The first tutorials, played as a player would: the game saves only once they are done.</summary>
		public static readonly string[] FIRST_TUTORIALS = {
			"wait 5", "click TutorialFranchise00 dismiss", "wait 2", "click TutorialFranchise01 on_socket_click",
			"wait 65", "click TutorialFranchise03 on_socket_click", "wait 5" };

		[Fact]
		public void first_start_becomes_playable_and_the_saved_game_comes_back_as_session_two()
		{
			PlayerRun run = new PlayerRun();
			string first = run.play( "wait 5", "screen" );
			Assert.Contains( "--- Game Is Playable ---", first );
			Assert.Contains( "[ScreenMap]", first );
			Assert.Contains( "[HUDTop]", first );

			// A fresh run object plays the tutorials and quits, which writes the first save.
			run = new PlayerRun();
			first = run.play( [.. FIRST_TUTORIALS, "quit"] );
			Assert.DoesNotContain( "Exception", first );
			Assert.Contains( "\"Main::Session\":1,", run.save_text() );
			Assert.Contains( "\"Building1Level\":2,", run.save_text() );

			// Playing again on the same run loads that save: the session count rises to 2 and the
			// building level is unchanged.
			string second = run.play( "wait 5", "screen", "quit" );
			Assert.Contains( "--- Game Is Playable ---", second );
			Assert.DoesNotContain( "Exception", second );
			Assert.Contains( "\"Main::Session\":2,", run.save_text() );
			Assert.Contains( "\"Building1Level\":2,", run.save_text() );
		}
	}
}
