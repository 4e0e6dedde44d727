/*
 * Serialized decoration entry linking a DecorationType to a ResourceID; its unique ID, display
 * name and sort weight all come from that type.
 */
using UnityEngine;

// This defines a decoration definition
[System.Serializable]
public class DecorationDefinition : DefinitionBase
{
	[SerializeField]
	private ResourceID	m_resource_id = null;

	[SerializeField]
	private DecorationType m_decoration_type = DecorationType.Invalid;

	public override string UniqueID
	{
		get { return EnumCache.DECORATION_TYPE[m_decoration_type]; }
	}

	public override int SortWeight
	{
		get { return (int)m_decoration_type; }
		// Writes are ignored, so sort order always follows the enum value.
		set {}
	}

	public override string DisplayName
	{
		get { return UniqueID; }
	}

	public DecorationType DecorationType
	{
		get { return m_decoration_type; }
	}

	public ResourceID ResourceID
	{
		get { return m_resource_id; }
	}

	//--------------------------------------------------
	public override void editor_validate()
	{
		// Copies the type-based name into the editor label.
		m_editor_display_name = DisplayName;
	}
}
