/*
 * Keeps this object on a node of m_AttachObj in each LateUpdate, copying the node's world position
 * plus m_Offset and its rotation when those flags are set. The node is looked up lazily and is
 * retried every frame until it is found.
 */
using UnityEngine;

public class NAttachParent : MonoBehaviour {
	[HideInInspector]
    public GameObject m_AttachObj = null;

	public string[] m_AttachNodeNameList = null;
	public bool m_AttachOwner = false;
	public bool m_AttachPos = false;
	public bool m_AttachRot = false;
	public Vector3 m_Offset = Vector3.zero;
    
	protected GameObject m_AttachNode = null;

	// Use this for initialization
	void Start () {
	}

    void FindAttachNode()
    {
        if (m_AttachObj == null)
        {
            return;
        }

		if (m_AttachNodeNameList != null && m_AttachNodeNameList.Length > 0)
		{
			// The first non-empty name that resolves to a child wins, and an empty list attaches
			// to m_AttachObj itself.
			foreach (string attachNodeName in m_AttachNodeNameList)
			{
				if (!string.IsNullOrEmpty(attachNodeName))
				{
					m_AttachNode = NUtil.FindGameObjectInChild(m_AttachObj, attachNodeName);
					if (m_AttachNode != null)
					{
						break;
					}
				}
			}
		}
		else
		{
			m_AttachNode = m_AttachObj;
		}

        if (m_AttachNode != null)
        {
        	// A negative x scale marks a mirrored object, so it is yawed 180 degrees once, when
        	// the node is found.
        	if (transform.localScale.x < 0.0f)
        	{
                transform.localRotation = transform.localRotation * Quaternion.LookRotation(Vector3.back);
        	}
        }
    }

	public void LateUpdate()
	{
		if (m_AttachNode == null)
		{
			FindAttachNode();
		}

		if (m_AttachPos && m_AttachNode != null)
		{
			transform.position = m_AttachNode.transform.position + m_Offset;
		}

		if (m_AttachRot && m_AttachNode != null)
		{
			transform.rotation = m_AttachNode.transform.rotation;
		}
	}
}
