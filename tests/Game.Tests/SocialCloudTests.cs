/*
 * Drives a scripted `PlayerRun` through the social, cloud and game-service features. Each script
 * is a list of "click target handler", "wait seconds", "screen" and "quit" commands, assembled by
 * spreading the shared prefixes: tutorials first, then the settings path, then login. Assertions
 * read the printed output, the save text, playerprefs.json and files under the run's data folder.
 * Some tests write input files before a run (social.json) or between two plays on the same run
 * (the cloud patch), so the second play picks up what the first left behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Game.Tests
{
	/// <summary>Sign-in, friends' requests and gifts, cloud save and restore, cloud patch and the game-service popup,
	/// through the service stand-ins (local player, social.json, the local cloud folder).</summary>
	public class SocialCloudTests
	{
		/// <summary>
		/// SETTINGS opens the menu from the top HUD and then the settings screen, one second after
		/// each click; LOGIN adds the social login click and waits 5 s for it to finish.
		/// </summary>
		static readonly string[] SETTINGS = { "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_settings_click", "wait 1" };
		static readonly string[] LOGIN = [.. SETTINGS, "click ScreenSettings on_facebook_click", "wait 5"];

		/// <summary>
		/// Puts the tutorial commands ahead of the given ones, so every scripted run starts from
		/// the state reached after the tutorials.
		/// </summary>
		static string[] after_tutorials( params string[] commands ) { return [.. StartTests.FIRST_TUTORIALS, .. commands]; }

		/// <summary>
		/// Tests search this folder and its subfolders for the cloud files.
		/// </summary>
		static string cloud_folder( PlayerRun run ) { return Path.Combine( run.DataFolder, "cloud" ); }

		static void write_social( PlayerRun run )
		{
			// File.WriteAllText needs the folder to exist; CreateDirectory does nothing if it
			// already does.
			Directory.CreateDirectory( Path.Combine( run.DataFolder, "persistent" ) );
			// Two friends with ids "1" and "2", and two pending requests, r1 from "1" and r2 from
			// "2", with an empty sent list.
			File.WriteAllText( Path.Combine( run.DataFolder, "persistent", "social.json" ),
				"{\"friends\":[{\"id\":\"1\",\"name\":\"Ann Lee\",\"last_played\":\"2026-12-01T00:00:00Z\"},{\"id\":\"2\",\"name\":\"Bob Ray\",\"last_played\":\"2026-12-10T00:00:00Z\"}]," +
				"\"requests\":[{\"id\":\"r1\",\"from\":\"1\",\"type\":\"AgreementCrateKey\",\"message\":\"\"},{\"id\":\"r2\",\"from\":\"2\",\"type\":\"CrateKey\",\"message\":\"\"}],\"sent\":[]}" );
		}

		[Fact]
		public void cloud_save_while_logged_out_asks_to_log_in_then_login_and_logout_are_kept()
		{
			PlayerRun run = new PlayerRun();
			// While logged out, the cloud save click shows the info popup; its login button logs
			// in, and reopening the social button shows the connected label.
			string first = run.play( after_tutorials( [.. SETTINGS, "click ScreenSettings on_cloud_save_click", "wait 1", "screen",
				"click PopupFacebookInfoCloudSave on_login_click", "wait 5", .. SETTINGS, "click ScreenSettings on_facebook_click", "wait 1", "screen", "quit"] ) );
			Assert.DoesNotContain( "Exception", first );
			Assert.Contains( "[PopupFacebookInfoCloudSave]", first );
			Assert.Contains( "label_logout: Connected to Facebook", first );

			// A second play on the same run must still show the connected label, so the login was
			// stored; then it logs out.
			string second = run.play( [ "wait 5", .. SETTINGS, "click ScreenSettings on_facebook_click", "wait 1", "screen",
				"click PopupFacebookInfo on_logout_click", "wait 1", "quit"] );
			Assert.DoesNotContain( "Exception", second );
			Assert.Contains( "label_logout: Connected to Facebook", second );
			// Spaces are stripped so the match does not depend on the JSON formatting; 0 means the
			// logout was stored.
			Assert.Contains( "\"GCFacebookManager::LoggedIn\":0", File.ReadAllText( Path.Combine( run.DataFolder, "playerprefs.json" ) ).Replace( " ", "" ) );
		}

		[Fact]
		public void accepting_the_inbox_and_sending_requests_pay_keys_and_reach_friends()
		{
			PlayerRun run = new PlayerRun();
			write_social( run );
			// Opens the inbox, switches both toggles, accepts, then goes through the reward crates
			// screen to send a request.
			string output = run.play( after_tutorials( [.. LOGIN, "click ToastInbox on_click", "wait 1", "screen", "click UIToggle#0 OnClick", "click UIToggle#1 OnClick",
				"click ScreenFacebookInbox on_accept_click", "wait 5", "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_reward_crates_click", "wait 1",
				"click ScreenRewardCrates on_facebook_request_click", "wait 1", "screen", "click ScreenFacebookRequest on_request_click", "wait 5", "quit"] ) );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "lable_message: Accept Crate Keys from Ann Lee", output );
			Assert.Contains( "Facebook: sent AgreementCrateKey to 2", output );
			Assert.Contains( "lable_message: Ask Bob Ray for Crate Keys", output );
			Assert.Contains( "Facebook: sent CrateKey to 2", output );
			// The trailing comma pins the count at exactly 1, so a value such as 10 or 12 does not
			// match.
			Assert.Contains( "\"ResourceCrateKey\":1,", run.save_text() );
			Assert.Contains( "\"Social::RequestTypeCrateKey\":\"2\"", run.save_text() );
			// Accepting removes request r1 from the file.
			Assert.DoesNotContain( "\"r1\"", File.ReadAllText( Path.Combine( run.DataFolder, "persistent", "social.json" ) ) );
		}

		[Fact]
		public void a_cloud_save_comes_back_over_later_progress()
		{
			PlayerRun run = new PlayerRun();
			// Saves to the cloud, plays 30 s more, then restores from the cloud and confirms the
			// restore.
			string output = run.play( after_tutorials( [.. LOGIN, .. SETTINGS, "click ScreenSettings on_cloud_save_click", "wait 4",
				"click PopupCloudSaveConfirmation on_confirm_click", "wait 30", .. SETTINGS, "click ScreenSettings on_cloud_load_click", "wait 4", "screen",
				"click PopupCloudSaveRestore on_cloud_click", "wait 4", "click PopupCloudSaveRestoreConfirmation on_confirm_click", "wait 2", "screen",
				"click PopupCloudSaveRestoreComplete on_quit_click"] ) );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[PopupCloudSaveRestore]", output );
			Assert.Contains( "[PopupCloudSaveRestoreComplete]", output );

			// The play time comes back to the cloud's (the 30 s played after the cloud save are gone), and runs on from there.
			string cloud = File.ReadAllLines( Directory.GetFiles( cloud_folder( run ), "CloudSaveTycoon.txt", SearchOption.AllDirectories ).Single() )[1];
			// If the cloud save held 100 s and the save reads 102 s after the restore, the
			// difference is 2 and the test passes; without a restore it would be about 30 or more.
			double restored = play_time( run.save_text() ) - play_time( Encoding.UTF8.GetString( Convert.FromBase64String( cloud ) ) );
			Assert.InRange( restored, 0.0, 5.0 );
		}

		static double play_time( string save )
		{
			// Takes the text after the key up to the next comma or closing brace; InvariantCulture
			// keeps the decimal point readable in any locale.
			return double.Parse( save.Split( "\"Main::PlayTimeSeconds\":" )[1].Split( ',', '}' )[0], System.Globalization.CultureInfo.InvariantCulture );
		}

		[Fact]
		public void a_cloud_patch_is_claimed_once()
		{
			PlayerRun run = new PlayerRun();
			// Logging in once creates the one cloud subfolder that Single below requires.
			run.play( after_tutorials( [.. LOGIN, "quit"] ) );
			string folder = Directory.GetDirectories( cloud_folder( run ) ).Single();
			string patch = "{\"int\":{},\"float\":{},\"double\":{\"CurrencyPremium\":50},\"string\":{\"CloudPatchHandler::MessageToUser\":\"Here are 50 gems\"}}";
			// The file format is the current Unix time, a newline, then the base64 patch, the same
			// layout the cloud save file is read with.
			File.WriteAllText( Path.Combine( folder, "CloudPatchTycoon.txt" ), DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "\n" + Convert.ToBase64String( Encoding.UTF8.GetBytes( patch ) ) );

			string output = run.play( "wait 30", "screen", "click PopupCloudPatch on_claim_click", "wait 5", "quit" );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label_message: Here are 50 gems", output );
			// 75 with the patch's 50 means the player held 25 before the claim.
			Assert.Contains( "\"ResourceCurrencyPremium\":75,", run.save_text() );
			// The claim rewrites the patch file; the test checks how the file ends instead of
			// parsing it.
			Assert.EndsWith( "AA==", File.ReadAllText( Path.Combine( folder, "CloudPatchTycoon.txt" ) ) );
		}

		[Fact]
		public void the_game_service_popup_shows_achievements_leaderboards_and_signs_out()
		{
			PlayerRun run = new PlayerRun();
			string output = run.play( after_tutorials( "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_game_social_click", "wait 1", "screen",
				"click PopupGameSocial on_achievements_click", "wait 1", "click PopupGameSocial on_leaderboards_click", "wait 1",
				"click PopupGameSocial on_sign_out_click", "wait 1", "click PopupGooglePlaySignOut on_sign_out_click", "wait 1", "quit" ) );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label_title: Google Play", output );
			Assert.Contains( "Social: no achievements screen here", output );
			Assert.Contains( "Leaderboards (GooglePlayGames): no leaderboards screen here", output );
			// Confirming the sign-out stores auto-login as 0.
			Assert.Contains( "\"GameSocialManager::AutoLogin\":0,", run.save_text() );
		}
	}
}
