using UnityEngine;

/// <summary>
/// Each frame, moves this object over Target's on-screen position by projecting from the main
/// camera into the UI camera's world space. Once Target is null or destroyed, the object
/// deactivates itself.
/// </summary>
public class TransformTracker : MonoBehaviour
{
    public Transform Transform
    {
        get;
        private set;
    }

    public Transform Target
    {
        get;
        set;
    }

    private void Update()
    {
        if (Target == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        Vector3 screen_position = Main.Camera.WorldToScreenPoint(Target.position);
        // The Vector2 cast drops the result's z, so the position's z becomes 0.
        Transform.position = (Vector2)UICamera.mainCamera.ScreenToWorldPoint(screen_position);
    }

    private void Awake()
    {
        Transform = transform;
    }
}
