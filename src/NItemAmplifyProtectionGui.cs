/*
 * A popup that shows an item's amplify success chance, a failure warning, and how many protection
 * tickets are held versus needed, then starts the amplify request with or without those tickets.
 * Load_Gui must run first as a coroutine: it stores the item and materials, counts held tickets,
 * asks the data manager how many the next amplify level needs, and after the end of the frame
 * calls UpdateGui to fill the labels and the protection toggle. OnClick_Amplify chooses between
 * _UseTicketAmplify and _NotUseTicketAmplify, sometimes behind a yes/no confirmation. Either one
 * starts the session's amplify coroutine, closes the popup and blocks any further click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NItemAmplifyProtectionGui : NGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while this popup exists.
	/// </summary>
	public static NItemAmplifyProtectionGui sm_Instance;

	protected NItemData m_ItemData;

	protected NItemInstance m_ItemInstance;

	private List<NetUseMaterial> m_useMaterialList = new List<NetUseMaterial>();

	/// <summary>
	/// Filled by Load_Gui only when enough tickets are held; otherwise it keeps its earlier
	/// contents.
	/// </summary>
	private List<NetUseMaterial> m_useProtectList = new List<NetUseMaterial>();

	private int m_haveProtectionCount;

	private int m_useProtectionCount;

	public UISprite m_Sprite;

	public UILabel m_LbChance;

	public UILabel m_LbWarning;

	public UILabel m_LbHaveValue;

	public UILabel m_LbCostValue;

	public GameObject m_ProtectToggle;

	public UIToggle m_btnToggle;

	public UIButton m_btnAmplify;

	/// <summary>
	/// Set once either amplify path has started; nothing in this class clears it, so later clicks
	/// do nothing.
	/// </summary>
	private bool m_bOnClick_Amplify;

	public void Awake()
	{
        NItemAmplifyProtectionGui.sm_Instance = this;
		// Labels start at "0" because UpdateGui only overwrites them when the matching count is
		// above zero.
		if (this.m_LbHaveValue != null)
		{
			this.m_LbHaveValue.text = "0";
		}
		if (this.m_LbCostValue != null)
		{
			this.m_LbCostValue.text = "0";
		}
	}

	protected override void Start()
	{
		base.Start();
		if (this.m_btnToggle != null)
		{
			this.m_btnToggle.value = true;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
        NItemAmplifyProtectionGui.sm_Instance = null;
	}

    public IEnumerator Load_Gui(NItemInstance data, List<NetUseMaterial> useMaterialList)
	{
		// Counts are reset before the null check, so a failed load leaves both at zero.
		this.m_haveProtectionCount = 0;
		this.m_useProtectionCount = 0;

		if (data == null)
		{
			Debug.LogError("ItemInst is null");
			yield break;
		}

		this.m_ItemInstance = data;
		this.m_ItemData = data.ItemData;

		this.m_useMaterialList = useMaterialList;

		if (NDataManager.sm_Instance)
		{
			NItemData itemData = NDataManager.sm_Instance.FindItemDataByType(NItemType.BrokeAmplifyProtect);
			if (itemData != null && m_Sprite && itemData != null)
			{
				this.m_Sprite.atlas = itemData.GetItemAtlas();
				this.m_Sprite.spriteName = itemData.GetItemSpriteName();
			}
		}

		if (NItemInven.sm_Instance != null)
		{
			this.m_haveProtectionCount = NItemInven.sm_Instance.GetItemInstCountByType(NItemType.BrokeAmplifyProtect);
		}

		// The rates and ticket cost are looked up for the level the item would reach, its current
		// amplify plus one; for example, an item at +4 is priced for level 5.
		this.m_useProtectionCount = NDataManager.sm_Instance.UseProtectTicket(this.m_ItemInstance.GetItemAmplify() + 1);
		// Tickets are collected only when some are required and the held count covers them; for
		// example, needing 3 while holding 2 leaves the list unfilled.
		if (this.m_useProtectionCount > 0 && this.m_useProtectionCount <= this.m_haveProtectionCount)
		{
			this.m_useProtectList = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.BrokeAmplifyProtect, this.m_useProtectionCount);
		}

		yield return new WaitForEndOfFrame();
		this.UpdateGui();
		yield return null;
	}

	private void UpdateGui()
	{
		int persent = NDataManager.sm_Instance.GetSuccessPersent(this.m_ItemInstance.GetItemAmplify() + 1);
		int failPersent = NDataManager.sm_Instance.GetFailPersent(this.m_ItemInstance.GetItemAmplify() + 1);
		int downPersent = NDataManager.sm_Instance.GetDownPersent(this.m_ItemInstance.GetItemAmplify() + 1);
		int resetPersent = NDataManager.sm_Instance.GetResetPersent(this.m_ItemInstance.GetItemAmplify() + 1);
		if (this.m_LbChance != null)
		{
			this.m_LbChance.text = string.Format(NUtil.Localize("Fomat_Amplify_Success_Percent"), persent);
			// A chance of 100 or more clears the warning. Otherwise a reset chance outranks a down
			// chance, and the no-change message is the default.
			if (persent >= 100)
			{
				this.m_LbWarning.text = string.Empty;
			}
			else
			{
				string text = NUtil.Localize("Message_Amplify_Fail_NoChange");
				if (resetPersent > 0)
				{
					text = NUtil.Localize("Message_Amplify_Fail_Down_Reset");
				}
				else
				{
					if (downPersent > 0)
					{
						text = NUtil.Localize("Message_Amplify_Fail_Down");
					}
				}

				this.m_LbWarning.text = text;
			}
		}
		if (this.m_LbHaveValue != null && this.m_haveProtectionCount > 0)
		{
			this.m_LbHaveValue.text = NUtil.GetMoneyString(this.m_haveProtectionCount.ToString());
		}
		if (this.m_LbCostValue != null && this.m_useProtectionCount > 0)
		{
			this.m_LbCostValue.text = NUtil.GetMoneyString(this.m_useProtectionCount.ToString());
		}

		// The toggle row is shown and switched on only when tickets are required; otherwise it is
		// hidden and switched off, and the count is clamped to zero.
		if (this.m_useProtectionCount > 0)
		{
			if (this.m_ProtectToggle != null)
			{
				this.m_ProtectToggle.SetActive(true);
			}
			if (this.m_btnToggle != null)
			{
				this.m_btnToggle.value = true;
			}
		}
		else
		{
			if (this.m_ProtectToggle != null)
			{
				this.m_ProtectToggle.SetActive(false);
			}
			this.m_useProtectionCount = 0;

			if (this.m_btnToggle != null)
			{
				this.m_btnToggle.value = false;
			}
		}
	}

	public void OnClick_Amplify()
	{
		if (this.m_bOnClick_Amplify)
		{
			return;
		}

		// The enhance step is set even when there is no session.
		NpanelAwakenItemGui.sm_Instance.EnhanceStep = NpanelAwakenItemGui.ENHANCE_STEP.STEP_AMPLIFY;

		if (NSession.sm_Session != null)
		{
			NpanelAwakenItemGui.sm_Instance.m_isProtection = false;

			if (this.m_btnToggle != null)
			{
				// Required tickets with the toggle on and enough held use the tickets. With the
				// toggle on but too few held, or with the toggle off, a confirmation is shown
				// first and then the amplify runs without tickets. With none required, the amplify
				// runs directly. A missing toggle skips all of these.
				if (this.m_useProtectionCount > 0)
				{
					if (this.m_btnToggle.value)
					{
						if (this.m_haveProtectionCount >= this.m_useProtectionCount)
						{
							this._UseTicketAmplify();
						}
						else
						{
							NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Amplify_Warning_NoEnough_Protect_Ticket"), new NEventDelegate(this, "_NotUseTicketAmplify"));
						}
					}
					else
					{
						NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Amplify_Warning_NotUse_Protect_Ticket"), new NEventDelegate(this, "_NotUseTicketAmplify"));
					}
				}
				else
				{
					this._NotUseTicketAmplify();
				}
			}
		}
	}

	public void _UseTicketAmplify()
	{
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemAmplify(m_ItemInstance, this.m_useMaterialList, this.m_useProtectList));

		this.OnClick_Close();
		this.m_bOnClick_Amplify = true;
	}

	public void _NotUseTicketAmplify()
	{
		// Passing null instead of the ticket list is the only difference from _UseTicketAmplify.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemAmplify(m_ItemInstance, this.m_useMaterialList, null));
		
		this.OnClick_Close();
		this.m_bOnClick_Amplify = true;
	}
}
