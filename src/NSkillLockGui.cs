using UnityEngine;

/// <summary>
/// Pops over a long-pressed skill icon and shows whether the AI may use that skill; dragging it up
/// switches the lock, which is kept per troop type, deck position and skill slot.
/// </summary>
public class NSkillLockGui : MonoBehaviour
{
	// Upward drag gathered by NOnPressSkillGui.
	public float m_DragVal = 0f;

	public GameObject m_objLock = null;
	public GameObject m_objUnLock = null;

	protected TroopType m_TroopType;
	protected byte m_DeckPos = 0;
	protected int m_SkillSlot = 0;

	public void InitSkillLockGui(NPlayer player, NSkillInstance skillInst, int slotIdx, Vector3 offset)
	{
		transform.localPosition = offset;
		m_SkillSlot = slotIdx + 1;
		m_TroopType = NSession.sm_Session.GetStageTroopType();

		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if (troopsNo == NTroopsNo.TroopsNo_None)
			troopsNo = NTroopsNo.TroopsNo_1;
		if (player != null && player.CardInst != null)
			m_DeckPos = player.CardInst.GetDeckSlotPos(m_TroopType, troopsNo);

		ShowLock(NConfigManager.GetSkillLock(m_TroopType, m_DeckPos, m_SkillSlot));
	}

	public void SwitchSkillLock(float destroyTime)
	{
		bool skillLock = !NConfigManager.GetSkillLock(m_TroopType, m_DeckPos, m_SkillSlot);
		NConfigManager.SetSkillLock(m_TroopType, m_DeckPos, m_SkillSlot, skillLock);
		ShowLock(skillLock);
		DestroyTime(destroyTime);
	}

	public void DestroyTime(float time)
	{
		Destroy(gameObject, time);
	}

	void ShowLock(bool skillLock)
	{
		if (m_objLock != null)
			m_objLock.SetActive(skillLock);
		if (m_objUnLock != null)
			m_objUnLock.SetActive(!skillLock);
	}
}
