// Stands in for NGUI's UITexture: a widget showing a whole texture. Here it only holds the texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}
