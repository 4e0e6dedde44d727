// Stand-in for the maker's shared library: TouchResult, one touch as InputManager reports it.
using UnityEngine;

public class TouchResult
{
	public int FingerId { get; private set; }
	public Vector2 Position { get; private set; }
	public TouchPhase Phase { get; private set; }

	public TouchResult(int finger_id, Vector2 position, TouchPhase phase)
	{
		FingerId = finger_id;
		Position = position;
		Phase = phase;
	}
}
