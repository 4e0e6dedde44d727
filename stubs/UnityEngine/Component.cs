// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (scripts, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_game_object;
		internal bool m_awoken, m_started, m_enabled_state;
		internal System.Reflection.MethodInfo m_update, m_late_update;

		internal override bool is_dead { get { return m_destroyed || m_game_object is null || m_game_object.m_destroyed; } }
		internal virtual bool is_enabled { get { return true; } }

		public GameObject gameObject { get { return m_game_object; } }
		public Transform transform { get { return m_game_object?.m_transform; } }
		public override string name { get { return m_game_object != null ? m_game_object.name : base.name; } set { if (m_game_object != null) m_game_object.name = value; else base.name = value; } }
		public string tag { get { return m_game_object.tag; } set { m_game_object.tag = value; } }
		public bool CompareTag(string tag) { return m_game_object.CompareTag(tag); }

		public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
		public T[] GetComponents<T>() { return m_game_object.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_game_object.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_game_object.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_game_object.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_game_object.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_game_object.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_game_object.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_game_object.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_game_object.BroadcastMessage(methodName, options); }

		internal override void destroy_now() { Engine.destroy_component(this); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		internal override bool is_enabled { get { return m_enabled; } }
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (is_dead || !m_game_object.activeInHierarchy) return;
				if (value) Engine.activate(this); else Engine.deactivate(this, false);
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && !is_dead && m_game_object.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.start_coroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.stop_coroutines(this, c => c.m_routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.stop_coroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.stop_coroutines(this, c => true); }
		#endregion
	}
}
