/*
 * Holds one voice clip per voiced emotion on a card model prefab, set in the Inspector, and
 * returns the clip for a given emotion.
 */
using UnityEngine;

public class NModelEmotion : MonoBehaviour
{
	[Header("Emotion IdleTalk")]
	public AudioClip m_IdleTalk = null;
	[Header("Emotion PartnerDie")]
	public AudioClip m_PartnerDie = null;
	[Header("Emotion PartnerIn")]
	public AudioClip m_PartnerIn = null;
	[Header("Emotion ClearWave")]
	public AudioClip m_ClearWave = null;
	[Header("Emotion Go")]
	public AudioClip m_Go = null;
	[Header("Emotion Fear")]
	public AudioClip m_Fear = null;

	void Start()
	{
	}

	public AudioClip GetEmotionVoiceClip(NEmotion emotion)
	{
		// Emotions without a slot, and slots left empty, return null, which NCardEmotionObj treats
		// as having no voice.
		AudioClip clip = null;
		switch (emotion)
		{
			case NEmotion.IdleTalk:
				clip = m_IdleTalk;
				break;
			case NEmotion.PartnerDie:
				clip = m_PartnerDie;
				break;
			case NEmotion.PartnerIn:
				clip = m_PartnerIn;
				break;
			case NEmotion.ClearWave:
				clip = m_ClearWave;
				break;
			case NEmotion.Go:
				clip = m_Go;
				break;
			case NEmotion.Fear:
				clip = m_Fear;
				break;
		}

		return clip;
	}
}
