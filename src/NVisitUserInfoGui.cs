/*
 * Fills the visited user's nickname, level and master card icon from
 * NVisitInven.sm_Instance.m_FriendInfo. Start fills them once, and UpdateGui can be called again
 * later; it does nothing while that info is missing.
 */
using UnityEngine;

public class NVisitUserInfoGui : MonoBehaviour
{
    public UILabel m_TxNickName; // 유저 이름
    public UILabel m_TxLevel;// 레벨
    public UISprite m_MasterCard; // 마스터카드 아이콘

    void Start()
    {
        UpdateGui();
	}

    public void UpdateGui()
    {
        if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
        {
            if(m_TxLevel != null)
            {
                // The level is derived from user_exp through NDataManager.GetUserLevel, after a
                // cast to int.
                m_TxLevel.text = NDataManager.GetUserLevel((int)NVisitInven.sm_Instance.m_FriendInfo.user_exp).ToString();
            }

            if(m_TxNickName != null)
            {
                m_TxNickName.text = NVisitInven.sm_Instance.m_FriendInfo.nick_name;
            }

            if(m_MasterCard != null)
            {
                if(NDataManager.sm_Instance != null)
                {
                    NCardData cardData = NDataManager.sm_Instance.FindCardData(NVisitInven.sm_Instance.m_FriendInfo.master_card_index);

                    if( cardData != null )
                    {
                        m_MasterCard.atlas = cardData.GetCardAtlas();
                        m_MasterCard.spriteName = cardData.GetCardSpriteName();
                    }
                    else
                    {
                        // When the master card index has no card data, a default card atlas is
                        // loaded and a fixed sprite is shown. If that atlas fails to load, the
                        // icon is left unchanged.
                        GameObject cardAtlasObj = AssetLoader.LoadAsset<GameObject>("bundle/gui/gui_atlas/atlas_card/pfAtlas_Card000.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                        if(cardAtlasObj != null)
                        {
                            m_MasterCard.atlas = cardAtlasObj.GetComponent<UIAtlas>();
                            m_MasterCard.spriteName = "spRaviLv1";
                        }
                    }
                }
            }
        }
    }
}
