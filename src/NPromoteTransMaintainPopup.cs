/*
 * Popup that lets a transcended card be promoted with or without transcendence-keep tickets. Start
 * reads the player's ticket count and the owner card's transcendence into the labels, and the two
 * buttons open a Yes/No box that calls the matching NPromoteManager send method.
 */
using UnityEngine;

public class NPromoteTransMaintainPopup : NGuiBase
{
    public static NPromoteTransMaintainPopup sm_Instance;

    public UILabel m_lbTicketCount;
    public UILabel m_lbUseTicket;

    /// <summary>
    /// Read once by UpdateGui at Start and not refreshed while the popup stays open.
    /// </summary>
    private int m_MyTicketCount = 0;

    public void Awake()
    {
        sm_Instance = this;
    }
    
    protected override void Start ()
    {
        base.Start();
        UpdateGui();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
        sm_Instance = null;
	}

    private void UpdateGui()
    {
        m_MyTicketCount = 0;
        if (NItemInven.sm_Instance != null)
        {
            int ticket_count = NItemInven.sm_Instance.GetNetUseMaterialsCount( NItemType.TranscendenceKeep );
            m_MyTicketCount = ticket_count;
        }

        if (m_lbTicketCount != null)
            m_lbTicketCount.text = string.Format("X {0}", NUtil.GetMoneyString(m_MyTicketCount.ToString()));

        if (m_lbUseTicket != null)
            m_lbUseTicket.text = "0";

        if (NScenePromoteRootGui.sm_Instance != null &&
            NScenePromoteRootGui.sm_Instance.m_OwnerCard != null &&
            NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardTranscendence > 0 &&
            m_lbUseTicket != null)
        {
            // Shows the card's transcendence as the number of tickets to use; otherwise the label
            // keeps "0".
            m_lbUseTicket.text = NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardTranscendence.ToString();
        }           
    }

    public void OnClick_UseTicket()
    {
        if (NScenePromoteRootGui.sm_Instance != null &&
            NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardTranscendence > 0)
        {
            // Example: transcendence 3 with 2 tickets shows the need-ticket message and stops;
            // with 3 or more the confirmation opens.
            if (m_MyTicketCount < NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardTranscendence)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroEvo_EvoChk_Name"), NUtil.Localize("Message_HeroEvo_TranscendMaintain_NeedTicket"), null, string.Empty);
                return;
            }

            NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroEvo_EvoChk_Name"), NUtil.Localize("Message_HeroEvo_EvoChk"), NPromoteManager.sm_Instance, "SendPacketHeroPromoteByUseTicket");
        }
    }
    /// <summary>
    /// Skips the ticket count check and confirms a plain promotion through SendPacketHeroPromote.
    /// </summary>
    public void OnClick_NoTicket()
    {
        NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroEvo_EvoChk_Name"), NUtil.Localize("Message_HeroEvo_EvoChk"), NPromoteManager.sm_Instance, "SendPacketHeroPromote");
    }
}
