/*
 * Shows one emotion of a card as a list entry: its icon, localized name, trigger chance, required
 * level, active state, buff text, trigger condition and, when the card model has a matching clip,
 * a voice preview button. The owner must set CardInst and ActiveCardCnt before CardEmotion,
 * because the CardEmotion setter redraws everything at once and reads both. While a preview plays,
 * Update counts elapsed time against the clip length and then restores the play button color,
 * which also lets OnClick_PlayVoice play again.
 */
using UnityEngine;

#region NCardEmotionObj
public class NCardEmotionObj : MonoBehaviour
{
	public UISprite m_SpEmotionIcon;
	public UILabel m_TxEmotion;
	public UILabel m_TxBuff;
	public UILabel m_TxChancePersent;
	public UILabel m_TxLevel;
	public UILabel m_TxBuffActive;
	public UILabel m_TxCondition;

	public GameObject m_NoNeedFrame;
	public GameObject m_NeedFrame;

	public GameObject m_VoiceGroup;
	public UISprite m_BtnVoicePlay;
	/// <summary>
	/// Length in seconds of the clip now playing; any value above zero means a preview is running.
	/// </summary>
	protected float m_VoiceDuration;
	protected float m_ProcTime;

	public UIDragScrollView m_btnDrag;

	private AudioClip m_VoiceClip;

	protected NCardEmotionData.NCardEmotion m_CardEmotion;
	public NCardEmotionData.NCardEmotion CardEmotion
	{
		set
		{
			m_CardEmotion = value;
			// Assigning null stores it but leaves the labels showing the previous emotion.
			if (m_CardEmotion != null)
			{
				UpdateCardEmotionObj();
			}
		}
		get { return m_CardEmotion; }
	}

	protected int	m_ActiveCardCnt;
	public int		ActiveCardCnt
	{
		set
		{
			m_ActiveCardCnt = value;
		}
		get { return m_ActiveCardCnt; }
	}

	protected NCardInstance m_CardInst;
	public NCardInstance CardInst
	{
		set
		{
			m_CardInst = value;
		}
		get { return m_CardInst; }
	}

	protected NBuffInstance m_BuffInst;

	private void Start()
	{
		if (m_btnDrag != null)
		{
			// Since OnDrag is called only when the top UIDragScrollView is clicked among the overlapped UIDragScrollView, 
			// a reference is obtained from the top UIDragScrollView.
			var root_drag = GetComponent<UIDragScrollView>();
			if (root_drag != null)
			{
				m_btnDrag.scrollView = root_drag.scrollView;
			}
		}
	}

	private void Update()
	{
		if(m_VoiceDuration>0)
		{
			m_ProcTime += Time.deltaTime;
			if(m_ProcTime>=m_VoiceDuration)
			{
				m_VoiceDuration = 0;
				m_ProcTime = 0;

				if(m_BtnVoicePlay!=null)
				{
					m_BtnVoicePlay.color = Color.white;
				}
			}
		}
	}

	private void UpdateCardEmotionObj()
	{
		if (m_CardEmotion == null) return;

		if (m_SpEmotionIcon != null)
		{
			var tempEmotion = m_CardEmotion.m_Emotion;
			m_SpEmotionIcon.spriteName = string.Format("emo_{0}", tempEmotion.ToString());
		}

		if (m_TxEmotion != null)
		{
			m_TxEmotion.text = NUtil.Localize(string.Format("emo_{0}", m_CardEmotion.m_Emotion.ToString()));
		}

		if (m_TxChancePersent != null)
		{
			// Chance is a fraction: 0.255 becomes FloorToInt(25.5) = 25 and shows as 25%.
			m_TxChancePersent.text = string.Format("{0}%", Mathf.FloorToInt(m_CardEmotion.m_Chance * 100f));
		}

		var bActiveEmotion = false;
		if (m_TxBuffActive != null)
		{
			// The emotion counts as active only when at least one linked card is in the deck and
			// this card has reached the emotion's level. The flag is set only inside this block,
			// so without m_TxBuffActive the buff text stays gray.
			if (ActiveCardCnt > 0 && m_CardInst != null && m_CardInst.Level >= m_CardEmotion.m_Level)
			{
				var ActiveLabel = NUtil.Localize("emotion_active");
				if (ActiveCardCnt > 0)
				{
					m_TxBuffActive.text = string.Format("{0} +{1}", ActiveLabel, ActiveCardCnt);
				}
				else
				{
					m_TxBuffActive.text = ActiveLabel;
				}

				m_TxBuffActive.color = Color.green;

				bActiveEmotion = true;
			}
			else
			{
				m_TxBuffActive.text = NUtil.Localize("emotion_inactive");
				m_TxBuffActive.color = Color.gray;

				bActiveEmotion = false;
			}
		}

		if (m_TxLevel != null)
		{
			m_TxLevel.text = string.Format("Lv.{0}", m_CardEmotion.m_Level);
			// Below the required level the level text turns red and the buff text is drawn gray.
			if (m_CardInst != null && m_CardInst.Level < m_CardEmotion.m_Level)
			{
				m_TxLevel.color = Color.red;
				bActiveEmotion = false;
			}
		}

		if(m_CardEmotion.m_Buff != null)
		{
			if (m_TxBuff != null)
			{
				// The stack count passed is at least 1: with 0 active cards Clamp(0, 1, 0) gives
				// 1, and with 3 it gives 3.
				m_TxBuff.text = m_CardEmotion.m_Buff.GetBuffTypeDesc(1, 0, 0, Mathf.Clamp(ActiveCardCnt, 1, ActiveCardCnt), true);
				m_TxBuff.color = bActiveEmotion ? Color.green : Color.gray;
			}
		}
		else
		{
			if (m_TxBuff != null)
				m_TxBuff.text = string.Empty;
		}

		if (m_TxCondition != null)
		{
			switch (m_CardEmotion.m_Emotion)
			{
				// Only these six emotions have their own condition text, matching the six voice
				// slots of NModelEmotion; every other value shares one generic label.
				case NEmotion.IdleTalk:
				case NEmotion.PartnerDie:
				case NEmotion.PartnerIn:
				case NEmotion.ClearWave:
				case NEmotion.Go:
				case NEmotion.Fear:
					m_TxCondition.text = NUtil.Localize(string.Format("emo_con_{0}", m_CardEmotion.m_Emotion.ToString()));
					break;
				default:
					m_TxCondition.text = NUtil.Localize("Label_Emotion_Active");
					break;
			}
		}

		// The voice clip comes from the card's model prefab; if the prefab or its NModelEmotion is
		// missing, m_VoiceClip keeps whatever it held before.
		string modelPath = m_CardInst.CardData.GetModelPath();
		GameObject modelGo = AssetLoader.LoadAsset<GameObject>(modelPath, true, GameLoad.CachingType.Mortality_LoadStep);
		if (modelGo != null)
		{
			NModelEmotion modelEmotion = modelGo.GetComponent<NModelEmotion>();
			if (modelEmotion != null)
			{
				m_VoiceClip = modelEmotion.GetEmotionVoiceClip(m_CardEmotion.m_Emotion);
			}
		}

		if(m_VoiceGroup != null)
		{
			m_VoiceGroup.SetActive(m_VoiceClip != null);
		}
	}

	public void OnClick_PlayVoice()
	{
		// Clicks during playback are ignored so the clip cannot overlap itself.
		if(m_VoiceDuration>0)
		{
			return;
		}

		if (m_VoiceClip != null && NAudioManager.sm_Instance != null)
		{
			NAudioManager.sm_Instance.Play(m_VoiceClip, null, "NCardEmotionObj");
			m_VoiceDuration = m_VoiceClip.length;
			m_ProcTime = 0;

			if (m_BtnVoicePlay != null)
			{
				m_BtnVoicePlay.color = Color.gray;
			}
		}
	}
}
#endregion
