// Stand-in for the Unity engine: draws a sprite (nothing is drawn here).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
	}
}
