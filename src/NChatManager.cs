/*
 * Keeps a capped in-memory history of chat lines in four lists chosen by chat type, forwards each
 * new line to the chat window and the simple notice panel, and plays queued notices one at a time
 * in a coroutine. Static entry points reach the single instance set in Awake and cleared in
 * OnDestroy, so with no manager alive the lines reach the window but are not stored. The current
 * channel is static and so outlives any one manager. Broadcast_Chat filters rewards by grade and
 * sends a gain message for each one through NetManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NChatManager : MonoBehaviour
{
    /////////////////////////////////////////////////
	// static

    public static NChatManager sm_Instance = null;

    /// <summary>
    /// Add drops a list's oldest entry once that list is full, so tips and takes hold at most 20
    /// entries, and normal and guild chat hold at most 15 each.
    /// </summary>
    private readonly int MAX_TIP_COUNT     = 20;
    private readonly int MAX_TAKES_COUNT   = 20;
    private readonly int MAX_CHAT_COUNT    = 15;

    /// <summary>
    /// One queued notice line with its display time in seconds, taken from the whole-number
    /// interval given to AddNoticeInfo.
    /// </summary>
    private struct NoticeInfo
    {
        public string notice;
        public float interval;
    }

    /// <summary>
    /// Non-null while NoticeOper is running; AddNoticeInfo checks it so that only one playback
    /// coroutine ever drains the queue.
    /// </summary>
    IEnumerator m_NoticeOper = null;
    List<NoticeInfo> m_NoticeInfos = new List<NoticeInfo>();

    List<tsChatData> m_Tips         = new List<tsChatData>();    
    List<tsChatData> m_Takes        = new List<tsChatData>();    
    List<tsChatData> m_ChatDatas    = new List<tsChatData>(); 
    List<tsChatData> m_GuildChatDatas = new List<tsChatData>();

    /// <summary>
    /// Each property returns a new array from ToArray, so callers cannot change the lists, and
    /// every read allocates.
    /// </summary>
    public tsChatData[] Tips        { get { return m_Tips.ToArray(); } }
    public tsChatData[] Takes       { get { return m_Takes.ToArray(); } }
    public tsChatData[] ChatDatas   { get { return m_ChatDatas.ToArray(); } }
    public tsChatData[] GuildChatDatas { get { return m_GuildChatDatas.ToArray(); } }

    /// <summary>
    /// Starts at 0; Change_Channel ignores a request for the channel that is already set.
    /// </summary>
    protected static long m_Channel = 0;
    public static long Channel { get { return m_Channel; } }    

    /// <summary>
    /// The notice is dropped when no manager instance exists.
    /// </summary>
    public static void Add_Notice(string notice, int interval)
    {
        if(sm_Instance != null)
        {
            sm_Instance.AddNoticeInfo(notice, interval);
        }
    }

    /// <summary>
    /// The line is stored, added to the window, and, when IsChatNoticeView is on, sent to the
    /// simple notice panel. With simpleChatLimit set, a line over 30 characters is cut for that
    /// panel: a 40-character line keeps its first 27 characters plus "..." for 30 in all, while a
    /// line of exactly 30 is kept whole.
    /// </summary>
    public static void Add_Chat(tsChatData data, bool simpleChatLimit = true)
    {
        if (sm_Instance != null)
        {
            sm_Instance.Add(data);
        }

        if (NChatWindowGui.sm_Instance != null)
        {
            NChatWindowGui.sm_Instance.Add_Chat(data);
        }

        //메인창에 서버 체크용 공지사항
        if (NManagerBase.sm_BaseInstance != null && NManagerBase.sm_BaseInstance.IsChatNoticeView )
        {
            // Truncation reassigns chat on this new object only, so data.chat, which the history
            // and the window already hold, keeps its full text.
            tsChatData copyData = new tsChatData(data);
            
            if (simpleChatLimit)
            {
                if (copyData.chat.Length > 30)
                {
                    copyData.chat = copyData.chat.Remove(27);
                    copyData.chat = string.Format("{0}...", copyData.chat);
                }
            }
            //ScoketIo 게시판 정책에 따라 30자로 잘라서 출력
     
            NPanelChatSimpleNoticeGui.Add_Chat(copyData);

        }
        
    }

    /// <summary>
    /// Same flow as Add_Chat, but the line goes to the window's guild group and the notice copy is
    /// always cut to 30 characters. Add still picks the history list from data.chat_type, so the
    /// list it lands in depends on that field.
    /// </summary>
    public static void Add_Chat_Guild(tsChatData data)
    {
        if (sm_Instance != null)
        {
            sm_Instance.Add(data);
        }

        if (NChatWindowGui.sm_Instance != null)
        {
            NChatWindowGui.sm_Instance.Add_Chat_Guild(data);
        }

        //메인창에 서버 체크용 공지사항
        if (NManagerBase.sm_BaseInstance != null && NManagerBase.sm_BaseInstance.IsChatNoticeView)
        {
            tsChatData copyData = new tsChatData(data);

            if (copyData.chat.Length > 30)
            {
                copyData.chat = copyData.chat.Remove(27);
                copyData.chat = string.Format("{0}...", copyData.chat);
            }
            //ScoketIo 게시판 정책에 따라 30자로 잘라서 출력
            
            NPanelChatSimpleNoticeGui.Add_Chat(copyData);

        }
    }

    /// <summary>
    /// On a real change, the channel is stored and a localized Tip line with the new number is
    /// added. That line goes to the tip history and the window's Tip group, and the window then
    /// redraws its channel label from Channel.
    /// </summary>
    public static void Change_Channel(long channel)
    {
        if (m_Channel == channel)
        {
            return;
        }

        m_Channel = channel;



        tsChatData data = new tsChatData();
        data.chat = string.Format(NUtil.Localize("Format_EnterChannel"), channel);
        data.chat_type = (byte)NChatType.Tip;


        if (sm_Instance != null)
        {
            sm_Instance.Add(data);
        }

        if (NChatWindowGui.sm_Instance != null)
        {
            NChatWindowGui.sm_Instance.Add_Chat(data);
            NChatWindowGui.sm_Instance.ChangeChannel();
        }
    }

	/////////////////////////////////////////////////
	// basic method

    void Awake()
    {
        // Static calls use whichever instance ran Awake most recently.
        sm_Instance = this;
    }

    // Use this for initialization
	void Start ()
    {
	}

	void OnDestroy ()
    {
        sm_Instance = null;
        // Clear empties only normal and guild chat; tips, takes and any queued notices are kept.
        Clear();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    // method

    public void Clear()
    {
        m_ChatDatas.Clear();
        m_GuildChatDatas.Clear();
    }

    /// <summary>
    /// Splits the text on commas and queues each non-empty piece with the same interval. For
    /// example, "A,,B" with 5 queues A and B at 5 seconds each, and the empty middle piece is
    /// skipped. Playback starts only if no coroutine is running yet; otherwise the running one
    /// picks up the new entries.
    /// </summary>
    public void AddNoticeInfo(string notice_string, int interval)
    {
        if (string.IsNullOrEmpty(notice_string))
        {
            return;
        }

        string[] notice_array = null;

        if (!string.IsNullOrEmpty(notice_string))
        {
            notice_array = notice_string.Split(new char[] { ',' });
        }

        if (notice_array == null || notice_array.Length <= 0)
        {
            return;
        }

        for (int index = 0; index < notice_array.Length; index++)
        {
            if (string.IsNullOrEmpty(notice_array[index]))
            {
                continue;
            }

            NoticeInfo info;
            info.notice = notice_array[index];
            info.interval = interval;

            m_NoticeInfos.Add(info);
        }

        if (m_NoticeOper == null)
        {
            m_NoticeOper = NoticeOper();
            StartCoroutine(m_NoticeOper);
        }
    }

    /// <summary>
    /// Shows the head of the queue in history, in the window and in the GM notice panel, waits its
    /// interval, then removes it. Notices added during a wait are appended and shown by this same
    /// loop. An interval of 0 or less means no wait, so the next notice follows in the same frame.
    /// When the queue is empty, the GM notice panel is closed and m_NoticeOper is cleared so that a
    /// later notice starts a new run.
    /// </summary>
    IEnumerator NoticeOper()
    {
        while (m_NoticeInfos.Count > 0)
        {
            tsChatData data = new tsChatData();
            data.chat_type = (byte)NChatType.Notice;
            data.chat = m_NoticeInfos[0].notice;

            if (sm_Instance != null)
            {
                sm_Instance.Add(data);
            }

            if (NChatWindowGui.sm_Instance != null)
            {
                NChatWindowGui.sm_Instance.Add_Chat(data);
            }

            NPanelChatGMNoticeGui.Add_Notice(data.chat);

            if (m_NoticeInfos[0].interval > 0.0f)
            {
                yield return new WaitForSeconds(m_NoticeInfos[0].interval);
            }

            // Removal waits until after the delay so that index 0 stays the entry being shown
            // while the coroutine waits.
            m_NoticeInfos.RemoveAt(0);
        }

        if (NPanelChatGMNoticeGui.sm_Instance)
        {
            NPanelChatGMNoticeGui.sm_Instance.OnClick_Close();
        }

        m_NoticeOper = null;
    }

    /// <summary>
    /// Routes the line to one list by chat_type, removing the oldest entry first when that list is
    /// at its cap. For example, a 21st tip pushes out tip 1. Normal and any type not named below
    /// fall to the default list.
    /// </summary>
    public void Add(tsChatData data)
    {
        if(data == null)
        {
            return;
        }

        switch((NChatType)data.chat_type)
        {
            case NChatType.GainItem:
            case NChatType.GainCard:
            {
                if(m_Takes.Count >= MAX_TAKES_COUNT)
                {
                    m_Takes.RemoveAt(0);
                }

                m_Takes.Add(data);
            }
            break;

            case NChatType.Tip:
            case NChatType.Notice:
            {
                if(m_Tips.Count >= MAX_TIP_COUNT)
                {
                    m_Tips.RemoveAt(0);
                }

                m_Tips.Add(data); 
            }
            break;

            case NChatType.Guild:
            {
                if(m_GuildChatDatas.Count >= MAX_CHAT_COUNT)
                {
                    m_GuildChatDatas.RemoveAt(0);
                }

                m_GuildChatDatas.Add(data);
            }
            break;

            default:
            {
                if(m_ChatDatas.Count >= MAX_CHAT_COUNT)
                {
                    m_ChatDatas.RemoveAt(0);
                }

                m_ChatDatas.Add(data);
            }
            break;
        }
    }

    //채팅방에 보상아이템 획득 관련 공지

    public static void Broadcast_Chat(NBroadcastChatWay way, NetRewardData[] reward_array)
    {
        if(NDataManager.sm_Instance == null || reward_array == null || way == NBroadcastChatWay.None)
        {
            return;
        }

        NChatType chat_type = NChatType.Normal;

        foreach(NetRewardData data in reward_array)
        {
            if(data == null)
            {
                continue;
            }

            switch(data.RewardReposit)
            {
                case NRewardReposit.CardInven:
                {
                    NCardData card_data = NDataManager.sm_Instance.FindCardData(data.RewardIndex);

                    if(card_data == null || NConstantsCS.Chat.BROADCAST_HERO_GRADE > card_data.m_InitGrade)
                    {
                        continue;
                    }

                    chat_type = NChatType.GainCard;
                }
                break;

                case NRewardReposit.ItemInven:
                {
                    NItemData item_data = NDataManager.sm_Instance.FindItemData(data.RewardIndex);

                    if(item_data == null || NConstantsCS.Chat.BROADCAST_ITEM_GRADE > item_data.m_ItemGrade)
                    {
                        continue;
                    }

                    chat_type = NChatType.GainItem;
                }
                break;

                default:
                {
                    continue;
                }
            }

            Broadcast_Chat(way, chat_type, data.RewardIndex);
        }
    }

    /// <summary>
    /// Only GainCard and GainItem are sent. way picks the localized source text, and for Adventrue
    /// that text is the label followed by chapter-slot, e.g. chapter 3 slot 7 gives the label plus
    /// "3-7", or "0-0" when no stage data exists. Where a way has no text for the given type, such
    /// as Evolution with GainItem, chat_string stays empty and the message is still sent.
    /// </summary>
    public static void Broadcast_Chat(NBroadcastChatWay way, NChatType chat_type, uint get_id)
    {
        if(chat_type != NChatType.GainCard && chat_type != NChatType.GainItem)
        {
            return;
        }

        string chat_string = string.Empty;

        switch(way)
        {
            case NBroadcastChatWay.None:
            {
                return;
            }

            case NBroadcastChatWay.Adventrue:
            {
                int chapter = 0;
                int slot = 0;

                if(NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                {
                    chapter = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_Chapter;
                    slot    = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_Slot;
                }
                chat_string = string.Format("{0}{1}-{2}", NUtil.Localize("Label_Adventure"), chapter, slot);
            }
            break;

            case NBroadcastChatWay.Shop:
            {
                if(chat_type == NChatType.GainCard)
                {
                    chat_string = NUtil.Localize("Label_HeroLottery");
                }
                else if(chat_type == NChatType.GainItem)
                {
                    chat_string = NUtil.Localize("Label_ItemLottery");
                }
            }
            break;

            case NBroadcastChatWay.ShopTen:
            {
                if(chat_type == NChatType.GainCard)
                {
                    chat_string = NUtil.Localize("Label_HeroLotteryTen");
                }
                else if(chat_type == NChatType.GainItem)
                {
                    chat_string = NUtil.Localize("Label_ItemLotteryTen");
                }
            }
            break;

            case NBroadcastChatWay.LotteryItem:
            {
                if(chat_type == NChatType.GainCard)
                {
                    chat_string = NUtil.Localize("Label_HeroLotteryItem");
                }
                else if(chat_type == NChatType.GainItem)
                {
                    chat_string = NUtil.Localize("Label_ItemLotteryItem");
                }
            }
            break;

            case NBroadcastChatWay.SelectItem:
            {
                if(chat_type == NChatType.GainCard)
                {
                    chat_string = NUtil.Localize("Label_HeroSelect");
                }
                else if(chat_type == NChatType.GainItem)
                {
                    chat_string = NUtil.Localize("Label_ItemSelect");
                }
            }
            break;

            case NBroadcastChatWay.MakeItem:
            {
                chat_string = NUtil.Localize("Label_ItemMake");
            }
            break;

            case NBroadcastChatWay.Evolution:
            {
                if(chat_type == NChatType.GainCard)
                {
                    chat_string = NUtil.Localize("Label_HeroEvolution");
                }
            }
            break;

			case NBroadcastChatWay.Compose:
			{
				if(chat_type == NChatType.GainCard)
				{
					chat_string = NUtil.Localize("Tag_Hero_Compose");
				}
			}
			break;
			case NBroadcastChatWay.SpecialCompose:
			{
				if(chat_type == NChatType.GainCard)
				{
					chat_string = NUtil.Localize("Tag_Hero_Compose_Special");
				}
			}
			break;
			case NBroadcastChatWay.Make:
			{
				if(chat_type == NChatType.GainItem)
				{
					chat_string = NUtil.Localize("Label_ItemMake");
				}
			}
			break;
        }

        // Nick name and session key fall back to empty strings; the message goes out only when
        // NetManager exists, with get_id cast from uint to int.
        string nick_name    = string.Empty;
        string session_key  = string.Empty;

        if(NUserInstance.sm_Instance != null)
        {
            nick_name = NUserInstance.sm_Instance.m_NickName;
        }

        if(NSession.sm_Session != null)
        {
            session_key = NSession.sm_Session.SessoinKey;
        }

        if(NetManager.sm_Instance != null)
        {
            NetManager.sm_Instance.Chat(nick_name, (byte)chat_type, 0, chat_string, (int)get_id, session_key, 0, string.Empty);
        }
    }
}
