/*
 * Plays the fade, move and scale transition used when the world map changes chapter, in either a
 * covering or an uncovering direction. SetChapterChangePresent records the direction in m_Covering
 * and restarts the three tweens. OnNotify_EndOfVisible then reads the same flag: it hides the
 * object, or, while covering, asks for chapter data and tells whichever scene root exists that the
 * transition ended. In each notification the story scene root is checked before the adventure one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLoad;

public class NWorldChapterChangePresentGui : MonoBehaviour
{
    public int m_ToChapter;
    public Vector2[] m_ToPosList;
    public TweenAlpha m_TwAlpha;
    public TweenPosition m_TwPos;
    public TweenScale m_TwScale;
    public Vector3 m_FromScale;
    public Vector3 m_ToScale;

    protected bool m_Covering;

    public bool Covering { get { return m_Covering; } }

	void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Covering runs alpha from 0 to 1, position from the chapter's offset to the origin and scale
    /// from m_ToScale to m_FromScale; uncovering reverses each pair. With skipIn the tweens start
    /// at factor 1, already in their end state.
    /// </summary>
    public void SetChapterChangePresent(bool covering, bool skipIn = false)
    {
        gameObject.SetActive(true);
        m_Covering = covering;

        if (m_TwAlpha != null)
        {
            m_TwAlpha.from = (m_Covering == true) ? 0.0f : 1.0f;
            m_TwAlpha.to = (m_Covering == true) ? 1.0f : 0.0f;
            if (skipIn == true)
                m_TwAlpha.tweenFactor = 1.0f;
            else
                m_TwAlpha.tweenFactor = 0.0f;
            m_TwAlpha.enabled = true;
        }

        if (m_TwPos != null)
        {
            Vector3 toPos = Vector3.zero;
            // If m_ToChapter falls outside m_ToPosList, the offset stays at zero and the position
            // tween does not move.
            if (m_ToPosList != null && m_ToChapter >= 0 && m_ToChapter < m_ToPosList.Length)
                toPos = m_ToPosList[m_ToChapter];
            m_TwPos.from = (m_Covering == true) ? toPos : Vector3.zero;
            m_TwPos.to = (m_Covering == true) ? Vector3.zero : toPos;
            if (skipIn == true)
                m_TwPos.tweenFactor = 1.0f;
            else
                m_TwPos.tweenFactor = 0.0f;
            m_TwPos.enabled = true;
        }

        if (m_TwScale != null)
        {
            m_TwScale.from = (m_Covering == true) ? m_ToScale : m_FromScale;
            m_TwScale.to = (m_Covering == true) ? m_FromScale : m_ToScale;
            if (skipIn == true)
                m_TwScale.tweenFactor = 1.0f;
            else
                m_TwScale.tweenFactor = 0.0f;
            m_TwScale.enabled = true;
        }
    }

    /// <summary>
    /// After an optional delay it notifies the scene root, but only while covering; a waitTime of
    /// zero or less skips the wait.
    /// </summary>
    IEnumerator WaitChapterChangePresentCo(float waitTime)
    {
        if ( waitTime > 0.0f )
            yield return new WaitForSeconds(waitTime);

        if (m_Covering == true)
        {
            if (NSceneStoryRootGui.sm_Instance != null)
                NSceneStoryRootGui.sm_Instance.OnNotify_ChapterChangePresent(true);
            else if (NSceneAdventureRootGui.sm_Instance != null)
                NSceneAdventureRootGui.sm_Instance.OnNotify_ChapterChangePresent(true);
        }

        yield return null;
    }

    /// <summary>
    /// When uncovering, the object only hides itself. When covering, a request call that returns
    /// true leaves the scene root un-notified here, and a false result notifies it at once.
    /// </summary>
    public virtual void OnNotify_EndOfVisible()
    {
        if (m_Covering == false)
        {
            gameObject.SetActive(false);
            return;
        }

        bool needToRequest = false;
        if (NSceneStoryRootGui.sm_Instance != null)
        {
            if (NStoryInven.sm_Instance != null)
                needToRequest = NStoryInven.sm_Instance.Request_AdventureStoryInfo();
        }
        else if (NSceneAdventureRootGui.sm_Instance != null
              && NUserInstance.sm_Instance != null)
        {
            needToRequest = NUserInstance.sm_Instance.Request_AdventureCrystalInfo(NUserInstance.sm_Instance.LastChapter, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);
        }
        if (needToRequest == false)
        {
            if (NSceneStoryRootGui.sm_Instance != null)
                NSceneStoryRootGui.sm_Instance.OnNotify_ChapterChangePresent(true);
            else if (NSceneAdventureRootGui.sm_Instance != null)
                NSceneAdventureRootGui.sm_Instance.OnNotify_ChapterChangePresent(m_Covering);
        }
    }
}
