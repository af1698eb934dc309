using UnityEngine;

/// <summary>
/// Base of the pages of the event window: each shows one event (m_EventInfo) and refreshes it
/// in UpdateGui, which NEventDlg calls on the active pages.
/// </summary>
public class NEventPage : MonoBehaviour
{
	public NetEventInfo m_EventInfo = null;

	protected virtual void Update()
	{
	}

	public virtual void UpdateGui()
	{
	}
}
