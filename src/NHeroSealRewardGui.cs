using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the rewards from sealing in a grid. UpdateRuneItem hides every slot, waits one frame, then
/// fills slot i with result i as found in the item inventory, revealing slots one at a time
/// m_WaitTime seconds apart. Opening and closing both hide all slots first.
/// </summary>
public class NHeroSealRewardGui : NPanelGuiBase
{
	public UIGrid m_GradeGrid;
	/// <summary>
	/// Delay between reveals; a value of 0 or less reveals all slots in a single frame.
	/// </summary>
	public float m_WaitTime = 0.2f;

	protected override void Start()
	{
		base.Start();
	}

	protected void OnDestroy()
	{
	}

	private void InitGridItem()
	{
		if(m_GradeGrid != null)
		{
            for (int i = 0; i < m_GradeGrid.transform.childCount; i++)
            {
                if(m_GradeGrid.transform.GetChild(i) != null)
				{
					m_GradeGrid.transform.GetChild(i).gameObject.SetActive(false);			
				}
			}
		}
	}

	// 휘귀한걸 받은 것 처럼
	public void UpdateRuneItem(List<NetItemInfo> item_result_list)
	{
        StartCoroutine(UpdateSealRewardList(item_result_list));
	}

	private IEnumerator UpdateSealRewardList(List<NetItemInfo> item_result_list)
	{
        InitGridItem();

        yield return new WaitForEndOfFrame();

        if (NItemInven.sm_Instance == null)
        {
            yield break;
        }

	    if (m_GradeGrid != null && item_result_list != null)
        {
		    for(int i = 0; i < m_GradeGrid.transform.childCount; i++)
		    {
			    // Slots past the number of results stay hidden, and results past the number of
			    // slots are never shown.
			    if (i >= item_result_list.Count)
				    continue;

			    if (item_result_list[i] == null)
				    continue;

			    NUpdateItemInfo item = null;
			    if(m_GradeGrid.transform.GetChild(i) != null)
				    item = m_GradeGrid.transform.GetChild(i).gameObject.GetComponent<NUpdateItemInfo>();

                if(item == null)
				    continue;

			    // Results whose sequence is not found in the item inventory leave their slot
			    // hidden, with no delay.
			    NItemInstance itemInst = NItemInven.sm_Instance.FindItemInst(item_result_list[i].item_seq);
			    if(itemInst == null)
				    continue;

			    item.gameObject.SetActive(true);
			    item.Item_Inst = itemInst;

			    // The grid is repositioned after each reveal, so it lays out the slots shown so
			    // far.
			    m_GradeGrid.Reposition();

			    if(m_WaitTime > 0)
				    yield return new WaitForSeconds(m_WaitTime);
		    }
        }
	}

	private void ItemResultSound()
	{
		NAudioManager.sm_Instance.Play("Resources/Sounds/UI/ui_Result_Frame02.WAV", Vector3.zero, name);
	}

	public void HeroSealRewardOpen()
	{
		InitGridItem();
		gameObject.SetActive(true);
		PlayOpenSound();
	}

	public override void OnClick_Close()
	{
		InitGridItem();
		gameObject.SetActive(false);
	}
}
