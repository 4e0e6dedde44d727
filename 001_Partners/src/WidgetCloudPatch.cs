/*
 * Edits one stored value on a cloud patch screen. populate fills the input with the stored value
 * and clears the change flag. validate parses the edited text by its type into the matching
 * SaveValue property. The caller then reads IsPlayerResource or IsSaveData to learn whether, and
 * to which kind of target, a change applies.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// One editable value of ScreenCloudPatch: a player resource amount or a typed save key. populate
/// shows the current value; validate reads the edited one, which counts only when it parses and
/// differs from the current value.
/// </summary>
public class WidgetCloudPatch : MonoBehaviour
{
	#region Enums

	public enum ValueType
	{
		Int,
		Float,
		Double,
		String,
	}

	#endregion

	#region Fields

	[SerializeField] private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
	[SerializeField] private string m_save_key = string.Empty;
	[SerializeField] private ValueType m_value_type = ValueType.Int;
	[SerializeField] private UILabel m_label_name;
	[SerializeField] private UIInput m_input_value;
	[SerializeField] private UISprite m_error;

	private bool m_is_changed = false;

	#endregion

	#region Properties

	public PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } }
	public string SaveKey { get { return m_save_key; } }

	/// <summary>
	/// Both flags stay false until a validate finds a parsed value that differs from the stored
	/// one; populate and reset clear them again.
	/// </summary>
	public bool IsPlayerResource { get { return m_is_changed && m_player_resource_type != PlayerResourceType.Invalid; } }
	public bool IsSaveData { get { return m_is_changed && m_player_resource_type == PlayerResourceType.Invalid && !string.IsNullOrEmpty(m_save_key); } }
	public bool IsSaveKeyInt { get { return m_value_type == ValueType.Int; } }
	public bool IsSaveKeyFloat { get { return m_value_type == ValueType.Float; } }
	public bool IsSaveKeyDouble { get { return m_value_type == ValueType.Double; } }
	public bool IsSaveKeyString { get { return m_value_type == ValueType.String; } }

	public int SaveValueInt { get; private set; }
	public float SaveValueFloat { get; private set; }
	public double SaveValueDouble { get; private set; }
	public string SaveValueString { get; private set; }

	#endregion

	#region Public Methods

	public void populate()
	{
		m_is_changed = false;
		NGUITools.SetActive(m_error, false);
		UIHelper.set_value(m_label_name, m_player_resource_type != PlayerResourceType.Invalid ? EnumCache.PLAYER_RESOURCE_TYPE[m_player_resource_type] : m_save_key);

		if (m_input_value != null)
		{
			m_input_value.value = CurrentValue;
		}
	}

	public void reset()
	{
		populate();
	}

	public void validate()
	{
		string text = m_input_value != null ? m_input_value.value.Trim() : string.Empty;
		bool is_valid = true;

		// Player resource amounts are doubles, so their text is parsed as a double whatever
		// m_value_type is set to.
		if (m_player_resource_type != PlayerResourceType.Invalid || m_value_type == ValueType.Double)
		{
			double value;
			is_valid = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			// A failed TryParse leaves 0 here, but m_is_changed then stays false, so the 0 is not
			// flagged as a change.
			SaveValueDouble = value;
		}
		else if (m_value_type == ValueType.Int)
		{
			int value;
			is_valid = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			SaveValueInt = value;
		}
		else if (m_value_type == ValueType.Float)
		{
			float value;
			is_valid = float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			SaveValueFloat = value;
		}
		else
		{
			// String text never fails to parse, so it is flagged whenever it differs from the
			// stored string.
			SaveValueString = text;
		}

		// The test compares text, not numbers: a stored double 5 shows as "5", so a typed "5.0"
		// parses but still counts as changed.
		m_is_changed = is_valid && text != CurrentValue;
		NGUITools.SetActive(m_error, !is_valid);
	}

	#endregion

	#region Private Methods

	private string CurrentValue
	{
		get
		{
			if (m_player_resource_type != PlayerResourceType.Invalid)
			{
				// Formatting in the invariant culture matches validate's parsing, and unedited
				// input equals this text, so it is not flagged.
				return PlayerResourceManager.get_amount(m_player_resource_type).ToString(CultureInfo.InvariantCulture);
			}

			switch (m_value_type)
			{
				case ValueType.Int: return SaveSystem.get_int(m_save_key).ToString(CultureInfo.InvariantCulture);
				case ValueType.Float: return SaveSystem.get_float(m_save_key).ToString(CultureInfo.InvariantCulture);
				case ValueType.Double: return SaveSystem.get_double(m_save_key).ToString(CultureInfo.InvariantCulture);
				default: return SaveSystem.get_string(m_save_key, string.Empty);
			}
		}
	}

	#endregion
}
