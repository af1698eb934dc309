/*
 * Plays cutscene presentations for item awaken, ability convert and amplify results, then
 * refreshes the item panels and shows localized notices. Each public present method plays its
 * cutscene when one is assigned, sets IsScenePresentation on the manager, and starts an end
 * coroutine. That coroutine waits the cutscene Duration, clears the flag, shows
 * m_NextSignalGuiPanel, applies the update and notice, waits 1.5 seconds and hides everything
 * again. Without the cutscene objects the update is applied at once. m_EnhanceStep records which
 * operation ran and picks the text in AwakenItemPopupMessage, and SetOldItemInfo stores a snapshot
 * that CheckBuffInfo compares buffs against.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NpanelAwakenItemGui : NGuiBase
{
	/// <summary>
	/// STEP_NONE selects the enchant texts in AwakenItemPopupMessage; the other two select the
	/// convert and amplify texts.
	/// </summary>
	public enum ENHANCE_STEP
	{
		STEP_NONE,
		STEP_ABILTYCONVERT,
		STEP_AMPLIFY
	}

	public static NpanelAwakenItemGui sm_Instance;

	public GameObject m_PresentAwakeObj;

	public GameObject m_PresentAmpObj;

	public CinemaDirector.Cutscene m_PresentCutAwake;

	public CinemaDirector.Cutscene m_PresentCutAmpSuccess;

	public CinemaDirector.Cutscene m_PresentCutAmpFailed;

	protected NItemData m_ItemData;

	/// <summary>
	/// Receives the item to display; UpdatePanelItemInfo does nothing when this is not assigned.
	/// </summary>
	[HideInInspector]
	public NUpdateAwakenItemInfo m_NUpdateItemInfo;

	[HideInInspector]
	protected NpanelAwakenItemGui.ENHANCE_STEP m_EnhanceStep;

	public const string m_Amplify_Path = "bundle/gui/item/NPanelAmplifyCheckGuiPrefab.prefab";

	/// <summary>
	/// Snapshot built by SetOldItemInfo; CheckBuffInfo looks up buff indexes in it.
	/// </summary>
	[HideInInspector]
	public NItemInstance m_oldBuffList;

	/// <summary>
	/// When true, a failed amplify shows the ticket notice and a count of BrokeAmplifyProtect items
	/// instead of the sub-type text.
	/// </summary>
	[HideInInspector]
	public bool m_isProtection;

	/// <summary>
	/// Result and failure sub-type of the last amplify, written by UpdateAmplify.
	/// </summary>
	[HideInInspector]
	public bool m_bAmplify;

	public int m_amplifyType;

	/// <summary>
	/// Parent for notices opened by AwakenItemPopupMessage; it is shown only during the 1.5 second
	/// window after a cutscene.
	/// </summary>
	public UIPanel m_NextSignalGuiPanel;

	protected bool m_NextSignal;

	public GameObject m_AwakeSpawnRoot;

	public GameObject m_AmpSpawnRoot;

	public NpanelAwakenItemGui.ENHANCE_STEP EnhanceStep
	{
		get
		{
			return this.m_EnhanceStep;
		}
		set
		{
			this.m_EnhanceStep = value;
		}
	}

	private void Awake()
	{
		NpanelAwakenItemGui.sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		// Starts in STEP_NONE with every presentation object and cutscene hidden, so IsPresentCut
		// returns false until one is played.
		this.m_EnhanceStep = NpanelAwakenItemGui.ENHANCE_STEP.STEP_NONE;
		if (this.m_PresentAwakeObj != null)
		{
			this.m_PresentAwakeObj.SetActive(false);
		}
		if (this.m_PresentAmpObj != null)
		{
			this.m_PresentAmpObj.SetActive(false);
		}
		if (this.m_NextSignalGuiPanel != null)
		{
			this.m_NextSignalGuiPanel.gameObject.SetActive(false);
		}
		if (this.m_PresentCutAwake != null)
		{
			this.m_PresentCutAwake.gameObject.SetActive(false);
		}
		if (this.m_PresentCutAmpSuccess != null)
		{
			this.m_PresentCutAmpSuccess.gameObject.SetActive(false);
		}
		if (this.m_PresentCutAmpFailed != null)
		{
			this.m_PresentCutAmpFailed.gameObject.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NpanelAwakenItemGui.sm_Instance = null;
	}

	public override void OnClick_Close()
	{
		base.OnClick_Close();
		this.m_EnhanceStep = NpanelAwakenItemGui.ENHANCE_STEP.STEP_NONE;
	}

	/// <summary>
	/// Stores ItemData at once but hands the instance to m_NUpdateItemInfo only after the end of
	/// the frame. A null instance logs an error and stops.
	/// </summary>
	public IEnumerator UpdatePanelItemInfoCo(NItemInstance itemInst, int flag = 0)
	{
		if (itemInst == null)
		{
			Debug.LogError("ItemInst is null");
			yield break;
		}
		this.m_ItemData = itemInst.ItemData;
		yield return new WaitForEndOfFrame();
		this.UpdatePanelItemInfo(itemInst, 0);
		yield return null;
		yield break;
	}

	public void UpdatePanelItemInfo(NItemInstance itemInst, int flag = 0)
	{
		if (this.m_NUpdateItemInfo)
		{
			this.m_NUpdateItemInfo.Item_Inst = itemInst;
		}
	}

	public void SetOldItemInfo(NItemInstance itemInst)
	{
		this.m_oldBuffList = null;
		// Builds a new NItemInstance from the given one to keep as the reference state.
		this.m_oldBuffList = new NItemInstance(itemInst);
	}

	/// <summary>
	/// True only when the snapshot's buff list holds an entry with the same buffIdx; a missing
	/// snapshot, null buff or null list gives false. For example, with snapshot indexes 4 and 9,
	/// buff 9 gives true and buff 7 gives false.
	/// </summary>
	public bool CheckBuffInfo(NetItemBuffInfo buff)
	{
		if (this.m_oldBuffList != null && buff != null)
		{
			List<NetItemBuffInfo> buffs = this.m_oldBuffList.BaseInfo.buffs;
			if (buffs != null)
			{
				for (int i = 0; i < buffs.Count; i++)
				{
					if (buffs[i].buffIdx == buff.buffIdx)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public void ItemAwakePresent(NItemInstance mItemInst)
	{
		if (this.m_PresentCutAwake != null && this.m_PresentAwakeObj != null)
		{
			this.m_PresentAwakeObj.SetActive(true);
			this.m_PresentCutAwake.gameObject.SetActive(true);
			this.m_PresentCutAwake.Stop();
			this.m_PresentCutAwake.Play();
			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.IsScenePresentation = true;
			}
			// The end coroutine gets change=false, so it finishes with UpdateAwaken, which sets
			// STEP_NONE, and then the enchant success notice.
			base.StartCoroutine(this.ItemAwakePresentEndCo(this.m_PresentCutAwake.Duration, false, mItemInst));
		}
		else
		{
			// Without the cutscene objects the update runs at once and no success notice is shown.
			this.UpdateAwaken(mItemInst);
		}
	}

	public void ChangeAwalePresent(NItemInstance mItemInst)
	{
		// Set before playing, so the step is already STEP_ABILTYCONVERT while the cutscene runs;
		// UpdateItemChange sets it again, and the notice then uses the convert text.
		this.m_EnhanceStep = NpanelAwakenItemGui.ENHANCE_STEP.STEP_ABILTYCONVERT;
		if (this.m_PresentCutAwake != null && this.m_PresentAwakeObj != null)
		{
			this.m_PresentAwakeObj.SetActive(true);
			this.m_PresentCutAwake.gameObject.SetActive(true);
			this.m_PresentCutAwake.Stop();
			this.m_PresentCutAwake.Play();
			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.IsScenePresentation = true;
			}
			base.StartCoroutine(this.ItemAwakePresentEndCo(this.m_PresentCutAwake.Duration, true, mItemInst));
		}
		else
		{
			this.UpdateItemChange(mItemInst);
		}
	}

	/// <summary>
	/// Resets the step to STEP_NONE, reloads this panel's item, then refreshes the inventory, item
	/// view and hero equipment panels when they are open.
	/// </summary>
	private void UpdateAwaken(NItemInstance mItemInst)
	{
		this.m_EnhanceStep = NpanelAwakenItemGui.ENHANCE_STEP.STEP_NONE;
		base.StartCoroutine(NpanelAwakenItemGui.sm_Instance.UpdatePanelItemInfoCo(mItemInst, 0));
		if (NPanelItemInvenGui.sm_Instance != null)
		{
			NPanelItemInvenGui.sm_Instance.UpdateGui();
		}
		if (NPanelItemViewGui.sm_Instance != null)
		{
			NPanelItemViewGui.sm_Instance.UpdateGuiByTroopsInfo();
		}
		if (NSceneItemRootGui.sm_Instance != null)
		{
			NSceneItemRootGui.sm_Instance.RefreshHeroInven();
		}
	}

	private IEnumerator ItemAwakePresentEndCo(float waitTime, bool change, NItemInstance mItemInst)
	{
		// A zero or negative Duration skips the wait.
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		if (NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.IsScenePresentation = false;
		}
		if (this.m_NextSignalGuiPanel != null)
		{
			this.m_NextSignalGuiPanel.gameObject.SetActive(true);
		}
		if (mItemInst != null)
		{
			if (change)
			{
				this.UpdateItemChange(mItemInst);
			}
			else
			{
				this.UpdateAwaken(mItemInst);
			}
			// Runs after the update, so the success text follows the step that the update has just
			// set.
			this.AwakenItemPopupMessage(0, 0);
		}
		// The notice and next-signal panel stay up for a fixed 1.5 seconds before the presentation
		// is hidden and the objects spawned under m_AwakeSpawnRoot are destroyed.
		yield return new WaitForSeconds(1.5f);
		if (this.m_NextSignalGuiPanel != null)
		{
			this.m_NextSignalGuiPanel.gameObject.SetActive(false);
		}
		if (this.m_PresentAwakeObj)
		{
			this.m_PresentAwakeObj.SetActive(false);
		}
		this.m_PresentCutAwake.gameObject.SetActive(false);
		if (this.m_AwakeSpawnRoot != null)
		{
			NGUITools.DestroyChildren(this.m_AwakeSpawnRoot.transform);
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Chooses the success or failed cutscene from IsSucc. The presentation is used only when
	/// m_PresentAmpObj is assigned; otherwise UpdateAmplify runs at once and no notice is shown.
	/// </summary>
	public void ItemAmplifyPresent(bool IsSucc, int failType, NItemInstance mItemInst)
	{
		if (this.m_PresentAmpObj != null)
		{
			this.m_PresentAmpObj.SetActive(true);
			if (IsSucc)
			{
				if (this.m_PresentCutAmpSuccess != null)
				{
					this.m_PresentCutAmpSuccess.gameObject.SetActive(true);
					this.m_PresentCutAmpSuccess.Stop();
					this.m_PresentCutAmpSuccess.Play();
					base.StartCoroutine(this.ItemAmplifyPresentEndCo(this.m_PresentCutAmpSuccess.Duration, IsSucc, failType, mItemInst));
				}
			}
			else if (this.m_PresentCutAmpFailed != null)
			{
				this.m_PresentCutAmpFailed.gameObject.SetActive(true);
				this.m_PresentCutAmpFailed.Stop();
				this.m_PresentCutAmpFailed.Play();
				base.StartCoroutine(this.ItemAmplifyPresentEndCo(this.m_PresentCutAmpFailed.Duration, IsSucc, failType, mItemInst));
			}
			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.IsScenePresentation = true;
			}
		}
		else
		{
			this.UpdateAmplify(IsSucc, failType, mItemInst);
		}
	}

	/// <summary>
	/// Records the amplify result and sets STEP_AMPLIFY, then refreshes the same panels as
	/// UpdateAwaken.
	/// </summary>
	private void UpdateAmplify(bool IsSucc, int failType, NItemInstance mItemInst)
	{
		this.m_bAmplify = IsSucc;
		this.m_amplifyType = failType;
		this.m_EnhanceStep = NpanelAwakenItemGui.ENHANCE_STEP.STEP_AMPLIFY;
		base.StartCoroutine(NpanelAwakenItemGui.sm_Instance.UpdatePanelItemInfoCo(mItemInst, 0));
		if (NPanelItemInvenGui.sm_Instance != null)
		{
			NPanelItemInvenGui.sm_Instance.UpdateGui();
		}
		if (NPanelItemViewGui.sm_Instance != null)
		{
			NPanelItemViewGui.sm_Instance.UpdateGuiByTroopsInfo();
		}
		if (NSceneItemRootGui.sm_Instance != null)
		{
			NSceneItemRootGui.sm_Instance.RefreshHeroInven();
		}
	}

	private IEnumerator ItemAmplifyPresentEndCo(float waitTime, bool IsSucc, int failType, NItemInstance mItemInst)
	{
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		if (NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.IsScenePresentation = false;
		}
		if (this.m_NextSignalGuiPanel != null)
		{
			this.m_NextSignalGuiPanel.gameObject.SetActive(true);
		}
		// The notice is shown before UpdateAmplify runs, so type 0 reads m_EnhanceStep as it stood
		// before this amplify; a failure passes failType as the sub-type.
		if (IsSucc)
		{
			this.AwakenItemPopupMessage(0, 0);
		}
		else
		{
			this.AwakenItemPopupMessage(1, failType);
		}
		yield return new WaitForSeconds(1.5f);
		if (this.m_NextSignalGuiPanel != null)
		{
			this.m_NextSignalGuiPanel.gameObject.SetActive(false);
		}
		if (this.m_PresentAmpObj)
		{
			this.m_PresentAmpObj.SetActive(false);
		}
		if (this.m_AmpSpawnRoot != null)
		{
			NGUITools.DestroyChildren(this.m_AmpSpawnRoot.transform);
		}
		if (IsSucc)
		{
			this.m_PresentCutAmpSuccess.gameObject.SetActive(false);
		}
		else
		{
			this.m_PresentCutAmpFailed.gameObject.SetActive(false);
		}
		// In the presentation path, UpdateAmplify runs only here, after the 1.5 second wait and
		// the teardown.
		this.UpdateAmplify(IsSucc, failType, mItemInst);
		yield return null;
		yield break;
	}

	public void UpdateItemChange(NItemInstance mItemInst)
	{
		this.m_EnhanceStep = NpanelAwakenItemGui.ENHANCE_STEP.STEP_ABILTYCONVERT;
		// A null item closes the panel instead of reloading it, but the other panels are still
		// refreshed.
		if (mItemInst == null)
		{
			NpanelAwakenItemGui.sm_Instance.OnClick_Close();
		}
		else
		{
			base.StartCoroutine(NpanelAwakenItemGui.sm_Instance.UpdatePanelItemInfoCo(mItemInst, 0));
		}
		if (NPanelItemInvenGui.sm_Instance != null)
		{
			NPanelItemInvenGui.sm_Instance.UpdateGui();
		}
		if (NPanelItemViewGui.sm_Instance != null)
		{
			NPanelItemViewGui.sm_Instance.UpdateGuiByTroopsInfo();
		}
		if (NSceneItemRootGui.sm_Instance != null)
		{
			NSceneItemRootGui.sm_Instance.RefreshHeroInven();
		}
	}

	/// <summary>
	/// type selects the case: 0 success, 1 failure, 2 lack of magic stone, 3 lack of gold. For 0, 2
	/// and 3, m_EnhanceStep picks the enchant, convert or amplify variant. Any other type shows
	/// nothing.
	/// </summary>
	public void AwakenItemPopupMessage(int type, int subType = 0)
	{
		NNotice nNotice = null;
		switch (type)
		{
		case 0:
		{
			NpanelAwakenItemGui.ENHANCE_STEP enhanceStep = this.m_EnhanceStep;
			if (enhanceStep != NpanelAwakenItemGui.ENHANCE_STEP.STEP_NONE)
			{
				if (enhanceStep == NpanelAwakenItemGui.ENHANCE_STEP.STEP_AMPLIFY)
				{
					nNotice = NNotice.OpenNotice(NUtil.Localize("Message_Amplify_Success_Amplify"));
				}
				else if (enhanceStep == NpanelAwakenItemGui.ENHANCE_STEP.STEP_ABILTYCONVERT)
				{
					nNotice = NNotice.OpenNotice(NUtil.Localize("Message_Amplify_Success_Convert"));
				}
			}
			else
			{
				nNotice = NNotice.OpenNotice(NUtil.Localize("Message_Amplify_Success_Enchant"));
			}
			break;
		}
		case 1:
			// With protection on, a notice is followed by a message box formatted with the number
			// of BrokeAmplifyProtect items held, or 0 when there is no inventory. Otherwise
			// subType 0, 1 and 2 choose the no-change, down and reset texts; for example, type 1
			// with subType 1 shows Message_Amplify_Down.
			if (this.m_isProtection)
			{
				nNotice = NNotice.OpenNotice(NUtil.Localize("Message_Amplify_NoChange_ByTicket"));
				int num = 0;
				if (NItemInven.sm_Instance != null)
				{
					num = NItemInven.sm_Instance.GetItemInstCountByType(NItemType.BrokeAmplifyProtect, 0);
				}
				string text = string.Format(NUtil.Localize("Fomat_Amplify_NoChange_ByTicket"), num);
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), text, null, string.Empty);
			}
			else
			{
				switch (subType)
				{
				case 0:
					nNotice = NNotice.OpenNotice(NUtil.Localize("Message_Amplify_NoChange"));
					break;
				case 1:
					nNotice = NNotice.OpenNotice(NUtil.Localize("Message_Amplify_Down"));
					break;
				case 2:
					nNotice = NNotice.OpenNotice(NUtil.Localize("Message_Amplify_Reset"));
					break;
				}
			}
			break;
		case 2:
		{
			NpanelAwakenItemGui.ENHANCE_STEP enhanceStep2 = this.m_EnhanceStep;
			if (enhanceStep2 != NpanelAwakenItemGui.ENHANCE_STEP.STEP_NONE)
			{
				if (enhanceStep2 == NpanelAwakenItemGui.ENHANCE_STEP.STEP_AMPLIFY)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Amplify_Lack_MagicStone_Amplify"), null, string.Empty);
				}
				else if (enhanceStep2 == NpanelAwakenItemGui.ENHANCE_STEP.STEP_ABILTYCONVERT)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Amplify_Lack_MagicStone_Convert"), null, string.Empty);
				}
			}
			else
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Amplify_Lack_MagicStone_Enchant"), null, string.Empty);
			}
			break;
		}
		case 3:
		{
			NpanelAwakenItemGui.ENHANCE_STEP enhanceStep3 = this.m_EnhanceStep;
			if (enhanceStep3 != NpanelAwakenItemGui.ENHANCE_STEP.STEP_NONE)
			{
				if (enhanceStep3 == NpanelAwakenItemGui.ENHANCE_STEP.STEP_AMPLIFY)
				{
					NMessageBoxGoShop.OpenMessagGoShop(NUtil.Localize("Message_Amplify_Lack_Gold_Amplify"), null);
				}
				else if (enhanceStep3 == NpanelAwakenItemGui.ENHANCE_STEP.STEP_ABILTYCONVERT)
				{
					NMessageBoxGoShop.OpenMessagGoShop(NUtil.Localize("Message_Amplify_Lack_Gold_Convert"), null);
				}
			}
			else
			{
				NMessageBoxGoShop.OpenMessagGoShop(NUtil.Localize("Message_Amplify_Lack_Gold_Enchant"), null);
			}
			break;
		}
		}
		// Only notices are moved, onto the UI layer and under the next-signal panel; message boxes
		// and shop prompts stay where they open. Nothing is moved when that panel is not assigned.
		if (nNotice != null && this.m_NextSignalGuiPanel != null)
		{
			NUtil.SetLayer(nNotice.gameObject, LayerMask.NameToLayer("UI"), string.Empty);
			nNotice.transform.parent = this.m_NextSignalGuiPanel.transform;
		}
	}

	public void OnClick_NextSignal()
	{
		this.m_NextSignal = true;
	}

	/// <summary>
	/// True while any of the three cutscene objects is active; the end coroutines hide them after
	/// their 1.5 second wait.
	/// </summary>
	public bool IsPresentCut()
	{
		if (this.m_PresentCutAwake != null && this.m_PresentCutAwake.gameObject.activeSelf)
		{
			return true;
		}
		if (this.m_PresentCutAmpSuccess != null && this.m_PresentCutAmpSuccess.gameObject.activeSelf)
		{
			return true;
		}
		if (this.m_PresentCutAmpFailed != null && this.m_PresentCutAmpFailed.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}
}
