/*
 * Keeps a GUI widget over a scene object. It projects the object's world position plus m_Offset to
 * viewport space through the camera that renders the object's layer, then back to world space
 * through the camera that renders this widget's layer. Start snaps the widget once, and only when
 * an axis is attached. LateUpdate repeats the projection every frame after an optional timed
 * drift. The target comes from FindAttachNode, and m_RenderFrame is shown or hidden by whether the
 * projected point is accepted.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class NGuiAttachment : MonoBehaviour
{
    public GameObject m_AttachObj;
    public Vector3 m_Offset = Vector3.zero;
    public bool m_AttachX;
    public bool m_AttachY;
    public Vector3 m_Velocity;
    public float m_WaitTime;
    public string[] m_AttachNodeNameList;
    public GameObject m_RenderFrame;

    /// <summary>
    /// Exposes the resolved target so callers can set it directly, which skips the name search
    /// while it stays non-null.
    /// </summary>
    public GameObject AttachNode
    {
        get { return m_AttachNode; }
        set { m_AttachNode = value; }
    }

    protected float m_WaitedTime = 0f;
    protected GameObject m_AttachNode;

    protected virtual void Start()
    {
        if(m_AttachX || m_AttachY)
        {
            FindAttachNode();
            if(m_AttachNode != null)
            {
                Camera camRender = NGUITools.FindCameraForLayer(m_AttachNode.gameObject.layer);
                if(camRender == null)
                {
                    return;
                }

                Camera camView = NGUITools.FindCameraForLayer(gameObject.layer);
                if(camView == null)
                {
                    return;
                }

                // Both cameras must exist; if either layer has no camera, Start leaves the
                // position untouched.
                Vector3 posRender = m_AttachNode.transform.position + m_Offset;
                Vector3 posView = camView.ViewportToWorldPoint(camRender.WorldToViewportPoint(posRender));
                posView.z = 0f;
                transform.position = posView;
            }
        }
    }

    /// <summary>
    /// The first non-empty name found under m_AttachObj wins. With no names, m_AttachObj itself is
    /// the target. If names exist but none resolve, the last lookup's result is left in
    /// m_AttachNode.
    /// </summary>
    protected void FindAttachNode()
    {
        if(m_AttachObj == null)
        {
            return;
        }

        if(m_AttachNodeNameList != null && m_AttachNodeNameList.Length > 0)
        {
            for(int i = 0; i < m_AttachNodeNameList.Length; ++i)
            {
                string nameTemp = m_AttachNodeNameList[i];
                if(!string.IsNullOrEmpty(nameTemp))
                {
                    m_AttachNode = NUtil.FindGameObjectInChild(m_AttachObj, nameTemp);
                    if(m_AttachNode != null)
                    {
                        return;
                    }
                }
            }
        }
        else
        {
            m_AttachNode = m_AttachObj;
        }
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Runs in LateUpdate so the widget follows the target after the target's own Update has moved
    /// it this frame.
    /// </summary>
    void LateUpdate()
    {
        UpdateGuiAttachment();
    }

    public virtual void UpdateGuiAttachment()
    {
        float fDeltaTime = Time.unscaledDeltaTime;
        // m_WaitedTime gathers unscaled time until m_WaitTime is reached, then the widget drifts by
        // m_Velocity per second. The drift only survives on axes that are not attached, because
        // attached axes are overwritten below.
        if(m_WaitedTime < m_WaitTime)
        {
            m_WaitedTime += fDeltaTime;
        }
        else
        {
            Vector3 pos = transform.localPosition;
            pos += m_Velocity * fDeltaTime;
            transform.localPosition = pos;
        }

        // The search is retried every frame while no node is resolved, so a child that appears
        // later is still picked up.
        if(m_AttachNode == null)
        {
            FindAttachNode();
        }

        // Until a named child resolves, the widget tracks m_AttachObj itself.
        GameObject node = m_AttachNode;
        if(node == null)
        {
            node = m_AttachObj;
        }

        if(node == null)
        {
            return;
        }

        Camera camRender = NGUITools.FindCameraForLayer(node.gameObject.layer);
        if(camRender == null)
        {
            return;
        }

        Camera camView = NGUITools.FindCameraForLayer(gameObject.layer);
        if(camView == null)
        {
            return;
        }

        Vector3 posRender = node.transform.position + m_Offset;
        Vector3 posView = camView.ViewportToWorldPoint(camRender.WorldToViewportPoint(posRender));
        // A negative projected z is treated as not visible: the frame is hidden and the widget
        // keeps its last position.
        if(posView.z < 0f)
        {
            if(m_RenderFrame != null && m_RenderFrame.activeSelf)
            {
                m_RenderFrame.SetActive(false);
            }

            return;
        }
        else
        {
            if(m_RenderFrame != null && !m_RenderFrame.activeSelf)
            {
                m_RenderFrame.SetActive(true);
            }
        }

        // On an axis that is not attached, the widget keeps its current world coordinate, so only
        // attached axes follow the target.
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

    public virtual void DestroySelf()
    {
        UnityEngine.GameObject.Destroy(this.gameObject);
    }
}
