using UnityEngine;
using System.Collections;

// 챕터 보상 아이템프리팹
public class NChapterRewadFrame : NAddScrollViewItem
{
	[HideInInspector]
	public NLevelOfDifficulty m_SelectedStep;
	
	public GameObject m_PrefabItem;

	protected override void Start()
	{
		base.Start();
		
	}

	// 실제 UI 업데이트 시작.
	public void	StartUpdateGui()
	{
		// Stops any earlier refresh by name before starting a new one.
		StopCoroutine("UpdateGui");
		StartCoroutine(UpdateGui());
	}

	// 실제 챕터 보상UI 업데이트.
	IEnumerator UpdateGui()
	{
		// Waits until the end of the frame before clearing the children.
		yield return new WaitForEndOfFrame();

		UnActiveChild();

		if (NDataManager.sm_Instance == null)
			yield break;

		yield break;
	}
}
