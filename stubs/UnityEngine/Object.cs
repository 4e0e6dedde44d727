// Stand-in for the Unity engine: Object, the base of everything the engine owns (identity, destroy, instantiate, find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public class Object
	{
		static int s_next_id;
		internal readonly int m_id = ++s_next_id;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }

		internal virtual bool is_dead { get { return m_destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool a_null = a is null || a.is_dead, b_null = b is null || b.is_dead;
			if (a_null || b_null) return a_null && b_null;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.is_dead; }
		public override bool Equals(object other)
		{
			if (other == null) return is_dead;
			return other is Object o && this == o;
		}
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		#region Destroy
		public static void Destroy(Object obj)
		{
			if (obj is null || obj.is_dead) return;
			Engine.schedule_destroy(obj);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (obj is null || obj.is_dead) return;
			obj.destroy_now();
		}
		internal virtual void destroy_now() { m_destroyed = true; }
		/// <summary>
		/// Does nothing in this stub. In Unity the object is kept alive when a new scene loads
		/// instead of being destroyed with the old one.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		#endregion

		#region Instantiate
		public static Object Instantiate(Object original) { return Cloner.instantiate(original, null, false); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.instantiate(original, parent, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.instantiate(original, parent, worldPositionStays); }
		#endregion

		#region Find
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Engine.find_objects(type, false).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.find_objects(typeof(T), false).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.find_objects(type, false).ToArray();
			var typed = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Length);	// typed as Unity's, so `as GameObject[]` works
			Array.Copy(found, typed, found.Length);
			return typed;
		}
		#endregion
	}
}
