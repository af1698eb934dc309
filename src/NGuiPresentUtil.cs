/*
 * Restarts NGUI alpha and position tweens chosen by index and spawns GUI prefabs chosen by index.
 * Callers restart a tween with EnableTweenAlpha or EnableTweenPosition, then poll IsEndTweenAlpha
 * or IsEndTweenPosition until that tween has disabled itself. Indexes past the end of an array,
 * and empty slots, are ignored. Spawned prefabs go under this object or under its parent,
 * depending on m_ChildSpawnGui. OnNotify_Close destroys the whole object.
 */
using UnityEngine;

public class NGuiPresentUtil : MonoBehaviour 
{
	//////////////////////////////////////////////////////////////////////////

	public TweenAlpha[] m_GuiAlphaList;
	public TweenPosition[] m_GuiPosList;
	public GameObject[] m_SpawnGuiPrefabList;
	public bool m_ChildSpawnGui = false;

	//////////////////////////////////////////////////////////////////////////
	// MonoBehaviour
	//////////////////////////////////////////////////////////////////////////

	void Start()
	{
	}

	void Update()
	{
	}

	//////////////////////////////////////////////////////////////////////////

	public void OnNotify_Close()
	{
		Destroy(base.gameObject);
	}

	//////////////////////////////////////////////////////////////////////////

	public void EnableTweenAlpha( int idx, float duration, float delay, float from, float to )
	{
		if(m_GuiAlphaList == null || idx >= m_GuiAlphaList.Length || m_GuiAlphaList[idx] == null)
		{
			return;
		}
		m_GuiAlphaList[idx].duration = duration;
		m_GuiAlphaList[idx].delay = delay;
		m_GuiAlphaList[idx].from = from;
		m_GuiAlphaList[idx].to = to;
		// Resetting tweenFactor to zero makes the tween start again from 'from', even if it has
		// run before. Setting enabled on the next line is what starts playback.
		m_GuiAlphaList[idx].tweenFactor = 0.0f;
		m_GuiAlphaList[idx].enabled = true;
	}

	public void EnableTweenPosition( int idx, float duration, float delay, Vector3 from, Vector3 to )
	{
		if(m_GuiPosList == null || idx >= m_GuiPosList.Length || m_GuiPosList[idx] == null)
		{
			return;
		}
		m_GuiPosList[idx].duration = duration;
		m_GuiPosList[idx].delay = delay;
		m_GuiPosList[idx].from = from;
		m_GuiPosList[idx].to = to;
		m_GuiPosList[idx].tweenFactor = 0.0f;
		m_GuiPosList[idx].enabled = true;
	}

	/// <summary>
	/// Returns false both while the tween is running and when the slot is missing or out of range.
	/// So polling a bad index never reports completion.
	/// </summary>
	public bool IsEndTweenPosition(int idx)
	{
		if(m_GuiPosList == null || idx >= m_GuiPosList.Length || m_GuiPosList[idx] == null)
		{
			return false;
		}
		return !m_GuiPosList[idx].enabled;
	}

	/// <summary>
	/// This reads the alpha list and returns true once that tween has disabled itself.
	/// </summary>
	public bool IsEndTweenAlpha(int idx)
	{
		if(m_GuiAlphaList == null || idx >= m_GuiAlphaList.Length || m_GuiAlphaList[idx] == null)
		{
			return false;
		}
		return !m_GuiAlphaList[idx].enabled;
	}

	//////////////////////////////////////////////////////////////////////////

	public void SpawnGuiPrefab_0()
	{
		// These wrappers bind the fixed indexes 0 to 2, so each can be used as a callback that
		// takes no argument.
		SpawnGuiPrefab(0);
	}

	public void SpawnGuiPrefab_1()
	{
		SpawnGuiPrefab(1);
	}

	public void SpawnGuiPrefab_2()
	{
		SpawnGuiPrefab(2);
	}

	public void SpawnGuiPrefab(int idx)
	{
		if(m_SpawnGuiPrefabList == null || idx >= m_SpawnGuiPrefabList.Length || m_SpawnGuiPrefabList[idx] == null)
		{
			return;
		}
		GameObject parentGui;
		// When false, the prefab becomes a sibling of this object under the same parent. It is
		// then not destroyed along with this object by OnNotify_Close.
		if(m_ChildSpawnGui)
		{
			parentGui = base.gameObject;
		}else{
			parentGui = base.transform.parent.gameObject;
		}
		NGuiBase.AddChild(parentGui, m_SpawnGuiPrefabList[idx]);
	}
}
