/*
 * Displays one player resource change as an icon plus an amount, timer or VIP value, and can
 * launch fly-off effects for it. populate accepts either a reward or the change data itself and
 * hides the whole widget on null. Otherwise it picks the icon for the resource type from a lookup
 * built on first use. show_flyoffs works from the data that populate stored, so it must be called
 * after populate.
 */
using UnityEngine;

using System.Collections.Generic;

public class WidgetPlayerResourceChangeData : MonoBehaviour
{
	#region Fields

	[SerializeField] private GameObject m_display_crate_key;

	[SerializeField] private GameObject m_display_currency_festival;

	[SerializeField] private GameObject m_display_currency_gold_empire;

	[SerializeField] private GameObject m_display_currency_soft_a;
	[SerializeField] private GameObject m_display_currency_soft_b;
	[SerializeField] private GameObject m_display_currency_soft_c;
	[SerializeField] private GameObject m_display_currency_premium;
	[SerializeField] private GameObject m_display_currency_prestige_a;
	[SerializeField] private GameObject m_display_currency_prestige_b;
	[SerializeField] private GameObject m_display_currency_prestige_c;

	[SerializeField] private GameObject m_display_income_multiplier_a;
	[SerializeField] private GameObject m_display_income_multiplier_b;
	[SerializeField] private GameObject m_display_income_multiplier_c;

	[SerializeField] private GameObject m_display_gacha_soft_one_five;
	[SerializeField] private GameObject m_display_gacha_premium_one_five;
	[SerializeField] private GameObject m_display_gacha_premium_three_five;

	[SerializeField] private GameObject m_display_prestige_without_reset;

	[SerializeField] private GameObject m_display_profit_boost_refill;

	[SerializeField] private GameObject m_display_quest_completion;

	[SerializeField] private GameObject m_display_vip_points;
	[SerializeField] private GameObject m_display_vip_time;

	[SerializeField] private UILabel m_label_amount;
	[SerializeField] private UILabel m_label_timer;
	[SerializeField] private UILabel m_label_vip;

	[SerializeField] private Transform m_flyoff_origin;

	/// <summary>
	/// When set, the amount label shows the built resource string instead of the bare number.
	/// </summary>
	[SerializeField] private bool m_show_name;

	/// <summary>
	/// Built lazily by build_dictionary; maps each supported resource type to its icon object.
	/// </summary>
	private Dictionary<PlayerResourceType, GameObject> m_displays;

	private PlayerResourceChangeData m_player_resource;

	#endregion Fields

	#region Public Methods

	/// <summary>
	/// A null reward hides the widget without clearing the data stored by an earlier populate.
	/// </summary>
	public void populate(RewardPlayerResource reward)
	{
		if (reward == null)
		{
			NGUITools.SetActive(gameObject, false);
		}
		else
		{
			populate(reward.PlayerResourceChangeData);
		}
	}

	public void populate(PlayerResourceChangeData data, bool has_vip = false)
	{
		// Stored even when null, so show_flyoffs returns 0 after a null populate.
		m_player_resource = data;

		if (m_player_resource == null)
		{
			NGUITools.SetActive(gameObject, false);
		}
		else
		{
			// Built before the icon loops below, which read it.
			build_dictionary();

			NGUITools.SetActive(gameObject, true);
			NGUITools.SetActive(m_label_vip, has_vip);
			// The amount label shows only when there is no VIP label or the VIP label was just
			// left inactive, so the two never show together.
			NGUITools.SetActive(m_label_amount, m_label_vip == null ? true : !m_label_vip.gameObject.activeSelf);
			// The festival icon is not in the lookup and is toggled separately.
			NGUITools.SetActive(m_display_currency_festival, PlayerResourceManager.is_currency_festival(m_player_resource.PlayerResourceType));

			// Every icon is switched off first and the match switched on in a second pass, so an
			// icon object shared by two entries stays on; a type with no entry leaves all icons
			// hidden.
			foreach (KeyValuePair<PlayerResourceType, GameObject> kvp in m_displays)
			{
				NGUITools.SetActive(kvp.Value, false);
			}

			foreach (KeyValuePair<PlayerResourceType, GameObject> kvp in m_displays)
			{
				if (kvp.Key == m_player_resource.PlayerResourceType)
				{
					NGUITools.SetActive(kvp.Value, true);
				}
			}

			UIHelper.set_value(m_label_amount, m_show_name ? StringDefinitions.build_string(m_player_resource) : StringDefinitions.double_to_string(m_player_resource.Amount));
			// The VIP label receives the amount even when it is hidden.
			UIHelper.set_value(m_label_vip, m_player_resource.Amount);

			// The amount is scaled by 3600 before it reaches the timer, so 2 becomes 7200.
			if (m_player_resource.PlayerResourceType == PlayerResourceType.VIPTime)
			{
				UIHelper.set_timer(m_label_timer, m_player_resource.Amount * 3600.0d);
			}
		}
	}

	public float show_flyoffs(float delay = 0.0f)
	{
		// Returns 0 with no effect when there is no data, the resource is a token or it is VIP
		// time; otherwise returns the fly-off manager's result, starting from the serialized
		// origin or else this widget's transform.
		if (m_player_resource == null || PlayerResourceManager.is_token(m_player_resource.PlayerResourceType) || m_player_resource.PlayerResourceType == PlayerResourceType.VIPTime)
		{
			return 0.0f;
		}
		else
		{
			return FlyoffManager.show_popup_resource_flyoffs(this, m_player_resource, delay, m_flyoff_origin ?? transform);
		}
	}

	#endregion Public Methods

	#region Private Methods

	private void build_dictionary()
	{
		// Runs once; later calls reuse the first mapping.
		if (m_displays != null)
		{
			return;
		}

		// Each key is added once; Dictionary.Add throws on a repeated key, so a new type needs its
		// own distinct entry.
		Dictionary<PlayerResourceType, GameObject> dictionary = new Dictionary<PlayerResourceType, GameObject>();
		dictionary.Add(PlayerResourceType.CrateKey, m_display_crate_key);
		dictionary.Add(PlayerResourceType.CurrencyGoldEmpire, m_display_currency_gold_empire);
		dictionary.Add(PlayerResourceType.CurrencySoftA, m_display_currency_soft_a);
		dictionary.Add(PlayerResourceType.CurrencySoftB, m_display_currency_soft_b);
		dictionary.Add(PlayerResourceType.CurrencySoftC, m_display_currency_soft_c);
		dictionary.Add(PlayerResourceType.CurrencyPremium, m_display_currency_premium);
		dictionary.Add(PlayerResourceType.CurrencyPrestigeA, m_display_currency_prestige_a);
		dictionary.Add(PlayerResourceType.CurrencyPrestigeB, m_display_currency_prestige_b);
		dictionary.Add(PlayerResourceType.CurrencyPrestigeC, m_display_currency_prestige_c);
		dictionary.Add(PlayerResourceType.IncomeMultiplierA, m_display_income_multiplier_a);
		dictionary.Add(PlayerResourceType.IncomeMultiplierB, m_display_income_multiplier_b);
		dictionary.Add(PlayerResourceType.IncomeMultiplierC, m_display_income_multiplier_c);
		dictionary.Add(PlayerResourceType.TokenGachaBronze, m_display_gacha_soft_one_five);
		dictionary.Add(PlayerResourceType.TokenGachaSilver, m_display_gacha_premium_one_five);
		dictionary.Add(PlayerResourceType.TokenGachaGold, m_display_gacha_premium_three_five);
		dictionary.Add(PlayerResourceType.TokenPrestige, m_display_prestige_without_reset);
		dictionary.Add(PlayerResourceType.TokenProfitBoost, m_display_profit_boost_refill);
		dictionary.Add(PlayerResourceType.TokenQuest, m_display_quest_completion);
		dictionary.Add(PlayerResourceType.VIP, m_display_vip_points);
		dictionary.Add(PlayerResourceType.VIPTime, m_display_vip_time);

		m_displays = dictionary;
	}

	#endregion Private Methods
}
