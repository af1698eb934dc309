/// <summary>
/// Window that opens the hero slot switch in the item view panel when it starts and closes it again
/// when it closes. Closing also clears the session's DevilcrystalInst, then runs both the base
/// close and the base close notification.
/// </summary>
public class NItemDevilCristal : NGuiBase
{
    public static NItemDevilCristal sm_Instance;

    void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        // 캐릭터 슬롯 전환 오픈
        if (NPanelItemViewGui.sm_Instance != null)
        {
            NPanelItemViewGui.sm_Instance.OpenHeroSelected();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public override void OnClick_Close()
    {
        // 캐릭터 슬롯 전환 닫기
        if (NPanelItemViewGui.sm_Instance != null)
        {
            NPanelItemViewGui.sm_Instance.CloseHeroSelected();
        }

        NSession.sm_Session.DevilcrystalInst = null; 
        

        base.OnClick_Close();
        base.OnNotify_Close();
    }
}
