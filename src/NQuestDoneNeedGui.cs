/*
 * Shows one prerequisite quest as its subject followed by the localized done or not-done text in
 * parentheses, white when done and red otherwise. The owner sets both fields before Start builds
 * the label once, so later changes are not shown.
 */
using UnityEngine;

public class NQuestDoneNeedGui : MonoBehaviour {

	public UILabel m_QuestName;

	[HideInInspector]
	public NQuestData m_QuestData;
	[HideInInspector]
	public bool m_QuestDone;
	
	void Start() {
		UpdateQuestDoneNeedGui();
	}

	void Update() {
		
	}

	void UpdateQuestDoneNeedGui() {
		if (m_QuestData == null) {
			return;
		}
		if (m_QuestName != null) {

			string strDone = string.Empty;

			if (m_QuestDone) {
				strDone = NUtil.Localize("Done");
			}
			else {
				strDone = NUtil.Localize("NotDone");
			}

			m_QuestName.text = m_QuestData.GetSubjectNS() + "(" + strDone +")";

			if (m_QuestDone) {
				m_QuestName.color = Color.white;
			}
			else {
				m_QuestName.color = Color.red;
			}
		}
	}
}
