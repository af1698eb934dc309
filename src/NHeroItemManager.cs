/*
 * Manages the hero item scene. Start records the stage being left in ToSceneStage, marks the
 * session as in the hero item stage and pushes that stage onto the session's stage stack. The
 * ChangeTo methods set a target stage and call LoadToSceneStage, while the back path pops the
 * stack to get its target. UpdatePlayer finds the card selected in the session and starts the
 * player update for it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
public class NHeroItemManager : NManagerBase
{
    public static NHeroItemManager sm_Instance = null;
	public NPlayer	m_HeroItemPlayer;
		
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		
		if(NSession.sm_Session)
		{
			// Must run before CurrentStage is overwritten, or the stage being left is lost.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_HeroItem;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	public void UpdatePlayer()
	{
		NCardInstance cardInst = null;
	
		if(NSession.sm_Session != null)
		{
			cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		}
	
		if(cardInst != null)
		{
			StartCoroutine(UpdateHeroItemPlayerCo(cardInst));
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NotExistCard"));
		}
	}
	
	 public void ChangeToPreSceneStage()
    {
        // During a screen fade the request is dropped before PopSceneStage, so the stack is not
        // popped.
        if (IsScreenFadePresent())
        {
            return;
        }

        NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        
        LoadToSceneStage();
    }
	
	public void ChangeToItemCombine()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemCombine;

        LoadToSceneStage();
	}
	
	public void ChangeToDevilCrystalEnhance()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystalEnhance;

        LoadToSceneStage();
	}
	
	public void ChangeToItemEnhance()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemEnhance;

        LoadToSceneStage();
	}
	
	public IEnumerator UpdateHeroItemPlayerCo(NCardInstance cardInst)
   {
       yield return null;
   }
}
