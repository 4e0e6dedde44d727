using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop, reward crates, real-money products and VIP, each from the start, after the first tutorials.</summary>
	public class ShopTests
	{
		// TutorialAchievement00 points at the menu, 01 at the achievements button; then the map is free again.
		internal static readonly string[] ACHIEVEMENT_TUTORIAL = {
			"wait 15", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_achievements_click", "wait 2",
			"click ScreenAchievements dismiss", "wait 3" };

		static string[] start( params string[] commands )
		{
			return [.. StartTests.FIRST_TUTORIALS, .. ACHIEVEMENT_TUTORIAL, .. commands];
		}

		static string[] repeat( int count, params string[] commands )
		{
			return Enumerable.Range( 0, count ).SelectMany( i => commands ).ToArray();
		}

		// One round of play on the map: the milestone tutorial's taps when it shows, buy or hold-upgrade each of the first nine
		// buildings, then let ten minutes pass.
		static string[] grind( int rounds )
		{
			string[] round = Enumerable.Range( 0, 9 ).SelectMany( i => new[] { "click WidgetMapBuildingInfo#" + i + " on_for_sale_click",
				"click WidgetMapBuildingInfo#" + i + " on_press", "wait 4", "click WidgetMapBuildingInfo#" + i + " on_release" } ).ToArray();
			return repeat( rounds, ["click TutorialMilestone00 dismiss", "click TutorialMilestone01 on_socket_click", .. round, "wait 600"] );
		}

		[Fact]
		public void a_shop_product_bought_with_gems_is_kept_and_too_few_gems_show_the_offer()
		{
			PlayerRun run = new PlayerRun();
			string first = run.play( start( "click HUDBottom on_shop_click", "wait 3", "click WidgetProductShop#0 on_purchase_click", "wait 2",
				"screen", "click WidgetProductShop#2 on_purchase_click", "wait 2", "screen", "quit" ) ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", first );
			// One day of cash for 20 of the 25 gems; the 100-gem multiplier is then out of reach.
			Assert.Contains( "label_name: Cash\n  label_price: 20", first );
			Assert.Matches( "\\[HUDTop\\]\n  Label: 5\n  Label: \\$\\d{2,3},\\d{3}\n", first );
			Assert.Contains( "[PopupNotEnoughCurrency]\n  label_title: Not enough gems", first );
			Assert.Contains( "\"ProductShopCurrencySoftOneNumPurchases\":1", run.save_text() );

			string second = run.play( "wait 3", "screen", "quit" ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", second );
			Assert.Matches( "\\[HUDTop\\]\n  Label: 5\n  Label: \\$\\d{2,3},\\d{3}\n", second );
		}

		[Fact]
		public void a_real_money_product_fails_unpaid_and_grants_nothing()
		{
			PlayerRun run = new PlayerRun();
			string output = run.play( start( "click HUDBottom on_shop_click", "wait 3", "click WidgetProductIAP#0 on_purchase_click", "wait 2",
				"screen", "quit" ) ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "failed: Payment was not made", output );
			Assert.Contains( "[PopupPurchaseFailed]", output );
			Assert.Contains( "[HUDTop]\n  Label: 25\n", output );
			Assert.DoesNotContain( "\"ProductCurrencyPremiumOneNumPurchases\"", run.save_text() );
		}

		/// <summary>At level 10 the subscription offer, the premium sale (its date in the AB settings, the new-player wait off) and a
		/// coupon (rolled after some advisor recruits; the first one a discount) each sell for real money: each fails unpaid.</summary>
		[Fact]
		public void the_subscription_sale_and_coupon_offers_fail_unpaid_and_grant_nothing()
		{
			PlayerRun run = new PlayerRun();
			SettingsFeedbackTests.set_overrides( run, ("CURRENCY_PREMIUM_SALE_END_DATE", "2099-12-31"), ("CURRENCY_PREMIUM_SALE_NEW_USER_RESTRICTION_TIME", "0"),
				("COUPON_COOLDOWN_INSTALL", "0"), ("COUPON_FIRST_TYPE", "Discount") );
			Assert.DoesNotContain( "Exception", run.play( [.. StartTests.FIRST_TUTORIALS, "quit"] ) );
			// Level 10 means buying Kickback Bank (60 * 11^9 cash), out of a test's reach: the saved level is raised.
			run.set_saved( "int", "Player::Level", 10 );

			// The free bronze spin comes back every four hours; the coupon comes within six recruits.
			string[] spin = { "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_advisors_click", "wait 2", "click WidgetProductAdvisorGachaSpin#0 on_purchase_click",
				"wait 12", "click ScreenAdvisorGachaSpin on_reveal_click", "wait 5", "click ScreenAdvisorGachaSpin on_dismiss_click", "wait 3" };
			string output = run.play( [ "wait 5", "click ToastCurrencyPremiumSubscriptionOffer on_click", "wait 2", "screen", "click WidgetProductIAP#0 on_purchase_click",
				"wait 3", "click PopupPurchaseFailed dismiss", "wait 2", .. ACHIEVEMENT_TUTORIAL, "screen", "click PopupCurrencyPremiumSale on_get_currency_click", "wait 3",
				"click WidgetProductIAP#1 on_purchase_click", "wait 3", "click PopupPurchaseFailed dismiss", "wait 1", "click ScreenShop dismiss", "wait 3",
				.. spin, .. repeat( 5, ["wait 14500", .. spin] ), .. ACHIEVEMENT_TUTORIAL, "screen", "click WidgetProductIAP#0 on_purchase_click", "wait 3", "screen", "quit" ] );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "label_name: Subscription Currency Premium A", output );
			Assert.Contains( "purchase of currencypremiumsubscriptiona failed", output );
			// The sale's popup opens the shop at its gems.
			Assert.Contains( "[PopupCurrencyPremiumSale]", output );
			Assert.Contains( "purchase of currencypremiumvariantone failed", output );
			Assert.Contains( "label_price_discount: $24.99", output );
			Assert.Contains( "purchase of currencypremiumvariantdiscountfive failed", output );
			Assert.Equal( 3, Regex.Matches( output, "failed: Payment was not made" ).Count );
			string last = output.Substring( output.LastIndexOf( "clicked WidgetProductIAP#0" ) ).Replace( "\r", "" );
			Assert.Contains( "[HUDTop]\n  Label: 25\n", last );
			Assert.DoesNotMatch( "\"Product(CurrencyPremium|Subscription)\\w*NumPurchases\"", run.save_text() );
		}

		[Fact]
		public void the_vip_screen_shows_the_level_and_points_vip_manager_keeps()
		{
			string output = new PlayerRun().play( start( "click HUDBottom on_shop_click", "wait 3", "click ScreenShop on_vip_click", "wait 2",
				"screen", "quit" ) ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", output );
			Assert.Contains( "[ScreenVIP]", output );
			Assert.Contains( "label_level: Level 1\n  label_unlock: Unlock with any purchase", output );
			Assert.Contains( "label_points: 0/100\n  label_level_value: 0", output );
		}

		[Fact]
		public void a_reward_crate_opens_with_a_crate_key_and_gives_what_it_rolls()
		{
			// Crates unlock with the sign-in; their tutorial gives the first key, the shop sells the next one.
			PlayerRun run = new PlayerRun();
			string output = run.play( start( "click HUDTop on_menu_click", "wait 1", "click ScreenMenu on_settings_click", "wait 1",
				"click ScreenSettings on_facebook_click", "wait 40", "click HUDTop on_menu_click", "wait 3", "click ScreenMenu on_reward_crates_click",
				"wait 3", "click TutorialRewardCrates02 dismiss", "wait 2", "click TutorialRewardCrates03 on_button_click", "wait 3", "screen",
				"click WidgetProductRewardCrate#0 on_purchase_click", "wait 5", "screen", "click PopupReward on_claim_click", "wait 3",
				"click PopupAdvisorGacha dismiss", "wait 3", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_shop_click", "wait 3",
				"click WidgetProductShop#3 on_purchase_click", "wait 3", "click PopupCrateKey on_reward_crates_click", "wait 3",
				"click WidgetProductRewardCrate#0 on_purchase_click", "wait 5", "screen", "quit" ) ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", output );
			string[] screens = output.Split( "[ScreenRewardCrates]" );
			Assert.StartsWith( "\n  label_name: Reward Crate Bronze\n  label_name: Reward Crate Silver\n  label_name: Reward Crate Gold\n  label: 1\n", screens[1] );
			// The tutorial's crate gives a bronze advisor token; the bought key's crate gives what it rolls.
			Assert.Contains( "[PopupReward]\n  label_amount: 1\n  label_description: Bronze Advisor Tokens", screens[2] );
			Assert.Contains( "label_name: 1 Crate Key\n  label_price: 10", output );
			Assert.StartsWith( "\n  label_name: Reward Crate Bronze\n  label_name: Reward Crate Silver\n  label_name: Reward Crate Gold\n  label: 0\n", screens[3] );
			Assert.Matches( "\\[Popup(Reward|AdvisorReveal)\\]", screens[3] );
			Assert.Contains( "\"ProductRewardCrateBronzeNumPurchases\":2", run.save_text() );
		}

		[Fact]
		public void the_gold_empire_opens_with_moto_city_and_gilds_a_franchise_that_stays_gilded()
		{
			// Tapping the house skips its tap tutorial; the advisor tutorial is played when it shows. Then the Moto City house
			// and its stadium are bought, which opens the gold empire; its tutorial gives the gold for the first tier.
			PlayerRun run = new PlayerRun();
			string first = run.play( start( [.. repeat( 60, "click WidgetMapSocket#0 on_click" ), .. grind( 3 ), "click HUDTop on_menu_click", "wait 2",
				"click ScreenMenu on_advisors_click", "wait 3", "click WidgetProductAdvisorGachaSpin#0 on_purchase_click", "wait 5",
				"click ScreenAdvisorGachaSpin on_reveal_click", "wait 5", "click ScreenAdvisorGachaSpin on_dismiss_click", "wait 5", .. grind( 47 ),
				"wait 600", "wait 600", "click WidgetMapBuildingInfo#4 on_for_sale_click", "wait 600", "click WidgetMapBuildingInfo#5 on_for_sale_click",
				.. repeat( 26, "wait 600" ), "click WidgetMapBuildingInfo#6 on_for_sale_click", "wait 10", "click HUDTop on_menu_click", "wait 2",
				"click ScreenMenu on_gold_empire_click", "wait 5", "click TutorialGoldEmpire02 dismiss", "wait 3",
				.. repeat( 10, "click WidgetGoldEmpireFranchise#0 on_upgrade_click", "wait 1" ), "wait 3", "screen",
				"click PopupGoldEmpirePaletteReveal dismiss", "wait 3", "click WidgetGoldEmpireFranchise#0 on_palette_click", "wait 2", "screen",
				"click UIButton#9 OnClick", "wait 2", "quit"] ) ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", first );
			Assert.Contains( "Business/Earned: 1 {Type: MotoCityStadium}", first );
			Assert.Contains( "[PopupGoldEmpirePaletteReveal]\n  label_palette: New palette unlocked!", first );
			Assert.Contains( "[PopupGoldEmpirePaletteSelect]\n  label_franchise_name: Firework Foundry", first );
			Assert.Contains( "label_income_bonus: +500% profits\n  label_name: Firework Foundry\n  label_progress: 0/15", first );
			// The palette popup's first button puts the default palette back on the franchise.
			Assert.Contains( "\"Building1Palette\":0", run.save_text() );

			string second = run.play( "wait 3", "click HUDTop on_menu_click", "wait 2", "click ScreenMenu on_gold_empire_click", "wait 3", "screen", "quit" ).Replace( "\r", "" );
			Assert.DoesNotContain( "Exception", second );
			Assert.Contains( "label_income_bonus: +500% profits\n  label_name: Firework Foundry\n  label_progress: 0/15", second );
		}
	}
}
