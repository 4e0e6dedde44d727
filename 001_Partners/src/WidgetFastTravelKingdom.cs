/*
 * A fast-travel entry for one kingdom. populate hides it for missing, invalid or coming-soon
 * kingdoms and for kingdoms without a house. Otherwise it shows the kingdom's name, icon, income
 * per second and for-sale badge, and tints the icon and background when the map is showing that
 * kingdom. Clicks forward the stored kingdom to the fast-travel popup. Awake captures the
 * inspector colors so that kingdoms not being shown get them back.
 */
using UnityEngine;

public class WidgetFastTravelKingdom : MonoBehaviour
{
	[SerializeField]
	private GameObject m_display_you_are_here;

	[SerializeField]
	private GameObject m_display_for_sale;

	[SerializeField]
	private UILabel m_label_income_per_second;

	[SerializeField]
	private UILabel m_label_name;

	[SerializeField]
	private WidgetIcon2D m_icon;

	[SerializeField]
	private UISprite m_sprite_background;

	[SerializeField]
	private Color m_color_visible_kingdom = Color.white;

	// Colors set in Awake for when not activated
	private KingdomType m_kingdom = KingdomType.Invalid;
	private Color m_color_background_default = Color.white;
	private Color m_color_icon_default = Color.white;

	public void populate(KingdomDefinition kingdom_definition)
	{
		if (kingdom_definition == null || kingdom_definition.KingdomType == KingdomType.Invalid || kingdom_definition.KingdomType == KingdomType.ComingSoon)
		{
			NGUITools.SetActive(this, false);
			return;
		}

		var house = BuildingManager.get_house(kingdom_definition.KingdomType);
		if (house == null)
		{
			NGUITools.SetActive(this, false);
			return;
		}

		NGUITools.SetActive(this, true);

		m_kingdom = kingdom_definition.KingdomType;
		var screen_map = ScreenManager.get<ScreenMap>();
		// False when no map screen is found, so no kingdom gets the "you are here" marker or tint.
		var is_visible_kingdom = screen_map != null && screen_map.VisibleKingdomType == m_kingdom;

		var formatted_amount = StringDefinitions.build_string(KingdomManager.ActiveCurrencySoft,
			KingdomManager.get_income_per_second(m_kingdom), 0, 2, true);

		// Text/Main Icon
		UIHelper.set_loc(m_label_income_per_second, "LABEL_INCOME_PER_SECOND", formatted_amount);
		UIHelper.set_value(m_label_name, kingdom_definition.DisplayName);
		m_icon.change_sprite(kingdom_definition.SpriteName, null);

		NGUITools.SetActive(m_display_you_are_here, is_visible_kingdom);
		// The for-sale badge shows while the kingdom's house is not purchased.
		NGUITools.SetActive(m_display_for_sale, !house.IsPurchased);

		// "You are here" Coloring
		m_icon.Sprite.color = is_visible_kingdom ? m_color_visible_kingdom : m_color_icon_default;
		m_sprite_background.color = is_visible_kingdom ? m_color_visible_kingdom : m_color_background_default;
	}

	public void on_click()
	{
		var popup_fast_travel = PopupManager.get<PopupFastTravel>();
		if (popup_fast_travel == null)
		{
			return;
		}

		// m_kingdom stays Invalid until a populate call succeeds.
		popup_fast_travel.on_kingdom_click(m_kingdom);
	}

	private void Awake()
	{
		// Captures the sprites' inspector colors. populate applies them to kingdoms the map is not
		// showing.
		m_color_background_default = m_sprite_background.color;
		m_color_icon_default = m_icon.Sprite.color;
	}
}
