// Stand-in for the Unity engine: GameObject, a named node of the scene holding components and an active flag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active_self = true;
		internal bool m_dormant;	// a loaded prefab asset or an object under construction: runs no scripts
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_dormant = Engine.s_building_dormant;
			m_transform = new Transform();
			attach(m_transform);
			Engine.register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted and compared here; Unity rejects a tag that is not defined in the
		/// project's tag list, both when setting it and in CompareTag.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool CompareTag(string tag) { return m_tag == tag; }

		#region Active
		public bool activeSelf { get { return m_active_self; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_dormant || !m_active_self) return false;
				var p = m_transform.m_parent;
				return p == null || p.m_game_object.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (m_destroyed || m_active_self == value) return;
			m_active_self = value;
			Engine.refresh_active(this);
		}
		#endregion

		#region Components
		internal void attach(Component c)
		{
			c.m_game_object = this;
			m_components.Add(c);
			if (!m_dormant) Engine.s_components.Add(c);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (m_destroyed) return null;
			if (type == typeof(Transform)) return m_transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && rt != type && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			if (activeInHierarchy) Engine.activate(c);
			return c;
		}

		internal IEnumerable<Component> live_components(Type type)
		{
			foreach (var c in m_components.ToArray())
				if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return live_components(typeof(T)).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> self_and_descendants(bool include_inactive)
		{
			if (!include_inactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in m_transform.m_children.ToArray())
				foreach (var g in child.m_game_object.self_and_descendants(include_inactive)) yield return g;
		}
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return self_and_descendants(includeInactive).SelectMany(g => g.live_components(typeof(T))).Cast<T>().ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = m_transform; t != null; t = t.m_parent)
				if (t.m_game_object.activeInHierarchy && t.m_game_object.GetComponent(typeof(T)) is Component c) return (T)(object)c;
			return default(T);
		}
		#endregion

		#region Messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in live_components(typeof(Component)))
				received |= Engine.send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			foreach (var g in self_and_descendants(false).ToArray())
				foreach (var c in g.live_components(typeof(Component))) Engine.send(c, methodName, null);
		}
		#endregion

		#region Find
		public static GameObject Find(string name)
		{
			foreach (var g in Engine.s_objects.ToArray())
			{
				if (g.m_destroyed || g.m_transform.m_parent != null || !g.activeInHierarchy) continue;
				if (g.name == name) return g;
				var first_slash = name.IndexOf('/');
				if (first_slash > 0 && g.name == name.Substring(0, first_slash))
				{
					var t = g.m_transform.Find(name.Substring(first_slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			// A name with a leading slash finds nothing here, whereas Unity treats "/Name/Child"
			// as a path that starts from a root object.
			if (name.Contains("/")) return null;
			return Engine.s_objects.ToArray().FirstOrDefault(g => !g.m_destroyed && g.name == name && g.activeInHierarchy);
		}
		#endregion

		internal override void destroy_now() { Engine.destroy_game_object(this); }
	}
}
