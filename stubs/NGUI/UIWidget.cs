// Stands in for NGUI's UIWidget: a rectangle of the UI. Here it keeps color, size, pivot and depth, reports
// its corners from its transform, resolves its anchors into a size and position, and draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public delegate void OnDimensionsChanged();
	public OnDimensionsChanged onChange;

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth;
	public UIPanel panel;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

	public static Vector2 GetPivotOffset(Pivot p)
	{
		int i = (int)p;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}

	// Local left, bottom, right, top of the rectangle.
	public Vector4 localRect
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right in world space.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = localRect;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(r.x, r.y, 0f)), t.TransformPoint(new Vector3(r.x, r.w, 0f)),
				t.TransformPoint(new Vector3(r.z, r.w, 0f)), t.TransformPoint(new Vector3(r.z, r.y, 0f)) };
		}
	}

	public virtual void SetDimensions(int w, int h)
	{
		if (w < 2) w = 2;
		if (h < 2) h = 2;
		if (w == mWidth && h == mHeight) return;
		mWidth = w;
		mHeight = h;
		if (onChange != null) onChange();
	}

	// Places the rectangle at x, y (bottom-left, in parent space) with the given size.
	public void SetRect(float x, float y, float w, float h)
	{
		Vector2 po = pivotOffset;
		Vector3 p = transform.localPosition;
		p.x = Mathf.Floor(x + po.x * w + 0.5f);
		p.y = Mathf.Floor(y + po.y * h + 0.5f);
		transform.localPosition = p;
		SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
	}

	public Bounds CalculateBounds()
	{
		Vector4 r = localRect;
		Bounds b = new Bounds(new Vector3(r.x, r.y, 0f), Vector3.zero);
		b.Encapsulate(new Vector3(r.z, r.w, 0f));
		return b;
	}

	public void ResizeCollider() { NGUITools.UpdateWidgetCollider(gameObject); }
	public void RemoveFromPanel() { panel = null; }
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}

	protected override void Awake()
	{
		base.Awake();
		if (panel == null) panel = NGUITools.FindInParents<UIPanel>(gameObject);
	}

	// Edges of a target in its own space: left, bottom, right, top.
	static Vector4 Sides(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null) return w.localRect;
		UIPanel p = t.GetComponent<UIPanel>();
		if (p != null)
		{
			Vector4 c = p.finalClipRegion;
			return new Vector4(c.x - c.z * 0.5f, c.y - c.w * 0.5f, c.x + c.z * 0.5f, c.y + c.w * 0.5f);
		}
		return Vector4.zero;
	}

	// One edge resolved into this widget's parent space (axis 0: x, 1: y).
	float Edge(AnchorPoint a, int axis)
	{
		Vector4 s = Sides(a.target);
		float lo = axis == 0 ? s.x : s.y, hi = axis == 0 ? s.z : s.w;
		float v = Mathf.Lerp(lo, hi, a.relative) + a.absolute;
		Vector3 local = axis == 0 ? new Vector3(v, (s.y + s.w) * 0.5f, 0f) : new Vector3((s.x + s.z) * 0.5f, v, 0f);
		Vector3 world = a.target.TransformPoint(local);
		Transform parent = transform.parent;
		Vector3 mine = parent != null ? parent.InverseTransformPoint(world) : world;
		return axis == 0 ? mine.x : mine.y;
	}

	protected override void OnAnchor()
	{
		Vector3 pos = transform.localPosition;
		Vector2 po = pivotOffset;
		int w = mWidth, h = mHeight;
		if (leftAnchor.target && rightAnchor.target)
		{
			float l = Edge(leftAnchor, 0), r = Edge(rightAnchor, 0);
			w = Mathf.RoundToInt(r - l);
			pos.x = Mathf.Lerp(l, r, po.x);
		}
		if (bottomAnchor.target && topAnchor.target)
		{
			float b = Edge(bottomAnchor, 1), t = Edge(topAnchor, 1);
			h = Mathf.RoundToInt(t - b);
			pos.y = Mathf.Lerp(b, t, po.y);
		}
		transform.localPosition = pos;
		SetDimensions(w, h);
	}
}
