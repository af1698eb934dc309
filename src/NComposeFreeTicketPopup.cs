/*
 * Shows how many reborn tickets the player holds and offers two ways to confirm a hero compose.
 * Its label is filled once, in Start. Both buttons open the same localized yes/no box and hand the
 * hero compose manager a method name to call. The two handlers differ only in that name, which
 * selects composing with a ticket or composing without one.
 */
using UnityEngine;

public class NComposeFreeTicketPopup : NGuiBase
{

	/// <summary>
	/// Points to the open popup from Awake until OnDestroy, and is null at any other time.
	/// </summary>
	public static NComposeFreeTicketPopup sm_Instance;
	public UILabel m_lbTicketCount;
	public UILabel m_lbUseTicket;
	private int m_MyTicketCount;
	public void Awake()
	{
		 sm_Instance = this;
	}
	protected override void Start()
	{
		base.Start();

		UpdateGui();
	}
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	void UpdateGui()
	{
		// Reset first so the label reads zero when the item inventory singleton does not exist.
		m_MyTicketCount = 0;
		if(NItemInven.sm_Instance != null	)
		{

			int nNetUseCnt = NItemInven.sm_Instance.GetNetUseMaterialsCount(NItemType.RebornTicket);
			m_MyTicketCount = nNetUseCnt;
		}
		
		if( m_lbTicketCount != null)
		{
			m_lbTicketCount.text = string.Format("X {0}" , NUtil.GetMoneyString( m_MyTicketCount.ToString()));
		}

		if( m_lbUseTicket != null )
		{
			// The cost label is a fixed "1".
			m_lbUseTicket.text = "1";
		}
	}


	public void OnClick_UseTicket()
	{

		// The confirm target is given as a method name string, so a rename on the compose manager
		// will not show up as a compile error here.
		NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"),
		                             NUtil.Localize("Message_Reborn_Chk"),
		                             NHeroComposeManager.sm_Instance,"SendPacketCardComposeByUseTicket",
		                             null);
	}

	public void OnClick_NoTicket()
	{
		
		NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"),
		                             NUtil.Localize("Message_Reborn_Chk"),
		                             NHeroComposeManager.sm_Instance,"SendPacketCardCompose",
		                             null);
	}
}
