// Stand-in for NGUI: NGUITools, the helpers the scripts call (activation, layers, parents, children).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// Global volume of NGUI's own UI sounds.
	public static float soundVolume { get; set; } = 1f;

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActive(Component comp, bool state)
	{
		if (comp != null) comp.gameObject.SetActive(state);
	}

	// Each entry of an array or list of game objects or components.
	public static void SetActive<T>(IEnumerable<T> items, bool state) where T : Object
	{
		if (items == null) return;
		foreach (T item in items)
		{
			if (item is GameObject) SetActive(item as GameObject, state);
			else SetActive(item as Component, state);
		}
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		for (int i = 0; i < go.transform.childCount; ++i) go.transform.GetChild(i).gameObject.SetActive(state);
	}

	// The layer for go and its whole hierarchy.
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; ++i) SetLayer(go.transform.GetChild(i).gameObject, layer);
	}

	// Tells the widgets below go that their parent changed (nothing is drawn here, so they have nothing to redo).
	public static void MarkParentAsChanged(GameObject go)
	{
		if (go == null) return;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.ParentHasChanged();
	}

	// The first T on go or above it.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : go.GetComponentInParent<T>();
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		return trans == null ? null : trans.gameObject.GetComponentInParent<T>();
	}

	// A new child object of parent carrying T.
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		return go.AddComponent<T>();
	}

	// Plays every tween of the array in the given direction, from its start if reset is set.
	public static void play_tweens(UITweener[] tweens, bool forward, bool reset)
	{
		if (tweens == null) return;
		foreach (UITweener tween in tweens)
		{
			if (tween == null) continue;
			tween.Play(forward);
			if (reset) tween.ResetToBeginning();
		}
	}
}
