// Stands in for NGUI's NGUITools: helpers over the object tree. Here AddChild instantiates a prefab under a
// parent (reset local transform, parent's layer), DestroyChildren detaches and destroys the children, and the
// finders walk the hierarchy; the drawing-related calls only keep widgets and colliders in step.
using UnityEngine;

public static class NGUITools
{
	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go;
		if (prefab == null) { go = new GameObject(); if (parent != null) go.transform.SetParent(parent.transform, false); }
		else go = parent != null ? Object.Instantiate(prefab, parent.transform, false) : Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void DestroyChildren(Transform t)
	{
		if (t == null) return;
		while (t.childCount > 0)
		{
			GameObject go = t.GetChild(0).gameObject;
			go.transform.SetParent(null, true);
			Object.Destroy(go);
		}
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static GameObject GetRoot(GameObject go)
	{
		return go != null ? go.transform.root.gameObject : null;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		UICamera ui = UICamera.FindCameraForLayer(layer);
		if (ui != null) return ui.cachedCamera;
		Camera main = Camera.main;
		return main != null && (main.cullingMask & (1 << layer)) != 0 ? main : null;
	}

	// Puts the object's panels and widgets above everything else under the same root.
	public static void BringForward(GameObject go)
	{
		if (go == null) return;
		GameObject root = GetRoot(go);
		int maxPanel = 0, maxWidget = 0;
		foreach (UIPanel p in root.GetComponentsInChildren<UIPanel>(true)) if (!p.transform.IsChildOf(go.transform)) maxPanel = Mathf.Max(maxPanel, p.depth);
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(true)) if (!w.transform.IsChildOf(go.transform)) maxWidget = Mathf.Max(maxWidget, w.depth);
		foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true)) p.depth += maxPanel + 1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += maxWidget + 1;
	}

	public static void MarkParentAsChanged(GameObject go)
	{
		if (go == null) return;
		foreach (UIRect r in go.GetComponentsInChildren<UIRect>(true)) r.ResetAnchors();
	}

	// Fits the object's box collider to its widget.
	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null) return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (box == null || w == null) return;
		Vector4 r = w.localRect;
		box.center = new Vector3((r.x + r.z) * 0.5f, (r.y + r.w) * 0.5f, box.center.z);
		box.size = new Vector3(r.z - r.x, r.w - r.y, box.size.z);
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			c.gameObject.layer = layer;
			SetChildLayer(c, layer);
		}
	}
}
