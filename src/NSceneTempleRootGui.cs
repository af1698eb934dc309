/*
 * Drives the temple screen's root GUI, which is reachable through the static sm_Instance from
 * Awake until OnDestroy. On Start it refreshes the recovery display once, and it routes the
 * screen's button clicks. The back button hands control to NTempleManager, which pops the
 * session's scene stage stack. The two recovery buttons only show a localized coming-soon notice,
 * and each temple selection button re-runs UpdateRecoveryChar only when both a session and the
 * temple inventory exist.
 */
using UnityEngine;

public class NSceneTempleRootGui : NSceneRootGuiBase
{
    public static NSceneTempleRootGui sm_Instance = null;
    public NUpdateCardInstInfo[] m_RecoveryHeros;

    public UIGrid mGrid;


    protected override void Awake()
    {
        base.Awake();
        // Set after base.Awake so other components can reach this screen; OnDestroy puts it back
        // to null once the object goes away.
        sm_Instance = this;
    }

	protected override void Start () 
    {
        base.Start();

        UpdateRecoveryChar();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public void OnClick_Back()
    {
        // When no NTempleManager is alive the click does nothing, so back navigation works only
        // inside the temple scene.
        if (NTempleManager.sm_Instance)
        {
            NTempleManager.sm_Instance.ChangeToPreSceneStage();
        }
    }

    public void UpdateRecoveryChar()
    {
    }

    public void OnClick_RecoverySpeedUp()
    {
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                         NUtil.Localize("Message_Common_ComingSoon"),
                                         null, string.Empty);
    }

    public void OnClick_RecoveryAll()
    {
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                         NUtil.Localize("Message_Common_ComingSoon"),
                                         null, string.Empty);
    }

    public void OnClick_SelectTemple_0()
    {
        if( NSession.sm_Session != null
            && NTempleInven.sm_Instance != null )
        {
            UpdateRecoveryChar();
        }
    }

    public void OnClick_SelectTemple_1()
    {
        if (NSession.sm_Session != null
            && NTempleInven.sm_Instance != null)
        {
            UpdateRecoveryChar();
        }
    }

    public void OnClick_SelectTemple_2()
    {
        if (NSession.sm_Session != null
            && NTempleInven.sm_Instance != null)
        {
            UpdateRecoveryChar();
        }
    }

    public void OnClick_SelectTemple_3()
    {
        if (NSession.sm_Session != null
            && NTempleInven.sm_Instance != null)
        {
            UpdateRecoveryChar();
        }
    }
}
