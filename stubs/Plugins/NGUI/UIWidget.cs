// Stand-in for NGUI: the widgets (UIWidget and its label, sprite and texture kinds). They keep their values; nothing is drawn.
using UnityEngine;

// A widget's batch for the renderer; nothing is drawn here, so no widget ever has one.
public class UIDrawCall
{
	public int renderQueue;
}

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color m_color = Color.white;
	[SerializeField] protected int m_width = 100;
	[SerializeField] protected int m_height = 100;
	[SerializeField] protected int m_depth;

	public Color color { get { return m_color; } set { m_color = value; } }
	public float alpha { get { return m_color.a; } set { m_color.a = value; } }
	public int width { get { return m_width; } set { m_width = value; } }
	public int height { get { return m_height; } set { m_height = value; } }
	public int depth { get { return m_depth; } set { m_depth = value; } }
	public UIDrawCall drawCall { get { return null; } }

	public void ParentHasChanged() { }
	public virtual void MakePixelPerfect() { }

	// Fits a box collider on the widget to its size.
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) box.size = new Vector3(m_width, m_height, box.size.z);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string m_text = "";

	public string text { get { return m_text; } set { m_text = value ?? ""; } }
}

public class UIBasicSprite : UIWidget
{
	[SerializeField] float m_fill_amount = 1f;

	public float fillAmount { get { return m_fill_amount; } set { m_fill_amount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] string m_sprite_name = "";

	public string spriteName { get { return m_sprite_name; } set { m_sprite_name = value ?? ""; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture m_texture;
	[SerializeField] Rect m_uv_rect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get { return m_texture; } set { m_texture = value; } }
	public Rect uvRect { get { return m_uv_rect; } set { m_uv_rect = value; } }
}
