/*
 * Root GUI of the challenge deck scene. It registers itself in sm_Instance for its lifetime and
 * forwards button clicks to NChallengeDeckManager, either to return to the previous stage or to
 * push the sell and seal dialog prefabs. It also opens the sell reward popup through NHeroManager.
 */
using UnityEngine;

public class NSceneChallengeDeckRootGui : NSceneRootGuiBase
{
    public static NSceneChallengeDeckRootGui sm_Instance = null;

    public GameObject m_HeroSellPrefab = null;

	public GameObject m_HeroSealPrefab = null;

	public GameObject m_HeroSealRewardGui = null;

	public GameObject m_HeroSellRewardGui = null;


    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }
	
	protected override void Start ()
	{
        base.Start();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

	public void OnClick_PreStage()
	{
        // The manager is tested with Unity's bool conversion, which is false for a destroyed
        // object too.
        if( NChallengeDeckManager.sm_ChallengeDeckInst )
        {
            NChallengeDeckManager.sm_ChallengeDeckInst.ChangeToPreStage();
        }
	}


    public void OnClick_OpenHeroSellDlg()
    {
        if( NChallengeDeckManager.sm_ChallengeDeckInst != null &&
            m_HeroSellPrefab != null )
        {
            NChallengeDeckManager.sm_ChallengeDeckInst.PushDialog( m_HeroSellPrefab );
        }
    }

	public void OnClick_OpenHeroSealDlg()
	{
		if( NChallengeDeckManager.sm_ChallengeDeckInst != null &&
		   m_HeroSealPrefab != null )
		{
			NChallengeDeckManager.sm_ChallengeDeckInst.PushDialog( m_HeroSealPrefab );
		}
	}
	
	/// <summary>
	/// Pushes the reward popup and passes both gold amounts to its NSellRewardGui; nothing opens
	/// without a hero manager or an assigned prefab.
	/// </summary>
	public void OpenSellRewardGui( long oldGold, long newGold )
	{
		if( NHeroManager.sm_Instance != null &&
		    m_HeroSellRewardGui != null )
		{
			GameObject popup_gui = NHeroManager.sm_Instance.PushDialog( m_HeroSellRewardGui );
			if( popup_gui != null )
			{
				NSellRewardGui reward_gui_script = popup_gui.GetComponent<NSellRewardGui>();
				if( reward_gui_script != null )
				{
					reward_gui_script.UpdateSellItemResult( oldGold, newGold );
				}
			}
		}
	}
}
