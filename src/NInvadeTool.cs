/*
 * Shows one defence tool's card picture and stats, and passes the tool to the selection dialog
 * when clicked. NDefenceToolInstance wraps the tool's table data. Assigning it to
 * NInvadeDefenceToolObjGui.DefenceToolInstance redraws the entry at once. The redraw rebuilds the
 * tool as a card from the player's inventory and copies its level, enhancement and transcendence
 * onto m_Player's card. It then rebuilds the ability from that card and exposes it through the
 * inherited Ability property.
 */
using UnityEngine;

//****************************************************************************
// 발사무기 정보.
//****************************************************************************
public class NDefenceToolInstance
{
    // 서버에서 온 정보
    protected NInvadeDefenceToolData m_InvadeDefenceToolData;

    public NDefenceToolInstance() { }

    public NInvadeDefenceToolData InvadeDefenceToolData {
        get { return m_InvadeDefenceToolData; }
        set { m_InvadeDefenceToolData = value; }
    }
}

//****************************************************************************
// 발사무기
//****************************************************************************
public class NInvadeDefenceToolObjGui : NUpdateAbilityInfo {
    // 발사무기 정보.
    protected NDefenceToolInstance m_DefenceToolInstance;
    // 스탯계산
    public NPlayer m_Player;
    // 병사 이미지
    public UISprite m_CardPic;

    public NDefenceToolInstance DefenceToolInstance {
        get { return m_DefenceToolInstance; }
        set { m_DefenceToolInstance = value; UpdateInvadeDefenceToolObjGui(); }
    }

    /// <summary>
    /// The base Start is replaced by an empty body and not called, so drawing happens only when
    /// DefenceToolInstance is set or UpdateInvadeDefenceToolObjGui is called.
    /// </summary>
    override protected void Start() { }

    public void UpdateInvadeDefenceToolObjGui() {
        if (m_DefenceToolInstance == null || m_DefenceToolInstance.InvadeDefenceToolData == null) return;

        NCardData cardData = null;
        var cardInstance = NInvadeInven.sm_Instance.CreateDefenceToolCardInstance((uint)m_DefenceToolInstance.InvadeDefenceToolData.m_Index);
        if (cardInstance != null) {
            var netWapon = NInvadeInven.sm_Instance.FindInvadeWeapon((uint)m_DefenceToolInstance.InvadeDefenceToolData.m_Index);
            if (netWapon != null) {
                // The card is looked up with the owned weapon's evolve plus one. A tool the
                // inventory cannot build, or has no weapon entry for, leaves cardData null and
                // m_Player's card unchanged.
                cardData = NInvadeInven.sm_Instance.FindCardData(m_DefenceToolInstance.InvadeDefenceToolData.m_Index, netWapon.evolve + 1);
                if (cardData != null) {
                    // 스탯계산
                    if (m_Player != null) {
                        m_Player.CardInst = new NCardInstance(cardData);
                        m_Player.CardInst.Level = cardInstance.Level;
                        m_Player.CardInst.SetEnchance(cardInstance.GetCardEnhance());
                        m_Player.CardInst.m_CardTranscendence = cardInstance.m_CardTranscendence;
                    }
                }
            }
        }

        // If the lookups above failed, the ability is rebuilt from whatever card m_Player already
        // held.
        if (m_Player != null && m_Player.m_Ability != null && m_Player.CardInst != null) {
            m_Player.m_Ability.BuildAbility(m_Player.CardInst);
        }

        if (m_Player != null) {
            Ability = m_Player.m_Ability;
        }

        // 이미지
        if (m_CardPic != null) {
            if (cardData != null) {
                m_CardPic.atlas = cardData.GetCardAtlas();
                m_CardPic.spriteName = cardData.GetCardSpriteName();
            }
            // 정보가 없을때
            else if (m_DefenceToolInstance.InvadeDefenceToolData != null) {
                m_CardPic.atlas = m_DefenceToolInstance.InvadeDefenceToolData.CardData.GetCardAtlas();
                m_CardPic.spriteName = m_DefenceToolInstance.InvadeDefenceToolData.CardData.GetCardSpriteName();
            }
        }
    }

    // 선택 버튼 클릭.
    public void OnClick_SelectDefenceTool() {
        // The selection is passed on only when the dialog's sm_Instance is present.
        if (NPanelInvadeDefenceToolDlg.sm_Instance) {
            NPanelInvadeDefenceToolDlg.sm_Instance.SetSelectDefenceTool( m_DefenceToolInstance);
        }
    }
}
