/// <summary>
/// Window whose close first cancels the pending equip in the item view panel, then runs both the
/// base close and the base close notification.
/// </summary>
public class NItemEquipGui : NGuiBase
{
	public static NItemEquipGui sm_Instance;
	
	void Awake()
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

    public override void OnClick_Close()
    {
        if (NPanelItemViewGui.sm_Instance != null)
        {
            NPanelItemViewGui.sm_Instance.CancleItemEquip();
        }

        base.OnClick_Close();
        base.OnNotify_Close();
    }
}
