// Stands in for Unity's textures: plain holders; no pixels are kept.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
	}
}
