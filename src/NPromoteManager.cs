/*
 * Drives the hero promotion scene: it registers itself as the static instance, records the promote
 * stage on the session's scene stack, and checks and sends promotion requests. Promote checks the
 * owner card's level and enhancement, then routes to a Yes/No box that calls SendPacketHeroPromote
 * or, for a transcended card, to the popup that offers SendPacketHeroPromoteByUseTicket. Both send
 * paths check gold, put a new instance of the owner card into the session's selection list, and
 * start Process_CardPromote on the session.
 */
using UnityEngine;
using System.Collections.Generic;


// NPromote 관련 싱글턴 클래스
public class NPromoteManager : NManagerBase
{
    public NPlayer m_SelectCharacter;      // 기존 캐릭터
    public NPlayer m_MaterialCharacter;    // 재료 캐릭터
    public NPlayer m_MaterialCore;         // 재료 코어
    /// <summary>
    /// Dialog pushed by Promote when the owner card's transcendence is above zero.
    /// </summary>
    public GameObject m_PromoteTransMaintain; // 영웅 승급 부적 사용 선택 창
    
    // ////////////////////////////////////////////////////////////////////
    // 인스턴스
    
    public static NPromoteManager   sm_Instance = null;
   
    

    // ////////////////////////////////////////////////////////////////////
    // 초기화, 수거

    protected override void Awake()
    {
        base.Awake();
        
        sm_Instance = this;
    }

    // 초기화
    protected override void Start()
    {
        base.Start();
        
        // 세션내의 scene 스택에 넣어준다.
        if (NSession.sm_Session != null)
        {
            // Order matters: ToSceneStage must capture the old CurrentStage before it is
            // overwritten with the promote stage, which is then pushed on the session's stack.
            NSession.sm_Session.ToSceneStage        = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage        = NSceneStage.SceneStage_Promote;
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }

        NSession.sm_Session.m_SelectCardInstList.Clear();
    }

    // 수거
    protected override void OnDestroy()
    {      
        base.OnDestroy();

        // 싱글톤 참조값 지우기
        sm_Instance = null;
    }

    #region callback

    public void ChangeToPreSceneStage()
    {
        // While a screen fade is running the request is dropped, not queued.
        if(IsScreenFadePresent() == true)
            return;

        NSession.sm_Session.ToSceneStage    = NSession.sm_Session.PopSceneStage();
        
        LoadToSceneStage();
    }

    public void ChangeToPromotePresent()
    {
        NSession.sm_Session.ToSceneStage    = NSceneStage.SceneStage_PromotePresent;
        
		LoadToSceneStage();
    }

    public void Promote()
    {
        if (NUserInstance.sm_Instance == null)
            return;

        if (NScenePromoteRootGui.sm_Instance == null ||
            NScenePromoteRootGui.sm_Instance.m_OwnerCard == null ||
            NScenePromoteRootGui.sm_Instance.m_MaterialCard == null)
        {
            return;
        }

        // 레벨 체크
        if (NScenePromoteRootGui.sm_Instance.m_OwnerCard.Level < 30)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Err_Level_30"), null, string.Empty);
            return;
        }

        // 강화 체크
        if (NScenePromoteRootGui.sm_Instance.m_OwnerCard.GetCardEnhance() < 5)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Err_Enhant_5"), null, string.Empty);
            return;
        }

        string str = string.Empty;

        // A card with transcendence goes to the ticket popup instead of the direct confirmation;
        // the Yes/No box below invokes SendPacketHeroPromote by name on this manager.
        if (NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardTranscendence > 0)
        {
            PushDialog( m_PromoteTransMaintain );   
        }
        else
        {
            str = NUtil.Localize( "Message_HeroEvo_EvoChk" );
            NYNMessageBox.OpenMessageBox( NUtil.Localize("Message_HeroEvo_EvoChk_Name"), str, this, "SendPacketHeroPromote" );
        }
    }

    public void SendPacketHeroPromote()
    {
        if (NScenePromoteRootGui.sm_Instance == null ||
            NScenePromoteRootGui.sm_Instance.m_OwnerCard == null ||
            NScenePromoteRootGui.sm_Instance.m_MaterialCard == null)
        {
            return;
        }

        int price = NDataManager.GetPriceHeroPromoteGold(NScenePromoteRootGui.sm_Instance.m_OwnerCard.GetCardGrade());
        // When gold is short, the ruby-to-gold exchange dialog opens for the full price with this
        // method's name as its callback, and nothing is sent now.
        if (NUserInstance.CheckWealthBalance(WealthType.Gold, price) == false)
        {
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)price, this, "SendPacketHeroPromote");
            return;
        }

        // The list is cleared and refilled with a new NCardInstance built from the owner card's
        // inventory entry before the request starts; if the guid is not found the list stays
        // empty.
        NSession.sm_Session.m_SelectCardInstList.Clear();

        NCardInstance instance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardGuid);
        if (instance != null)
        {
            NCardInstance new_instance = new NCardInstance(instance);
            NSession.sm_Session.m_SelectCardInstList.Add(new_instance);
        }

        // The coroutine runs on the session object, so it keeps running after this manager is
        // destroyed; no material list is passed on this path.
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardPromote(NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardGuid, NScenePromoteRootGui.sm_Instance.m_MaterialCard.Card_Inst.m_CardGuid, null));
    }

    public void SendPacketHeroPromoteByUseTicket()
    {
        if (NScenePromoteRootGui.sm_Instance == null ||
            NScenePromoteRootGui.sm_Instance.m_OwnerCard == null ||
            NScenePromoteRootGui.sm_Instance.m_MaterialCard == null)
        {
            return;
        }

        // Gold is checked before tickets, so a player short on both sees the exchange dialog
        // first.
        int price = NDataManager.GetPriceHeroPromoteGold(NScenePromoteRootGui.sm_Instance.m_OwnerCard.GetCardGrade());
        if (NUserInstance.CheckWealthBalance(WealthType.Gold, price) == false)
        {
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)price, this, "SendPacketHeroPromoteByUseTicket");
            return;
        }

        NSession.sm_Session.m_SelectCardInstList.Clear();

        NCardInstance instance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardGuid);
        if (instance != null)
        {
            NCardInstance new_instance = new NCardInstance(instance);
            NSession.sm_Session.m_SelectCardInstList.Add(new_instance);
        }

        // Requests TranscendenceKeep materials, passing the owner card's transcendence value; a
        // null result shows the need-ticket message and sends nothing, though the selection list
        // has already been refilled.
        List<NetUseMaterial> materialList = NItemInven.sm_Instance.GetNetUseMaterials( NItemType.TranscendenceKeep, NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardTranscendence );
        if (materialList != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardPromote(NScenePromoteRootGui.sm_Instance.m_OwnerCard.m_CardGuid, NScenePromoteRootGui.sm_Instance.m_MaterialCard.Card_Inst.m_CardGuid, materialList));
        else
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroEvo_EvoChk_Name"), NUtil.Localize("Message_HeroEvo_TranscendMaintain_NeedTicket"), null, string.Empty);
    }

    #endregion callback
}
