/*
 * Base for a scene's root GUI. The most recently awakened instance is kept in sm_BaseInstance and
 * cleared on destroy, and the UIRoot above it is found in Start.
 */
using UnityEngine;

public class NSceneRootGuiBase : MonoBehaviour
{
	public static NSceneRootGuiBase	sm_BaseInstance;

	protected UIRoot m_UiRoot;
	public UIRoot UiRoot { get { return m_UiRoot; } }

	// Use this for initialization
	protected virtual void Awake()
	{
		sm_BaseInstance = this;
	}

	// Use this for initialization
	protected virtual void Start()
	{
		m_UiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	protected virtual void OnDestroy()
	{
		sm_BaseInstance = null;
	}

	protected static GameObject AddChild(GameObject parents, GameObject resObj, bool forceBringForward = false) { return NGuiBase.AddChild(parents, resObj, forceBringForward); }

	/// <summary>
	/// Global click throttle shared through the manager. It returns false while the shared wait
	/// time is positive; otherwise it claims waitTime seconds, or 0.2 when none is given, and
	/// returns true. Without a manager every click passes.
	/// </summary>
	protected bool GetClickAble(float waitTime = 0.0f)
	{
		if(NManagerBase.sm_BaseInstance != null)
		{
			if(NManagerBase.sm_BaseInstance.GlobalClickWaitTime > 0.0f)
				return false;

			if(waitTime > 0.0f)
				NManagerBase.sm_BaseInstance.GlobalClickWaitTime = waitTime;
			else
				NManagerBase.sm_BaseInstance.GlobalClickWaitTime = 0.2f;
		}

		return true;
	}
}
