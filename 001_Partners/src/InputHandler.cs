/*
 * Samples the primary pointer once per frame into a static InputState: mouse button 0 in the
 * editor, touch 0 on devices, and None while the game is paused. It tracks how long input has
 * stayed None. Whenever the state changes it raises on_input_changed_event with the previous and
 * new state. On Android and in the editor it also turns Escape, Menu or right Ctrl, and Return or
 * keypad Enter into events, and F12 saves a screenshot.
 */
using UnityEngine;
using System;

public class InputHandler : MonoBehaviourSingleton<InputHandler>
{
	#region Const Fields
	/// <summary>
	/// Compared against per-frame movement in world units from the main camera.
	/// </summary>
	private const float DRAG_THRESHOLD = 0.018f;
	private const float SWIPE_THRESHOLD = DRAG_THRESHOLD * 3f;
	private const float SWIPE_BLEED_PER_SEC = 160f;
	#endregion
	
	#region Properties
	public static Vector2 WorldPoint { get; private set; }
	public static InputState InputState { get; private set; }
	public static float IdleTime { get; private set; }
	#endregion
	
	#region Static Variables
	private static InputState s_previous_state = InputState.None;
	public static event Action on_android_back_button_event;
	public static event Action on_android_menu_button_event;
	public static event Action on_enter_button_event;
	public static event Action<InputState, InputState> on_input_changed_event;
	#endregion
	
	#region Public Methods
	public override void editor_validate()
	{
	}
	#endregion
	
	#region Private Methods
	private InputState fetch_editor_input()
	{
		if(Input.GetMouseButtonDown(0))
		{
			WorldPoint = get_world_point();
			return InputState.NewTouch;
		}
		// A press and release in the same frame reports NewTouch, because the button-down check
		// runs first.
		if(Input.GetMouseButtonUp(0)) return InputState.Release;
		if(Input.GetMouseButton(0))
		{
			Vector2 world_point = get_world_point();
			// Movement under DRAG_THRESHOLD since the previous frame counts as Hold, so a slow
			// drag can read as Hold.
			InputState state = (world_point - WorldPoint).magnitude < DRAG_THRESHOLD ? InputState.Hold : InputState.Drag;
			WorldPoint = world_point;
			return state;
		}
		return InputState.None;
	}
	
	private InputState fetch_device_input()
	{
		if(Input.touchCount == 0) return InputState.None;
		TouchPhase phase = Input.GetTouch(0).phase;
		switch(phase)
		{
			case TouchPhase.Began:
				return InputState.NewTouch;
			case TouchPhase.Ended:
				return InputState.Release;
			case TouchPhase.Moved:
				return InputState.Drag;
			case TouchPhase.Stationary:
				return InputState.Hold;
			default: return InputState.None;
		}
	}
	
	private Vector3 get_world_point()
	{
		// Uses touch 0 when present, otherwise the mouse position.
		Vector3 screen_point = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
		// Assigning this result to the Vector2 WorldPoint drops z.
		return Main.Camera.ScreenToWorldPoint(screen_point);
	}
	
	private void Update()
	{
        if(Application.platform == RuntimePlatform.Android || Application.isEditor)
        {
            if(on_android_back_button_event != null && Input.GetKeyUp(KeyCode.Escape))
            {
                on_android_back_button_event();
            }
            if(on_android_menu_button_event != null)
            {
                if(Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.RightControl))
                {
                    on_android_menu_button_event();
                }
            }
            if(on_enter_button_event != null)
            {
                if(Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
                {
                    on_enter_button_event();
                }
            }
            // For testing in editor
            if(Input.GetKeyUp(KeyCode.F12))
            {
                // Saves at four times the screen resolution.
                Application.CaptureScreenshot("Screenshot.png", 4);
            }
            
            // In debug builds in the editor, pressing Ctrl and P down in the same frame pauses the
            // editor through Debug.Break.
            if(DebugManager.IsDebugBuild && Application.isEditor)
            {
            	// Detect an unpause
            	if(Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
            	{
            		// Break on unpause
            		if(Input.GetKeyDown(KeyCode.P))
            		{
            			Debug.Break();
            		}
            	}
            }
        }
		// Saved before sampling, so the change check below compares this frame with the last one.
		s_previous_state = InputState;
        
        if(Main.IsPaused) InputState = InputState.None;
		else InputState = Application.isEditor ? fetch_editor_input() : fetch_device_input();
		
		if(InputState == InputState.None) IdleTime += Time.deltaTime;
		else IdleTime = 0;
		
		// Events fire only on changes. A Release is followed by None on the next frame, so the end
		// of a touch raises two events.
		if(s_previous_state == InputState) return;
		
		if(on_input_changed_event != null) on_input_changed_event(s_previous_state, InputState);
	}
	#endregion
}
