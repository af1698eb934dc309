// Stands in for NGUI's UIScrollView: a clipped panel whose content is dragged. Here the content bounds are
// measured from the widgets under it; moving the view shifts the panel and its clipOffset the other way;
// ResetPosition puts the view at the top-left, RestrictWithinBounds brings it back inside the content, and
// the scroll bars follow the view and move it when their value is set.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	bool mIgnoreCallbacks;

	public UIPanel panel
	{
		get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; }
	}

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// Content bounds in the panel's space.
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, false); } }

	protected void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars();
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f,
			verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// 0,0 shows the top-left of the content, 1,1 its bottom-right.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		DisableSpring();
		Bounds b = bounds;
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
			move.x = Mathf.Lerp(b.min.x, Mathf.Max(b.min.x, b.max.x - clip.z), x) - (clip.x - hx);
		if (canMoveVertically)
			move.y = Mathf.Lerp(b.max.y, Mathf.Min(b.max.y, b.min.y + clip.w), y) - (clip.y + hy);
		MoveRelative(-move);
		if (updateScrollbars) UpdateScrollbars();
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
		UpdateScrollbars();
	}

	public void UpdatePosition() { UpdateScrollbars(); }

	public void UpdateScrollbars()
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 clip = p.finalClipRegion;
		mIgnoreCallbacks = true;
		try
		{
			if (horizontalScrollBar != null)
			{
				float range = b.size.x - clip.z;
				horizontalScrollBar.value = range > 0f ? (clip.x - clip.z * 0.5f - b.min.x) / range : 0f;
			}
			if (verticalScrollBar != null)
			{
				float range = b.size.y - clip.w;
				verticalScrollBar.value = range > 0f ? (b.max.y - clip.y - clip.w * 0.5f) / range : 0f;
			}
		}
		finally { mIgnoreCallbacks = false; }
	}

	// The shift (in panel space) that brings the clip region back within the content.
	Vector3 ConstrainOffset()
	{
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		float cl = clip.x - clip.z * 0.5f, cr = clip.x + clip.z * 0.5f;
		float cb = clip.y - clip.w * 0.5f, ct = clip.y + clip.w * 0.5f;
		Vector3 d = Vector3.zero;
		if (canMoveHorizontally)
		{
			if (b.size.x <= clip.z || cl < b.min.x) d.x = b.min.x - cl;
			else if (cr > b.max.x) d.x = b.max.x - cr;
		}
		if (canMoveVertically)
		{
			if (b.size.y <= clip.w || ct > b.max.y) d.y = b.max.y - ct;
			else if (cb < b.min.y) d.y = b.min.y - cb;
		}
		return d;
	}

	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (panel == null) return false;
		Vector3 d = ConstrainOffset();
		if (!horizontal) d.x = 0f;
		if (!vertical) d.y = 0f;
		if (d.sqrMagnitude < 0.0001f) return false;
		if (instant) { MoveRelative(-d); UpdateScrollbars(); }
		else SpringPanel.Begin(panel.gameObject, transform.localPosition - d, 13f);
		return true;
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}
}
