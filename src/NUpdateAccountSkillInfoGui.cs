/*
 * Draws one account-skill row and handles its clicks. ReState derives the row's state from the
 * user's SkillIndex and level. Indexes up to SkillIndex are Active, and the next index is
 * Possible, or ShortageLevel if the user is below its required level. All later indexes are
 * Impossible. UpdateGui calls ReState first and then shows the icon, texts, connector line,
 * border, cover and learn button that match the state; a ShortageLevel row gets both the border
 * and the cover. Both click handlers act on the state last computed by ReState.
 */
using UnityEngine;

public class NUpdateAccountSkillInfoGui : MonoBehaviour
{
    public UISprite m_Icon;

    public UILabel m_SkillReqLevel;
    public UILabel m_SkillName;
    public UILabel m_SkillLvName;

    public UILabel m_SkillDesc;

    public GameObject[]  m_LeftLines;            
    public GameObject m_Border;
    public GameObject m_Cover;

    public GameObject[] m_Learns;
    public UILabel m_LearnPrice;


    [HideInInspector]
    public NAccountSkillData m_ASData = null;

    enum AccountSkillState
    {
        Impossible,         // 불가능
        ShortageLevel,      // 레벨부족
        Possible,           // 가능
        Active,             // 활성화
    }

    /// <summary>
    /// Starts as Impossible and is recomputed on every UpdateGui, so Set must supply data before
    /// the row shows anything but the Impossible look.
    /// </summary>
    [HideInInspector]
    AccountSkillState m_ASState = AccountSkillState.Impossible;

    // Use this for initialization
    void Start()
    {

    }

    public void Set(NAccountSkillData data)
    {
        m_ASData = data;
        UpdateGui();
    }

    /// <summary>
    /// Example with SkillIndex 3: skills 2 and 3 are Active, skill 4 (previous index 3) is Possible
    /// at or above its required level and ShortageLevel below it, and skill 5 stays Impossible.
    /// </summary>
    public void ReState()
    {
        m_ASState = AccountSkillState.Impossible;

        // Without data or a user instance, the state stays Impossible.
        if (m_ASData == null || NUserInstance.sm_Instance == null)
            return;

        /* Active 계정스킬인덱스가 유저인덱스보다 낮을 경우 */
        if (m_ASData.m_Index <= NUserInstance.sm_Instance.SkillIndex)
        {
            m_ASState = AccountSkillState.Active;
        }
        else
        {
            int prevIndex = m_ASData.m_Index - 1;

            /* Prev 이전인덱스가 유저인덱스같거나 낮을 경우 */
            if (prevIndex <= NUserInstance.sm_Instance.SkillIndex)
            {
                if (NUserInstance.sm_Instance.UserLevel < m_ASData.m_RequestLevel)
                {
                    m_ASState = AccountSkillState.ShortageLevel;
                }
                else
                {
                    m_ASState = AccountSkillState.Possible;
                }
            }

        }


    }
    public void UpdateGui()
    {
        ReState();

        if (m_Icon != null)
        {
            // Null data blanks the icon and texts so they do not keep the previous skill's values.
            m_Icon.atlas = m_ASData != null ? m_ASData.GetItemAtlas() : null;
            m_Icon.spriteName = m_ASData != null ? m_ASData.m_IconName : string.Empty;
        }

        if (m_SkillReqLevel != null)
            m_SkillReqLevel.text = m_ASData != null ? string.Format("Level {0}", m_ASData.m_RequestLevel) : string.Empty;

        if (m_SkillName != null)
            m_SkillName.text = m_ASData != null ? m_ASData.NameNS : string.Empty;

        if (m_SkillLvName != null)
            m_SkillLvName.text = m_ASData != null ? string.Format("Lv.{0} {1}", m_ASData.m_RequestLevel, m_ASData.NameNS) : string.Empty;

        if (m_SkillDesc != null)
            m_SkillDesc.text = m_ASData != null ? m_ASData.GetSkillDesc() : string.Empty;

        ///////////////////////////////
        /// 라인이미지
        if (m_LeftLines != null)
        {
            // state가 Active일 경우만 1
            int idx = (m_ASState == AccountSkillState.Active) ? 1 : 0;

            // The first skill (m_Index 1) hides every line because idx -1 matches no slot;
            // otherwise slot 1 shows for Active rows and slot 0 for all others.
            if (m_ASData != null && m_ASData.m_Index == 1)
                idx = -1;
            for (int i = 0; i < m_LeftLines.Length; i++)
            {
                if (m_LeftLines[i] == null)
                    continue;

                m_LeftLines[i].SetActive(idx == i);
            }
        }
        
        /// 라인이미지
        ///////////////////////////////
        
        ///////////////////////////////
        /// 박스이미지        
        if (m_Border != null)
            m_Border.SetActive(m_ASState == AccountSkillState.Possible || m_ASState == AccountSkillState.ShortageLevel);
        /// 박스이미지
        ///////////////////////////////

        ///////////////////////////////
        /// 커버이미지        
        if (m_Cover != null)
            m_Cover.SetActive(m_ASState == AccountSkillState.Impossible || m_ASState == AccountSkillState.ShortageLevel);
        /// 커버이미지
        ///////////////////////////////

        ///////////////////////////////
        /// 배우기 버튼
        if (m_Learns != null)
        {
            // Learn button slots are 0 for Impossible, 1 for Active, 2 for Possible and 3 for
            // ShortageLevel; the slot equal to idx is shown and every other slot is hidden.
            int idx = 0;
            switch (m_ASState)
            { 
                case AccountSkillState.Active:
                    idx = 1;
                    break;
                case AccountSkillState.Possible:
                    idx = 2;
                    break;
                case AccountSkillState.ShortageLevel:
                    idx = 3;
                    break;
            }

            for (int i = 0; i < m_Learns.Length; i++)
            {
                if (m_Learns[i] == null)
                    continue;

                m_Learns[i].SetActive(idx == i);
            }
        }

        if (m_LearnPrice != null)
            m_LearnPrice.text = m_ASData != null ? string.Format("x{0}", m_ASData.m_ActivePrice) : string.Empty;

        /// 배우기 버튼
        ///////////////////////////////

    }
    public void OnClick_OpenAccountSkillDetail()
    {
        if (m_ASData == null )
            return;

        // Impossible rows open no detail, and the dialog is pushed only when no instance of it is
        // open yet.
        if(m_ASState == AccountSkillState.Impossible)
            return;

        if (NPanelAccountSkillInfoGui.sm_Instance == null && NManagerBase.sm_BaseInstance != null)
        {
            GameObject go = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/skill/NAccountSkillDetailDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            NPanelAccountSkillInfoGui infoGui = null;

            if (go != null)
                infoGui = go.GetComponent<NPanelAccountSkillInfoGui>();


            if (infoGui != null)
                infoGui.Set(m_ASData);
        }
    }
    public void OnClick_SkillActive()
    {
        if (m_ASData == null)
            return;

        if (m_ASState == AccountSkillState.Impossible)
            return;

        bool isDataLink = false;
        // At ShortageLevel the Ruby balance must cover m_ActivePrice before the request is sent
        // with isDataLink true; Possible and Active rows send it with false and without a balance
        // check.
        if (m_ASState == AccountSkillState.ShortageLevel)
        {
            // 재화 체크
            if (NUserInstance.CheckWealthBalance(WealthType.Ruby, m_ASData.m_ActivePrice) == false)
                return;

            isDataLink = true;
        }

        // The learn request runs as a coroutine on the session, and this method does not change
        // the row's state.
        if (NSession.sm_Session != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_UserSkillLearn(isDataLink));
    }
}
