/*
 * Shows what a quest needs before it can be taken. Assigning QuestInst clears both grids and
 * refills them: one row per prerequisite quest with its done state, and one card icon per required
 * card group, tinted red when no troop holds that group.
 */
using UnityEngine;

public class NQuestConditionDlg : NGuiBase {

	public GameObject m_QuestDoneNeedPrefab; // 던전 진입 또는 던전 다 돌았는가 표시 NQuestDoneNeedGui
	public GameObject m_QuestCardNeedPrefab; // NCardInstOnlyGui 카드 그룹만 표시

	public UIGrid m_GridQuest;
	public UIGrid m_GridCard;

	// Member
	protected NQuestInstance  m_QuestInst;

	/// <summary>
	/// Every assignment rebuilds the grids, and assigning null leaves them empty.
	/// </summary>
	public NQuestInstance QuestInst {
		get { return m_QuestInst; }
		set {
			m_QuestInst = value;
			UpdateQuestConditionDlg();
		}
	}

	protected override void Start() {
		base.Start();
	}

	void Update() {

	}

	void ClearGridQuest()
	{
		if (m_GridQuest != null)
			NGUITools.DestroyChildren(m_GridQuest.transform);
	}

	void ClearGridCard()
	{
		if (m_GridCard != null)
			NGUITools.DestroyChildren(m_GridCard.transform);
	}

	void UpdateQuestConditionDlg() {
		ClearGridQuest();
		ClearGridCard();

		if (m_QuestInst == null) {
			return;
		}

		// The lookups below always use quest type 1.
		int nQuestType = 0; // 일반 스테이지 퀘스트

		if (nQuestType == 0)
			nQuestType = 1;

		// 퀘스트 완료 조건 표시
		if (m_GridQuest != null && m_QuestDoneNeedPrefab != null && m_QuestInst.QuestData.m_NeedQuestList != null) {
			foreach (int needQuestIndex in m_QuestInst.QuestData.m_NeedQuestList) {
				if (needQuestIndex <= 0)
					continue;
				NQuestInstance needQuestInst = NQuestInven.sm_Instance.FindQuestInst(nQuestType, needQuestIndex);
				NQuestData needQuestData = null;
				// An owned quest instance supplies both the data and the done state. Otherwise
				// only static data is found, and the row keeps the default not-done flag.
				if (needQuestInst != null) {
					 needQuestData = needQuestInst.QuestData;

				}
				else {
					needQuestData = NDataManager.sm_Instance.FindQuestDataMap(needQuestIndex);
				}

				GameObject childGo = NGuiBase.AddChild(m_GridQuest.gameObject, m_QuestDoneNeedPrefab);
				NQuestDoneNeedGui gui = childGo.GetComponent<NQuestDoneNeedGui>();
				if (gui != null) {
					// These fields are set right after AddChild, before NQuestDoneNeedGui.Start
					// reads them to build its label.
					gui.m_QuestData = needQuestData;
					if (needQuestInst != null) {
						gui.m_QuestDone = needQuestInst.QuestDone;
					}
				}
			}

			m_GridQuest.Reposition();
		}

		// 카드 그룹 보유 여부 표시
		if (m_GridCard != null && m_QuestCardNeedPrefab != null && m_QuestInst.QuestData.m_NeedCardGroupList != null) {
			foreach (int needCardGroupIndex in m_QuestInst.QuestData.m_NeedCardGroupList) {
				// The group index is used directly as the card data key, and indexes with no card
				// data get no icon.
				NCardData needCardData = NDataManager.sm_Instance.FindCardData(needCardGroupIndex);
				if (needCardData == null) {
					continue;
				}
				
				bool bNeedQuestCard = false;
				// Checks troops 1 to 3 and stops at the first one that holds a card of this group.
				for (int i = 1; i <= 3; ++i) {
					if (NCardTroopInven.sm_Instance.TroopDic.ExistCardGroup((NTroopsNo)i, needCardGroupIndex)) {
						bNeedQuestCard = true;
						break;
					}
				}

				GameObject childGo = NGuiBase.AddChild(m_GridCard.gameObject, m_QuestCardNeedPrefab);
                NUpdateCardInstInfo gui = childGo.GetComponent<NUpdateCardInstInfo>();
				if (gui != null) {
					gui.Card_Data = needCardData;
					if (!bNeedQuestCard && gui.SpIcon != null) {
						gui.SpIcon.color = Color.red;
					}
				}
			}
			
			m_GridCard.Reposition();
		}
	}
}
