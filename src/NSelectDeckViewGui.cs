using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fills the scroll view with one item per non-null card in the selected base troop's deck.
/// </summary>
public class NSelectDeckViewGui : NAddScrollViewItem 
{
    public void StartUpdateGui()
    {
        // Stopping by name only halts coroutines started with the same string, so the run below is
        // started by name as well.
        StopCoroutine("UpdateGui");
        StartCoroutine("UpdateGui");
    }
    IEnumerator UpdateGui()
    {
		UnActiveChild();

		yield return new WaitForEndOfFrame();

		NCardInstance[] deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
        for (int i = 0; i < deckList.Length; i++)
        {
            if (deckList[i] == null)
                continue;

            GameObject instance = AddItemSelf();
            if (instance == null)
                continue;
            
            NUpdateCardInstInfo updateCardInst = instance.GetComponent<NUpdateCardInstInfo>();
            if (updateCardInst != null)
			{
                updateCardInst.Card_Inst = deckList[i];
            }


        }

        ResetPosition();
    }
}
