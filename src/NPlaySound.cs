/*
 * Plays a sound through NAudioManager when a chosen trigger fires. The trigger is either an NGUI
 * event message (hover, press, click, select) or the Start or OnEnable lifecycle call, which run
 * PlayCo with the configured delay. Event triggers are gated by canPlay, which requires this
 * component and any attached UIButton to be enabled. Each play picks a clip from audioClipRandom,
 * subject to m_PlayChance. The AudioSource last returned by the manager is kept, so OnDestroy can
 * remove it when m_AutoDestroy is off.
 */
using System;
using System.Collections;

using UnityEngine;

public class NPlaySound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        Custom,
        Start,
        Enable,
    }

    public AudioClip[] audioClipRandom;                         // Audio clips

    /// <summary>
    /// Probability from 0 to 1 that a play goes ahead, applied only when audioClipRandom has more
    /// than one clip.
    /// </summary>
    public float m_PlayChance = 1.0f;

    public Trigger trigger;                             // Condition to trigger the audio notification
    public bool m_AutoDestroy = true;                   // Delegate the destruction of Playing Object
    [Range(0f, 1f)]
    public float volume = 1.0f;                         // Volume
    [Range(0f, 2f)]
    public float pitch  = 1.0f;                         // Pitch
    public float m_DelayTime = 0.0f;                    // 딜레이 시간
    public bool m_IgnoreTimeScale = false;              // timeScale의 영향을 받지 않게
    public bool m_CompulsionPlay = false;               // 강제로 플레이 시킨다( 안튼된 리소스가 사운드 나는 문제 때문에 적용 )

    private bool mIsOver                        = false;
    private AudioSource m_PlayAudio             = null;

    /// <summary>
    /// Whether the notification can currently play (not disabled).
    /// </summary>
    private bool canPlay
    {
        get
        {
            if (!enabled) return false;

            UIButton button = GetComponent<UIButton>();
            return (button == null || button.isEnabled);
        }
    }

	//------------------------------------------------------------------
    /// <summary>
    /// 소리를 위임했을 경우 파괴시킨다
    /// </summary>
	private void OnDestroy()
	{
        CancelInvoke("Play");

        if (m_AutoDestroy == false && m_PlayAudio != null &&
            m_PlayAudio.gameObject != null)
        {
            Destroy(m_PlayAudio.gameObject);
        }
	}

    //------------------------------------------------------------------
    /// <summary>
    /// 처음 트리거가 수행
    /// </summary>
    private void Start()
    {
        if (trigger == Trigger.Start)
        {
            StartCoroutine(PlayCo(m_DelayTime));
        }
    }

    //------------------------------------------------------------------
    /// <summary>
    /// On enable
    /// </summary>
    private void OnEnable()
    {
        if (trigger == Trigger.Enable)
        {
            StartCoroutine(PlayCo(m_DelayTime));
        }
    }

    //------------------------------------------------------------------
    /// <summary>
    /// Call a play sound
    /// </summary>
    void OnHover(bool isOver)
    {
        if (trigger == Trigger.OnMouseOver)
        {
            // Repeated hover states are ignored only for the OnMouseOver trigger; mIsOver is also
            // written by OnPress.
            if (mIsOver == isOver) return;
            mIsOver = isOver;
        }

        if (canPlay)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) ||
                (!isOver && trigger == Trigger.OnMouseOut))
            {
                PlaySound(GetAudioClupRandom(), Vector3.zero, pitch);
            }
        }
    }

    //------------------------------------------------------------------
    /// <summary>
    /// Call a play sound
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (trigger == Trigger.OnPress)
        {
            // Reuses mIsOver as the pressed state, so for the OnPress trigger a repeated press or
            // release message is dropped.
            if (mIsOver == isPressed) return;
            mIsOver = isPressed;
        }
        if (canPlay)
        {
            if ((isPressed && trigger == Trigger.OnPress) ||
                (!isPressed && trigger == Trigger.OnRelease))
            {
                PlaySound(GetAudioClupRandom(), Vector3.zero, pitch);
            }
        }
    }

    //------------------------------------------------------------------
    /// <summary>
    /// Call a play sound
    /// </summary>
    void OnClick()
	{
        bool compulsionPlay = m_CompulsionPlay;
        // With m_CompulsionPlay set, the click plays even when canPlay is false or the trigger is
        // not OnClick.
        if (compulsionPlay == false && canPlay && trigger == Trigger.OnClick)
        {
            compulsionPlay = true;
        }

        if (compulsionPlay)
        {
            PlaySound(GetAudioClupRandom(), Vector3.zero, pitch);
        }
	}

    //------------------------------------------------------------------
    void OnSelect(bool isSelected)
    {
        // A deselect always forwards as hover-out; a select forwards as hover-in only under the
        // controller control scheme.
        if (canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
            OnHover(isSelected);
    }

    //------------------------------------------------------------------
    public IEnumerator PlayCo(float waitTime)
    {
        // The first frame's delta is counted before any yield; with waitTime 0.5 and 0.25 s frames
        // the sum reaches 0.5 on the second pass. A zero or negative wait plays at once, and
        // canPlay is not checked on this path.
        if (waitTime > 0)
        {
            float procTime = 0.0f;

            while (true)
            {
                // Uses unscaled deltaTime when m_IgnoreTimeScale is set; otherwise scaled deltaTime,
                // so at timeScale 0 the wait never ends.
                procTime += m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

                if (procTime >= waitTime)
                {
                    break;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        PlaySound(GetAudioClupRandom(), Vector3.zero, pitch);

        yield return null;
    }

    
    //----------------------------------------------------------------------
    public void PlaySound(AudioClip clip, Vector3 pos, float pitch)
    {
		if (NAudioManager.sm_Instance != null)
		{
			// The name passed is the GameObject's; when there is no manager, m_PlayAudio keeps the
			// source from the previous play.
			m_PlayAudio = NAudioManager.sm_Instance.Play(clip, pos, pitch, name);
		}

    }
    //------------------------------------------------------------------
    /// <summary>
    /// 재생할 오디오 클립을 임의로 고른다
    /// </summary>
    private AudioClip GetAudioClupRandom()
    {
        AudioClip playClip = null;

        if (audioClipRandom == null)
        {
            return null;
        }
        
        //----------------------------------------------------------
        // AudioClip 갯수가 1개일 때
        if (audioClipRandom.Length == 1)
        {
            // A single clip is returned as is, bypassing m_PlayChance.
            return audioClipRandom[0];
        }

        float percent = UnityEngine.Random.Range(0.0f, 1.0f);
        // Random.Range for floats includes 1.0, so a chance of 1 always passes; a chance of 0.3
        // passes about 30% of the time.
        if (audioClipRandom.Length > 0 && percent <= m_PlayChance)
        {
            // The integer Range excludes its upper bound, so the index falls within 0 to Length -
            // 1; a null entry at that index yields null.
            int randomAudio = UnityEngine.Random.Range(0, audioClipRandom.Length);

            if (randomAudio < audioClipRandom.Length &&
                audioClipRandom[randomAudio] != null)
            {
                playClip = audioClipRandom[randomAudio];
            }
        }

        return playClip;
    }
	//------------------------------------------------------------------
}
//----------------------------------------------------------------------
// End of file
//----------------------------------------------------------------------
