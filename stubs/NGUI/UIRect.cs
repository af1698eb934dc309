// Stands in for NGUI's UIRect: the base of widgets and panels. Here it holds alpha and the four edge anchors;
// UpdateAnchors resolves them once (OnAnchor), and Update does so while anchors are set.
using System;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	protected bool mStarted;
	bool mAnchorsCached;

	public virtual float alpha { get; set; } = 1f;
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

	public bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
	}

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		ResetAnchors();
	}

	public void ResetAnchors() { mAnchorsCached = false; }

	public void UpdateAnchors()
	{
		mAnchorsCached = true;
		if (isAnchored) OnAnchor();
	}

	protected virtual void OnAnchor() { }
	protected virtual void OnStart() { }
	protected virtual void Awake() { }

	protected void Start()
	{
		mStarted = true;
		OnStart();
		UpdateAnchors();
	}

	public void Update()
	{
		if (mStarted && !mAnchorsCached && isAnchored) UpdateAnchors();
	}
}
