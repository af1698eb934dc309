/*
 * Draws one buff's icon, a radial fill for elapsed duration and a stack count, and shows a
 * description popup while the icon is pressed. UpdateBuffIcon binds the buff and sets the sprites,
 * and Update then refreshes the fill and the stack each frame. OnPress creates and removes the
 * popup, and OnDestroy removes any popup still open.
 */
using UnityEngine;

public class NBuffIcon : MonoBehaviour {
    public NBuffInstance m_BuffInst;

    public UISprite m_spBuffIcon = null;
    public UISprite m_spBuffActive = null;
    public UILabel m_txBuffStack = null;

    private GameObject m_BuffDescObj = null;

	// Use this for initialization
	void Start () {
	}

    void OnDestroy()
    {
        if (m_BuffDescObj != null)
        {
            Destroy(m_BuffDescObj);
            m_BuffDescObj = null;
        }
    }

	// Update is called once per frame
	void Update () {
        if (m_BuffInst != null && m_spBuffActive != null && m_BuffInst.Duration > 0)
        {
            // The fill is elapsed time over total time, clamped to 0..1, so 3 of 10 seconds gives
            // 0.3.
            m_spBuffActive.fillAmount = Mathf.Clamp(m_BuffInst.ProcTime / m_BuffInst.Duration, 0.0f, 1.0f);
        }

        if (m_BuffInst != null && m_BuffInst.BySkillData != null && m_txBuffStack != null)
        {
            if (m_BuffInst.OverlapCount > 0)
            {
                int nOverlapCount = 0;
                // Passive skills show the raw overlap count, while other skills add one, so an
                // OverlapCount of 2 displays 3. A count of 0 hides the number.
                if (m_BuffInst.BySkillData.m_SkillType == NSkillType.Passive)
                {
                    nOverlapCount = m_BuffInst.OverlapCount;
                }
                else
                {
                    nOverlapCount = m_BuffInst.OverlapCount + 1;
                }

                m_txBuffStack.text = nOverlapCount.ToString();
            }
            else
            {
                m_txBuffStack.text = string.Empty;
            }
        }
	}

    public void UpdateBuffIcon(NBuffInstance buffInst)
    {
        m_BuffInst = buffInst;

		if (m_BuffInst == null)
		{
            Debug.Log("NBuffIcon::UpdateBuffIcon::m_BuffInst is nul");
			return;
		}

        if (m_spBuffIcon != null)
        {
            m_spBuffIcon.atlas = buffInst.GetBuffAtlas();
            m_spBuffIcon.spriteName = buffInst.GetBuffSpriteName();
        }
        else
        {
            Debug.Log("NBuffIcon::UpdateBuffIcon::m_spBuffIcon is nul");
        }

        if (m_spBuffActive != null)
        {
            // A buff with no positive duration has no timer to show, so the fill sprite is hidden
            // instead of reset.
            if (m_BuffInst.Duration > 0)
            {
                m_spBuffActive.fillAmount = 0.0f;
            }
            else
            {
                m_spBuffActive.gameObject.SetActive(false);
            }
        }

        if (m_txBuffStack != null)
        {
            m_txBuffStack.text = string.Empty;
        }
    }

    public void OnClick_BuffDesc()
    {
        
    }

    void OnPress(bool isPressed)
    {
        if (NGameManager.sm_GameManager == null || string.IsNullOrEmpty("bundle/gui/ingame/NBuffDescPreFab.prefab"))
        {
            return;
        }

        if (isPressed)
        {
            // Any earlier popup is destroyed first, so at most one popup exists per icon.
            if (m_BuffDescObj != null)
            {
                Destroy(m_BuffDescObj);
                m_BuffDescObj = null;
            }

            GameObject goBuffDescPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NBuffDescPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
            if (goBuffDescPrefab == null)
            {
                return;
            }

            // The popup is parented under the UI camera rather than the icon, so it does not go
            // away with the icon and has to be destroyed explicitly on release or in OnDestroy.
            m_BuffDescObj = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam, goBuffDescPrefab, false);
            NBuffDescGui BuffDescGui = m_BuffDescObj.GetComponent<NBuffDescGui>();
            if (BuffDescGui != null)
            {
                BuffDescGui.BuffInst = m_BuffInst;
            }
        }
        else
        {
            if (m_BuffDescObj != null)
            {
                Destroy(m_BuffDescObj);
                m_BuffDescObj = null;
            }
        }
    }
}
