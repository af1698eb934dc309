/*
 * Dialog that shows one account skill through its embedded NUpdateAccountSkillInfoGui: Set passes
 * the data on, and the activate button forwards to that widget and then closes the dialog. The
 * static instance lives from Awake to OnDestroy.
 */
using UnityEngine;

public class NPanelAccountSkillInfoGui : NGuiBase
{
    public static NPanelAccountSkillInfoGui sm_Instance = null;

    public NUpdateAccountSkillInfoGui m_AccountSkillInfo;

    protected void Awake()
    {
        sm_Instance = this;
    }
    protected override void Start()
    {
        base.Start();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    public void Set(NAccountSkillData data)
    {
        if (m_AccountSkillInfo != null)
            m_AccountSkillInfo.Set(data);
    }
    public void OnClick_SkillActive()
    {
        if (m_AccountSkillInfo != null)
            m_AccountSkillInfo.OnClick_SkillActive();

        OnClick_Close();
    }
}
