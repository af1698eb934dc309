/*
 * Holds one item's data on the client in the anti-cheat library's obscured types and converts it
 * to and from NetItemInfo. The copy constructor and ConverToNItemInfo copy every field and rebuild
 * the buff list entry by entry through NetItemBuffInfo's copy constructor. ToNetItemInfo converts
 * back the other way, but fills a new buff list with the same entries. ConverToNItemInfoList
 * applies ConverToNItemInfo to a whole list.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

 /// <summary>
 /// Plain class with public fields. The copy constructor, ConverToNItemInfo and ToNetItemInfo each
 /// copy the fields one by one, so a new field must be added to all three.
 /// </summary>
 public class NItemInfo
    {
        public ObscuredULong        card_seq                    = 0;                                ///< 카드 시퀀스
        public ObscuredULong        item_seq                    = 0;                                ///< 아이템 시퀀스
        public ObscuredUInt         item_index                  = 0;                                ///< 아이템 인덱스
        public ObscuredUInt         item_enhance_point          = 0;                                ///< 아이템 강화 수치
        public ObscuredUInt         item_count                  = 0;                                ///< 아이템 수량
        public ObscuredByte         tradableCount               = 0;                                ///< 아이템 거래 가능 회수
        public ObscuredUInt         item_amp_point              = 0;                                ///< 아이템 증폭 수치
        /// <summary>
        /// Both dates start at DateTime.MinValue and are plain DateTime, so they are copied without
        /// casts.
        /// </summary>
        public System.DateTime      reg_date                    = System.DateTime.MinValue;         ///< 등록일
        public System.DateTime      expire_date                 = System.DateTime.MinValue;         ///< 만료일
        public NItemExpireType      expire_type;                                                    ///< 아이템 기간제 형식
        public ObscuredByte         is_lock                     = 0;                                ///< 아이템 보관 여부 
        public ObscuredByte         item_rand_amp               = 0;
        /// <summary>
        /// Null means there is no buff list, and every conversion keeps null as null instead of
        /// making an empty list.
        /// </summary>
        public List<NetItemBuffInfo> buffs                      = null;

        /// <summary>
        /// Leaves every field at its initializer default; ConverToNItemInfo starts from this
        /// constructor.
        /// </summary>
        public NItemInfo() { }

        /// <summary>
        /// 복사 생성자
        /// </summary>
        /// <param name="_itemBaseInfo"></param>
        public NItemInfo(NItemInfo _itemBaseInfo)
        {
            card_seq                = _itemBaseInfo.card_seq;
            item_seq                = _itemBaseInfo.item_seq;
            item_index              = _itemBaseInfo.item_index;
            item_enhance_point      = _itemBaseInfo.item_enhance_point;
            item_count              = _itemBaseInfo.item_count;
            tradableCount           = _itemBaseInfo.tradableCount;
            item_amp_point          = _itemBaseInfo.item_amp_point;
            reg_date                = _itemBaseInfo.reg_date;
            expire_date             = _itemBaseInfo.expire_date;
            expire_type             = _itemBaseInfo.expire_type;
            is_lock                 = _itemBaseInfo.is_lock;
            item_rand_amp           = _itemBaseInfo.item_rand_amp;

            // Builds a fresh list of fresh NetItemBuffInfo copies, so adding or removing buffs on
            // the copy does not change the source's list.
            if (_itemBaseInfo.buffs != null )
            {
                buffs = new List<NetItemBuffInfo>();
                for(int i = 0  ; i < _itemBaseInfo.buffs.Count; ++i)
                {
                    NetItemBuffInfo buff = new NetItemBuffInfo(_itemBaseInfo.buffs[i]);
                    buffs.Add(buff);
                }
            }
        }
        /// <summary>
        /// 변환 생성자
        /// </summary>
        /// <param name="_itemBaseInfo"></param>
        public static NItemInfo ConverToNItemInfo(NetItemInfo _itemBaseInfo)
        {
            NItemInfo dtInfo = new NItemInfo();
            // Each raw value is cast into its obscured type; no range checks are made.
            dtInfo.card_seq                  = (ObscuredULong)_itemBaseInfo.card_seq;
            dtInfo.item_seq                  = (ObscuredULong)_itemBaseInfo.item_seq;
            dtInfo.item_index                = (ObscuredUInt)_itemBaseInfo.item_index;
            dtInfo.item_enhance_point        = (ObscuredUInt)_itemBaseInfo.item_enhance_point;
            dtInfo.item_count                = (ObscuredUInt)_itemBaseInfo.item_count;
            dtInfo.tradableCount             = (ObscuredByte)_itemBaseInfo.tradableCount;
            dtInfo.item_amp_point            = (ObscuredUInt)_itemBaseInfo.item_amp_point;
            // Dates and the expire type are assigned as they are.
            dtInfo.reg_date                   = _itemBaseInfo.reg_date;
            dtInfo.expire_date                = _itemBaseInfo.expire_date;
            dtInfo.expire_type               = _itemBaseInfo.expire_type;
            dtInfo.is_lock                   = (ObscuredByte)_itemBaseInfo.is_lock;
            dtInfo.item_rand_amp             = (ObscuredByte)_itemBaseInfo.item_rand_amp;
            if (_itemBaseInfo.buffs != null)
            {
                dtInfo.buffs = new List<NetItemBuffInfo>();
                for (int i = 0; i < _itemBaseInfo.buffs.Count; ++i)
                {
                    NetItemBuffInfo buff = new NetItemBuffInfo(_itemBaseInfo.buffs[i]);
                    dtInfo.buffs.Add(buff);
                }
            }
            return dtInfo;
        }
        public NetItemInfo ToNetItemInfo()
        {
            NetItemInfo newInfo = new NetItemInfo();
             // Fields are assigned without casts, unlike the explicit casts used in
             // ConverToNItemInfo.
             newInfo.card_seq               = card_seq;
             newInfo.item_seq               = item_seq;
             newInfo.item_index             = item_index;
             newInfo.item_enhance_point     = item_enhance_point;
             newInfo.item_count             = item_count;
             newInfo.tradableCount          = tradableCount;
             newInfo.item_amp_point         = item_amp_point;
             newInfo.reg_date               = reg_date;
             newInfo.expire_date            = expire_date;
             newInfo.expire_type            = expire_type;
             newInfo.is_lock                = is_lock;
             newInfo.item_rand_amp          = item_rand_amp;
            if (buffs != null)
            {
                // The list is new, but AddRange puts in the same entries, without the per-entry
                // copy that the other two conversions make.
                newInfo.buffs = new List<NetItemBuffInfo>();
               newInfo.buffs.AddRange(buffs);
            }
            return newInfo;
        }
        /// <summary>
        /// 변환 생성자 Count Game용으로 사용
        /// </summary>
        public static List<NItemInfo> ConverToNItemInfoList(List<NetItemInfo> _itemInfoList)
        {
            List<NItemInfo> dtInfoList = new List<NItemInfo>();
            // A null input yields an empty list, never null. Null entries are skipped, so the
            // result can be shorter than the input.
            if(_itemInfoList != null)
            {
                for (int i = 0; i < _itemInfoList.Count; ++i)
                {
                    if (_itemInfoList[i] != null )
                        dtInfoList.Add(ConverToNItemInfo(_itemInfoList[i]));
                }
            }
            return dtInfoList;
        }
    }
