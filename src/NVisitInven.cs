using UnityEngine;

/// <summary>
/// Holds the visited user's deck and friend data. sm_Instance is set only between Awake and
/// OnDestroy.
/// </summary>
public class NVisitInven : MonoBehaviour
{
	// 싱글톤
	public static NVisitInven sm_Instance;

	private NTroopDic m_TroopDic; // 카드:서버카드, 아이템, 기타 정보

	protected TroopType m_TroopType; // WebPacket에서 가져 온 덱 타입

	public NetFriendInfo m_FriendInfo; // 지인 상세 ( 싱글톤 처리는 하지 않지만 다른 페이지에서 사용할 수 있음 )
	public bool IsFriend
	{
        get { return m_FriendInfo.state == NFriendState.Friend; }
	}

    protected NFriendInstance m_PvpFriendInst = null; //파티보기와 PVP를 하려고 선택한 친구의 Inst

    // 겟터
    public NTroopDic TroopDic
	{
		get { return m_TroopDic; }
	}

	public TroopType TroopType
	{
        get { return m_TroopType;}
    }

    public NFriendInstance PvpFriendInst
	{
		set { m_PvpFriendInst = value; }
		get { return m_PvpFriendInst; }
	}

	void Awake()
	{
		// 싱글톤
		sm_Instance = this;

		// Created in Awake, so TroopDic is non-null before any Start runs.
		m_TroopDic = new NTroopDic();
    }

	// Use this for initialization
	void Start()
	{

	}

	void OnDestroy()
	{
		// 싱글톤
		sm_Instance = null;
	}

	public void Reset()
	{
		if (m_TroopDic != null)
		{
			m_TroopDic.Clear();
		}
	}

	// 본편 유저 덱 정보를 씬 visit 형식으로 변환;
	public void UpdateVisitInfo(WebPacket.Visit.Response recvData, TroopType troop_type)
	{
		// The previous deck is cleared before the new cards are placed. Friend info is kept when
		// the response carries none.
		m_TroopType = troop_type;
		if(m_TroopDic != null)
		{
			m_TroopDic.Clear();
		}

		if (null != recvData.friendInfo)
			m_FriendInfo = recvData.friendInfo;
		
		// 카드 갱신 ( 배치는 push world 에 있는 카드도 가져 오기 때문에 필요 )
		if (recvData.CardList != null && m_TroopDic != null)
		{
			m_TroopDic.PlacementCard(recvData.CardList);
		}

		// Items attach to cards by card_seq after placement, so an item whose card is not in the
		// deck is skipped.
		if (recvData.ItemList != null)
		{
			foreach (NetItemInfo item in recvData.ItemList)
			{
				if (item == null)
					continue;

				NCardInstance cardInst = m_TroopDic.FindCardInst(item.card_seq);
				if (cardInst == null)
					continue;

				cardInst.EquipItem(NItemInfo.ConverToNItemInfo(item));
			}
		}
    }

    public void StartPvpGameWidhFriend()
    {
        if (NStageInstance.sm_Instance == null ||
           sm_Instance == null)//친구와 pvp
            return;

        // Stage data is set even with no friend chosen; the match request goes out only when
        // PvpFriendInst is set.
        int nStageIndex = 5007;
        NStageInstance.sm_Instance.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(nStageIndex);

        if (m_PvpFriendInst != null)
        {
            // The new info carries only user_seq and nick_name, and it replaces the whole previous
            // m_FriendInfo.
            NetFriendInfo newFriendInfo = new NetFriendInfo();
            newFriendInfo.user_seq = m_PvpFriendInst.friend_id;
            newFriendInfo.nick_name = m_PvpFriendInst.friend_name;
            sm_Instance.m_FriendInfo = newFriendInfo;
            NStageInstance.sm_Instance.SendStartPvpGameWithFriend();
        }
    }
}
