/*
 * Serializable resource id that carries one visual effect type, which editor validation copies
 * into the editor display name.
 */
using System;
using UnityEngine;

[Serializable]
public class VisualEffectResourceID : DefinitionResourceID
{
	#region Public Serialize Field
	
	[SerializeField] private VisualEffectType m_visual_effect_type = VisualEffectType.Invalid;

	#endregion Public Serialize Field
	
	#region Properties

	public VisualEffectType VisualEffectType
	{
		get { return m_visual_effect_type; }
	}

	#endregion Properties
	
	#region Public Methods
	
	public override void editor_validate()
	{
		m_editor_display_name = m_visual_effect_type.ToString();
	}

	#endregion Public Methods
}
