using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void first_start_becomes_playable_and_a_second_start_is_session_two()
		{
			PlayerRun run = new PlayerRun();
			string first = run.play( "wait 5", "screen", "quit" );
			Assert.Contains( "--- Game Is Playable ---", first );
			Assert.DoesNotContain( "Exception", first );
			Assert.Contains( "\"Main::Session\":1", run.save_text() );

			string second = run.play( "wait 5", "quit" );
			Assert.Contains( "--- Game Is Playable ---", second );
			Assert.Contains( "\"Main::Session\":2", run.save_text() );
		}
	}
}
