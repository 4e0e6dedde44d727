/*
 * Keeps the camera orthographic and sizes it every frame so that one world unit maps to one screen
 * pixel at a world scale of 1.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a camera allows to make it always perfectly orthographic.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
public class UIOrthoCamera : MonoBehaviour
{
	private Camera mCam;
	Transform mTrans;

	void Start()
	{
		mCam = GetComponent<Camera>();
		mTrans = transform;
		mCam.orthographic = true;
	}

	void Update()
	{
        float screen_y_min = mCam.rect.yMin * Screen.height;
        float screen_y_max = mCam.rect.yMax * Screen.height;
        float screen_half_height_pixels = (screen_y_max - screen_y_min) * 0.5f;
        // Half the viewport's pixel height, times scale: a full-screen rect on a 1080-pixel screen
        // at scale 1 gives 540.
        float orthographic_size = screen_half_height_pixels * mTrans.lossyScale.y;

		// Assigns only when the size changes.
		if (!Mathf.Approximately(mCam.orthographicSize, orthographic_size))
			mCam.orthographicSize = orthographic_size;
	}
}
