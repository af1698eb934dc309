/// <summary>
/// Dialog where the player ticks item grades and a reinforced-item option, then sends both to the
/// inventory panel's ItemGradeSelect. Its button label reads as bulk sell when the sell window is
/// open, otherwise as bulk decomposition when the decomposition window is open, and is blank if
/// neither is open. Toggle_SelectGrade(param) copies toggle param into the six-entry grade array.
/// </summary>
public class NItemGradeSelectDlg : NGuiBase
{
	public UIToggle[] m_checkBtns;
	public UIToggle m_checkReinforceItem;
	
	bool[] m_Grades = new bool[6];
	bool m_ReinforceItem;
	
	public UILabel m_lbBtn;
	
	protected override void Start()
	{
		base.Start();
		if(m_lbBtn != null)
		{
			if(NItemSellInfoGui.sm_Instance != null)
			{
				m_lbBtn.text = NUtil.Localize("Label_Item_AllSell");
			}
			else if(NItemDecompositionGui.sm_Instance != null)
			{
				m_lbBtn.text = NUtil.Localize("Label_Item_AllDecomposition");
			}
			else
			{
				m_lbBtn.text = string.Empty;
			}
		}
	}
	
	protected override void OnDestroy()
    {
        base.OnDestroy();
    }
	
    public void Toggle_SelectGrade(int param)
    {
		m_Grades[param] = m_checkBtns[param].value;
    }
	public void Toggle_ReinforceItem()
	{
		m_ReinforceItem = m_checkReinforceItem.value;
	}
	
    public void OnClick_SelectOK()
    {
        if (NPanelItemInvenGui.sm_Instance)
        {
            NPanelItemInvenGui.sm_Instance.ItemGradeSelect(m_Grades, m_ReinforceItem);
        }
        
        OnClick_Close();
    }

    public override void OnClick_Close()
    {
        base.OnClick_Close();
    }
}
