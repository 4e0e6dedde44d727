/*
 * Runs in edit mode too. Awake uses reflection to set each listed component's enabled property to
 * Application.isPlaying, so the components are off while editing and on in play.
 */
using UnityEngine;
using System.Reflection;

[ExecuteInEditMode]
public class ConditionalEnabler : MonoBehaviour
{
	[SerializeField]
	private Component[] m_disable_in_edit_mode;
	
	private void Awake()
	{
		if(m_disable_in_edit_mode == null) return;
		for(int i = 0, length = m_disable_in_edit_mode.Length;i < length;i++)
		{
			Component component = m_disable_in_edit_mode[i];
			PropertyInfo info = component.GetType().GetProperty("enabled");
			if(info != null) info.SetValue(component, Application.isPlaying, null);
		}
	}
}
