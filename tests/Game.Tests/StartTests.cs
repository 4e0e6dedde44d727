using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void first_start_becomes_playable_with_the_map_and_the_hud()
		{
			PlayerRun run = new PlayerRun();
			string output = run.play( "wait 5", "screen", "quit" );
			Assert.Contains( "--- Game Is Playable ---", output );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[ScreenMap]", output );
			Assert.Contains( "[HUDTop]", output );
		}
	}
}
