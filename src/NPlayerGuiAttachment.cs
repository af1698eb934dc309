/*
 * Keeps a GUI widget over an NPlayer. It projects the player's position plus an offset through the
 * camera rendering the player's layer into viewport space, then back through the camera rendering
 * this widget's layer. Start snaps the widget unconditionally. Update follows only the attached
 * axes each frame and keeps the others at their current world values. Either step does nothing
 * when the player or either camera is missing.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class NPlayerGuiAttachment : MonoBehaviour
{
    public NPlayer m_AttachPlayer;
    public bool m_AttachX;
    public bool m_AttachY;
    public Vector3 m_Offset = Vector3.zero;
    public bool m_UsePlayerCenter;

	public virtual void Start()
    {
        if(m_AttachPlayer != null)
        {
            Camera camRender = NGUITools.FindCameraForLayer(m_AttachPlayer.gameObject.layer);
            if(camRender == null)
            {
                return;
            }

            Camera camView = NGUITools.FindCameraForLayer(gameObject.layer);
            if(camView == null)
            {
                return;
            }

            Vector3 posRender = m_AttachPlayer.transform.position + GetOffset();
            Vector3 posView = camView.ViewportToWorldPoint(camRender.WorldToViewportPoint(posRender));
            posView.z = 0f;
            transform.position = posView;
        }
    }

    public virtual void Update()
    {
        if(m_AttachPlayer == null)
        {
            return;
        }

        Camera camRender = NGUITools.FindCameraForLayer(m_AttachPlayer.gameObject.layer);
        if(camRender == null)
        {
            return;
        }

        Camera camView = NGUITools.FindCameraForLayer(gameObject.layer);
        if(camView == null)
        {
            return;
        }

        Vector3 posRender = m_AttachPlayer.transform.position + GetOffset();
        Vector3 posView = camView.ViewportToWorldPoint(camRender.WorldToViewportPoint(posRender));
        if(!m_AttachX)
        {
            posView.x = transform.position.x;
        }

        if(!m_AttachY)
        {
            posView.y = transform.position.y;
        }

        posView.z = 0f;
        transform.position = posView;
    }

    /// <summary>
    /// With m_UsePlayerCenter set, half the player's height is added to the offset's y. A height of
    /// 2 and an offset of (0, 0.5, 0) give (0, 1.5, 0).
    /// </summary>
    private Vector3 GetOffset()
    {
        if(m_UsePlayerCenter)
        {
            Vector3 offsetTemp = m_Offset;
            offsetTemp.y += m_AttachPlayer.GetHeight()/2f;
            return offsetTemp;
        }

        return m_Offset;
    }
}
