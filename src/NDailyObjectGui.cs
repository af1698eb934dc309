using UnityEngine;

/// <summary>
/// One weekday's dungeon on the daily screen: its name, a lock cover while it cannot be chosen,
/// and the selection mark.
/// </summary>
public class NDailyObjectGui : MonoBehaviour
{
	public NDailyDungeonData m_dungeondata = null;

	public UILabel m_lbName = null;
	public GameObject m_objLock = null;
	public GameObject m_spSelect = null;

	protected bool m_Lock = false;

	public NDailyDungeonData DungeonData
	{
		get { return m_dungeondata; }
		set
		{
			m_dungeondata = value;
			if (m_lbName != null)
				m_lbName.text = value != null ? NUtil.Localize(value.nameNs) : string.Empty;
		}
	}

	public void LockDaily()
	{
		m_Lock = true;
		if (m_objLock != null)
			m_objLock.SetActive(true);
	}

	public void UnLockDaily()
	{
		m_Lock = false;
		if (m_objLock != null)
			m_objLock.SetActive(false);
	}

	// Unlocked and marked after the day was chosen elsewhere (the daily popup).
	public void UnLockDailySelect()
	{
		UnLockDaily();
		if (m_spSelect != null)
			m_spSelect.SetActive(true);
	}

	public void SelectDaily()
	{
		if (m_dungeondata == null || NSceneDailyDungeonRootGui.sm_Instance == null)
			return;

		if (m_spSelect != null)
			m_spSelect.SetActive(true);
		NSceneDailyDungeonRootGui.sm_Instance.OnClick_SelectSlot(m_dungeondata);
	}

	// A locked day cannot be chosen; otherwise the other marks are cleared first.
	public void OnClick_Daily()
	{
		if (m_Lock || NSceneDailyDungeonRootGui.sm_Instance == null)
			return;

		NSceneDailyDungeonRootGui.sm_Instance.UpdateDailyObject();
		SelectDaily();
	}
}
