// Stand-in for the Unity engine: a material asset; keeps its properties, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		[SerializeField] private int m_render_queue = -1;
		private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			m_render_queue = source.m_render_queue;
			foreach (var kv in source.m_floats) m_floats[kv.Key] = kv.Value;
		}

		// -1 means "the shader's queue"; geometry draws at 2000.
		public int renderQueue { get { return m_render_queue >= 0 ? m_render_queue : 2000; } set { m_render_queue = value; } }

		public void SetFloat(string name, float value) { m_floats[name] = value; }
	}
}
