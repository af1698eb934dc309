/*
 * Fills one stat row: the current value always, and the arrow and next value only when next is
 * non-empty, then re-lays out the row's table.
 */
using UnityEngine;

public class NGuildTechOptionGui : MonoBehaviour
{	
	public UITable m_UITable = null;
	public UILabel m_Current = null;
	public GameObject m_Arrow = null;
	public UILabel m_Next = null;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void UpdateGui(string current, string next)
	{
		if(m_Current != null)
			m_Current.text = current;

		bool enableNext = !string.IsNullOrEmpty(next);
        if (m_Arrow != null) m_Arrow.SetActive(enableNext);

        if (m_Next != null) m_Next.gameObject.SetActive(enableNext);
		if(m_Next != null)
			m_Next.text = next;

		if(m_UITable != null)
			m_UITable.Reposition();
	}
}
