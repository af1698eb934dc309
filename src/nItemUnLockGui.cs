/*
 * Each time it is enabled, shows a lock icon for m_fEffectTime seconds and clears the card's ring
 * or necklace unlock-effect flag, then opens a notice naming the card and destroys its own object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class nItemUnLockGui : MonoBehaviour
{
	public GameObject m_objLock;

	private NCardInstance m_selectCardInst;

	private NItemType m_itemType;

	private string m_strMessage = string.Empty;

	public float m_fEffectTime = 1f;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnEnable()
	{
		base.StartCoroutine(this.FadeLockIconCo());
	}

	public void OnDisable()
	{
		// Skips the work if the object is already destroyed; otherwise disabling also destroys the
		// object.
		if (this)
		{
			base.StopCoroutine("FadeLockIconCo");
			UnityEngine.Object.DestroyObject(base.gameObject);
		}
	}

	public void InitItemUnLockGui(NCardInstance inst, NItemType type)
	{
		this.m_selectCardInst = inst;
		this.m_itemType = type;
		if (inst != null)
		{
			string text = string.Empty;
			NItemType itemType = type;
			// Only Ring and Necklace get text; any other type leaves the message empty, so no
			// notice is shown later.
			if (itemType != NItemType.Ring)
			{
				if (itemType == NItemType.Necklace)
				{
					text = NUtil.Localize("Label_Hero_Equ_NecOpen");
				}
			}
			else
			{
				text = NUtil.Localize("Label_Hero_Equ_RingOpen");
			}
			if (text.Length > 0)
			{
				this.m_strMessage = string.Format(text, inst.GetCardName());
			}
		}
	}

	private IEnumerator FadeLockIconCo()
	{
		if (this.m_objLock)
		{
			this.m_objLock.SetActive(true);
		}
		// This part runs as soon as the coroutine starts in OnEnable, so the card has to be set
		// through InitItemUnLockGui before enabling; the message is read only after the wait.
		if (this.m_selectCardInst != null)
		{
			NItemType itemType = this.m_itemType;
			if (itemType != NItemType.Ring)
			{
				if (itemType == NItemType.Necklace)
				{
					this.m_selectCardInst.IsNecklaceUnLockEffect = false;
				}
			}
			else
			{
				this.m_selectCardInst.IsRingUnLockEffect = false;
			}
		}
		yield return new WaitForSeconds(this.m_fEffectTime);
		if (this.m_objLock)
		{
			this.m_objLock.SetActive(false);
		}
		if (this.m_strMessage.Length > 0)
		{
			NNotice.OpenNotice(this.m_strMessage);
		}
		UnityEngine.Object.DestroyObject(base.gameObject);
		yield break;
	}
}
