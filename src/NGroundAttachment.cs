/*
 * Each frame, keeps this object resting on the ground below a followed object, and hides its
 * renderer while no ground is found beneath it.
 */
using UnityEngine;


public class NGroundAttachment : MonoBehaviour 
{
    public GameObject m_AttachObj;
    public LayerMask m_CollideStaticLayer;
    public float m_RayLength;
    public Vector3 m_Offset;
    public Renderer m_Renderer;

    private Ray m_Ray;
    private RaycastHit m_Hit;

	// Use this for initialization
	void Start () 
    {
        if (m_Renderer == null)
        {
            m_Renderer = GetComponent<Renderer>();
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        GameObject obj = null;

        if (m_AttachObj != null)
        {
            obj = m_AttachObj;
        }
        else
        {
            obj = gameObject;
        }

        Vector3 obj_pos = obj.transform.position;

        m_Ray.origin = obj_pos;
        m_Ray.direction = Vector3.down;


        // Casts straight down from the followed object, which is m_AttachObj or this object when
        // that is unset, up to m_RayLength and only against m_CollideStaticLayer.
        bool collide = Physics.Raycast(m_Ray, out m_Hit, m_RayLength, m_CollideStaticLayer);

        if (collide)
        {
            if (m_Renderer != null)
            {
                if (!m_Renderer.enabled)
                {
                    m_Renderer.enabled = true;
                }
            }

            // On a hit, x and z come from the followed object and y is the hit height plus
            // m_Offset.y; the x and z of the offset are not used.
            obj_pos.y = m_Hit.point.y + m_Offset.y;

            transform.position = obj_pos;
        }
        else
        {
            // On a miss the position keeps its last value and only the renderer is hidden.
            if (m_Renderer != null)
            {
                if (m_Renderer.enabled)
                {
                    m_Renderer.enabled = false;
                }
            }
        }
	}
}
