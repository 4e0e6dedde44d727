// Stand-in for NGUI: UICamera, the component on a UI camera that turns touches into events. Here input comes from the
// host's commands: a touch is held only between the host's press and release of a button; the statics keep the last
// event's values.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	static readonly List<UICamera> s_cameras = new List<UICamera>();

	public static BoolDelegate onPress;
	public static Vector2 lastEventPosition;
	public static int currentTouchID = -1;

	// The camera of the first enabled UICamera, else the main camera.
	public static Camera mainCamera
	{
		get { return s_cameras.Count > 0 ? s_cameras[0].GetComponent<Camera>() : Camera.main; }
	}

	static int s_touches_held;

	// Touches and mouse buttons currently held down.
	public static int CountInputSources() { return s_touches_held; }

	// The host puts a finger down on a button (a press that is held) or lifts it (its release).
	public static void hold_touch(bool is_down) { s_touches_held = is_down ? s_touches_held + 1 : System.Math.Max(0, s_touches_held - 1); }

	void OnEnable() { s_cameras.Add(this); }
	void OnDisable() { s_cameras.Remove(this); }
}
