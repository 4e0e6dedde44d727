// Stand-in for the maker's shared library: InputManager, which reports each frame's touches. It is
// made on the first subscription and reads the engine's Input once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static Action<List<TouchResult>> s_on_touch_result;

	public static event Action<List<TouchResult>> OnTouchResultEvent
	{
		add { _ = Singleton<InputManager>.Instance; s_on_touch_result += value; }
		remove { s_on_touch_result -= value; }
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		if (s_on_touch_result == null || Input.touchCount == 0)
			return;
		List<TouchResult> results = new List<TouchResult>();
		foreach (Touch touch in Input.touches)
			results.Add(new TouchResult(touch.fingerId, touch.position, touch.phase));
		s_on_touch_result(results);
	}
}
