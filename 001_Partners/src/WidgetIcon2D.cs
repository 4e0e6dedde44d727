using UnityEngine;

/// <summary>
/// A 2D icon shown either as an atlas sprite or as a texture loaded from Resources.
/// </summary>
public class WidgetIcon2D : MonoBehaviour
{
	#region Fields

	[SerializeField] private UISprite m_sprite = null;
	[SerializeField] private UITexture m_texture = null;

	#endregion

	#region Properties

	public UISprite Sprite { get { return m_sprite; } }

	#endregion

	#region Public Methods

	// Shows the sprite, tinted when a colour is given. Returns false, leaving the icon as it was, when
	// there is no sprite name.
	public bool change_sprite(string sprite_name, Color? tint = null)
	{
		if (string.IsNullOrEmpty(sprite_name) || m_sprite == null)
		{
			return false;
		}

		m_sprite.spriteName = sprite_name;
		if (tint.HasValue)
		{
			m_sprite.color = tint.Value;
		}

		NGUITools.SetActive(m_sprite, true);
		NGUITools.SetActive(m_texture, false);
		return true;
	}

	// Shows the texture at the Resources path; a missing texture keeps the sprite.
	public bool change_texture(string texture_path)
	{
		Texture texture = string.IsNullOrEmpty(texture_path) ? null : Resources.Load<Texture>(texture_path);
		if (texture == null || m_texture == null)
		{
			return false;
		}

		m_texture.mainTexture = texture;
		NGUITools.SetActive(m_texture, true);
		NGUITools.SetActive(m_sprite, false);
		return true;
	}

	#endregion
}
