/*
 * Extends the detail-screen root GUI with a second inventory panel that tweens together with the
 * main one. SetDetailMode restarts each tween from factor 0 and picks its direction by mode. The
 * default mode fades and slides both inventory panels out and fades the menu in. Item mode
 * reverses all of these, sets the menu toggle to match and plays a menu sound.
 */
using System.Linq;
using UnityEngine;

public class NTSceneDetailRootGui : NSceneDetailRootGui
{
    public TweenAlpha       m_UnderItemInvenTwAlpha;
    public TweenPosition    m_UnderItemInvenTwPos;
    /// <summary>
    /// In and out ends for m_UnderItemInvenTwPos; the mode decides which end is the start.
    /// </summary>
    public Vector3          m_UnderItemInvenInPos;
    public Vector3          m_UnderItemInvenOutPos;

    protected override void Start()
    {
        base.Start();
    }

    public override void SetDetailMode ( NDetailManager.DetailMode detailMode )
    {
        // Any mode other than these two matches no case and changes nothing.
        switch (detailMode)
        {
            // 인벤을 나가고 나머지를 표시한다.
            case NDetailManager.DetailMode.DetailMode_Def:
                if (m_ItemInvenTwAlpha != null)
                {
                    // Resetting tweenFactor to 0 before enabling restarts the tween from its from
                    // value, even if it already finished, so every mode change animates.
                    m_ItemInvenTwAlpha.tweenFactor = 0.0f;
                    m_ItemInvenTwAlpha.from = 1.0f;
                    m_ItemInvenTwAlpha.to = 0.0f;
                    m_ItemInvenTwAlpha.enabled = true;
                }
                if (m_ItemInvenTwPos != null)
                {
                    m_ItemInvenTwPos.tweenFactor = 0.0f;
                    // In the default mode the panel slides from the in position to the out
                    // position; item mode swaps the ends.
                    m_ItemInvenTwPos.from = m_ItemInvenInPos;
                    m_ItemInvenTwPos.to = m_ItemInvenOutPos;
                    m_ItemInvenTwPos.enabled = true;
                }
                if (m_MenuTwAlpha != null)
                {
                    m_MenuTwAlpha.tweenFactor = 0.0f;
                    m_MenuTwAlpha.from = 0.0f;
                    m_MenuTwAlpha.to = 1.0f;
                    m_MenuTwAlpha.enabled = true;
                }

                // The under-inventory panel mirrors the main inventory panel in both modes.
                if (m_UnderItemInvenTwAlpha != null)
                {
                    m_UnderItemInvenTwAlpha.tweenFactor = 0.0f;
                    m_UnderItemInvenTwAlpha.from = 1.0f;
                    m_UnderItemInvenTwAlpha.to = 0.0f;
                    m_UnderItemInvenTwAlpha.enabled = true;
                }
                if (m_UnderItemInvenTwPos != null)
                {
                    m_UnderItemInvenTwPos.tweenFactor = 0.0f;
                    m_UnderItemInvenTwPos.from = m_UnderItemInvenInPos;
                    m_UnderItemInvenTwPos.to = m_UnderItemInvenOutPos;
                    m_UnderItemInvenTwPos.enabled = true;
                }

                if (m_MenuToggle)
                {
                    // The toggle is false in the default mode and true in item mode, the mode in
                    // which the inventory fades in.
                    m_MenuToggle.value = false;
                }
                { /// Audio play
                    // The default mode plays the second menu sound and needs at least two entries,
                    // while item mode plays the first and needs one. With a single sound, only
                    // item mode plays.
                    if (NAudioManager.sm_Instance != null && m_MenuSounds.Length >= 2)
                    {
                        NAudioManager.sm_Instance.Play(m_MenuSounds[1], Vector3.zero, this.name);
                    }
                }
                break;
            // 인벤을 표시하고 나머지를 숨긴다.
            case NDetailManager.DetailMode.DetailMode_Item:
                if (m_ItemInvenTwAlpha != null)
                {
                    m_ItemInvenTwAlpha.tweenFactor = 0.0f;
                    m_ItemInvenTwAlpha.from = 0.0f;
                    m_ItemInvenTwAlpha.to = 1.0f;
                    m_ItemInvenTwAlpha.enabled = true;
                }
                if (m_ItemInvenTwPos != null)
                {
                    m_ItemInvenTwPos.tweenFactor = 0.0f;
                    m_ItemInvenTwPos.from = m_ItemInvenOutPos;
                    m_ItemInvenTwPos.to = m_ItemInvenInPos;
                    m_ItemInvenTwPos.enabled = true;
                }
                if (m_MenuTwAlpha != null)
                {
                    m_MenuTwAlpha.tweenFactor = 0.0f;
                    m_MenuTwAlpha.from = 1.0f;
                    m_MenuTwAlpha.to = 0.0f;
                    m_MenuTwAlpha.enabled = true;
                }

                if (m_UnderItemInvenTwAlpha != null)
                {
                    m_UnderItemInvenTwAlpha.tweenFactor = 0.0f;
                    m_UnderItemInvenTwAlpha.from = 0.0f;
                    m_UnderItemInvenTwAlpha.to = 1.0f;
                    m_UnderItemInvenTwAlpha.enabled = true;
                }
                if (m_UnderItemInvenTwPos != null)
                {
                    m_UnderItemInvenTwPos.tweenFactor = 0.0f;
                    m_UnderItemInvenTwPos.from = m_UnderItemInvenOutPos;
                    m_UnderItemInvenTwPos.to = m_UnderItemInvenInPos;
                    m_UnderItemInvenTwPos.enabled = true;
                }

                if (m_MenuToggle)
                {
                    m_MenuToggle.value = true;
                }
                { /// Audio play
                    if (NAudioManager.sm_Instance != null && m_MenuSounds.Length >= 1)
                    {
                        NAudioManager.sm_Instance.Play(m_MenuSounds[0], Vector3.zero, this.name);
                    }
                }
                break;
        }
    }   
}
