using UnityEngine;

/// <summary>
/// The marker over a hero or target that can be picked in tactical mode; clicking it picks that
/// player.
/// </summary>
public class NTacticalSelectGui : NGuiAttachment
{
	public GameObject m_Indicate;

	public NPlayer Player { get; private set; }

	public void InitTacticalSelectGui(GameObject target)
	{
		m_AttachObj = target;
		Player = target != null ? target.GetComponent<NPlayer>() : null;
	}

	public void ShowIndicate(bool show)
	{
		if (m_Indicate != null)
			m_Indicate.SetActive(show);
	}

	public void CloseTacticalSelect()
	{
		Destroy(gameObject);
	}

	public void OnClick_Select()
	{
		if (NTacticalSystemGui.sm_Instance != null && Player != null)
			NTacticalSystemGui.sm_Instance.OpenTacticalModeForPlayer(Player);
	}
}
