using UnityEngine;

/// <summary>
/// Overlay on a deck hero's skill icon: the cooldown sweep and remaining seconds while the skill
/// cools, or the reserve mark while it is reserved or in use.
/// </summary>
public class NSkillCoolGui : MonoBehaviour
{
	public NSkillData m_SkillData = null;

	public NOnPressSkillGui m_SkillCool = null;
	public NOnPressSkillGui m_SkillReserve = null;

	public UISprite m_SpCool = null;
	public UILabel m_TxCool = null;

	// The sweep shrinks as the cooldown runs: at 3 of 10 seconds 0.7 of it is left.
	public void SetCoolActive(float procTime, float coolTime)
	{
		SetActive(m_SkillCool, true);
		SetActive(m_SkillReserve, false);

		float remain = Mathf.Max(0f, coolTime - procTime);
		if (m_SpCool != null)
			m_SpCool.fillAmount = coolTime > 0f ? remain / coolTime : 0f;
		if (m_TxCool != null)
			m_TxCool.text = Mathf.CeilToInt(remain).ToString();
	}

	public void SetReserveActive()
	{
		SetActive(m_SkillCool, false);
		SetActive(m_SkillReserve, true);
	}

	public void SetDisable()
	{
		SetActive(m_SkillCool, false);
		SetActive(m_SkillReserve, false);
	}

	static void SetActive(NOnPressSkillGui gui, bool active)
	{
		if (gui != null && gui.gameObject.activeSelf != active)
			gui.gameObject.SetActive(active);
	}
}
