/*
 * Serializable resource id whose editor validation copies the anim-event type into the visual
 * effect type field and shows it as the display name. VisualEffectType therefore holds whatever
 * the anim-event field had at the last validation.
 */
using System;
using UnityEngine;

[Serializable]
public class VisualEffecttAnimEventResourceID : DefinitionResourceID
{
	#region Public Serialize Field

	[SerializeField] private VisualEffectAnimEventType m_anim_event_type = VisualEffectAnimEventType.Invalid;
	[SerializeField] private VisualEffectAnimEventType m_visual_effect_type = VisualEffectAnimEventType.Invalid;

	#endregion Public Serialize Field

	#region Properties

	public VisualEffectAnimEventType VisualEffectType
	{
		get { return m_visual_effect_type; }
	}

	#endregion Properties

	#region Public Methods

	public override void editor_validate()
	{
		// The exposed type is overwritten from the anim-event field, so any value set directly in
		// the visual effect field does not survive validation.
		m_visual_effect_type = m_anim_event_type;
		m_editor_display_name = m_visual_effect_type.ToString();
	}

	#endregion Public Methods
}
