/*
 * Pause dialog for one player that shows the card name, the equipped items in this scroll view,
 * and the buffs in a second scroll view. UpdatePlayerAbilityGuiDlg has to run first, because it
 * stores the player that the equip and buff builders read. The check button switches the buff list
 * between skill buffs only and all buffs, and rebuilds that list. Time scale is set to 0 on Start
 * and restored on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("NTLG/UI/NPanelPlayerAbilityGuiDlg")]
public class NPanelPlayerAbilityGuiDlg : NAddScrollViewItem
{
    public UILabel m_TxCardName;
    public NAddScrollViewItem m_BuffScrollViewItem;
    public GameObject m_AllBuffCheck;

    // 내부 변수
    protected NPlayer m_Player = null;

    /// <summary>
    /// Starts false, so buffs coming from items are hidden until the check button is used.
    /// </summary>
    protected bool m_AllBuffCheckFlag = false;

	#region UNITY_FUNCTION
	protected override void Start()
	{
		base.Start();
		// A time scale of 0 freezes the game while the dialog is open.
		NSession.TimeScale = 0.0f;

		if (m_AllBuffCheck != null)
		{
			m_AllBuffCheck.SetActive(m_AllBuffCheckFlag);
		}
	}

    /// <summary>
    /// Speed is restored only if the tactical system is not open, so that panel keeps the game
    /// paused. If its instance is null, speed is restored as well.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (NTacticalSystemGui.sm_Instance == null
             || !NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
        {
            NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
        }
    }
	#endregion UNITY_FUNCTION

	public void UpdatePlayerAbilityGuiDlg(NPlayer nPlayer)
	{
		// Player가 없으면 아무것도 하지 않는다
		if (nPlayer == null || nPlayer.CardInst == null)
		{
			return;
		}

		m_Player = nPlayer;

		// 이름
        if (m_TxCardName != null)
        {
            // Name and team are joined with an underscore, for example "Name_User". User team
            // names are yellow and every other team is red.
            m_TxCardName.text = string.Format("{0}_{1}", m_Player.CardInst.GetCardName(), m_Player.TeamFlag.ToString());
            if (m_Player.TeamFlag == NTeamFlag.User)
                m_TxCardName.color = Color.yellow;
            else
                m_TxCardName.color = Color.red;
        }

		UpdatePlayerEquip();

		UpdatePlayerBuff();
	}

	private void UpdatePlayerEquip()
	{
		// 클리어.
		ClearScrollView();

		if (m_Player.CardInst.m_EquipItems == null)
			return;

		for (int i = 0; i < m_Player.CardInst.m_EquipItems.Count; ++i)
		{
			NItemInstance ItemInst = m_Player.CardInst.m_EquipItems[i];
			// Only items that have item data with a buff list get a row.
			if (ItemInst == null || ItemInst.ItemData == null || ItemInst.ItemData.m_BuffList == null)
				continue;
			GameObject itemObj = AddItemSelf();
			if (itemObj != null)
			{
				NUpdateItemInfo itemInfo = itemObj.GetComponent<NUpdateItemInfo>();
				if (itemInfo != null)
				{
					itemInfo.Item_Inst = ItemInst;
				}
			}
		}

        // The scroll view position is reset once, after all rows have been added.
        StartCoroutine(ResetPositionCo());
	}

	private void UpdatePlayerBuff()
	{
		if (m_BuffScrollViewItem == null)
			return;
		m_BuffScrollViewItem.ClearScrollView();

		foreach(NBuffInstance BuffInst in m_Player.m_Ability.BuffInstList)
		{
			if (BuffInst == null)
				continue;

            // Buffs from base type skills are never listed.
            if (BuffInst.BySkillData != null &&
                BuffInst.BySkillData.m_SkillType == NSkillType.Base)
                continue;

			// 모든 버프가 아니라면 스킬버프만
            if (m_AllBuffCheckFlag == false && BuffInst.ByItemInst != null)
			    continue;

			// 진화 아이템 현황.
			float fRandApm = 1.0f;
			// Buffs not from an item keep these neutral values, with amplitude 1.0 and zeros, when
			// passed to the description row.
			int iItemEnhance = 0;
			int iItemAmplify = 0;
			int iItemAmpApply = 0;
			if (BuffInst.ByItemInst != null)
			{
				fRandApm = BuffInst.ByItemInst.GetRandAmp();
				iItemEnhance = BuffInst.ByItemInst.GetItemEnhance();
				iItemAmplify = BuffInst.ByItemInst.GetItemAmplify();
				// The boolean amplify flag is passed on as 1 or 0.
				iItemAmpApply = BuffInst.ByItemAmp ? 1 : 0;
			}

			// 버프 대사를 넣어준다.
			GameObject buffobj = m_BuffScrollViewItem.AddItemSelf();
			if (buffobj != null)
			{
				NItemOptDescGui itemdescInfo = buffobj.GetComponent<NItemOptDescGui>();
				if (itemdescInfo != null)
				{
					// The coroutine runs on this dialog, not on the row object.
					StartCoroutine(itemdescInfo.UpdateItemOptDescGuiCo(BuffInst.BuffData, fRandApm, iItemEnhance, iItemAmplify, iItemAmpApply));
				}
			}
		}

		StartCoroutine(m_BuffScrollViewItem.ResetPositionCo());
	}

    // 모든 버프 보기 버튼을 누르면..
    public void OnClick_CheckAllBuff()
    {
        // 체크 창 변경
        if(m_AllBuffCheck != null)
        {
            // The new flag is the inverse of the check object's current active state. This keeps
            // the flag and the visible check in step.
            m_AllBuffCheckFlag = !m_AllBuffCheck.activeSelf;
            m_AllBuffCheck.SetActive(m_AllBuffCheckFlag);
        }

		UpdatePlayerBuff();
	}
}
