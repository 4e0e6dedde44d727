using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
	public class SettingsFeedbackTests
	{
		static readonly string[] OPEN_SETTINGS = { "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_settings_click", "wait 1" };

		/// <summary>Every settings toggle and the language list take effect and come back on the next start.</summary>
		[Fact]
		public void settings_take_effect_and_survive_a_restart()
		{
			PlayerRun run = new PlayerRun();
			string first = run.play( [.. StartTests.FIRST_TUTORIALS, .. OPEN_SETTINGS, "click ScreenSettings on_music_click", "click ScreenSettings on_sfx_click",
				"click ScreenSettings on_notifications_click", "click ScreenSettings on_number_format_click", "click ScreenSettings on_vibration_click",
				"click UIPopupList set_value French", "wait 2", "screen", "quit"] );
			Assert.DoesNotContain( "Exception", first );
			Assert.Contains( "label_language: Français", first );
			string save = run.save_text();
			foreach ( string kept in new[] { "\"SoundManager::MuteMusic\":1", "\"SoundManager::MuteSFX\":1", "\"Main::Notifications\":1", "\"Main::Vibration\":0", "\"UIManager::NumberFormat\":1", "\"UIManager::Language03\":\"French\"" } )
				Assert.Contains( kept, save );

			string second = run.play( ["wait 5", .. OPEN_SETTINGS, "screen", "quit"] );
			Assert.DoesNotContain( "Exception", second );
			Assert.Contains( "label_language: Français", second );
			Assert.Contains( "/s\n", second.Replace( "\r", "" ) );
		}

		/// <summary>The feedback mail: an empty message is refused; a written one goes through SmtpClient (TLS, as the game asks) to the host
		/// and port the ABVariables hold, here a mail sink on this machine.</summary>
		[Fact]
		public async Task feedback_is_refused_when_empty_and_mailed_to_the_sink_when_written()
		{
			using X509Certificate2 certificate = make_certificate();
			TcpListener listener = new TcpListener( IPAddress.Loopback, 0 );
			listener.Start();
			Task<string> mail = Task.Factory.StartNew( () => receive_mail( listener, certificate ), TaskCreationOptions.LongRunning );

			PlayerRun run = new PlayerRun();
			string folder = Directory.CreateDirectory( run.DataFolder ).FullName;
			File.WriteAllText( Path.Combine( folder, "sink.pem" ), certificate.ExportCertificatePem() );
			set_overrides( run, ("FEEDBACK_SENDER_HOST", "localhost"), ("FEEDBACK_SENDER_PORT", ((IPEndPoint) listener.LocalEndpoint).Port.ToString()) );
			run.Environment["SSL_CERT_FILE"] = Path.Combine( folder, "sink.pem" );

			string output = run.play( [.. StartTests.FIRST_TUTORIALS, .. OPEN_SETTINGS, "click ScreenSettings on_feedback_click", "wait 1",
				"click ScreenSendFeedback on_send_click", "wait 1", "screen", "click PopupGenericMessage dismiss", "wait 1",
				"click UIInput#2 set_value Hello", "click UIInput#1 set_value me@example.com", "click ScreenSendFeedback on_send_click", "wait 1",
				"sleep 8", "wait 0.5", "screen", "quit"] );
			listener.Stop();
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label_message: Please write a message.", output );
			Assert.Contains( "label_sending: Thanks for your feedback!", output );
			Assert.Same( mail, await Task.WhenAny( mail, Task.Delay( 5000 ) ) );
			Assert.Matches( "Subject: [^\r\n]*::ME \\|\\| ", await mail );
			Assert.Contains( "Hello", await mail );
		}

		/// <summary>With notifications on, quitting schedules the local notifications the game's rules choose; with them off, none.</summary>
		[Fact]
		public void quitting_schedules_notifications_only_when_they_are_on()
		{
			PlayerRun run = new PlayerRun();
			string off = run.play( [.. StartTests.FIRST_TUTORIALS, "quit"] );
			Assert.DoesNotContain( "Notification scheduled", off );
			string on = run.play( ["wait 5", .. OPEN_SETTINGS, "click ScreenSettings on_notifications_click", "wait 1", "quit"] );
			Assert.DoesNotContain( "Exception", on );
			Assert.Contains( "Notification scheduled: Notification", on );
		}

		/// <summary>The first tutorials run on the first session as the player taps and buys, and are not shown again once done.</summary>
		[Fact]
		public void first_tutorials_are_not_shown_again_once_done()
		{
			PlayerRun run = new PlayerRun();
			string first = run.play( "wait 5", "screen" );
			Assert.Contains( "[TutorialFranchise00]", first );
			run = new PlayerRun();
			first = run.play( [.. StartTests.FIRST_TUTORIALS, "quit"] );
			Assert.Contains( "Tutorial/TutorialFranchise03", first );
			string second = run.play( "wait 5", "screen", "quit" );
			Assert.DoesNotContain( "Exception", second );
			Assert.DoesNotContain( "[TutorialFranchise", second );
		}

		/// <summary>A video for the offline income pays it again through the ad stand-in (the offer's level rule set to 1 by the AB setting).</summary>
		[Fact]
		public void offline_income_video_pays_the_income_again()
		{
			PlayerRun run = new PlayerRun();
			set_overrides( run, ("VIDEO_OFFLINE_INCOME_REQUIRED_LEVEL", "1") );
			run.play( [.. StartTests.FIRST_TUTORIALS, "wait 60", "quit"] );
			run.play( "wait 5", "quit" );
			// Time away from the game: its franchises earn while it is closed.
			System.Threading.Thread.Sleep( 12000 );
			string third = run.play( "wait 3", "screen", "click PopupOfflineIncome on_watch_click", "wait 3", "screen", "quit" );
			Assert.DoesNotContain( "Exception", third );
			Assert.Contains( "AdSystem: video", third );
			System.Text.RegularExpressions.MatchCollection income = System.Text.RegularExpressions.Regex.Matches( third, @"label_income_lineage_a: \$(\d+)" );
			Assert.Equal( 2, income.Count );
			Assert.Equal( 2 * int.Parse( income[0].Groups[1].Value ), int.Parse( income[1].Groups[1].Value ) );
		}

		/// <summary>Closing the menu asks for an interstitial: the AB settings give it the free-gems video and then rate-us, from level 1.
		/// The video pays its gems, a second ask within the popups' cooldown shows nothing, and from session 3 rate-us comes once it
		/// has passed; rating ends its offers.</summary>
		[Fact]
		public void interstitials_offer_the_gems_video_and_rate_us_within_their_cooldown()
		{
			PlayerRun run = new PlayerRun();
			set_overrides( run, ("INTERSTITIALS_WATERFALL_SCREEN_MENU_DISMISS", "PopupVideoIncent,PopupRateUs"), ("INTERSTITIALS_REQUIRED_LEVEL_INTERNAL", "1"),
				("VIDEO_INCENT_CURRENCY_PREMIUM_REQUIRED_LEVEL", "1") );
			run.play( [.. StartTests.FIRST_TUTORIALS, "quit"] );
			run.play( "wait 5", "quit" );
			string[] menu = { "click HUDTop on_menu_click", "wait 2", "click ScreenMenu dismiss", "wait 3", "screen" };
			// The achievements tutorial comes first: no interstitial shows over a tutorial.
			string output = run.play( [ .. ShopTests.ACHIEVEMENT_TUTORIAL, "wait 5", .. menu, "click PopupVideoIncent on_watch_click", "wait 5", "screen",
				"click PopupVideoIncent on_claim_click", "wait 5", .. menu, "wait 300", .. menu, "click PopupRateUs on_rate_us_click", "wait 2", "quit" ] );
			Assert.DoesNotContain( "Exception", output );
			string[] screens = output.Replace( "\r", "" ).Split( "clicked ScreenMenu dismiss" );
			Assert.Contains( "[PopupVideoIncent]\n  label_amount: 5", screens[1] );
			Assert.Contains( "AdSystem: video", screens[1] );
			Assert.Equal( 2, Regex.Matches( screens[1], "\\[PopupVideoIncent\\]" ).Count );
			Assert.Contains( "[HUDTop]\n  Label: 30\n", screens[2] );
			Assert.DoesNotContain( "[Popup", screens[2] );
			Assert.Contains( "[PopupRateUs]", screens[3] );
			Assert.Contains( "\"PopupRateUs::ViewCount{0}\":3", run.save_text() );
		}

		/// <summary>Once eight crates were opened (the saved count raised; the level rule set to 1 by the AB setting), a crate's reward
		/// offers its video: after it the popup comes back with the exchanged reward, which is the one claimed.</summary>
		[Fact]
		public void a_reward_video_exchanges_the_reward_that_is_then_claimed()
		{
			PlayerRun run = new PlayerRun();
			set_overrides( run, ("VIDEO_REWARD_CRATE_REQUIRED_LEVEL", "1") );
			run.play( [.. StartTests.FIRST_TUTORIALS, "quit"] );
			run.set_saved( "int", "Statistics::NumRewardCrates", 8 );
			// The achievements tutorial, the sign-in that unlocks crates, their tutorial's crate and spin; then a key from the shop,
			// and half an hour for the video's cooldown after that purchase.
			string output = run.play( [ .. ShopTests.ACHIEVEMENT_TUTORIAL, .. OPEN_SETTINGS, "click ScreenSettings on_facebook_click", "wait 40", "click HUDTop on_menu_click",
				"wait 3", "click ScreenMenu on_reward_crates_click", "wait 3", "click TutorialRewardCrates02 dismiss", "wait 2",
				"click TutorialRewardCrates03 on_button_click", "wait 3", "click WidgetProductRewardCrate#0 on_purchase_click", "wait 5",
				"click PopupReward on_claim_click", "wait 3", "click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 12",
				"click ScreenAdvisorGachaSpin on_reveal_click", "wait 5", "click ScreenAdvisorGachaSpin on_dismiss_click", "wait 3",
				"click ScreenRewardCrates dismiss", "wait 3", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_shop_click", "wait 3",
				"click WidgetProductShop#3 on_purchase_click", "wait 3", "click PopupCrateKey on_reward_crates_click", "wait 1801",
				"click WidgetProductRewardCrate#0 on_purchase_click", "wait 5", "click PopupReward on_watch_click", "wait 5",
				"click ScreenRewardCrates dismiss", "wait 3", "click ScreenShop dismiss", "wait 3", "screen", "click PopupReward on_claim_click", "wait 3", "quit" ] );
			Assert.DoesNotContain( "Exception", output );
			string after = output.Substring( output.IndexOf( "clicked PopupReward on_watch_click" ) );
			Assert.Contains( "AdSystem: video", after );
			Assert.Matches( "\\[PopupReward\\]\r?\n  label_amount: \\d+\r?\n  label_description: You got \\d+ Crate Keys?!", after );
			Assert.Contains( "\"RewardManager::NumRewardsExchanged\":1", run.save_text() );
		}

		/// <summary>NoticeManager's badges: the menu button and the menu's achievements button count a claimable achievement until it is
		/// claimed.</summary>
		[Fact]
		public void the_menu_notice_counts_a_claimable_achievement_until_it_is_claimed()
		{
			string output = new PlayerRun().play( [.. StartTests.FIRST_TUTORIALS, "wait 10", "screen", "click HUDTop on_menu_click", "wait 2", "screen",
				"click ScreenMenu on_achievements_click", "wait 2", "click WidgetScrollableAchievement#1 on_claim_click", "wait 1",
				"click ScreenAchievements dismiss", "wait 5", "screen", "quit"] ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", output );
			string[] screens = output.Split( "clicked " );
			// The label under a UI's name, among its other labels.
			string notice( string ui ) { return "\\[" + ui + "\\](\\n  [^\\n]*)*?\\n  label_notice: 1\\n"; }
			Assert.Matches( notice( "HUDTop" ), screens[3] );
			Assert.Matches( notice( "ScreenMenu" ), screens[4] );
			Assert.DoesNotMatch( notice( "HUDTop" ), screens[^1] );
		}

		/// <summary>With an update out (the AB setting), at level 9 (the saved level raised) with an advisor, coming back after an absence
		/// brings the version-update popup after the offline income and the daily gift; it sends the player to the store.</summary>
		[Fact]
		public void an_update_out_is_announced_after_an_absence()
		{
			PlayerRun run = new PlayerRun();
			set_overrides( run, ("IS_UPDATE_AVAILABLE", "true") );
			run.play( "wait 5", "click TutorialFranchise00 dismiss", "wait 1", "click TutorialFranchise01 on_socket_click", "wait 4",
				"click TutorialFranchise03 on_socket_click", "wait 1", "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_advisors_click", "wait 1",
				"click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 3", "quit" );
			run.set_saved( "int", "Player::Level", 9 );
			// Longer than session 1's game time, so the return is a real absence.
			System.Threading.Thread.Sleep( 22000 );
			string output = run.play( "wait 5", "click PopupOfflineIncome on_decline_click", "wait 3", "click PopupDailyGift on_collect_click", "wait 5",
				"click PopupReward on_claim_click", "wait 5", "screen", "click PopupVersionUpdate on_confirm_click", "wait 2", "screen", "quit" );
			Assert.DoesNotContain( "Exception", output );
			// The store link opens as the button's method runs, before the Player reports the click.
			string[] screens = output.Split( "clicked PopupVersionUpdate on_confirm_click" );
			Assert.Contains( "[PopupVersionUpdate]", screens[0] );
			Assert.Contains( "Application.OpenURL: https://store.example/", screens[0].Substring( screens[0].IndexOf( "[PopupVersionUpdate]" ) ) );
			Assert.DoesNotContain( "[PopupVersionUpdate]", screens[1] );
		}

		/// <summary>The menu's quit asks first, saving as the prompt opens; confirming quits the game, so no later command runs.</summary>
		[Fact]
		public void quitting_from_the_menu_asks_saves_and_quits()
		{
			PlayerRun run = new PlayerRun();
			string output = run.play( [.. StartTests.FIRST_TUTORIALS, "wait 10", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_quit_click",
				"wait 2", "screen", "click PopupQuitGame on_quit_game_click", "wait 2", "screen"] );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[PopupQuitGame]", output );
			Assert.Single( Regex.Matches( output, "\\[HUDTop\\]" ) );
			Assert.Contains( "\"Main::Session\":1", run.save_text() );
		}

		/// <summary>With the QA harness attached (GAME_AUTOMATION), the automation dump records each screen and popup as it shows and
		/// goes, with its buttons, and the harness's Resources request writes the QA toolkit's Resources.txt, every kingdom in it;
		/// without it, nothing is recorded.</summary>
		[Fact]
		public void the_automation_dump_records_what_shows_once_the_harness_is_attached()
		{
			string[] menu = { "wait 5", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu dismiss", "wait 2", "click AutomationDataRequestMenuTycoon request Resources", "quit" };
			PlayerRun run = new PlayerRun();
			run.Environment["GAME_AUTOMATION"] = "1";
			string output = run.play( menu );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "Automation: Screen {\"Identifier\":\"ScreenMenu\",\"Event\":\"Show\",\"Buttons\":[{\"Identifier\":\"button_achievements\"", output );
			Assert.Contains( "Automation: Screen {\"Identifier\":\"ScreenMenu\",\"Event\":\"Dismiss\"", output );
			string resources = Path.Combine( run.DataFolder, "persistent", "QAToolkit", "Resources.txt" );
			Assert.Contains( "Automation: Resources {\"ResourcesOutputLocation\":" + JsonValue.Create( resources ).ToJsonString(), output );
			JsonObject kingdoms = JsonNode.Parse( File.ReadAllText( resources ) )["KingdomData"].AsObject();
			foreach ( KingdomType kingdom in Enum.GetValues<KingdomType>() )
				Assert.True( kingdom is KingdomType.Invalid or KingdomType.COUNT_DEVELOPMENT_ONLY or KingdomType.ComingSoon || kingdoms.ContainsKey( kingdom.ToString() ), kingdom.ToString() );
			Assert.DoesNotContain( "Automation:", new PlayerRun().play( menu ) );
		}

		/// <summary>A festival waiting for its bundle (the festival's rules as in FestivalsTournamentsTests) offers it once the bundle
		/// server has it; the offer downloads it through DownloadManager.</summary>
		[Fact]
		public void festival_bundle_is_offered_and_downloaded()
		{
			PlayerRun run = new PlayerRun();
			run.play( [.. StartTests.FIRST_TUTORIALS, "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_advisors_click",
				"wait 1", "click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 3", "quit"] );
			run.set_saved( "int", "Player::Level", 9 );
			string server = Directory.CreateDirectory( Path.Combine( run.DataFolder, "bundle-server" ) ).FullName;
			// The server publishes the bundle while the game runs.
			new System.Threading.Thread( () => { System.Threading.Thread.Sleep( 4000 ); File.WriteAllText( Path.Combine( server, "festival_easter.bundle" ), "easter" ); } ).Start();
			string output = run.play( "wait 10", "sleep 6", "click ToastAssetBundle on_click", "wait 1", "screen",
				"click PopupAssetBundle on_confirm_click", "wait 3", "quit" );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[PopupAssetBundle]", output );
			Assert.True( File.Exists( Path.Combine( run.DataFolder, "persistent", "AssetBundles", "festival_easter.bundle" ) ), output );
		}

		/// <summary>The game's AB settings file with some values changed, given to the Player.</summary>
		internal static void set_overrides( PlayerRun run, params (string name, string value)[] values )
		{
			string folder = Directory.CreateDirectory( run.DataFolder ).FullName;
			JsonObject overrides = JsonNode.Parse( File.ReadAllText( resources_file( "ABVariableOverrides.json" ) ) ).AsObject();
			foreach ( (string name, string value) in values )
				overrides[name] = value;
			File.WriteAllText( Path.Combine( folder, "ab.json" ), overrides.ToJsonString() );
			run.Environment["AB_OVERRIDES"] = Path.Combine( folder, "ab.json" );
		}

		internal static string resources_file( string name )
		{
			for ( DirectoryInfo dir = new DirectoryInfo( AppContext.BaseDirectory ); dir != null; dir = dir.Parent )
				if ( File.Exists( Path.Combine( dir.FullName, "Assets", "Resources", name ) ) )
					return Path.Combine( dir.FullName, "Assets", "Resources", name );
			throw new FileNotFoundException( name );
		}

		static X509Certificate2 make_certificate()
		{
			using RSA rsa = RSA.Create( 2048 );
			CertificateRequest request = new CertificateRequest( "CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1 );
			SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
			names.AddDnsName( "localhost" );
			names.AddIpAddress( IPAddress.Loopback );
			request.CertificateExtensions.Add( names.Build() );
			using X509Certificate2 certificate = request.CreateSelfSigned( DateTimeOffset.Now.AddDays( -1 ), DateTimeOffset.Now.AddDays( 1 ) );
			return X509CertificateLoader.LoadPkcs12( certificate.Export( X509ContentType.Pfx ), null );
		}

		/// <summary>A mail sink: enough SMTP (with STARTTLS) to take one mail; returns its text.</summary>
		static string receive_mail( TcpListener listener, X509Certificate2 certificate )
		{
			using TcpClient client = listener.AcceptTcpClient();
			Stream stream = client.GetStream();
			StreamReader reader = new StreamReader( stream, Encoding.ASCII );
			void send( string line ) { byte[] bytes = Encoding.ASCII.GetBytes( line + "\r\n" ); stream.Write( bytes ); stream.Flush(); }
			StringBuilder mail = new StringBuilder();
			send( "220 localhost" );
			for ( string line; (line = reader.ReadLine()) != null; )
			{
				string command = line.ToUpperInvariant();
				if ( command.StartsWith( "EHLO" ) )
					send( stream is SslStream ? "250 localhost" : "250-localhost\r\n250 STARTTLS" );
				else if ( command.StartsWith( "STARTTLS" ) )
				{
					send( "220 ready" );
					SslStream ssl = new SslStream( stream );
					ssl.AuthenticateAsServer( certificate );
					stream = ssl;
					reader = new StreamReader( stream, Encoding.ASCII );
				}
				else if ( command.StartsWith( "DATA" ) )
				{
					send( "354 go on" );
					for ( string body; (body = reader.ReadLine()) != null && body != "."; )
						mail.AppendLine( body );
					send( "250 queued" );
					return mail.ToString();
				}
				else if ( command.StartsWith( "QUIT" ) )
				{
					send( "221 bye" );
					break;
				}
				else
					send( "250 ok" );
			}
			return mail.ToString();
		}
	}
}
