/*
 * Swaps a sprite between two configured sprite names and remembers the last value set, so Toggled
 * reflects the latest toggle call.
 */
using UnityEngine;

public class UISpriteToggle : MonoBehaviour
{	
	[SerializeField] private UISprite m_sprite;
	[SerializeField] private string m_sprite_untoggled;
	[SerializeField] private string m_sprite_toggled;

	private bool m_toggled;

	public bool Toggled { get { return m_toggled; } }

	public void toggle(bool toggled)
	{
		m_toggled = toggled;
		m_sprite.spriteName = toggled ? m_sprite_toggled : m_sprite_untoggled;
	}
}
