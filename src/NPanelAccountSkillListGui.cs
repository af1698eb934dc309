/*
 * Lists every account skill. The first UpdateGui instantiates one row per non-null entry of the
 * data manager's AccountSkillDataMap and keeps each row's widget; later calls only ask those kept
 * widgets to recompute and redraw. Start builds the list, the static instance lives from Awake to
 * OnDestroy, and the help button opens the Buff help tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPanelAccountSkillListGui : NGuiBase
{
    public static NPanelAccountSkillListGui sm_Instance = null;

    public GameObject m_ChildObject;
    public UIScrollView m_UIScrollView;
    public UITable m_UITable;

    List<NUpdateAccountSkillInfoGui> m_Skillinfos = new List<NUpdateAccountSkillInfoGui>();

    protected void Awake()
    {
        sm_Instance = this;
    }
    protected override void Start()
    {
        base.Start();
        UpdateGui();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    public void UpdateGui()
    {
        if (m_ChildObject == null || NDataManager.sm_Instance == null)
            return;

        if (m_UITable == null)
            return;

        // Rows are created only while none are kept, so skills added to the map afterwards get no
        // row; if every row failed to build, the next call tries again.
        if (m_Skillinfos.Count == 0)
        {
            foreach (var pair in NDataManager.sm_Instance.AccountSkillDataMap)
            {
                if (pair.Value == null)
                    continue;

                GameObject go = NGuiBase.AddChild(m_UITable.gameObject, m_ChildObject, false);
                if (go == null)
                    continue;
                go.SetActive(true);

                NUpdateAccountSkillInfoGui skillInfo = go.GetComponent<NUpdateAccountSkillInfoGui>();
                if (skillInfo == null)
                    continue;

                skillInfo.Set(pair.Value);

                m_Skillinfos.Add(skillInfo);
            }
            m_UITable.Reposition();
            if (m_UIScrollView != null)
                m_UIScrollView.ResetPosition();
        }
        else
        {
            for (int i = 0; i < m_Skillinfos.Count; i++)
            {
                if (m_Skillinfos[i] == null)
                    continue;

                m_Skillinfos[i].UpdateGui();
            }
        }
    }
    public void OnClick_OpenHelp()
    {
        if (NHelpInven.sm_Instance != null)
            NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Buff);
    }
}
