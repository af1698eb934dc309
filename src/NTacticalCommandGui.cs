/*
 * Builds the skill menu for one hero: SetPlayer attaches the menu to the hero and adds a button
 * for each active skill with data, keeping them in a list so a button can be found again by skill
 * index; CloseTacticalCommand removes the whole menu after a delay.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The action menu that follows the selected hero: one NTacticalActionGui per active skill of the
/// hero, laid out in m_ActionGrid.
/// </summary>
public class NTacticalCommandGui : NGuiAttachment
{
	public GameObject m_CommandFrame;
	public GameObject m_ActionPrefab;
	public UIGrid m_ActionGrid;

	private List<NTacticalActionGui> m_ActionGuiList = new List<NTacticalActionGui>();

	public void SetPlayer(NPlayer player)
	{
		// Set before the early return, so the menu follows the hero even when no buttons can be
		// built.
		m_AttachObj = player != null ? player.gameObject : null;
		if (player == null || player.m_SkillInven == null || m_ActionPrefab == null || m_ActionGrid == null)
			return;

		foreach (NSkillInstance skillInst in player.m_SkillInven.ActiveSkillInstList)
		{
			if (skillInst == null || skillInst.m_SkillData == null)
				continue;
			GameObject go = NGuiBase.AddChild(m_ActionGrid.gameObject, m_ActionPrefab, false);
			NTacticalActionGui actionGui = go != null ? go.GetComponent<NTacticalActionGui>() : null;
			if (actionGui == null)
				continue;
			go.SetActive(true);
			actionGui.InitTacticalAction(player, skillInst.m_SkillData);
			m_ActionGuiList.Add(actionGui);
		}
		// Lays out the grid once, after every button has been added.
		m_ActionGrid.Reposition();
	}

	public NTacticalActionGui FindTacticalActionGuiBySkill(int skillIndex)
	{
		// Returns the first button whose skill index matches, or null if none does.
		return m_ActionGuiList.Find(delegate(NTacticalActionGui gui) { return gui != null && gui.SkillData.m_SkillIndex == skillIndex; });
	}

	public void CloseTacticalCommand(float delay)
	{
		Destroy(gameObject, delay);
	}
}
