/*
 * Invade game over panel whose OK button moves the game manager on to the next step.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("NTLG/UI/Invade/NPanelInvadeOver")]
public class NPanelInvadeOver : NGuiBase
{
    #region UNITY_FUNCTION
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion UNITY_FUNCTION

    public void OnClick_Ok()
    {
        if (NGameManager.sm_GameManager)
        {
			// Passes false here, while the guild invade reward panel passes true for its next
			// stage call.
			NGameManager.sm_GameManager.ChangeToNext(false);
        }
    }
}
