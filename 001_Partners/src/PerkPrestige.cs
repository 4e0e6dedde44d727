/*
 * A prestige perk whose active state is a saved bool under its save key id. activate and
 * deactivate change that bool only when it differs, and then raise the matching event. Cost and
 * requirement can be reduced by an advisor coefficient and are rounded up. editor_validate
 * normalises the key to "Perk" + lineage name + suffix and marks duplicates.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class PerkPrestige : PerkBase
{
	public enum ActivateSource : int
	{
		Invalid = -1,

		Buy,
		Rebuild,
	}

	public static event Action<PerkPrestige, ActivateSource> on_perk_activated_event = null;
	public static event Action<PerkPrestige> on_perk_deactivated_event = null;

	[HideInInspector]
	[SerializeField] private string			m_save_key_deprecated = null;
	[SerializeField] private string			m_display_name = null;
	[SerializeField] private string			m_save_key_id = null;
	[SerializeField] private int			m_sort_weight = 0;
	[SerializeField] private bool			m_debug_only = false;

	[SerializeField] private PlayerResourceChangeData m_requirement;
	[SerializeField] private PlayerResourceChangeData m_cost;

	public static Dictionary<string, bool> s_editor_unique_id_flag = null;

	public override string DisplayName => m_display_name;
	/// <summary>
	/// The setter ignores assigned values, so the weight comes only from serialized data.
	/// </summary>
	public override int SortWeight { get { return m_sort_weight; } set { ; } }

	public override string UniqueID => m_save_key_id;

	public PlayerResourceType PlayerResourceType => m_cost.PlayerResourceType;

	public bool IsActive
	{
		get { return SaveSystem.get_bool(m_save_key_id, false); }
		private set { SaveSystem.set_bool(m_save_key_id, value); }
	}

	public bool IsDebugOnly => m_debug_only;

	/// <summary>
	/// Derived from the cost's resource type; assignments are ignored.
	/// </summary>
	public override LineageType LineageType
	{
		get { return KingdomManager.get_lineage_type(PlayerResourceType); }
		set { ; }
	}

	public static void editor_clear_unique_id_dictionary()
	{
		s_editor_unique_id_flag = new Dictionary<string, bool>(100);
	}

	public void editor_validate(LineageType lineage_type)
	{
		// Every occurrence of "Perk" and of the lineage name is stripped before rebuilding, so
		// running validation again does not stack prefixes.
		string key = m_save_key_id.Replace("Perk", string.Empty).Replace(EnumCache.LINEAGE_TYPE[lineage_type], string.Empty);
		m_save_key_id = string.Format("Perk{0}{1}", EnumCache.LINEAGE_TYPE[lineage_type], key);
		m_editor_display_name = string.Format("[{0}] {1}", key, m_editor_display_name);

		// editor_clear_unique_id_dictionary must run before a validation pass, or this dictionary
		// is null. A repeated id is replaced by DELETE_ME.
		if (s_editor_unique_id_flag.ContainsKey(UniqueID)) {
			m_save_key_id = DELETE_ME;
			return;
		}

		s_editor_unique_id_flag[UniqueID] = true;
	}

	public void activate(ActivateSource source)
	{
		if (IsActive) {
			return;
		}
		IsActive = true;

		if (on_perk_activated_event != null) {
			on_perk_activated_event(this, source);
		}
	}

	public void deactivate()
	{
		if (!IsActive) {
			return;
		}
		IsActive = false;

		if (on_perk_deactivated_event != null) {
			on_perk_deactivated_event(this);
		}
	}

	public PlayerResourceChangeData get_cost(bool apply_coefficients = true)
	{
		if (!apply_coefficients) {
			return m_cost;
		}

		double amount = m_cost.Amount;
		double coefficient = AdvisorManager.get_total_value(global::PerkType.PerkCost, LineageType, KingdomType, null, global::TierType.Invalid);
		// Only a coefficient strictly between 0 and 1 applies, and the result is rounded up: a
		// cost of 250 with 0.33 gives 82.5, returned as 83. Without coefficients, the stored
		// object itself is returned.
		if (coefficient > 0.0d && coefficient < 1.0d) {
			amount *= coefficient;
		}

		// The discounted cost keeps the resource type of m_cost, while the requirement below keeps
		// its own type.
		return new PlayerResourceChangeData(PlayerResourceType, Math.Ceiling(amount));
	}

	public PlayerResourceChangeData get_requirement(bool apply_coefficients = true)
	{
		if (!apply_coefficients) {
			return m_requirement;
		}

		double amount = m_requirement.Amount;
		double coefficient = AdvisorManager.get_total_value(global::PerkType.PerkRequirement, LineageType, KingdomType, null, global::TierType.Invalid);
		if (coefficient > 0.0d && coefficient < 1.0d) {
			amount *= coefficient;
		}

		return new PlayerResourceChangeData(m_requirement.PlayerResourceType, Math.Ceiling(amount));
	}

	public void patch()
	{
		// When a deprecated key is set, both keys are passed to SaveSystem.patch_bool with
		// CopyOld.
		if (!string.IsNullOrEmpty(m_save_key_deprecated)) {
			SaveSystem.patch_bool(m_save_key_deprecated, m_save_key_id, SavePatchType.CopyOld);
		}
	}
}
