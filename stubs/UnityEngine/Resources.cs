// Stand-in for the Unity engine: Resources, loading assets from Assets/Resources/<path>.json (prefabs, data assets) and text files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void clear_cache() { s_cache.Clear(); }

		#region API
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			var file = Path.Combine(EngineHost.ResourcesFolder, path.Replace('\\', '/') + ".json");
			if (type == typeof(TextAsset) || !File.Exists(file)) return typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object) ? load_text(path) : null;
			if (!s_cache.TryGetValue(path, out var asset) || asset == null)
			{
				try { asset = s_cache[path] = load_asset(path, File.ReadAllText(file)); }
				catch (Exception e) { Debug.LogError("Resources.Load(" + path + "): " + e.Message); return null; }
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Loads synchronously and finishes the request before returning it, so it is done at once.
		/// Unity's LoadAsync loads in the background, and the request finishes on a later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest { m_asset = Load(path, type) };
			request.finish();
			return request;
		}
		/// <summary>
		/// Frees nothing here, not even the cache, and returns an operation that is already
		/// finished. Unity unloads assets that are no longer referenced and completes the operation
		/// later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.finish(); return op; }
		#endregion

		#region Loading
		static TextAsset load_text(string path)
		{
			var key = "text:" + path;
			if (s_cache.TryGetValue(key, out var cached)) return (TextAsset)cached;
			// Only these five extensions are tried. Unity also imports other text files as
			// TextAssets, such as .html, .htm and .yaml.
			foreach (var ext in new[] { ".json", ".txt", ".bytes", ".csv", ".xml" })
			{
				var file = Path.Combine(EngineHost.ResourcesFolder, path + ext);
				if (File.Exists(file)) { var t = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) }; s_cache[key] = t; return t; }
			}
			return null;
		}

		internal static Type find_type(string name)
		{
			if (name == null) return null;
			if (s_types.TryGetValue(name, out var found)) return found;
			var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } });
			var matches = all.Where(t => t.FullName == name || t.Name == name).ToList();
			found = matches.FirstOrDefault(t => t.FullName == name) ?? matches.FirstOrDefault(t => t.Namespace == null) ?? matches.FirstOrDefault();
			return s_types[name] = found;
		}

		static Object load_asset(string path, string json)
		{
			using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			var root = doc.RootElement;
			if (!root.TryGetProperty("components", out _) && !root.TryGetProperty("children", out _) && root.TryGetProperty("type", out var type_name))
			{
				var type = find_type(type_name.GetString());
				if (type == null || !typeof(Object).IsAssignableFrom(type)) { Debug.LogError("Resources.Load(" + path + "): unknown type " + type_name); return null; }
				if (typeof(ScriptableObject).IsAssignableFrom(type))
				{
					var so = ScriptableObject.create_blank(type);
					so.name = Path.GetFileName(path);
					if (root.TryGetProperty("fields", out var so_fields)) fill(so, so_fields, null, path);
					so.wake();
					return so;
				}
				var obj = (Object)Activator.CreateInstance(type, true);
				obj.name = Path.GetFileName(path);
				if (root.TryGetProperty("fields", out var fields)) fill(obj, fields, null, path);
				return obj;
			}
			bool was_dormant = Engine.s_building_dormant;
			Engine.s_building_dormant = true;
			try
			{
				var fills = new List<KeyValuePair<Component, JsonElement>>();
				var go = build_node(root, null, fills, path);
				foreach (var f in fills) fill(f.Key, f.Value, go, path);
				foreach (var f in fills) add_placeholders(f.Key);
				return go;
			}
			finally { Engine.s_building_dormant = was_dormant; }
		}

		static GameObject build_node(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> fills, string path)
		{
			var go = new GameObject(node.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
			if (node.TryGetProperty("active", out var active) && active.ValueKind == JsonValueKind.False) go.m_active_self = false;
			if (node.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
			if (node.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
			if (parent != null) { go.m_transform.m_parent = parent; parent.m_children.Add(go.m_transform); }
			var listed = new HashSet<Component>();
			if (node.TryGetProperty("components", out var comps))
				foreach (var entry in comps.EnumerateArray())
				{
					var type_name = entry.TryGetProperty("type", out var tn) ? tn.GetString() : null;
					var type = find_type(type_name);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogWarning("Resources.Load(" + path + "): unknown component type " + type_name); continue; }
					var c = go.m_components.FirstOrDefault(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
					listed.Add(c);
					if (entry.TryGetProperty("enabled", out var en) && en.ValueKind == JsonValueKind.False && c is Behaviour b) b.enabled = false;
					fills.Add(new KeyValuePair<Component, JsonElement>(c, entry.TryGetProperty("fields", out var fields) ? fields : default(JsonElement)));
				}
			if (node.TryGetProperty("children", out var children))
				foreach (var child in children.EnumerateArray()) build_node(child, go.m_transform, fills, path);
			return go;
		}
		#endregion

		#region Fields
		internal static FieldInfo find_field(Type type, string name)
		{
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				var f = t.GetField(name, FIELDS);
				if (f != null) return f;
			}
			return null;
		}

		internal static void fill(object target, JsonElement fields, GameObject root, string path)
		{
			if (fields.ValueKind != JsonValueKind.Object) return;
			foreach (var p in fields.EnumerateObject())
			{
				try
				{
					// A field is set by name whether it is public, private or [NonSerialized], and
					// failing that a writable property is set. Unity's serializer restores only
					// public or [SerializeField] fields and never properties.
					var f = find_field(target.GetType(), p.Name);
					if (f != null) { f.SetValue(target, convert(p.Value, f.FieldType, root, path)); continue; }
					var prop = target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (prop != null && prop.CanWrite) { prop.SetValue(target, convert(p.Value, prop.PropertyType, root, path)); continue; }
					Debug.LogWarning("Resources.Load(" + path + "): " + target.GetType().Name + " has no field " + p.Name);
				}
				catch (Exception e) { Debug.LogWarning("Resources.Load(" + path + "): " + target.GetType().Name + "." + p.Name + ": " + e.Message); }
			}
		}

		static object convert(JsonElement e, Type t, GameObject root, string path)
		{
			var nullable = Nullable.GetUnderlyingType(t);
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType && nullable == null ? Activator.CreateInstance(t) : null;
			if (nullable != null) t = nullable;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal))
			{
				if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
				if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t);
				return Convert.ChangeType(e.GetDecimal(), t);
			}
			if (typeof(Object).IsAssignableFrom(t)) return e.ValueKind == JsonValueKind.String ? resolve_reference(e.GetString(), t, root, path) : null;
			if (t.IsArray)
			{
				var items = e.EnumerateArray().ToList();
				var arr = Array.CreateInstance(t.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(convert(items[i], t.GetElementType(), root, path), i);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in e.EnumerateArray()) list.Add(convert(item, t.GetGenericArguments()[0], root, path));
				return list;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dict = (IDictionary)Activator.CreateInstance(t);
				var args = t.GetGenericArguments();
				foreach (var p in e.EnumerateObject())
					dict[convert(JsonDocument.Parse(JsonSerializer.Serialize(p.Name)).RootElement, args[0], root, path)] = convert(p.Value, args[1], root, path);
				return dict;
			}
			if (t == typeof(object))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Number ? e.GetDouble() : e.ValueKind == JsonValueKind.True ? true : e.ValueKind == JsonValueKind.False ? (object)false : e.GetRawText();
			var instance = t.IsValueType ? Activator.CreateInstance(t) : create_instance(t);
			if (e.ValueKind == JsonValueKind.Array)
			{
				var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (var item in e.EnumerateArray()) if (i < fields.Length) fields[i].SetValue(instance, convert(item, fields[i++].FieldType, root, path));
			}
			else fill(instance, e, root, path);
			return instance;
		}

		internal static object create_instance(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static Object resolve_reference(string reference, Type t, GameObject root, string path)
		{
			if (reference.StartsWith("res:")) return Load(reference.Substring(4), t);
			if (root == null) return Load(reference, t);
			var tr = root.m_transform.Find(reference);
			if (tr == null) { Debug.LogWarning("Resources.Load(" + path + "): no object at '" + reference + "'"); return null; }
			if (t == typeof(GameObject) || t == typeof(Object)) return tr.gameObject;
			return typeof(Component).IsAssignableFrom(t) ? tr.gameObject.GetComponent(t) : null;
		}
		#endregion

		#region Placeholders
		/// <summary>Gives every empty serialized field of a UnityEngine.Object type a blank stand-in: the missing art;
		/// and, as Unity's serializer does, an empty list, array or [Serializable] object to every other empty one.</summary>
		static void add_placeholders(Component c)
		{
			for (var t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(FIELDS))
				{
					var ft = f.FieldType;
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					if (!typeof(Object).IsAssignableFrom(ft)) { fill_empty(c, f, 0); continue; }
					if (ft.IsAbstract) continue;
					if (f.GetValue(c) is Object current && current != null) continue;
					if (typeof(ScriptableObject).IsAssignableFrom(ft) || ft == typeof(TextAsset) || ft == typeof(Object) || is_singleton(ft)) continue;
					// Unity leaves an unassigned reference null. Here it usually gets a new child
					// GameObject, a component on one, or a blank asset, so a script's null test
					// sees the field as set.
					f.SetValue(c, make_placeholder(ft, f.Name, c.m_game_object));
				}
		}
		static void fill_empty(object target, FieldInfo f, int depth)
		{
			var ft = f.FieldType;
			// Nesting stops after depth 6, which is seven levels in all. Unity's serializer allows
			// up to ten levels of nested serializable classes.
			if (depth > 6 || f.GetValue(target) != null || ft.IsValueType || ft == typeof(string) || ft.IsAbstract || ft.IsInterface || typeof(Delegate).IsAssignableFrom(ft)) return;
			if (ft.IsArray) { f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0)); return; }
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(target, Activator.CreateInstance(ft)); return; }
			if (!ft.IsSerializable || ft.IsGenericType) return;
			var instance = create_instance(ft);
			f.SetValue(target, instance);
			for (var t = ft; t != null && t != typeof(object); t = t.BaseType)
				foreach (var inner in t.GetFields(FIELDS))
					if (!inner.IsInitOnly && !inner.IsNotSerialized && !typeof(Object).IsAssignableFrom(inner.FieldType) && (inner.IsPublic || inner.GetCustomAttribute<SerializeField>() != null))
						fill_empty(instance, inner, depth + 1);
		}
		static bool is_singleton(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.IsGenericType && t.Name.StartsWith("MonoBehaviourSingleton")) return true;
			return false;
		}
		static Object make_placeholder(Type t, string field_name, GameObject owner)
		{
			if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
			{
				var child = new GameObject(field_name.StartsWith("m_") ? field_name.Substring(2) : field_name);
				child.m_transform.m_parent = owner.m_transform;
				owner.m_transform.m_children.Add(child.m_transform);
				if (t == typeof(GameObject)) return child;
				return t == typeof(Transform) ? child.m_transform : child.AddComponent(t);
			}
			if (t.GetConstructor(Type.EmptyTypes) == null) return null;
			var blank = (Object)Activator.CreateInstance(t);
			blank.name = field_name;
			return blank;
		}
		#endregion
	}
}
