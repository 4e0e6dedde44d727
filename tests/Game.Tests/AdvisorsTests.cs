/*
 * Drives the game through scripted command lists with PlayerRun and checks advisors from two
 * sources: the printed screens in the run's output and the text of its save. FIRST_SPIN and
 * NEXT_SPIN are joined by play into one script per run. labels reads label texts from a screen
 * printout, and owned reads the owned advisors from the save's counts. The tests cover four
 * things: a spin reveals an advisor while a second unpaid spin is refused, a slot assignment
 * replaces one advisor and survives a restart, a cost advisor cuts upgrade spending, and the
 * collection lists the owned advisors first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class AdvisorsTests
	{
		// The first tutorials as a player plays them, then the first franchise grown until the free
		// bronze spin unlocks ($10,000), and the gacha tutorials' path to it: menu, advisors, spin.
		static readonly string[] FIRST_SPIN =
		{
			"wait 5", "click TutorialFranchise00 dismiss", "wait 2", "click TutorialFranchise01 on_socket_click", "wait 5",
			"click TutorialFranchise03 on_socket_click", "wait 15",
			"click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_achievements_click", "wait 2", "click ScreenAchievements dismiss",
			"wait 100", "click WidgetMapBuildingInfo#0 on_release", "wait 100", "click WidgetMapBuildingInfo#0 on_release", "click WidgetMapBuildingInfo#0 on_release",
			"wait 100", "click WidgetMapBuildingInfo#0 on_release", "click WidgetMapBuildingInfo#0 on_release",
			"wait 100", "click WidgetMapBuildingInfo#0 on_release", "click WidgetMapBuildingInfo#0 on_release",
			"wait 100", "click WidgetMapBuildingInfo#0 on_release", "click WidgetMapBuildingInfo#0 on_release",
			"wait 1000", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_advisors_click", "wait 2",
			"click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 12", "click ScreenAdvisorGachaSpin on_reveal_click", "wait 5",
		};

		// The next free bronze spin, four hours later.
		static readonly string[] NEXT_SPIN =
		{
			"wait 14500", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_advisors_click", "wait 2",
			"click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 12", "click ScreenAdvisorGachaSpin on_reveal_click", "wait 5",
			"click ScreenAdvisorGachaSpin on_dismiss_click", "wait 3",
		};

		/// <summary>
		/// Flattens the pieces in order into one command list; FIRST_SPIN, the dismiss pair and
		/// three NEXT_SPIN copies become a single script for one run.
		/// </summary>
		static string[] play( params IEnumerable<string>[] parts ) { return parts.SelectMany( p => p ).ToArray(); }

		// The label texts shown under one UI in a screen printout.
		static List<string> labels( string screen, string ui, string label )
		{
			// Captures the lines indented by two spaces under the first "[ui]" header, up to the
			// first line that isn't indented; callers cut the output first so the intended
			// printout is the first match. A missing section gives an empty group and so an empty
			// list.
			Match section = Regex.Match( screen, @"\[" + ui + @"\]\n((?:  .*\n)*)" );
			// Each "  label: text" line gives its text, so "  label_name: Lucky Lou" read with
			// label_name gives "Lucky Lou".
			return Regex.Matches( section.Groups[1].Value, "  " + label + ": (.*)" ).Select( m => m.Groups[1].Value ).ToList();
		}

		/// <summary>
		/// A count whose first digit is 1-9 counts as owned and a count of 0 is left out, so
		/// "Advisor::BargainBettyCount":2 gives BargainBetty.
		/// </summary>
		static List<string> owned( string save ) { return Regex.Matches( save, "\"Advisor::(\\w+)Count\":[1-9]" ).Select( m => m.Groups[1].Value ).ToList(); }

		[Fact]
		public void a_gacha_spin_reveals_an_advisor_and_a_spin_without_the_gems_gives_nothing()
		{
			PlayerRun run = new PlayerRun();
			// The second purchase click comes after the free spin has been used.
			string output = run.play( play( FIRST_SPIN, new[] { "screen", "click ScreenAdvisorGachaSpin on_purchase_click", "wait 2", "screen", "quit" } ) );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label_status: Added to your collection", output );
			// Cuts the output at the last purchase click, so the popup and the HUD are read only
			// from what followed the refused spin.
			string refused = output.Substring( output.LastIndexOf( "clicked ScreenAdvisorGachaSpin on_purchase_click" ) );
			Assert.Contains( "[PopupNotEnoughCurrency]", refused );
			// The HUD's first Label, the number printed before the $ cash label, must still read
			// 25 after the refusal.
			Assert.Equal( "25", labels( refused, "HUDTop", "Label" )[0] );

			// Exactly one advisor is owned, and the save's first active slot, A0, holds that same
			// name.
			List<string> advisors = owned( run.save_text() );
			Assert.Single( advisors );
			Assert.Contains( "\"AdvisorManager::ActiveAdvisorA0\":\"" + advisors[0] + "\"", run.save_text() );
		}

		// With four advisors owned and the tap-hold hint played, the selection tutorials run: the hint on the HUD's
		// advisors, then the screen's first slot (after the HUD's three), then the first advisor sorted by rarity.
		[Fact]
		public void an_advisor_assigned_to_a_slot_replaces_the_one_there_and_stays_after_a_restart()
		{
			PlayerRun run = new PlayerRun();
			string[] swap = { "click TutorialFranchiseTapHold00 dismiss", "wait 2", "click WidgetMapBuildingInfo#0 on_press", "wait 4",
				"click WidgetMapBuildingInfo#0 on_release", "wait 3", "screen", "click HUDBottom on_swap_click", "wait 2", "screen",
				"click WidgetAdvisorSortToggle#1 OnClick", "wait 1", "click WidgetAdvisorSlot#3 on_click", "wait 2",
				"click WidgetScrollableAdvisorSelection#0 on_click", "wait 5", "click ScreenAdvisorSelection dismiss", "wait 2", "screen", "quit" };
			// Four spins in all: the first, then three NEXT_SPIN runs, each waiting 14500 s, just
			// past four hours (14400 s). This is why four owned advisors are expected below.
			string output = run.play( play( FIRST_SPIN, new[] { "click ScreenAdvisorGachaSpin on_dismiss_click", "wait 3" }, NEXT_SPIN, NEXT_SPIN, NEXT_SPIN, swap ) );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[TutorialAdvisorSelection01]", output );
			Assert.Contains( "\"TutorialManager::TutorialAdvisorSelection02\":1", run.save_text() );
			Assert.Contains( "\"ScreenAdvisors::SortType\":2", run.save_text() );

			// screens[0] holds the tutorial printout before the swap click, and screens[1] holds
			// everything after it.
			string[] screens = output.Split( "clicked HUDBottom on_swap_click" );
			List<string> before = labels( screens[0], "TutorialAdvisorSelection00", "label_name" );
			// The HUD is read only after the selection screen is dismissed, so it shows the new
			// line-up rather than the old one.
			List<string> after = labels( screens[1].Substring( screens[1].IndexOf( "clicked ScreenAdvisorSelection dismiss" ) ), "HUDBottom", "label_name" );
			Assert.Equal( 3, before.Count );
			Assert.Equal( 3, after.Count );
			// Two of the three names are shared: the chosen advisor took the place of exactly one,
			// for example {A,B,C} becoming {A,B,D}.
			Assert.Equal( 2, after.Intersect( before ).Count() );
			Assert.Equal( 4, owned( run.save_text() ).Count );

			// A later play on the same run starts from its save. Both lists are sorted because
			// only the set of slotted names is compared.
			string restart = run.play( "wait 5", "screen", "quit" );
			Assert.Equal( after.OrderBy( x => x ), labels( restart, "HUDBottom", "label_name" ).OrderBy( x => x ) );
		}

		// The fifth spin brings Bargain Betty (Upgrade Cost, level 1). From copies of that save, with the same cash, the
		// same two upgrades are bought with her in the first slot and without her: she takes off what her label says.
		[Fact]
		public void a_cost_advisor_lowers_the_upgrade_cost_as_its_label_says()
		{
			PlayerRun run = new PlayerRun();
			// Five spins in all; the next assert checks that they brought BargainBetty.
			run.play( play( FIRST_SPIN, new[] { "click ScreenAdvisorGachaSpin on_dismiss_click", "wait 3" }, NEXT_SPIN, NEXT_SPIN, NEXT_SPIN, NEXT_SPIN, new[] { "quit" } ) );
			Assert.Contains( "BargainBetty", owned( run.save_text() ) );

			List<double> spent = new List<double>();
			string output = null;
			foreach ( string advisor in new[] { "LuckyLou", "BargainBetty" } )
			{
				// Each advisor gets its own copy of the run, so both tries start from the same
				// save, with cash raised to 100000 and the advisor in slot A0.
				PlayerRun copy = run.copy();
				copy.set_saved( "double", "ResourceCurrencySoftA", 100000 );
				copy.set_saved( "string", "AdvisorManager::ActiveAdvisorA0", advisor );
				// The two on_release clicks buy two upgrades between the two printouts, with no
				// wait for income in between.
				output = copy.play( "wait 5", "screen", "click WidgetMapBuildingInfo#0 on_release", "click WidgetMapBuildingInfo#0 on_release", "screen", "quit" );
				Assert.DoesNotContain( "Exception", output );
				// Reads the $ cash of each HUDTop printout, turning "$100,000" into 100000; the
				// difference is taken as the two upgrades' price.
				List<double> cash = Regex.Matches( output, @"\[HUDTop\]\n  Label: \d+\n  Label: \$([\d,]+)\n" ).Select( m => double.Parse( m.Groups[1].Value.Replace( ",", "" ) ) ).ToList();
				spent.Add( cash[0] - cash[1] );
			}

			// output comes from the last loop pass, the BargainBetty run, whose screen shows her
			// perk.
			Assert.Contains( "label_advisor_perk0: -10% Upgrade Cost", output );
			// A 10% cut gives a ratio near 0.9: for example, 1000 spent in the LuckyLou run and
			// 900 with BargainBetty gives 0.9.
			Assert.InRange( spent[1] / spent[0], 0.85, 0.95 );
		}

		[Fact]
		public void the_collection_lists_every_advisor_with_the_owned_ones_first()
		{
			PlayerRun run = new PlayerRun();
			string[] collection = { "click ScreenAdvisorGachaSpin on_dismiss_click", "wait 3", "click HUDTop on_menu_click", "wait 2",
				"click ScreenMenu on_advisors_click", "wait 2", "click PopupAdvisorGacha on_view_all_click", "wait 2",
				"click ScreenAdvisorCollection on_sort_type_click", "wait 1", "screen", "quit" };
			string output = run.play( play( FIRST_SPIN, collection ) );
			Assert.DoesNotContain( "Exception", output );

			// Reads only what follows the last collection click, the sort-type toggle, so the
			// names come in the toggled order.
			string screen = output.Substring( output.LastIndexOf( "clicked ScreenAdvisorCollection" ) );
			List<string> names = labels( screen, "ScreenAdvisorCollection", "label_name" );
			// The count's denominator must equal the number of listed names, so the list holds
			// every advisor.
			Assert.Contains( "label_advisor_count: 1/" + names.Count, screen );
			// After one spin the HUD's first slotted advisor is the one owned, so that advisor
			// heading the list shows the owned ones come first.
			Assert.Equal( labels( screen, "HUDBottom", "label_name" )[0], names[0] );
		}
	}
}
