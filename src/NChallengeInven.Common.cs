/*
 * Keeps the local player's challenge (PvP) state. NPvpInfo holds record counts, ranks, LP with the
 * tier and tier group derived from it, and season times. NChallengeInven is a scene singleton set
 * in Awake that owns one NPvpInfo, the enemy info and four ranking lists. Its Request_* methods
 * use a bit mask of request flags and a server-time throttle to decide whether to start an
 * NSession coroutine, and OnProcess_PvpInfo and OnRecv_PvpRankingLists apply the replies.
 * NPvpInfo's static helpers turn a tier into sprite names and a 1–5 number, and PlayTierEffect
 * uses them with localized text to show a tier-change prefab after a match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// One player's PvP record; the inventory's instance is overwritten field by field from each
/// PvpInfo reply.
/// </summary>
public class NPvpInfo
{
	public ulong m_SeasonID;
	public long m_PvpOverallRank;
	public long m_PvpTireRank;
	public uint m_WinCount = 0;
	public uint m_LoseCount = 0;
	public uint m_DrawCount = 0;
	public uint m_SuccessiveWinCount = 0;
	public uint m_SuccessiveLoseCount = 0;
	public uint m_SeasonWinCount = 0;
	public uint m_SeasonLoseCount = 0;

	public uint m_SeasonRewardDataId = 0;
	public uint m_SeasonRewardId = 0;
	public bool m_SeasonJoin = false;
	/// <summary>
	/// MinValue marks a time not yet received; Clear restores it.
	/// </summary>
	public DateTime m_SeasonStartTime = DateTime.MinValue;
	public DateTime m_SeasonEndTime = DateTime.MinValue;
	public DateTime m_CalculateEndTime = DateTime.MinValue;

	public bool IsSeason
	{
		get
		{
			// Server time is preferred; local DateTime.Now is used only when no session exists.
			DateTime currTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
			// The window is read from the inventory singleton's NPvpInfo rather than this
			// instance's fields, so NChallengeInven.sm_Instance must exist when this is read.
			DateTime pvpStartTime = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonStartTime;
			DateTime pvpEndTime = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonEndTime;

			// Both bounds are inclusive; while both times are MinValue, any later current time
			// reports no season.
			return currTime <= pvpEndTime && currTime >= pvpStartTime;
		}
	}

	// 13.09.14 수정 - lp 포인트 값 갱신시, tier / tier group 을 같이 업데이트. 
	protected uint m_PvpPoint = 0u;
	public uint PvpPoint
	{ 
		get	{ return m_PvpPoint; }
		// Assigning LP recomputes tier and tier group before storing it, so the three stay
		// consistent whenever LP is set through this property.
		set
		{
			PvpTier			 = NDataManager.FindPvpTierByLP(value);
			PvpTierGroup	 = NDataManager.FindPvpTierGroupByLP(value);
			m_PvpPoint		 = value;
		}
	}

	public Tier PvpTier { get; set; }

	public TierGroup PvpTierGroup { get; set; }

	/// <summary>
	/// Sum of all finished games, e.g. 10 wins + 4 losses + 1 draw = 15.
	/// </summary>
	public uint TotlaGameCount
	{
		get { return m_WinCount + m_LoseCount + m_DrawCount; }
	}

	public bool IsNewbie
	{
		get
		{
			// A player counts as a newbie while fewer games than
			// NConstantsCS.Pvp.NewbieDuelMaxCount have been played.
			return TotlaGameCount < NConstantsCS.Pvp.NewbieDuelMaxCount;
		}
	}

	public void Clear()
	{
		m_PvpOverallRank = 0;
		m_PvpTireRank = 0;
		m_WinCount = 0;
		m_LoseCount = 0;
		m_DrawCount = 0;
		m_SuccessiveWinCount = 0;
		m_SuccessiveLoseCount = 0;
		m_SeasonWinCount = 0;
		m_SeasonLoseCount = 0;
		m_SeasonRewardId = 0;
		m_SeasonJoin = false;
		// The backing field is set directly so no tier lookup runs; tier and group are reset to
		// None explicitly below.
		m_PvpPoint = 0u;

		// 티어 정보 갱신
		PvpTier  = Tier.None;
		PvpTierGroup = TierGroup.None;

		m_SeasonStartTime = DateTime.MinValue;
		m_SeasonEndTime   = DateTime.MinValue;
		m_CalculateEndTime = DateTime.MinValue;
	}

	// 모드셀렉트 씬에서 티어 이름 표기에 사용합니다.
	public static void GetTierNames(TierGroup group, Tier tier, out string group_sprite, out string tier_sprite)
	{
		group_sprite = string.Empty;
		tier_sprite = string.Empty;

		TierSprite tireSprite = TierSprite.None;
		
		switch (group) 
		{
		case TierGroup.Brons:
			group_sprite = "challenge_bronze";
			// Bronze tiers are cast straight across, which relies on their Tier values lining up
			// with the TierSprite values.
			tireSprite = (TierSprite)tier; 
			break;
		case TierGroup.Silver:
			group_sprite = "challenge_silver";
			// Offset from the group's first tier. If Silver_3 sits two after Silver_1, the result
			// is two after tier_1. Each group's tiers must stay contiguous in the enum.
			tireSprite = tier - Tier.Silver_1 + TierSprite.tier_1;
			break;
		case TierGroup.Gold:
			group_sprite = "challenge_gold";
			tireSprite = tier - Tier.Gold_1 + TierSprite.tier_1;
			break;
		case TierGroup.Platinum:
			group_sprite = "challenge_platinum";
			tireSprite = tier - Tier.Platinum_1 + TierSprite.tier_1;
			break;
		case TierGroup.Diamond:
			group_sprite = "challenge_diamond";
			tireSprite = tier - Tier.Diamond_1 + TierSprite.tier_1;
			break;
		case TierGroup.Champion:
			// Champion leaves tireSprite at None, so no tier emblem is named.
			group_sprite = "challenge_challenge";
			break;
		default:
			// Any other group, including None, gets the unranked emblem and no tier sprite.
			group_sprite = "challenge_unRank";
			break;
		}

		// 챔피언 티어 , 랭크 표시 X
		// 언랭크 등급, 랭크 표시 X
		tier_sprite = ((tireSprite != TierSprite.None) && (tireSprite < TierSprite.Max)) ? tireSprite.ToString() : string.Empty;
	}

	/// <summary>
	/// Returns the tier's step within its group, e.g. Gold_3 gives 3; Champion gives 1 and any
	/// unlisted tier such as None gives 0.
	/// </summary>
	public static int ConvertTierNum(Tier tier)
	{
		// 티어 레벨 5, 4, 3, 2, 1 또는 챔피언, 포인트에 따라 value 변동 , 숫자 변경 불필요
		switch (tier)
		{
		case Tier.Brons_5:	    case Tier.Silver_5:		case Tier.Gold_5:		case Tier.Platinum_5:		case Tier.Diamond_5:
			return 5;
		case Tier.Brons_4:      case Tier.Silver_4:     case Tier.Gold_4:       case Tier.Platinum_4:		case Tier.Diamond_4:
			return 4;
		case Tier.Brons_3:      case Tier.Silver_3:     case Tier.Gold_3:       case Tier.Platinum_3:		case Tier.Diamond_3:
			return 3;
		case Tier.Brons_2:      case Tier.Silver_2:     case Tier.Gold_2:       case Tier.Platinum_2:		case Tier.Diamond_2:
			return 2;
		case Tier.Brons_1:      case Tier.Silver_1:     case Tier.Gold_1:       case Tier.Platinum_1:		case Tier.Diamond_1: case Tier.Champion:
			return 1;

		default:
			return 0;
		}
	}
}

public class NChallengeInven : MonoBehaviour
{
	public static readonly double	PVP_INFO_REFRESH_TIME	= 600.0;

	/// <summary>
	/// Bit flags combined in one mask; DirtyClear is the empty mask.
	/// </summary>
	public enum NChallengeFlag
	{
		DirtyClear                  = 0,
		PvpInfo						= 1 << 0,
		PvpRegist					= 1 << 1,
		PvpRankTire					= 1 << 2,
		PvpRankHigh					= 1 << 3,
		PvpRankFriend				= 1 << 4,
		PvpRankHOF					= 1 << 5,
	};

	/// <summary>
	/// Set in Awake and nulled in OnDestroy; NPvpInfo.IsSeason and PlayTierEffect reach the PvP
	/// state through it.
	/// </summary>
	public static NChallengeInven sm_Instance;
	public static bool IsValid() { return sm_Instance != null; }

	protected NChallengeFlag m_DirtyFlag = NChallengeFlag.DirtyClear;
	/// <summary>
	/// Returns true when the flag's bit is NOT set, meaning the request may still be sent;
	/// SetDirtyFlag sets the bit once a request starts.
	/// </summary>
	public bool GetDirtyFlag(NChallengeFlag flag) { return ((m_DirtyFlag & flag) == 0); }
	public void SetDirtyFlag(NChallengeFlag flag) { m_DirtyFlag |= flag; }
	/// <summary>
	/// Removes the bit with XOR only when it is present, so calling it for an unset flag never
	/// turns the flag on.
	/// </summary>
	public void ClearDirtyFlag(NChallengeFlag flag) { if (GetDirtyFlag(flag) == false) { m_DirtyFlag ^= flag; } }

	[HideInInspector]
	public NPvpInfo m_PvpInfo = null;

	[HideInInspector]
	public NPvpEnemyInfo m_PvpEnemyInfo = null;

	// 챌린지 랭킹 정보 리스트화
	[HideInInspector]
	public List<NPvpUserRankInfo>[] m_RankingDic = null;

	/// <summary>
	/// Server time of the last PvpInfo request; MinValue means none yet, which disables the timed
	/// re-sync in Request_PvpInfo.
	/// </summary>
	private DateTime m_LastReqInfoTime = DateTime.MinValue;

	private void Awake()
	{
		sm_Instance = this;

		// The info objects and ranking lists are created here, so the other methods use them
		// without null checks once Awake has run.
		m_PvpInfo = new NPvpInfo();
		m_PvpEnemyInfo = new NPvpEnemyInfo();

		// 챌린지 랭킹 정보 리스트화
		CreateRankingList();
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		sm_Instance = null;
	}

	public void Clear()
	{
		// Resetting the mask allows every gated request to be sent again.
		m_DirtyFlag = NChallengeFlag.DirtyClear;

		m_PvpInfo.Clear();
		m_PvpEnemyInfo.Clear();

		// 챌린지 랭킹 정보 리스트화
		if (m_RankingDic != null)
		{
			// The lists are emptied, but the array and its lists are kept for reuse.
			foreach (var rankinfo in m_RankingDic)
			{
				if (rankinfo != null)
				{
					rankinfo.Clear();
				}
			}
		}
	}

	// 챌린지 랭킹 정보 리스트화
	public void CreateRankingList()
	{
		// Creates four lists indexed by (int)RankingsType; only null slots are filled, so repeated
		// calls keep existing contents.
		if (m_RankingDic == null)
		{
			m_RankingDic = new List<NPvpUserRankInfo>[4];
		}

		for (int i = 0; i < m_RankingDic.Length; ++i)
		{
			if (m_RankingDic[i] == null)
			{
				m_RankingDic[i] = new List<NPvpUserRankInfo>();
			}
		}
	}

	/// <summary>
	/// Called every frame by NChallengeManager.Update, so it gates itself: it sends only while the
	/// PvpInfo bit is clear, when forced, or on the timed re-sync below. It returns true whenever
	/// it takes the send path, even if no session exists to start the coroutine.
	/// </summary>
	public bool Request_PvpInfo(bool isForce = false)
	{
		// flag 확인
		bool sync = GetDirtyFlag(NChallengeFlag.PvpInfo);

		// 10.18 - 시간으로 갱신하도록 변경
		DateTime currTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		// Timed re-sync applies only after the server's calculation end time has passed and after
		// at least one earlier request.
		if (m_PvpInfo != null && m_PvpInfo.m_CalculateEndTime < currTime && m_LastReqInfoTime > DateTime.MinValue)
		{
			// E.g. with a 30-second wait, a call 31 seconds after the last request re-sends and a
			// call at 29 seconds does not.
			if (((currTime - m_LastReqInfoTime).TotalSeconds) > NConstants.SERVER_SYNC_WAIT_TIME)
			{
				sync = true;
			}
		}

		if (sync || isForce)
		{
			// Recording the time and setting the bit before starting the coroutine keeps the
			// per-frame calls from sending duplicates while a reply is pending.
			m_LastReqInfoTime = currTime;

			SetDirtyFlag(NChallengeFlag.PvpInfo);

			if (NSession.sm_Session != null) { NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpInfo()); }

			return true;
		}

		return false;
	}

	public void OnProcess_PvpInfo(WebPacket.PvpInfo.Response recvData)
	{
		// A null reply leaves every field unchanged.
		if (recvData == null) { return; }

		m_PvpInfo.m_PvpOverallRank = (long)recvData.my_rank;
		m_PvpInfo.m_PvpTireRank = (long)recvData.tier_rank;
		m_PvpInfo.m_WinCount = recvData.win_count;
		m_PvpInfo.m_DrawCount = recvData.draw_count;
		m_PvpInfo.m_LoseCount = recvData.lose_count;
		m_PvpInfo.m_SuccessiveWinCount = recvData.SuccessiveWinCount;
		m_PvpInfo.m_SuccessiveLoseCount = recvData.SuccessiveLoseCount;
		// Assigned through the property so tier and tier group follow the new LP.
		m_PvpInfo.PvpPoint = recvData.pvp_point;

		// 13.09.14 - 플레이어 시즌정보 얻기
		// PvpInfo <- SeasonWin, SeasonCount 로 채집
		m_PvpInfo.m_SeasonWinCount = recvData.win_count;
		m_PvpInfo.m_SeasonLoseCount = recvData.lose_count;

		m_PvpInfo.m_SeasonRewardDataId = recvData.SeasonRewardDataId;
		m_PvpInfo.m_SeasonRewardId = recvData.SeasonRewardId;
		m_PvpInfo.m_SeasonJoin = (recvData.IsSeasonJoin > 0);	// 최초 등록일때 처리, + 메달 구매한 이후에도 최초 처리.

		m_PvpInfo.m_SeasonStartTime = recvData.StartDT;
		m_PvpInfo.m_SeasonEndTime = recvData.EndDT;
		m_PvpInfo.m_SeasonID = recvData.SeasonId;

		m_PvpInfo.m_CalculateEndTime = recvData.CalculateEndDT;
		
		// 참가 중이 아니라면 Clear
		if (m_PvpInfo.m_SeasonJoin == false) { ClearDirtyFlag(NChallengeFlag.PvpRegist); }
	}

	/// <summary>
	/// Registers only when the player has not joined and the PvpRegist bit is clear. The bit then
	/// blocks repeats until OnProcess_PvpInfo reports the player has not joined and clears it.
	/// </summary>
	public void Request_PvpRegister()
	{
		// 이미 진행중 - 그러나 lp 0 포인트인 회원의 경우, 해당 상태는 false
		if (m_PvpInfo.m_SeasonJoin == true) { return; }

		if (GetDirtyFlag(NChallengeFlag.PvpRegist) == true)
		{
			// flag 확인
			SetDirtyFlag(NChallengeFlag.PvpRegist);

			if (NSession.sm_Session != null) { NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpRegister()); }
		}
	}

	// 챌린지 랭킹 정보 리스트화
	public NPvpUserRankInfo[] GetRankers(RankingsType flag)
	{
		// None yields null; any other value indexes m_RankingDic directly, so it must be below 4.
		if (flag == RankingsType.None)
		{
			return null;
		}

		int index = (int)flag;

		// ToArray returns a new array, so callers can keep it while the list is refilled.
		return m_RankingDic[index].ToArray();
	}

	/// <summary>
	/// Tier and weekly rank requests have no flag gate and report true even without a session.
	/// </summary>
	public bool Request_PvpTierRank(TierGroup group)
	{
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpTierRank(group));
		}
		return true;
	}

	public bool Request_PvpThisWeeklyRank()
	{
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpThisWeeklyRank());
		}
		return true;
	}

	/// <summary>
	/// Sent once; after that the PvpRankFriend bit stays set and calls return false until something
	/// clears it, as Clear does.
	/// </summary>
	public bool Request_PvpFriendRank()
	{
		// flag 확인
		if (GetDirtyFlag(NChallengeFlag.PvpRankFriend) == true)
		{
			SetDirtyFlag(NChallengeFlag.PvpRankFriend);


			// 리스트 요청으로 리스트 정보 갱신.
			if (NSession.sm_Session != null) { NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpFriendRank()); } 

			return true;
		}

		return false;
	}

	// 전용관, 계급도 아이콘 달고 있는 회원
	public bool Request_PvpHallOfFameRank()
	{
		// flag 확인
		if (GetDirtyFlag(NChallengeFlag.PvpRankHOF) == true)
		{
			// Uses the same one-shot gate as the friend ranking, with the PvpRankHOF bit.
			SetDirtyFlag(NChallengeFlag.PvpRankHOF);

			// 리스트 요청으로 리스트 정보 갱신.
			if (NSession.sm_Session != null) { NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpHallOfFameRank()); }

			return true;
		}

		return false;
	}

	// 챌린지 랭킹 정보 리스트화
	public void OnRecv_PvpRankingLists(RankingsType flag, NetPvpRankingInfo[] net_infos)
	{
		// 이 부분은 신규 세션 및 씬에서 ingame.instance 처럼 사용 : nickname 검색 및 보유 유닛검색
		CreateRankingList();

		// flag 확인
		if (flag == RankingsType.None)
		{
			return;
		}

		// 세팅한 리스트에 갱신된 데이터 설정
		int index = (int)flag;

		// The target list is emptied before the input is checked, so a null or empty reply leaves
		// that ranking empty.
		m_RankingDic[index].Clear();

		// 수신한 리스트가 존재하지 않음
		if (net_infos == null)
		{
			return;
		}

		// 랭킹 > 0
		if (net_infos.Length <= 0)
		{
			return;
		}

		// 서버쪽에서 RANK 오름차순으로 보낸다고 함
		// 일부 int 형태의 rank 정보는 짜를 수 있지만, 서버에서 정렬한 데이터를 그대로 파싱하지 못할 경우
		// 정렬 처리 추가하였습니다.
		System.Array.Sort(net_infos, delegate(NetPvpRankingInfo info_a, NetPvpRankingInfo info_b)
		{
			// Null entries compare equal to everything and are skipped when copying below.
			if(info_a == null || info_b == null)
				return 0;
			// CaseInsensitiveComparer compares strings without regard to case and otherwise uses
			// the values' default comparison; the sort reorders the caller's array in place.
			return new System.Collections.CaseInsensitiveComparer().Compare(info_a.rank, info_b.rank);
		});
		

		for (int i = 0; i < net_infos.Length; i++)
		{
			if (net_infos[i] == null)
			{
				continue;
			}
			
			// Each received entry is wrapped in a new NPvpUserRankInfo, in sorted rank order.
			NPvpUserRankInfo rankInfo = new NPvpUserRankInfo(net_infos[i]);
			m_RankingDic[index].Add(rankInfo);
		}
	}

	// 13.10.14 - 티어 상승, 보너스 연출
	public IEnumerator PlayTierEffect(float waitTime, bool changeOnly)
	{
		// The first yield moves all of the work to the next frame.
		yield return null;
		
		// Compares the LP stored with the stage result against the LP now in PvpInfo, so PvpInfo
		// must already hold the post-match reply for a change to show.
		uint last_point = NStageInstance.sm_Instance.ResultGameData.PvpLastPoint;
		uint current_point = sm_Instance.m_PvpInfo.PvpPoint;


		// 이전과 현재의 LP 포인트가 다를 때 확인
		// tier, tier_group 문자열 파싱하도록수정
		Tier last_tier = NDataManager.FindPvpTierByLP(last_point);
		Tier current_tier = NDataManager.FindPvpTierByLP(current_point);

		TierGroup current_group = NDataManager.FindPvpTierGroupByLP(current_point);

		string tier_name = string.Empty;

		// E.g. Gold_3 gives the localized TierGroup_Gold text followed by " 3". Champion also gets
		// " 1", because ConvertTierNum maps it to 1. Tiers that map to 0 use the group text alone.
		if (NPvpInfo.ConvertTierNum(current_tier) > 0)
		{
			tier_name = string.Format("{0} {1}", NUtil.Localize(string.Format("TierGroup_{0}", current_group)), NPvpInfo.ConvertTierNum(current_tier));
		}
		else
		{
			tier_name = NUtil.Localize(string.Format("TierGroup_{0}", current_group));
		}

		// 언랭크 또는 소속되어있지 않을경우, 연출 X
		if (current_group == TierGroup.None || current_tier == Tier.None)
		{
			yield break;
		}
		
		// changeOnly
		// 티어 변화 상황에서만 연출, 여부 확인
		if (changeOnly == true && last_tier == current_tier)
		{
			yield break;
		}
		
		yield return new WaitForSeconds(waitTime);

		string message_format = string.Empty;

		// A higher Tier value counts as promotion. Equal tiers, possible when changeOnly is false,
		// leave the format empty and show the bare tier name.
		if (current_tier > last_tier)
		{
			message_format = NUtil.Localize("FormatTierChangeUp");
		}
		else if (current_tier < last_tier)
		{
			message_format = NUtil.Localize("FormatTierChangeDown");
		}

		string message = tier_name;

		if (string.IsNullOrEmpty(message_format) == false)
		{
			message = string.Format(message_format, tier_name);
		}

		// UI 카메라를 부모로 프리팹 생성..
		GameObject uiCamObj = GameObject.Find("UI Camera");
		GameObject tierRes = null;	// NSceneChallengeTierGui

		// Each ranked group and Champion has its own prefab; any other group value leaves tierRes
		// null.
		if (current_group == TierGroup.Brons)		{ tierRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/challenge/NSceneChallengeTierBronze.prefab", true, GameLoad.CachingType.Mortality_LoadStep); }
        else if (current_group == TierGroup.Silver) { tierRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/challenge/NSceneChallengeTierSilver.prefab", true, GameLoad.CachingType.Mortality_LoadStep); }
		else if (current_group == TierGroup.Gold)	{ tierRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/challenge/NSceneChallengeTierGold.prefab", true, GameLoad.CachingType.Mortality_LoadStep); }
		else if (current_group == TierGroup.Platinum) { tierRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/challenge/NSceneChallengeTierPlat.prefab", true, GameLoad.CachingType.Mortality_LoadStep); }
		else if (current_group == TierGroup.Diamond) { tierRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/challenge/NSceneChallengeTierDia.prefab", true, GameLoad.CachingType.Mortality_LoadStep); }
		else if (current_group == TierGroup.Champion) { tierRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/challenge/NSceneChallengeTierChell.prefab", true, GameLoad.CachingType.Mortality_LoadStep); }

		if (tierRes != null && uiCamObj != null)
		{
			GameObject tierObj = NGuiBase.AddChild(uiCamObj, tierRes, false);

			if (tierObj != null)
			{
				NSceneChallengeTierGui tierClass = tierObj.GetComponent<NSceneChallengeTierGui>();

				if (tierClass != null)
				{
					tierClass.UpdateTier(message);
				}
			}
		}

		yield return null;
	}
};
