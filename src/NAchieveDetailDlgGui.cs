/*
 * Shows one achievement in a detail dialog: UpdateGui hands the instance, its data id and the step
 * to the embedded mission object, which then redraws. The shortcut click forwards to that object
 * and then closes the dialog. Awake publishes the static instance and OnDestroy clears it.
 */
using UnityEngine;

public class NAchieveDetailDlgGui : NGuiBase
{    
    public static NAchieveDetailDlgGui sm_Instance = null;

    public NEventMissionObjGui m_AchieveObj;

    void Awake() { sm_Instance = this; }
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
        
    public void UpdateGui(NAchieveInven.AchieveInstance Unit, ushort Step)
    {
        if (m_AchieveObj == null || Unit == null)
            return;

        this.m_AchieveObj.Unit = Unit;
        this.m_AchieveObj.DataKey = (int)Unit.Data_ID;
        this.m_AchieveObj.Step = Step;
        this.m_AchieveObj.UpdateGui();
    }

    public void OnClick_ShortCut()
    {
        if (m_AchieveObj != null)
            m_AchieveObj.OnClick_ShortCut();

        OnClick_Close();
    }

}
