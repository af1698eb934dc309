// Stands in for NGUI's UIPanel: the container that clips and orders its widgets. Here it keeps alpha, depth,
// clipping and the clip region (base region moved by clipOffset); it renders nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;
	public int startingRenderQueue = 3000;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipOffset;
	// Center x, y and size z (width), w (height).
	public Vector4 baseClipRegion;

	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping == UIDrawCall.Clipping.None)
			{
				Vector2 s = GetWindowSize();
				return new Vector4(clipOffset.x, clipOffset.y, s.x, s.y);
			}
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right of the clip region in world space.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 c = finalClipRegion;
			float x0 = c.x - c.z * 0.5f, y0 = c.y - c.w * 0.5f, x1 = x0 + c.z, y1 = y0 + c.w;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	// The screen size in the UI's virtual pixels.
	public Vector2 GetWindowSize()
	{
		UIRoot rt = root;
		Vector2 size = NGUITools.screenSize;
		if (rt != null) size *= rt.pixelSizeAdjustment;
		return size;
	}

	public void Refresh() { }
}
