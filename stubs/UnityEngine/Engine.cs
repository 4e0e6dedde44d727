// Stand-in for the Unity engine: the player loop (scripts' messages, coroutines, deferred destroys) and its host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What a host (the Player, the tests) uses to drive the engine.</summary>
	public static class EngineHost
	{
		static string s_resources_folder, s_data_folder;

		public static string ResourcesFolder
		{
			get { return s_resources_folder ??= find_resources_folder(); }
			set { s_resources_folder = value; Resources.clear_cache(); }
		}
		public static string DataFolder
		{
			get { return s_data_folder ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d.Length > 0 ? d : Path.Combine(Directory.GetCurrentDirectory(), ".player-data"); }
			set { s_data_folder = value; PlayerPrefs.s_prefs = null; }
		}
		public static bool QuitRequested { get; set; }

		static string find_resources_folder()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					var candidate = Path.Combine(dir.FullName, "Assets", "Resources");
					if (Directory.Exists(candidate)) return candidate;
				}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
		}

		public static void Step(float delta_seconds) { Engine.step(delta_seconds); }
		public static void RunFor(float seconds, float frame = 0.1f)
		{
			for (float done = 0f; done < seconds - 1e-4f && !QuitRequested; done += frame) Step(Math.Min(frame, seconds - done));
		}
		public static void Pause(bool paused)
		{
			foreach (var c in Engine.live_components()) Engine.send(c, "OnApplicationPause", paused);
			foreach (var c in Engine.live_components()) Engine.send(c, "OnApplicationFocus", !paused);
		}
		public static void Reset() { Engine.reset(); }
		public static IEnumerable<T> FindAll<T>() where T : Component
		{
			var all = Engine.s_components.Where(c => !c.is_dead && c is T).ToList();
			return all.Where(c => c.m_game_object.activeInHierarchy).Concat(all.Where(c => !c.m_game_object.activeInHierarchy)).Cast<T>().ToList();
		}
	}

	internal static class Engine
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Component> s_components = new List<Component>();
		internal static List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<Object> s_pending_destroy = new List<Object>();
		internal static bool s_building_dormant;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void register(GameObject go) { if (!go.m_dormant) s_objects.Add(go); }
		internal static IEnumerable<Component> live_components() { return s_components.Where(c => !c.is_dead && c.m_awoken && c.m_game_object.activeInHierarchy).ToList(); }

		internal static IEnumerable<Object> find_objects(Type type, bool include_inactive)
		{
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
				return s_components.Where(c => !c.is_dead && type.IsInstanceOfType(c) && (include_inactive || c.m_game_object.activeInHierarchy)).ToList();
			// Asking for Object gives only GameObjects here, whereas Unity's FindObjectsOfType for
			// Object also returns components.
			if (type == typeof(GameObject) || type == typeof(Object))
				return s_objects.Where(g => !g.m_destroyed && (include_inactive || g.activeInHierarchy)).Cast<Object>().ToList();
			return s_scriptables.Where(s => !s.is_dead && type.IsInstanceOfType(s)).Cast<Object>().ToList();
		}

		#region Messages
		internal static MethodInfo find_method(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_methods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition);
			return s_methods[key] = found;
		}
		internal static object call(Object target, string name)
		{
			var m = find_method(target.GetType(), name, 0);
			return m == null ? null : invoke(target, m, null);
		}
		static object invoke(Object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			catch (ArgumentException e) { Debug.LogException(e, target); }
			return null;
		}
		internal static bool send(Component c, string name, object value)
		{
			if (c.is_dead) return false;
			var m = value != null ? find_method(c.GetType(), name, 1) : null;
			if (m != null) { invoke(c, m, new[] { value }); return true; }
			m = find_method(c.GetType(), name, 0);
			if (m == null) { m = find_method(c.GetType(), name, 1); if (m == null) return false; invoke(c, m, new object[] { null }); return true; }
			invoke(c, m, null);
			return true;
		}
		#endregion

		#region Activation
		internal static void activate(Component c)
		{
			if (c.is_dead) return;
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				call(c, "Awake");
				if (c.is_dead || !c.m_game_object.activeInHierarchy) return;
			}
			if (c.is_enabled && !c.m_enabled_state)
			{
				c.m_enabled_state = true;
				call(c, "OnEnable");
			}
		}
		internal static void deactivate(Component c, bool stop_routines)
		{
			if (c.m_enabled_state)
			{
				c.m_enabled_state = false;
				call(c, "OnDisable");
			}
			if (stop_routines && c is MonoBehaviour mb) stop_coroutines(mb, co => true);
		}
		/// <summary>Brings every component under go in line with its activeInHierarchy (Awake/OnEnable/OnDisable).</summary>
		internal static void refresh_active(GameObject go)
		{
			if (go.m_destroyed) return;
			bool active = go.activeInHierarchy;
			foreach (var c in go.m_components.ToArray())
				if (active && go.activeInHierarchy) activate(c); else deactivate(c, true);
			foreach (var child in go.m_transform.m_children.ToArray()) refresh_active(child.m_game_object);
		}
		#endregion

		#region Destroy
		/// <summary>
		/// Only GameObjects and components wait for the end of the frame here; other objects are
		/// marked destroyed at once, and a ScriptableObject gets OnDisable and OnDestroy during
		/// this call, whereas Unity delays every Destroy until after the current Update loop.
		/// </summary>
		internal static void schedule_destroy(Object obj)
		{
			if (obj is GameObject || obj is Component) s_pending_destroy.Add(obj);
			else if (obj is ScriptableObject so) { call(so, "OnDisable"); call(so, "OnDestroy"); so.m_destroyed = true; }
			else obj.m_destroyed = true;
		}
		internal static void destroy_component(Component c)
		{
			if (c is Transform) { c.destroy_now(); return; }
			deactivate(c, true);
			if (c.m_awoken) call(c, "OnDestroy");
			c.m_destroyed = true;
			c.m_game_object?.m_components.Remove(c);
		}
		internal static void destroy_game_object(GameObject go)
		{
			var all = go.self_and_descendants(true).ToList();
			foreach (var g in all) foreach (var c in g.m_components.ToArray()) deactivate(c, true);
			foreach (var g in all) foreach (var c in g.m_components.ToArray()) if (c.m_awoken && !c.m_destroyed) { c.m_destroyed = true; call(c, "OnDestroy"); }
			foreach (var g in all) { g.m_destroyed = true; foreach (var c in g.m_components) c.m_destroyed = true; }
			go.m_transform.m_parent?.m_children.Remove(go.m_transform);
		}
		#endregion

		#region Coroutines
		internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.is_dead || !owner.m_game_object.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(co);
			advance(co);
			return co;
		}
		internal static void stop_coroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (var co in s_coroutines) if (co.m_owner == (object)owner && !co.m_done && match(co)) co.m_done = true;
		}
		static void advance(Coroutine co)
		{
			co.clear_wait();
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, co.m_owner); more = false; }
			if (!more || co.m_done) { co.m_done = true; return; }
			var y = co.m_routine.Current;
			co.m_resume_frame = Time.frameCount + 1;
			switch (y)
			{
				case WaitForSeconds w: co.m_resume_time = Time.time + w.m_seconds; break;
				case WaitForSecondsRealtime w: co.m_resume_real = Time.realtimeSinceStartup + w.m_seconds; break;
				// Resumes after LateUpdate of the same step, with nothing rendered in between;
				// Unity resumes it after the frame has been rendered.
				case WaitForEndOfFrame _: co.m_end_of_frame = true; co.m_resume_frame = Time.frameCount; break;
				case CustomYieldInstruction c: co.m_custom = c; break;
				case Coroutine c: co.m_wait = c; break;
				case AsyncOperation op: co.m_operation = op; break;
				case IEnumerator e: co.m_wait = start_coroutine(co.m_owner, e); break;
			}
		}
		static void run_coroutines(bool end_of_frame)
		{
			foreach (var co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.is_dead || !co.m_owner.m_game_object.activeInHierarchy) { co.m_done = true; continue; }
				if (co.m_end_of_frame != end_of_frame || !co.ready) continue;
				advance(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}
		#endregion

		#region Frame
		internal static void step(float delta)
		{
			Time.advance(delta);
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (var c in s_components.ToArray())
				{
					// A component destroyed before its first frame (e.g. in Awake) never gets Start, as in Unity.
					if (c.m_started || !c.m_enabled_state || c.is_dead || s_pending_destroy.Contains(c)) continue;
					any = c.m_started = true;
					c.m_update = find_method(c.GetType(), "Update", 0);
					c.m_late_update = find_method(c.GetType(), "LateUpdate", 0);
					if (call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) start_coroutine(mb, e);
				}
				if (!any) break;
			}
			var comps = s_components.ToArray();
			// Only Update and LateUpdate run in each step: this loop never calls FixedUpdate or
			// OnGUI and runs no physics step, unlike Unity's player loop.
			foreach (var c in comps) if (c.m_update != null && c.m_enabled_state && !c.is_dead) invoke(c, c.m_update, null);
			run_coroutines(false);
			foreach (var c in comps) if (c.m_late_update != null && c.m_enabled_state && !c.is_dead) invoke(c, c.m_late_update, null);
			run_coroutines(true);
			for (int i = 0; i < s_pending_destroy.Count; i++) if (!s_pending_destroy[i].is_dead) s_pending_destroy[i].destroy_now();
			s_pending_destroy.Clear();
			s_components.RemoveAll(c => c.is_dead);
			s_objects.RemoveAll(g => g.m_destroyed);
		}

		internal static void reset()
		{
			foreach (var g in s_objects.ToArray()) if (!g.m_destroyed && g.m_transform.m_parent == null) destroy_game_object(g);
			foreach (var s in s_scriptables.ToArray()) s.m_destroyed = true;
			s_objects.Clear(); s_components.Clear(); s_scriptables.Clear(); s_coroutines.Clear(); s_pending_destroy.Clear();
			Resources.clear_cache();
			PlayerPrefs.s_prefs = null;
			Time.reset();
			EngineHost.QuitRequested = false;
			s_building_dormant = false;
		}
		#endregion
	}
}
