/*
 * Shows the summed battle power of the deck for a given troop type and the inventory's current
 * troop number. The sum is formatted as a money string, or shown as "0" when the deck is null or
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class NHeroDeckAbilityGui : MonoBehaviour
{
    public UILabel m_DeckTotalPower;

    void Start()
    {

    }

    void Update()
    {

    }

    public void UpdateHeroDeckAbilityGui(TroopType troopType, bool emotion = false)
    {
        NTroopsNo eTroopIdx = NCardTroopInven.sm_Instance.GetTroopsNo();

        List<NCardInstance> DeckCardList = null;
        List<NPlayer> PlayerList = null;
        // Only spawned players that carry a card are collected. Without a hero manager the list
        // stays null and is passed on as null.
        if (NHeroManager.sm_Instance != null)
        {
            PlayerList = new List<NPlayer>();
            for (int i = 0; i < NHeroManager.sm_Instance.m_PlayerList.Length; ++i)
            {
                if (NHeroManager.sm_Instance.m_PlayerList[i] != null && NHeroManager.sm_Instance.m_PlayerList[i].CardInst != null)
                {
                    PlayerList.Add(NHeroManager.sm_Instance.m_PlayerList[i]);
                }
            }
        }

        // 덱정보 얻어오기
        DeckCardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(troopType, eTroopIdx);

        if (DeckCardList != null && DeckCardList.Count > 0)
        {
            //--------------------------------------------------------
            // 덱에 가지고 있는 모든 영웅의 전투력을 합산 해서 보여준다.
            //--------------------------------------------------------
            int iTotBattleAbility = NCardManager.GetTotalDeckBattleAbility(DeckCardList.ToArray(), PlayerList, emotion, NTeamFlag.User);

            if (m_DeckTotalPower != null)
                m_DeckTotalPower.text = NUtil.GetMoneyString(iTotBattleAbility.ToString());
        }
        else
        {
            if (m_DeckTotalPower != null)
                m_DeckTotalPower.text = "0";
        }
    }
}
