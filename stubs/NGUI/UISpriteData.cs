// Stands in for NGUI's UISpriteData: one sprite entry of an atlas (name, size and borders), held as set.
using System;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width;
	public int height;
	public int borderLeft;
	public int borderRight;
	public int borderTop;
	public int borderBottom;
}
