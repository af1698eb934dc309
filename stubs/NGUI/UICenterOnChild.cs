// Stands in for NGUI's UICenterOnChild: centers a scroll view on one of its children. Here CenterOn springs
// the panel so the child sits at the clip center (on the axes the view moves along) and remembers it as
// centeredObject; Start centers on the child nearest the center.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	UIScrollView scrollView { get { return NGUITools.FindInParents<UIScrollView>(gameObject); } }

	protected void Start() { Recenter(); }

	public void Recenter()
	{
		UIScrollView sv = scrollView;
		if (sv == null || sv.panel == null) return;
		Vector3 center = PanelCenter(sv.panel);
		Transform best = null;
		float bestDist = float.MaxValue;
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!c.gameObject.activeInHierarchy) continue;
			float d = (sv.panel.cachedTransform.InverseTransformPoint(c.position) - center).sqrMagnitude;
			if (d < bestDist) { bestDist = d; best = c; }
		}
		if (best != null) CenterOn(best);
	}

	static Vector3 PanelCenter(UIPanel p)
	{
		Vector4 c = p.finalClipRegion;
		return new Vector3(c.x, c.y, 0f);
	}

	public void CenterOn(Transform target)
	{
		mCenteredObject = target != null ? target.gameObject : null;
		UIScrollView sv = scrollView;
		if (target == null || sv == null || sv.panel == null) return;
		Transform pt = sv.panel.cachedTransform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - PanelCenter(sv.panel);
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(sv.panel.cachedGameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
