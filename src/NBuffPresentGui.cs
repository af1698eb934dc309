/*
 * Shows a buff label whose text is m_BuffString, with m_BuffPresentValue appended in parentheses
 * when it is nonzero, and lets callers recolor the label.
 */
using UnityEngine;

public class NBuffPresentGui : NGuiAttachment
{
    public string m_BuffString = string.Empty;
    public UILabel m_BuffLabel = null;
    public int m_BuffPresentValue = 0;

    private NBuffData m_BuffData = null;

    public NBuffData BuffData
    {
        set
        {
            m_BuffData = value;
            // Assigning BuffData refreshes the label only while the object itself is active; an
            // inactive object keeps its old text until UpdateBuffPresentGui is called.
            if (gameObject.activeSelf)
            {
                UpdateBuffPresentGui();
            }
        }
        get
        {
            return m_BuffData;
        }
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    public void UpdateBuffPresentGui()
    {
        if (m_BuffLabel != null && !string.IsNullOrEmpty(m_BuffString))
        {
            // For example, "Haste" with a value of 3 shows "Haste(3)", and a value of 0 shows just
            // "Haste".
            if (m_BuffPresentValue != 0)
            {
                m_BuffLabel.text = m_BuffString + "(" + m_BuffPresentValue + ")";
            }
            else
            {
                m_BuffLabel.text = m_BuffString;
            }
        }
    }

    public void SetTextColor(Color textColor)
    {
        if (m_BuffLabel != null)
        {
            m_BuffLabel.color = textColor;
        }
    }
}
