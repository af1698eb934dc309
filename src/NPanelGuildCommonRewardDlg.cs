/*
 * Shows guild attendance, contributiveness and tax rewards as tabs, driven by claim flags in
 * NGuildInven. SelectRewardTab casts a tab index to NGuildRewardType and redraws through
 * UpdateGui. UpdateGui sets the new-reward marks and shows one tab's content, filled from
 * NDataManager reward tables; the reward button is enabled only when the selected reward can be
 * claimed. The two list tabs reuse inactive rows before instantiating m_ChildPrefab, then scroll
 * to the player's current reward row through UpdateCOC. OnClick_Reward starts the session
 * coroutine for the selected claim or shows an already-claimed notice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NPanelGuildCommonRewardDlg : NGuiBase
{
	/// <summary>
	/// Index 0 marks contributiveness, 1 tax and 2 attendance; shorter arrays simply skip the
	/// missing marks.
	/// </summary>
	public GameObject[] m_NewMarks = null;
	/// <summary>
	/// Indexed by (Int32)m_SelectType, so the toggle order must follow the NGuildRewardType values.
	/// </summary>
	public UIToggle[] m_Toggles = null;

	public GameObject m_Attendence = null;
	public GameObject m_Contributiveness = null;
	public GameObject m_Tax = null;
	public GameObject m_RewardedObject = null;

	// Attendence
	public UIGrid m_GridAttendence = null;
	public NUpdateItemInfo m_RewardCrystal = null;
	public NUpdateItemInfo m_RewardRuby = null;
	public NUpdateItemInfo m_RewardGold = null;
	public NUpdateItemInfo m_RewardFlag = null;

	public GameObject m_ChildPrefab = null;
	public UIScrollView m_SVContributiveness = null;
	public UIGrid m_GridContributiveness = null;

	public UIScrollView m_SVTax = null;
	public UIGrid m_GridTax = null;

	public UILabel m_Desc = null;
	public UIButton m_RewardButton = null;

	private NGuildRewardType m_SelectType = NGuildRewardType.ATTENDENCE;

	#region Overrides
	protected virtual void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		UpdateGui();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}
	#endregion

	#region Local Functions
	/// <summary>
	/// No range check: an index outside the three handled types leaves the description empty and
	/// the reward button disabled.
	/// </summary>
	public void SelectRewardTab(Int32 index)
	{
		m_SelectType = (NGuildRewardType)index;
		UpdateGui();
	}

	public void UpdateGui()
	{
		if(NGuildInven.sm_Instance != null && m_NewMarks != null)
		{
			if(m_NewMarks.Length > 2 && m_NewMarks[2] != null)
				m_NewMarks[2].SetActive(NGuildInven.sm_Instance.m_IsAttendReward);
			if(m_NewMarks.Length > 0 && m_NewMarks[0] != null)
				m_NewMarks[0].SetActive(NGuildInven.sm_Instance.m_IsContributivenessReward);
			if(m_NewMarks.Length > 1 && m_NewMarks[1] != null)
				m_NewMarks[1].SetActive(NGuildInven.sm_Instance.m_IsTaxReward);
		}

		Int32 type = (Int32)m_SelectType;
		if(m_Toggles != null && type < m_Toggles.Length && m_Toggles[type] != null)
		{
			m_Toggles[type].value = true;
		}

		// Hidden first; only the attendance tab shows it again, when attendance is not claimable.
		if(m_RewardedObject != null)
		{
			m_RewardedObject.SetActive(false);
		}

		String desc = string.Empty;
		Boolean newReward = false;

		switch(m_SelectType)
		{
		case NGuildRewardType.ATTENDENCE:
			if(NGuildInven.sm_Instance != null)
				newReward = NGuildInven.sm_Instance.m_IsAttendReward;

			if(m_RewardedObject != null)
			{
				m_RewardedObject.SetActive(!newReward);
			}

			desc = NUtil.Localize("Label_Guild_Attend_RewardDesc");
			if(m_Attendence != null)
				m_Attendence.SetActive(true);
			if(m_Contributiveness != null)
				m_Contributiveness.SetActive(false);
			if(m_Tax != null)
				m_Tax.SetActive(false);
			// Each reward's Reposit picks one of four item slots and sets its count; other
			// repositories are ignored, and slots with no matching reward are not deactivated
			// here.
			NRewardData rewardData = NDataManager.sm_Instance.FindRewardData(NConstantsCS.GuildSetting.Guild_Attendence_Reward_Id);
			if( rewardData != null && (rewardData.m_Rewards != null) )
			{
				for(Int32 i = 0; i < rewardData.m_Rewards.Count; i++)
				{
					NUpdateItemInfo updateItemInfo = null;
					switch(rewardData.m_Rewards[i].Reposit)
					{
					case NRewardReposit.CrystalInven: updateItemInfo = m_RewardCrystal; break;
					case NRewardReposit.RubyInven: updateItemInfo = m_RewardRuby; break;
					case NRewardReposit.GoldInven: updateItemInfo = m_RewardGold; break;
					case NRewardReposit.FlagInven: updateItemInfo = m_RewardFlag; break;
					}
					if(updateItemInfo != null)
					{
						updateItemInfo.gameObject.SetActive(true);
						updateItemInfo.SetItemCount(rewardData.m_Rewards[i].GetCount(NRewardData.NRewardBase.CountType.None));
					}
				}
			}

			if(m_GridAttendence != null)
				m_GridAttendence.Reposition();
			break;
		case NGuildRewardType.CONTRIBUTIVENESS:
			Int32 contr_index = 0;
			if(NGuildInven.sm_Instance != null)
			{
				newReward = NGuildInven.sm_Instance.m_IsContributivenessReward;
				contr_index = NGuildInven.sm_Instance.m_ContributivenessRewardIndex;
			}
			desc = NUtil.Localize("Label_Guild_Contributiveness_RewardDesc");
			if(m_Attendence != null)
				m_Attendence.SetActive(false);
			if(m_Contributiveness != null)
				m_Contributiveness.SetActive(true);
			if(m_Tax != null)
				m_Tax.SetActive(false);

			// Remembers the row whose reward id matches the player's contributiveness index, for
			// scrolling afterwards.
			Transform destTransform = null;
			if(m_GridContributiveness != null)
			{
				UnActiveChild(m_GridContributiveness);
				Dictionary<int, NGuildRewardData> guildRewardMap = NDataManager.sm_Instance.GuildRewardDataMap;
				if(guildRewardMap != null)
				{
					foreach(KeyValuePair<int, NGuildRewardData> kv in guildRewardMap)
					{
						if(kv.Value.m_PointType != (int)NGuildRewardType.CONTRIBUTIVENESS)
					    		continue;

						// Rows are recycled: an inactive row with NGuildRewardObjectGui is taken
						// first, and a new one is made from m_ChildPrefab only when none is left.
						GameObject go = GetUnActiveChild<NGuildRewardObjectGui>(m_GridContributiveness.transform);
						if(go == null)
							go = AddChild(m_GridContributiveness.gameObject, m_ChildPrefab, false);

						if(go == null)
							continue;

						bool selected = false;
						// If several rows share the index, the last one visited becomes the scroll
						// target.
						if(kv.Value.m_RewardId == contr_index)
						{
							selected = true;
							destTransform = go.transform;
						}

						NGuildRewardObjectGui rewardGui = go.GetComponent<NGuildRewardObjectGui>();
						if(rewardGui != null)
						{
							rewardGui.RewardData = kv.Value;
							// The second argument is the inverse of the claim flag, passed to each
							// row together with its selected state.
							rewardGui.UpdateGui(selected, !newReward);
						}
					}
				}
				m_GridContributiveness.Reposition();
			}

			if(m_SVContributiveness != null)
			{
				// Position is reset before centering, so UpdateCOC starts from the top of the
				// list.
				m_SVContributiveness.ResetPosition();
				if(destTransform != null)
				{
					UpdateCOC(m_SVContributiveness, destTransform);
				}
			}
			break;
		case NGuildRewardType.TAX:
			Int32 tax_index = 0;
			if(NGuildInven.sm_Instance != null)
			{
				newReward = NGuildInven.sm_Instance.m_IsTaxReward;
				tax_index = NGuildInven.sm_Instance.m_TaxRewardIndex;
			}
			desc = NUtil.Localize("Label_Guild_Tax_RewardDesc");
			if(m_Attendence != null)
				m_Attendence.SetActive(false);
			if(m_Contributiveness != null)
				m_Contributiveness.SetActive(false);
			if(m_Tax != null)
				m_Tax.SetActive(true);

			// Same flow as the contributiveness tab, filtered to tax rewards and matched against
			// m_TaxRewardIndex.
			Transform destTransformT = null;
			if(m_GridTax != null)
			{
				UnActiveChild(m_GridTax);
				Dictionary<int, NGuildRewardData> guildRewardMap = NDataManager.sm_Instance.GuildRewardDataMap;
				if(guildRewardMap != null)
				{
					foreach(KeyValuePair<int, NGuildRewardData> kv in guildRewardMap)
					{
						if(kv.Value.m_PointType != (int)NGuildRewardType.TAX)
					    		continue;
								
						GameObject go = GetUnActiveChild<NGuildRewardObjectGui>(m_GridTax.transform);
						if(go == null)
							go = AddChild(m_GridTax.gameObject, m_ChildPrefab, false);

						if(go == null)
							continue;

						bool selected = false;
						if(kv.Value.m_RewardId == tax_index)
						{
							selected = true;
							destTransformT = go.transform;
						}

						NGuildRewardObjectGui rewardGui = go.GetComponent<NGuildRewardObjectGui>();
						if(rewardGui != null)
						{
							rewardGui.RewardData = kv.Value;
							rewardGui.UpdateGui(selected, !newReward);
						}
					}
				}
				m_GridTax.Reposition();
			}

			if(m_SVTax != null)
			{
				m_SVTax.ResetPosition();
				if(destTransformT != null)
				{
					UpdateCOC(m_SVTax, destTransformT);
				}
			}
			break;
		}

		if(m_Desc != null)
		{
			m_Desc.text = desc;
		}

		if(m_RewardButton != null)
		{
			// Enabled only when the selected type has an unclaimed reward.
			m_RewardButton.isEnabled = newReward;
		}
	}

	/// <summary>
	/// Centers a scroll view on a child. The panel moves to the negated child position in panel
	/// space, keeping any axis that cannot scroll, and clipOffset shifts by the opposite delta. For
	/// example, a vertical view with its panel at (0,0) and a child at (0,-200) gets target (0,200)
	/// with x kept at 0. The delta is then (0,200), so clip y drops by 200. RestrictWithinBounds
	/// then clamps the result at once so the view stays inside the content.
	/// </summary>
	protected void UpdateCOC(UIScrollView scroll_view, Transform center)
	{
		if(scroll_view != null && scroll_view.panel != null)
		{
			Vector3 targetPosition = -scroll_view.panel.cachedTransform.InverseTransformPoint(center.position);
			
			if (!scroll_view.canMoveHorizontally) targetPosition.x = scroll_view.panel.cachedTransform.localPosition.x;
			if (!scroll_view.canMoveVertically) targetPosition.y = scroll_view.panel.cachedTransform.localPosition.y;
			
			Vector3 currentPosition = scroll_view.panel.cachedTransform.localPosition;
			scroll_view.panel.cachedTransform.localPosition = targetPosition;
			
			Vector3 delta = (targetPosition - currentPosition);
			
			Vector2 newClipOffset = scroll_view.panel.clipOffset;
			newClipOffset.x -= delta.x;
			newClipOffset.y -= delta.y;
			scroll_view.panel.clipOffset = newClipOffset;
			
			scroll_view.RestrictWithinBounds(true, scroll_view.canMoveHorizontally, scroll_view.canMoveVertically);
			
		}
	}

	#region ButtonAction
	/// <summary>
	/// The claim flag is checked again here, so a disabled-looking button that still fires only
	/// shows the already-claimed notice.
	/// </summary>
	public void OnClick_Reward()
	{
		if(NGuildInven.sm_Instance == null)
			return;

		switch(m_SelectType)
		{
		case NGuildRewardType.ATTENDENCE:
			if(NGuildInven.sm_Instance.m_IsAttendReward == true)
			{
				if(NSession.sm_Session != null)
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildAttendenceReward());
			}
			else
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Already_AttendReward"), null, string.Empty);
			}
			break;
		case NGuildRewardType.CONTRIBUTIVENESS:
			if(NGuildInven.sm_Instance.m_IsContributivenessReward == true)
			{
				if(NSession.sm_Session != null)
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildContributivenessReward());
			}
			else
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Already_ContributivenessReward"), null, string.Empty);
			}
			break;
		case NGuildRewardType.TAX:
			if(NGuildInven.sm_Instance.m_IsTaxReward == true)
			{
				if(NSession.sm_Session != null)
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildTaxReward());
			}
			else
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Already_GuildTaxReward"), null, string.Empty);
			}
			break;
		}
	}
	#endregion
	#endregion

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; it is null whenever this panel is not open.
	/// </summary>
	public static NPanelGuildCommonRewardDlg sm_Instance = null;
}
