/*
 * Forwards NGUI press and click messages to two inspector-set delegates: OnPress runs m_DownEvent
 * and OnClick runs m_UpEvent, and each is skipped when unset.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class NGuiClickEventGui : MonoBehaviour
{
    public NEventDelegate m_DownEvent;
    public NEventDelegate m_UpEvent;

	public NGuiClickEventGui()
	{
	}

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPress()
    {
        if(m_DownEvent != null)
        {
            m_DownEvent.Execute();
        }
    }

    public void OnClick()
    {
        if(m_UpEvent != null)
        {
            m_UpEvent.Execute();
        }
    }
}
