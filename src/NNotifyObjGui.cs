/*
 * Shows one notification popup. InitNotify stores the type, text argument and slot from
 * NNotifyInven, fills the label and icon, and starts an entry slide placed by the slot.
 * OnNotify_ShowUp works in two steps: the first call switches to the close step and restarts the
 * slide plus a fade-out that begins after two seconds, and the next call closes the popup. Closing
 * first unregisters the popup from NNotifyInven so that the queue can reset its slot counter.
 * Clicking an unlock or achievement popup sets the session's target scene stage and asks the
 * manager to load it.
 */
using UnityEngine;

public class NNotifyObjGui : NGuiBase
{
	public UIWidget m_WgFrame = null;
	public UISprite m_Icon = null;
	public UILabel m_Str = null;
	public TweenAlpha m_TwAlpha = null;
	public TweenPosition m_TwPos = null;

	protected NNotifyInven.NNotifyType m_NotifyType = NNotifyInven.NNotifyType.UserLevelUp;
	protected string m_String = null;
	/// <summary>
	/// False during entry. It becomes true after the first OnNotify_ShowUp call, which changes both
	/// the tween path in SetTwPos and what the next OnNotify_ShowUp call does.
	/// </summary>
	protected bool m_CloseStep = false;
	/// <summary>
	/// Slot number supplied by NNotifyInven, in the range 0 to 4.
	/// </summary>
	protected int m_Ordering = 0;

	protected override void Start()
	{
		base.Start();

		m_CloseStep = false;
	}

	public override void OnNotify_Close()
	{
		if (null != NNotifyInven.sm_Instance)
		{
			// Unregistering before the base close lets NNotifyInven see an empty list and restart
			// slot numbering.
			NNotifyInven.sm_Instance.ClearNotifyObj(this);
		}

		base.OnNotify_Close();
	}

	public void OnNotify_ShowUp()
	{
		if (m_CloseStep)
		{
			OnNotify_Close();
		}
		else
		{
			m_CloseStep = true;

			SetTwPos();

			// 둘다 실행
			if (null != m_TwAlpha)
			{
				// Fades from fully opaque to fully transparent, with the fade starting two seconds
				// later. Setting tweenFactor to zero restarts the fade from its beginning.
				m_TwAlpha.from = 1.0f;
				m_TwAlpha.to = 0.0f;
				m_TwAlpha.delay = 2.0f;
				m_TwAlpha.tweenFactor = 0.0f;
				m_TwAlpha.enabled = true;
			}

		}
	}

	public void OnClick_Notify()
	{
		// Level-up, card-max, item-combine and adventure-clear popups have no case here, so clicks
		// on them do nothing.
		switch (m_NotifyType)
		{
			case NNotifyInven.NNotifyType.OpenInfiTower:
			{
				if(null != NSession.sm_Session)
				{
					// The destination is set first, and then the load is requested. If no session
					// exists, the load is still requested.
					NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_InfiniteSelect;
				}

				if(null != NManagerBase.sm_BaseInstance)
				{
					NManagerBase.sm_BaseInstance.LoadToSceneStage();
				}
			}
			break;
			case NNotifyInven.NNotifyType.OpenPvp:
			{
				if(null != NSession.sm_Session)
				{
					NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Challenge;
				}

				if(null != NManagerBase.sm_BaseInstance)
				{
					NManagerBase.sm_BaseInstance.LoadToSceneStage();
				}
			}
			break;
			case NNotifyInven.NNotifyType.OpenDaily:
			{
				if (null != NSession.sm_Session)
				{
					NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Daily;
				}

				if (null != NManagerBase.sm_BaseInstance)
				{
					NManagerBase.sm_BaseInstance.LoadToSceneStage();
				}
			}
			break;
			case NNotifyInven.NNotifyType.OpenRaid:
			{
				if (null != NSession.sm_Session)
				{
					NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Raid;
				}

				if (null != NManagerBase.sm_BaseInstance)
				{
					NManagerBase.sm_BaseInstance.LoadToSceneStage();
				}
			}
			break;

			case NNotifyInven.NNotifyType.Achievement:
			{
				if (null != NSession.sm_Session)
				{
					// Achievement popups lead to the lobby stage.
					NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
				}

				if (null != NManagerBase.sm_BaseInstance)
				{
					NManagerBase.sm_BaseInstance.LoadToSceneStage();
				}
			}
			break;
		}		
	}

	public void InitNotify(NNotifyInven.NNotifyType notifyType, string str, int ordering)
	{
		m_NotifyType = notifyType;
		m_String = str;
		m_Ordering = ordering;

		if (null != m_Str)
		{
			// Both are cleared first, so a type with no case below shows an empty label and icon.
			m_Str.text = string.Empty;
		}

		if (null != m_Icon)
		{
			m_Icon.spriteName = string.Empty;
		}

		switch(m_NotifyType)
		{
			// 문구 변경
			case NNotifyInven.NNotifyType.UserLevelUp:
			{
				if (null != m_Str)
				{
					// Formats the text with the user's current level; the stored string is ignored
					// for this type.
					m_Str.text = string.Format(NUtil.Localize("Notify_UserLevelUp"), NUserInstance.sm_Instance.UserLevel);
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.OpenInfiTower:
			{
				if (null != m_Str)
				{
					m_Str.text = NUtil.Localize("Notify_UnLock_SkyTower");
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.OpenPvp:
			{
				if (null != m_Str)
				{
					m_Str.text = NUtil.Localize("Notify_UnLock_Pvp");
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.OpenDaily:
			{
				if (null != m_Str)
				{
					m_Str.text = NUtil.Localize("Notify_UnLock_Daily");
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.OpenRaid:
			{
				if (null != m_Str)
				{
					m_Str.text = NUtil.Localize("Notify_UnLock_Raid");
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.CardLevelMax:
			{
				if (null != m_Str)
				{
					// Uses fixed text; the stored string is not used.
					m_Str.text = NUtil.Localize("Lobby_Notify_CardLevelMax");
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.ItemCombine:
			{
				if (null != m_Str)
				{
					// The string passed to AddNotify fills the argument of the localized format
					// string.
					m_Str.text = string.Format(NUtil.Localize("Notify_Item_Combine"), m_String);
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;

			case NNotifyInven.NNotifyType.ClearAdv_Easy:
			{
				if (null != m_Str)
				{
					m_Str.text = string.Format(NUtil.Localize("Notify_Clear_Adv_Easy"), m_String);
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.ClearAdv_Normal:
			{
				if (null != m_Str)
				{
					m_Str.text = string.Format(NUtil.Localize("Notify_Clear_Adv_Normal"), m_String);
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.ClearAdv_Epic:
			{
				if (null != m_Str)
				{
					m_Str.text = string.Format(NUtil.Localize("Notify_Clear_Adv_Epic"), m_String);
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
			case NNotifyInven.NNotifyType.Achievement:
			{
				if (null != m_Str)
				{
					m_Str.text = string.Format(NUtil.Localize("Notify_Achievement"), m_String);
				}

				if (null != m_Icon)
				{
					m_Icon.spriteName = "spCheck01";
				}
			}
			break;
		}

		// Called while m_CloseStep is still false, so the entry path is used.
		SetTwPos();
	}

	private void SetTwPos()
	{
		if (null == m_TwPos)
			return;

		// Both tween ends start from the frame's current local position. m_WgFrame must be
		// assigned whenever m_TwPos is.
		Vector3 from = m_WgFrame.transform.localPosition;
		Vector3 to = m_WgFrame.transform.localPosition;
		// Each step adds a 5-unit gap between popups.
		float fWidth = m_WgFrame.width + 5.0f;
		float fHeight = m_WgFrame.height + 5.0f;
		// sign_x selects the vertical row and sign_y a horizontal column for every five slots.
		// With the slots 0 to 4 that NNotifyInven hands out, sign_y is always 0.
		float sign_x = m_Ordering % 5;
		float sign_y = Mathf.Floor(m_Ordering / 5);

		if (m_CloseStep)
		{
			// When closing, the popup slides a further quarter width left from where the frame
			// sits now, after a 2 second delay.
			to.x -= fWidth / 4.0f;
		}			
		else
		{
			// Example: a 200 by 60 frame at slot 3 gives steps of 205 and 65, so the popup is
			// placed 195 units up and slides 51.25 units left.
			from.x -= fWidth * sign_y;
			to.x -= fWidth * sign_y + fWidth / 4.0f;
			to.y += fHeight * sign_x;
			from.y += fHeight * sign_x;
		}			

		m_TwPos.from = from;
		m_TwPos.to = to;
		if(true == m_CloseStep)
		{
			m_TwPos.delay = 2.0f;
		}
		else
		{
			m_TwPos.delay = 0.0f;
		}		
		// Resetting tweenFactor restarts the tween from its start point.
		m_TwPos.tweenFactor = 0.0f;
		m_TwPos.enabled = true;
	}
}
