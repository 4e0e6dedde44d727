// Stand-in for the Unity engine: a camera. Nothing is rendered; it maps points between the world
// and the screen as an unrotated orthographic camera would (screen pixels from the bottom left).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private bool m_orthographic = true;
		[SerializeField] private float m_orthographic_size = 5f;
		[SerializeField] private Rect m_rect = new Rect(0f, 0f, 1f, 1f);

		// The first active camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographic_size; } set { m_orthographic_size = value; } }
		public Rect rect { get { return m_rect; } set { m_rect = value; } }
		public TransparencySortMode transparencySortMode { get; set; }

		// The viewport in screen pixels: its centre and the world units per pixel (the view is
		// 2 * orthographicSize units high).
		private float center_x => (m_rect.x + m_rect.width * 0.5f) * Screen.width;
		private float center_y => (m_rect.y + m_rect.height * 0.5f) * Screen.height;
		private float units_per_pixel { get { float h = m_rect.height * Screen.height; return h > 0f ? 2f * m_orthographic_size / h : 0f; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float k = units_per_pixel;
			return new Vector3(eye.x + (position.x - center_x) * k, eye.y + (position.y - center_y) * k, eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float k = units_per_pixel;
			if (k <= 0f) return new Vector3(center_x, center_y, position.z - eye.z);
			return new Vector3(center_x + (position.x - eye.x) / k, center_y + (position.y - eye.y) / k, position.z - eye.z);
		}
	}
}
