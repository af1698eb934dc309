// Stands in for NGUI's UISprite: a widget showing one sprite of an atlas. Here it keeps the atlas, sprite name
// and fill amount, and takes its border and pixel-perfect size from the atlas entry; it draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	string mSpriteName;
	float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	UISpriteData sprite { get { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; } }

	// Left, bottom, right, top borders of the sprite.
	public Vector4 border
	{
		get
		{
			UISpriteData s = sprite;
			return s == null ? Vector4.zero : new Vector4(s.borderLeft, s.borderBottom, s.borderRight, s.borderTop);
		}
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData s = sprite;
		if (s != null && s.width > 0 && s.height > 0) SetDimensions(s.width, s.height);
	}
}
