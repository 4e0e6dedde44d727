// Stand-in for the Unity engine: the base of the components that draw (nothing is drawn here).
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private Material m_shared_material;
		[SerializeField] private int m_sorting_order;
		private bool m_material_is_instance;

		public int sortingOrder { get { return m_sorting_order; } set { m_sorting_order = value; } }

		public Material sharedMaterial
		{
			get { return m_shared_material; }
			set { m_shared_material = value; m_material_is_instance = false; }
		}

		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_material_is_instance)
				{
					m_shared_material = m_shared_material != null ? new Material(m_shared_material) : new Material();
					m_material_is_instance = true;
				}
				return m_shared_material;
			}
			set { m_shared_material = value; m_material_is_instance = true; }
		}
	}
}
