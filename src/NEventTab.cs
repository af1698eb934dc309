/*
 * Shows one event tab: it writes the same name into every name label and turns a new-mark object
 * on or off by event type. SetName always refreshes the mark after the labels.
 */
using UnityEngine;

public class NEventTab : MonoBehaviour
{
	public UILabel[] m_TxNameList;
	public GameObject m_NewMark;

// Variable(Ref) -----------------------------
	int m_Index = 0;
	public int Index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}

	NEventType m_EventType;
	public NEventType EventType
	{
		get { return m_EventType; }
		set { m_EventType = value; }
	}
// Variable(Ref) -----------------------------

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Null entries in the label array are skipped. Refreshing the mark here means a tab shows its
	/// current state as soon as it is named.
	/// </summary>
	public void SetName(string name)
	{
		if (m_TxNameList != null)
		{
			foreach (UILabel nameTag in m_TxNameList)
			{
				if (nameTag == null)
				{
					continue;
				}
				nameTag.text = name;
			}
		}
		this.UpdateNewMark();
	}

	public void UpdateGui()
	{
		
	}

	public void UpdateNewMark()
	{	
		bool haveNew = false;
		// Only Expedition tabs can show the mark, based on whether event missions remain to
		// complete. All other types hide it.
		switch (m_EventType)
		{
			case NEventType.Expedition:
				haveNew = NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainEventMissionComplete == true;
				break;
		}

		if (null != m_NewMark)
		{
			m_NewMark.SetActive(haveNew);
		}
	}
}
