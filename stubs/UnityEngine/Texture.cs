// Stand-in for the Unity engine: an image asset (no image data here).
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
