// Stand-in for NGUI: UICamera, the component on a UI camera that turns touches into events. Here input comes from the
// host's commands, so no touch is ever held; the statics keep the last event's values.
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

	// Touches and mouse buttons currently held down.
	public static int CountInputSources() { return 0; }

	void OnEnable() { s_cameras.Add(this); }
	void OnDisable() { s_cameras.Remove(this); }
}
