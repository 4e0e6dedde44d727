// Stand-in for the Unity engine: what Object.Instantiate does (deep copy of a hierarchy, references remapped to the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object KEEP = new object();

		internal static Object instantiate(Object original, Transform parent, bool world_stays)
		{
			if (original is null || original.is_dead) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return clone_game_object(go, parent, world_stays);
			if (original is Component c)
			{
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				clone_game_object(c.m_game_object, parent, world_stays, map);
				return (Object)map[c];
			}
			var copy = (Object)Resources.create_instance(original.GetType());
			copy_fields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject so) so.wake();
			return copy;
		}

		static GameObject clone_game_object(GameObject src, Transform parent, bool world_stays, Dictionary<object, object> map = null)
		{
			map ??= new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			var copies = new List<GameObject>();
			bool was_dormant = Engine.s_building_dormant;
			Engine.s_building_dormant = true;
			GameObject root;
			try { root = copy_node(src, null, map, pairs, copies); }
			finally { Engine.s_building_dormant = was_dormant; }
			root.name = src.name + "(Clone)";
			foreach (var p in pairs)
			{
				copy_fields(p.Key, p.Value, map, 0);
				if (p.Key is Behaviour b) ((Behaviour)p.Value).enabled = b.enabled;
			}
			foreach (var g in copies)
			{
				g.m_dormant = was_dormant;
				Engine.register(g);
				if (!was_dormant) Engine.s_components.AddRange(g.m_components);
			}
			var t = root.m_transform;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
				if (world_stays) { t.position = src.m_transform.position; t.rotation = src.m_transform.rotation; }
			}
			Engine.refresh_active(root);
			return root;
		}

		static GameObject copy_node(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> copies)
		{
			var dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
			dst.m_active_self = src.m_active_self;
			copies.Add(dst);
			map[src] = dst;
			map[src.m_transform] = dst.m_transform;
			dst.m_transform.localPosition = src.m_transform.localPosition;
			dst.m_transform.localRotation = src.m_transform.localRotation;
			dst.m_transform.localScale = src.m_transform.localScale;
			if (parent != null) { dst.m_transform.m_parent = parent; parent.m_children.Add(dst.m_transform); }
			foreach (var c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.attach(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (var child in src.m_transform.m_children)
				if (!child.m_game_object.m_destroyed) copy_node(child.m_game_object, dst.m_transform, map, pairs, copies);
			return dst;
		}

		static bool is_engine_base(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
		}

		/// <summary>
		/// Every instance field is copied here, including private ones without [SerializeField] and
		/// [NonSerialized] ones; Unity's Instantiate copies only serialized fields, so in Unity the
		/// rest keep the new instance's initial values.
		/// </summary>
		static void copy_fields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (var t = src.GetType(); t != null && !is_engine_base(t); t = t.BaseType)
				foreach (var f in t.GetFields(FIELDS))
				{
					var v = copy_value(f.GetValue(src), map, depth);
					if (v != KEEP) f.SetValue(dst, v);
				}
		}

		/// <summary>The copy of one field's value: engine objects remapped, plain values and serializable data copied deeply.
		/// Other references (dictionaries, delegates, runtime helpers) keep the new instance's own initial value, as Unity does.</summary>
		static object copy_value(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = v.GetType();
			if (t.IsValueType || v is string || v is Type) return v;
			if (depth > 10 || v is Delegate) return KEEP;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array arr)
			{
				var copy = (Array)arr.Clone();
				map[v] = copy;
				for (int i = 0; i < arr.Length; i++)
				{
					var item = copy_value(arr.GetValue(i), map, depth + 1);
					if (item != KEEP) copy.SetValue(item, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				map[v] = list;
				foreach (var item in (IList)v)
				{
					var c = copy_value(item, map, depth + 1);
					list.Add(c == KEEP ? item : c);
				}
				return list;
			}
			if (!t.IsSerializable || (t.Namespace ?? "").StartsWith("System")) return KEEP;
			var instance = Resources.create_instance(t);
			map[v] = instance;
			copy_fields(v, instance, map, depth + 1);
			return instance;
		}
	}
}
