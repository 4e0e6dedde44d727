// Stand-in for the maker's shared library: GameHelper, hierarchy, random and delayed-call helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameHelper
{
	public static readonly WaitForEndOfFrame WAIT_FOR_END_OF_FRAME = new WaitForEndOfFrame();

	#region Delayed calls
	// Calls the action on the owner after the delay: real (unscaled) time by default, game time when
	// is_realtime is false. A zero delay still waits one frame. Nothing runs if the owner is gone.
	public static Coroutine wait_to_call(this MonoBehaviour owner, Action action, float delay = 0f, bool is_realtime = true)
	{
		if (owner == null || action == null || !owner.gameObject.activeInHierarchy)
			return null;
		return owner.StartCoroutine(wait_to_call_coroutine(action, delay, is_realtime));
	}

	private static IEnumerator wait_to_call_coroutine(Action action, float delay, bool is_realtime)
	{
		if (delay <= 0f)
			yield return null;
		else if (is_realtime)
			yield return new WaitForSecondsRealtime(delay);
		else
			yield return new WaitForSeconds(delay);
		action();
	}
	#endregion

	#region Random
	// True with the given probability (0..1).
	public static bool chance_check(float chance)
	{
		return chance > 0f && UnityEngine.Random.value < chance;
	}
	#endregion

	#region Hierarchy
	// Parents the child keeping its local position, rotation and scale; set_layer gives the child
	// tree the parent's layer.
	public static void add_child_to_parent(this Transform child, Transform parent, bool set_layer = false)
	{
		if (child == null)
			return;
		child.SetParent(parent, false);
		if (set_layer && parent != null)
			set_layer_recursive(child, parent.gameObject.layer);
	}

	private static void set_layer_recursive(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform c in t)
			set_layer_recursive(c, layer);
	}

	// A copy of the original with its name, under the same parent when same_parent is set.
	public static Transform clone(this Transform original, bool same_parent)
	{
		if (original == null)
			return null;
		GameObject copy = Object.Instantiate(original.gameObject);
		copy.name = original.name;
		Transform t = copy.transform;
		if (same_parent)
			t.SetParent(original.parent, false);
		t.localPosition = original.localPosition;
		t.localRotation = original.localRotation;
		t.localScale = original.localScale;
		return t;
	}

	public static void reset_locals(this Transform t)
	{
		if (t == null)
			return;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	// Depth-first search of the descendants (not the root) by name.
	public static Transform find_transform_in_children(this Transform root, string name)
	{
		if (root == null)
			return null;
		foreach (Transform c in root)
		{
			if (c.name == name)
				return c;
			Transform found = find_transform_in_children(c, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public static void destroy(Object obj)
	{
		if (obj != null)
			Object.Destroy(obj);
	}

	// Destroys the whole GameObject of a component, transform or GameObject.
	public static void destroy_object(Object obj)
	{
		if (obj == null)
			return;
		Component component = obj as Component;
		Object.Destroy(component != null ? component.gameObject : obj);
	}

	public static void destroy_component(this Component component)
	{
		if (component != null)
			Object.Destroy(component);
	}

	public static void destroy_children(this Transform parent)
	{
		if (parent == null)
			return;
		foreach (Transform c in parent)
			Object.Destroy(c.gameObject);
	}
	#endregion

	#region Components
	// The T on each direct child of root, in child order.
	public static T[] get_components_in_direct_children<T>(this Component root, bool include_inactive = false) where T : Component
	{
		List<T> list = new List<T>();
		if (root == null)
			return list.ToArray();
		foreach (Transform c in root.transform)
		{
			if (!include_inactive && !c.gameObject.activeInHierarchy)
				continue;
			T component = c.GetComponent<T>();
			if (component != null)
				list.Add(component);
		}
		return list.ToArray();
	}

	public static T[] get_sorted_components_in_direct_children<T>(this Component root, bool include_inactive = false) where T : Component
	{
		return sort_by_name(get_components_in_direct_children<T>(root, include_inactive));
	}

	// Every T under root (root included), sorted by object name.
	public static T[] get_sorted_component_list<T>(this Component root, bool include_inactive = true) where T : Component
	{
		if (root == null)
			return new T[0];
		return sort_by_name(root.GetComponentsInChildren<T>(include_inactive));
	}

	public static T[] get_sorted_component_list<T>(this GameObject root, bool include_inactive = true) where T : Component
	{
		return root == null ? new T[0] : get_sorted_component_list<T>(root.transform, include_inactive);
	}

	private static T[] sort_by_name<T>(T[] components) where T : Component
	{
		// A stable sort keeps hierarchy order among equal names.
		List<T> list = new List<T>(components);
		T[] sorted = new T[list.Count];
		int[] order = new int[list.Count];
		for (int i = 0; i < order.Length; i++) order[i] = i;
		Array.Sort(order, (a, b) => { int c = string.CompareOrdinal(list[a].name, list[b].name); return c != 0 ? c : a.CompareTo(b); });
		for (int i = 0; i < order.Length; i++) sorted[i] = list[order[i]];
		return sorted;
	}
	#endregion
}
