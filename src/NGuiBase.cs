/*
 * Base behaviour for GUI windows, with static helpers for pooling children under a grid or
 * container. An instance plays its open sound on Start and reports its destruction to the manager.
 * On close it either runs its close tweens or destroys itself at once. The helpers hide and reset
 * children so that later calls can reactivate them, and they drain or refill a container.
 * GetClickAble is a global click cooldown held on the manager.
 */
using UnityEngine;


//------------------------------------------------------------------------------
public class NGuiBase : MonoBehaviour
{
    public TweenAlpha[] m_CloseAlpahList;
    public TweenPosition m_ClosePos;

    public AudioClip m_OpenSound;
    public AudioClip m_CloseSound;

    /// <summary>
    /// Set once a close tween has started, so repeated close clicks are ignored.
    /// </summary>
    protected bool m_WillClose = false;

    public NGuiBase()
	{
	}
	
    /// <summary>
    /// Creates the child under parents through NGUITools. BringForward runs only when
    /// forceBringForward is true and the child was created.
    /// </summary>
    public static GameObject AddChild(GameObject parents, GameObject resObj, bool forceBringForward = false)
	{
        GameObject addObj = NGUITools.AddChild(parents, resObj);
        if(addObj != null && forceBringForward)
        {
            BringForward(addObj);
        }
        return addObj;
	}

	public static void BringForward(GameObject go)
	{
	}

    protected virtual void Start()
    {
        PlayOpenSound();
    }

	protected virtual void OnDestroy()
	{
		// Lets the manager drop this window from its bookkeeping however the window was destroyed.
		if(NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.OnDestroyGui( this );
		}
	}

    public virtual void OnNotify_Close()
	{
		UnityEngine.GameObject.Destroy(this.gameObject);
	}

    public virtual void OnNotify_UnActive()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each close tween is rewound to its start and enabled. If none exists, for example when the
    /// list holds only nulls and m_ClosePos is unset, the object is destroyed at once. Otherwise it
    /// stays alive while the tweens play. The close sound plays in both cases.
    /// </summary>
    public virtual void OnClick_Close()
	{
        if(m_WillClose)
        {
            return;
        }

        if(m_CloseAlpahList != null)
        {
            for(int i = 0; i < m_CloseAlpahList.Length; ++i)
            {
                TweenAlpha alpha = m_CloseAlpahList[i];
                if(alpha == null)
                {
                    continue;
                }

                alpha.tweenFactor = 0f;
                alpha.enabled = true;
                m_WillClose = true;
            }
        }

        if(m_ClosePos != null)
        {
            m_ClosePos.tweenFactor = 0f;
            m_ClosePos.enabled = true;
            m_WillClose = true;
        }

        if(!m_WillClose)
        {
            OnNotify_Close();  
        }

        PlayCloseSound();
	}

	public virtual void PlayOpenSound()
	{
        if(NAudioManager.sm_Instance != null && m_OpenSound != null)
        {
            NAudioManager.sm_Instance.Play(m_OpenSound, Vector3.zero, name);
        }
	}

	public virtual void PlayCloseSound()
	{
        if(NAudioManager.sm_Instance != null && m_CloseSound != null)
        {
            NAudioManager.sm_Instance.Play(m_CloseSound, Vector3.zero, name);
        }
	}

    public virtual void OpenOptionDlg()
    {
        // Pushes the option dialog only when none is open. The lobby's two folder toggles are then
        // switched off whether or not a dialog was pushed.
        if(NGameOptionGui.sm_Instance == null)
        {
            NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NGameOptionDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }

        if(NSceneLobbyRootGui.sm_Instance != null)
        {
            if(NSceneLobbyRootGui.sm_Instance.m_TgFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgFolder.value)
            {
                NSceneLobbyRootGui.sm_Instance.m_TgFolder.value = false;
            }

            if(NSceneLobbyRootGui.sm_Instance.m_TgRtFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value)
            {
                NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value = false;
            }
        }
    }

    public virtual void OpenPostDlg()
    {
        // Follows the same steps as OpenOptionDlg, for the post box.
        if(NPostBoxGui.sm_NPostBoxGui == null)
        {
            NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }

        if(NSceneLobbyRootGui.sm_Instance != null)
        {
            if(NSceneLobbyRootGui.sm_Instance.m_TgFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgFolder.value)
            {
                NSceneLobbyRootGui.sm_Instance.m_TgFolder.value = false;
            }

            if(NSceneLobbyRootGui.sm_Instance.m_TgRtFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value)
            {
                NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value = false;
            }
        }
    }

    public virtual void OpenChatDlg()
    {
        // Follows the same steps, but also skips the push when no manager exists.
        if(NChatWindowGui.sm_Instance == null && NManagerBase.sm_BaseInstance != null)
        {
            NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/chat/NChatWindowV2PreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }

        if(NSceneLobbyRootGui.sm_Instance != null)
        {
            if(NSceneLobbyRootGui.sm_Instance.m_TgFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgFolder.value)
            {
                NSceneLobbyRootGui.sm_Instance.m_TgFolder.value = false;
            }

            if(NSceneLobbyRootGui.sm_Instance.m_TgRtFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value)
            {
                NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value = false;
            }
        }
    }

	public virtual void OnSpawnGui(NPlayer nPlayer, float duration, float smoothDestroyTime)
	{
	}

    public static void UnActiveChild(UIGrid grid)
    {
        if(grid == null)
        {
            return;
        }

        UnActiveChild(grid.transform);
    }

    /// <summary>
    /// Hides every active child after resetting its local transform, so a later GetUnActiveChild
    /// hands out a clean, reset object.
    /// </summary>
    public static void UnActiveChild(Transform tr)
    {
        if(tr == null)
        {
            return;
        }

        for(int i = 0; i < tr.childCount; ++i)
        {
            GameObject childObj = tr.GetChild(i).gameObject;
            if(childObj != null && childObj.activeSelf)
            {
                childObj.transform.localPosition = Vector3.zero;
                childObj.transform.localRotation = Quaternion.identity;
                childObj.transform.localScale = Vector3.one;
                childObj.SetActive(false);
            }
        }
    }

    public static GameObject GetUnActiveChild(UIGrid grid)
    {
        if(grid == null)
        {
            return null;
        }

        return GetUnActiveChild(grid.transform);
    }

    /// <summary>
    /// Returns the first inactive child after activating it, or null when every child is in use.
    /// </summary>
    public static GameObject GetUnActiveChild(Transform tr)
    {
        if(tr == null)
        {
            return null;
        }

        for(int i = 0; i < tr.childCount; ++i)
        {
            GameObject childObj = tr.GetChild(i).gameObject;
            if(childObj != null && !childObj.activeSelf)
            {
                childObj.SetActive(true);
                return childObj;
            }
        }

        return null;
    }

    /// <summary>
    /// Empties container. In play mode with a _parent, each child is moved under _parent with drag
    /// scrolling disabled and its transform reset. Without _parent it is detached and destroyed,
    /// and outside play mode it is destroyed immediately. The loop ends only because each pass
    /// takes child 0 out of container.
    /// </summary>
    public static void UnActiveChildAll(Transform _parent, Transform container)
    {
        if(container == null)
        {
            return;
        }

        bool isPlaying = Application.isPlaying;
        while(container.childCount != 0)
        {
            Transform childTr = container.GetChild(0);
            if(isPlaying)
            {
                if(_parent != null)
                {
                    UIDragScrollView drag = childTr.GetComponent<UIDragScrollView>();
                    if(drag != null)
                    {
                        drag.enabled = false;
                    }

                    if(childTr.parent != _parent)
                    {
                        childTr.parent = _parent;
                    }

                    childTr.localPosition = Vector3.zero;
                    childTr.localRotation = Quaternion.identity;
                    childTr.localScale = Vector3.one;
                }
                else
                {
                    childTr.parent = null;
                    UnityEngine.GameObject.Destroy(childTr.gameObject);
                }
            }
            else
            {
                UnityEngine.GameObject.DestroyImmediate(childTr.gameObject);
            }
        }
    }

    /// <summary>
    /// Takes the first child of container as it is, without reparenting or activating it. If
    /// container is empty, it instantiates prefab under container instead. Drag scrolling is
    /// re-enabled on the result, undoing UnActiveChildAll.
    /// </summary>
    public static GameObject GetUnActiveChild(Transform container, GameObject prefab)
    {
        GameObject childObj = null;
        if(container != null && container.transform.childCount > 0)
        {
            childObj = container.transform.GetChild(0).gameObject;
        }

        if(childObj == null && prefab != null && container != null)
        {
            childObj = AddChild(container.gameObject, prefab);
        }

        if(childObj != null)
        {
            UIDragScrollView drag = childObj.GetComponent<UIDragScrollView>();
            if(drag != null)
            {
                drag.enabled = true;
            }
        }

        return childObj;
    }

    /// <summary>
    /// Follows the same steps as the overload above.
    /// </summary>
    public static GameObject GetUnActiveChild<T>(Transform container, GameObject prefab) where T : MonoBehaviour
    {
        GameObject childObj = null;
        if(container != null && container.transform.childCount > 0)
        {
            childObj = container.transform.GetChild(0).gameObject;
        }

        if(childObj == null && prefab != null && container != null)
        {
            childObj = AddChild(container.gameObject, prefab);
        }

        if(childObj != null)
        {
            UIDragScrollView drag = childObj.GetComponent<UIDragScrollView>();
            if(drag != null)
            {
                drag.enabled = true;
            }
        }

        return childObj;
    }

    /// <summary>
    /// Inactive children that lack a T component are skipped, so only a matching child is activated
    /// and returned.
    /// </summary>
    public static GameObject GetUnActiveChild<T>(Transform group) where T : MonoBehaviour
    {
        if(group == null)
        {
            return null;
        }

        for(int i = 0; i < group.childCount; ++i)
        {
            GameObject childObj = group.GetChild(i).gameObject;
            if(childObj != null && !childObj.activeSelf)
            {
                T component = childObj.GetComponent<T>();
                if(component == null)
                {
                    continue;
                }

                childObj.SetActive(true);
                return childObj;
            }
        }

        return null;
    }

    /// <summary>
    /// Acts as a shared click cooldown. While the manager's timer is above zero it returns false.
    /// Otherwise it arms the timer with waitTime, or 0.2 seconds when waitTime is zero or negative,
    /// and returns true. With no manager it always returns true.
    /// </summary>
    public static bool GetClickAble(float waitTime = 0f)
    {
        if(NManagerBase.sm_BaseInstance != null)
        {
            if(NManagerBase.sm_BaseInstance.GlobalClickWaitTime > 0f)
            {
                return false;
            }

            if(waitTime > 0f)
            {
                NManagerBase.sm_BaseInstance.GlobalClickWaitTime = waitTime;
            }
            else
            {
                NManagerBase.sm_BaseInstance.GlobalClickWaitTime = 0.2f;
            }
        }

        return true;
    }
}
