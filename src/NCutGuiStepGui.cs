/*
 * Drives a cutscene talk panel: it reveals text one space-separated word at a time and highlights
 * a set of 3D figures so the figure for the current step stands out. Start records each figure's
 * starting position and scale, and SelectLive3D tweens every figure toward or away from those
 * recorded bases. When a talk frame prefab is set, a copy is added as a child and SetText forwards
 * to that copy, so the copy's own Update shows the words. The skip and close actions call the cut
 * scene root GUI and director singletons, and close shuts the figures down through their
 * auto-destruct components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NCutGuiStepGui : NGuiBase
{
    public GameObject m_TalkFramePrefab = null;
    protected NCutGuiStepGui m_TalkFrameGui = null;

    public GameObject[] m_Live3DObjList = null;
    public GameObject m_NextBtn = null;

    public UILabel m_Text = null;
    public UILabel m_CardName = null;

    public AudioClip[] m_TalkSoundList = null;
    public TweenPosition m_TwPos = null;

    public bool m_FocusColor = true;

    private int     m_TalkPos = 0;
    private string[] m_TalkWordList = null;
    private float   m_UpdateTime = 0f;
    private bool    m_TextSound = false;
    private int     m_LastSelectLive3D = 0;
    private List<Vector3> m_PoseBaseList = null;
    private List<Vector3> m_ScaleBaseList = null;

    private bool    m_InitTalkBasePos = false;
    private Vector3 m_TalkBasePos = Vector3.zero;

    // Use this for initialization
    protected void Awake()
    {
        m_PoseBaseList = new List<Vector3>();
        m_ScaleBaseList = new List<Vector3>();
    }
    protected override void Start()
    {
        base.Start();

        if (m_TalkFramePrefab != null)
        {
            GameObject cloneObj = AddChild(this.gameObject, m_TalkFramePrefab, false);
            m_TalkFrameGui = cloneObj.GetComponent<NCutGuiStepGui>();
        }
        // One entry is added per slot, with zero position and unit scale for empty slots, so the
        // base lists stay index-aligned with m_Live3DObjList.
        for (int li = 0; li < m_Live3DObjList.Length; ++li)
        {
            GameObject jobj = m_Live3DObjList[li];
            if (jobj == null)
            {
                m_PoseBaseList.Add(Vector3.zero);
                m_ScaleBaseList.Add(Vector3.one);
            }
            else
            {
                m_PoseBaseList.Add(jobj.transform.localPosition);
                m_ScaleBaseList.Add(jobj.transform.localScale);
            }
        }

        // -1 matches no slot, so every figure starts shrunk, shifted and grayed.
        SelectLive3D(-1);
    }

    public virtual void Update()
    {
        UpdateCutSceneText();
    }

    // @note. GUI Close
    public virtual void OnClick_Close()
    {
        // The figures fade over the first close tween's duration, or over 0.3 seconds when there
        // is no close tween, so they match that tween's timing.
        float killTime = (m_CloseAlpahList != null && m_CloseAlpahList.Length > 0) ? m_CloseAlpahList[0].duration : 0.3f;
        foreach (GameObject jobj in m_Live3DObjList)
        {
            if (jobj == null)
                continue;

            NcAutoDestruct destr = jobj.GetComponent<NcAutoDestruct>();
            if (destr != null)
            {
                destr.m_fLifeTime = 0.01f;
                destr.m_fSmoothDestroyTime = killTime;
                destr.enabled = true;
            }
        }

        base.OnClick_Close();
    }
    public override void OnNotify_Close()
    {
        base.OnNotify_Close();
    }


    public void OnClick_SkipText()
    {
        if (m_TwPos != null)
        {
            // The resting position is captured on the first skip only. Later skips start
            // mid-tween, so capturing again would let the base drift.
            if (m_TwPos != null &&
                    m_InitTalkBasePos == false)
            {
                m_InitTalkBasePos = true;
                m_TalkBasePos = m_TwPos.transform.localPosition;
            }

            // Each skip replays a short nudge from 5 units down and left back to the resting
            // position.
            m_TwPos.from = m_TalkBasePos + new Vector3(-5f, -5f, 0f);
            m_TwPos.to = m_TalkBasePos;
            m_TwPos.tweenFactor = 0f;
            m_TwPos.enabled = true;
        }

        if(NSceneCutSceneRootGui.sm_Instance != null)
        {
            NSceneCutSceneRootGui.sm_Instance.ResetSkipTime();
        }
        if(NCutSceneDirector.sm_Instance != null)
        {
            NCutSceneDirector.sm_Instance.SkipCutText();
        }
    }

    public void SelectLive3D(int stepIdx)
    {
        // Reselecting the same step does nothing, but a negative index always reruns. An index
        // past the end of the list is stored and nothing else changes.
        if (m_LastSelectLive3D == stepIdx && stepIdx >= 0)
            return;
        m_LastSelectLive3D = stepIdx;
        if (m_Live3DObjList == null || stepIdx >= m_Live3DObjList.Length)
            return;

        for (int li = 0; li < m_Live3DObjList.Length; ++li)
        {
            GameObject jobj = m_Live3DObjList[li];
            if (jobj == null)
                continue;

            TweenScale ts = jobj.GetComponent<TweenScale>();
            if (ts != null)
            {
                ts.from = jobj.transform.localScale;
                if (stepIdx == li)
                {
                    ts.to = m_ScaleBaseList[li];
                }
                else
                {
                    // Unfocused figures shrink to 97% of their recorded scale.
                    ts.to = m_ScaleBaseList[li] * 0.97f;
                }
                ts.tweenFactor = 0f;
                ts.enabled = true;
            }
            TweenPosition tp = jobj.GetComponent<TweenPosition>();
            if (tp != null)
            {
                Vector3 basePos = m_PoseBaseList[li];
                float spoX = -50f;
                if (jobj.transform.parent != null)
                {
                    // The sideways shift is +50 when the parent's local x is positive and -50
                    // otherwise. For example, base (100, 0, 0) with a parent at x 200 gives an
                    // unfocused target of (150, -50, 0).
                    if (jobj.transform.parent.transform.localPosition.x > 0f)
                    {
                        spoX = 50f;
                    }
                }
                // Tweens start from the current position and scale, so a change of focus in the
                // middle of a tween continues from where the figure is.
                tp.from = jobj.transform.localPosition;
                if (stepIdx == li)
                {
                    tp.to = new Vector3(basePos.x, basePos.y, basePos.z);
                }
                else
                {
                    tp.to = new Vector3(basePos.x + spoX, basePos.y - 50f, basePos.z);
                }
                tp.tweenFactor = 0f;
                tp.enabled = true;
            }

            if (m_FocusColor)
            {
                Renderer[] rlist = jobj.GetComponentsInChildren<Renderer>();
                foreach (Renderer rder in rlist)
                {
                    if (rder.material != null)
                    {
                        // Reading rder.material gives each renderer its own material instance, so
                        // tinting one figure does not tint others that share the material.
                        rder.material.color = (stepIdx == li) ? UnityEngine.Color.white : UnityEngine.Color.gray;
                    }
                }
            }
        }
    }


    private void UpdateCutSceneText()
    {
        if (m_TalkWordList != null && m_TalkWordList.Length > 0)
        {
            float tulTime = 0.2f;
            if (NSceneCutSceneRootGui.sm_Instance != null)
            {
                tulTime = NSceneCutSceneRootGui.sm_Instance.m_TalkUpdateTime;
            }

            // One more word is shown each time the accumulated time reaches the interval. With "a
            // b c" and 0.2 seconds, the full text appears after about 0.6 seconds, and the finish
            // step runs on the next tick, at about 0.8 seconds.
            m_UpdateTime += UnityEngine.Time.deltaTime;
            if (m_UpdateTime < tulTime)
                return;
            m_UpdateTime = 0f;

            if (m_TalkPos < m_TalkWordList.Length)
            {
                m_TalkPos++;

                string linkTxt = string.Empty;
                // The label text is rebuilt from the first word on every tick, with each word
                // followed by a space.
                for (int wi = 0; wi < m_TalkPos; ++wi)
                {
                    string curTxt = m_TalkWordList[wi];
                    linkTxt += curTxt;
                    linkTxt += " ";
                }
                if (m_Text != null)
                {
                    m_Text.text = linkTxt;
                }


                if (m_TextSound &&
                        m_TalkSoundList != null &&
                        m_TalkSoundList.Length > 0)
                {
                    // When text sound is on, one clip is picked at random for each revealed word.
                    int tulIdx = UnityEngine.Random.Range(0, m_TalkSoundList.Length);
                    if (m_TalkSoundList[tulIdx] != null)
                    {
                        NAudioManager.sm_Instance.Play(m_TalkSoundList[tulIdx], UnityEngine.Vector3.zero, this.name);
                    }
                }
            }
            else
            {
                m_TalkWordList = null;
                OnFinishTalk();
            }
        }
    }
    private void OnFinishTalk()
    {

    }

    public void SetText(string text, string cardName, bool textSound)
    {
        if (m_TalkFrameGui != null)
        {
            m_TalkFrameGui.SetText(text, cardName, textSound);
            return;
        }

        // New text restarts the reveal. The label keeps its old content until the first new word
        // appears one interval later.
        m_TalkPos = 0;
        m_TalkWordList = null;
        m_TextSound = textSound;
        if (m_CardName != null)
        {
            m_CardName.text = cardName;
        }

        if (!string.IsNullOrEmpty(text))
        {
            m_TalkWordList = text.Split(' ');
        }
        else if (m_Text != null)
        {
            // Empty text has no words to reveal, so the label is cleared at once.
            m_Text.text = string.Empty;
        }
    }
}
