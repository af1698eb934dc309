/*
 * Shows the level change after a card transcendence. Start keeps the frame hidden until
 * UpdateTranscendPresentRootGuiForCard reveals it; for a valid player with a card, that method
 * also fills the before and after labels. The back button forwards to the transcend present
 * manager's ChangeToPreStage, and sm_Instance exposes the live screen until it is destroyed.
 */
using UnityEngine;

public class NSceneTranscendPresentRootGui : NSceneRootGuiBase
{
    public GameObject       m_guiFrame;

    public UILabel          m_lbBeforeLevel;
    public UILabel          m_lbAfterLevel;

    public static NSceneTranscendPresentRootGui sm_Instance = null;

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

	// Use this for initialization
    protected override void Start ()
    {
        base.Start();
        if (m_guiFrame != null)
        {
            m_guiFrame.SetActive(false);
        }
    }
	
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public void UpdateTranscendPresentRootGuiForCard(NPlayer promotePlayer)
    {
        // With a null player or card the frame is still shown, but both labels keep whatever text
        // they already had.
        if (promotePlayer == null || promotePlayer.CardInst == null)
        {
            Debug.Log("UpdatePromotePresentRootGuiForCard::wrong param");
            if (m_guiFrame != null)
            {
                m_guiFrame.SetActive(true);
            }

            return;
        }
        if (m_guiFrame != null)
        {
            m_guiFrame.SetActive(true);
        }

        // The earlier cap is taken as two below the current one; for example, a MaxLevel of 60
        // makes the labels read 58 and 60.
        int beforelevel = promotePlayer.CardInst.MaxLevel - 2;
        int afterlevel = promotePlayer.CardInst.MaxLevel;

        if (m_lbBeforeLevel != null)
        {
            m_lbBeforeLevel.text = beforelevel.ToString();
        }
        if (m_lbAfterLevel != null)
        {
            m_lbAfterLevel.text = afterlevel.ToString();
        }
    }


    public void OnClick_ChangeToPreStage()
    {
        if (NTranscendPresentManager.sm_Instance != null) 
        {
            NTranscendPresentManager.sm_Instance.ChangeToPreStage();
        }
    }
    
}
