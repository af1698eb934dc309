// Stands in for NGUI's NGUIMath: math over widgets. Here the bounds of all widgets under a transform, from
// their corners, in that transform's space or in world space.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateAbsoluteWidgetBounds(Transform t)
	{
		return Calculate(t, null, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform t) { return Calculate(t, t, false); }

	public static Bounds CalculateRelativeWidgetBounds(Transform t, bool considerInactive)
	{
		return Calculate(t, t, considerInactive);
	}

	static Bounds Calculate(Transform t, Transform relativeTo, bool considerInactive)
	{
		if (t == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(c) : c;
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}
