using UnityEngine;

public class NGoogleBtn : MonoBehaviour
{
    public UISprite m_GoogleIcon;
    public UISprite m_Btn;
    public UILabel m_label;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Layout is redone on every OnGUI call, so edits in the inspector are always overridden.
    /// </summary>
    void OnGUI()
    {
        if (m_GoogleIcon == null || m_Btn == null || m_label == null)
        {
            return;
        }

        //GoogleIcon / Btn / label의 정렬을 기본값 TopLeft로 맞춘다.
        m_GoogleIcon.pivot = UIWidget.Pivot.TopLeft;
        m_Btn.pivot = UIWidget.Pivot.TopLeft;
        m_label.pivot = UIWidget.Pivot.Left;

        //GoogleIcon의 height는 m_Btn의 height와 같고, width는 height와 같다.
        m_GoogleIcon.height = m_Btn.height;
        m_GoogleIcon.width = m_GoogleIcon.height;

        //m_GoogleIcon start 위치는 m_Btn과 같다.
        m_GoogleIcon.gameObject.transform.localPosition = m_Btn.gameObject.transform.localPosition;

        //m_Label은 GoogleIcon x 시작점 + m_GoogleIcon.Width를 시작점으로 한다.
        Vector3 labelPos = m_label.gameObject.transform.localPosition;
        labelPos.x = m_GoogleIcon.gameObject.transform.localPosition.x + m_GoogleIcon.width;
        // The label uses a Left pivot, so y = -height/2 centres it against the top-left-pivoted
        // button.
        labelPos.y = -(m_GoogleIcon.height)/2;
        m_label.gameObject.transform.localPosition = labelPos;

        //m_Btn의 width는 GoogleIcon의 width + label의 width + Margin
        m_Btn.width = m_GoogleIcon.width + m_label.width + (int)(m_GoogleIcon.width * 0.23f);
    }

    public void SetEnable(bool value)
    {
        if (m_Btn == null)
        {
            return;
        }

        UIButton[] buttons = m_Btn.GetComponents<UIButton>();
        foreach (UIButton button in buttons)
        {
            button.isEnabled = value;
        }
    }

    public void SetText(string value)
    {
        if (m_label != null)
        {
            m_label.text = value;
        }
    }

    public float DpToPx(float dp)
    {
        // 160 dpi is the density where one dp equals one pixel. This returns 0 when Screen.dpi is
        // unknown, and PxToDp then divides by zero.
        float scale = Screen.dpi / 160f;
        float px = dp * scale;
        return px;
    }

    public float PxToDp(float px)
    {
        float scale = Screen.dpi / 160f;
        float dp = px / scale;
        return dp;
    }
}
