/*
 * A pause dialog that, while open, flags the game option as paused, locks camera dragging and
 * forces the session time scale to zero every frame. Closing it undoes this in OnDestroy, where
 * positive monopoly time takes the place of clearing the pause flag. Its exit button builds a
 * mode-specific confirmation and, on yes, stops repeat play, notifies the game manager and returns
 * to the previous stage.
 */
using UnityEngine;

public class NGamePauseDlg : NGuiBase
{
    /// <summary>
    /// Set in Start and reset to null in OnDestroy.
    /// </summary>
    public static NGamePauseDlg sm_Instance;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        sm_Instance = this;

        if (NGameOption.sm_Instance)
            NGameOption.sm_Instance.GamePause = true;

        if (NCameraDragGui.sm_Instance)
            NCameraDragGui.sm_Instance.Lock = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // When monopoly time is positive, the monopoly time scale call is made instead and the
        // pause flag is left untouched; the flag is also kept while the tactical system is open.
        if (NGameManager.sm_GameManager != null &&
            NGameManager.sm_GameManager.MonopolyTime > 0.0f)
            NGameManager.sm_GameManager.SetMonopolyTimeScale(false);
        else if ((NTacticalSystemGui.sm_Instance == null ||
                 !NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem()))
        {
            if (NGameOption.sm_Instance)
                NGameOption.sm_Instance.GamePause = false;
        }

        if (NCameraDragGui.sm_Instance)
            NCameraDragGui.sm_Instance.Lock = false;

        if (NPanelDeckAbilityGuiDlg.sm_Instance)
            NPanelDeckAbilityGuiDlg.sm_Instance.Pause = false;

        sm_Instance = null;
    }
    void Update()
    {
        // Reapplied every frame, so any other change to the time scale is overridden while the
        // dialog exists.
        if (NSession.TimeScale != 0.0f)
            NSession.TimeScale = 0.0f;
    }

    public void OnClick_Exit()
    {
        NGameState gameState = NGameState.NGameState_None;

        if (NGameManager.sm_GameManager != null)
            gameState = NGameManager.sm_GameManager.m_GameState;

        string strMsg = string.Empty;
        bool repeat = false;
        // Mode-specific text is chosen only before the win/lose title state; otherwise the generic
        // exit message is used.
        if (gameState < NGameState.NGameState_WinLose_Title &&
            NGameManager.sm_GameManager != null)
        {
            NGameMode mode = NGameManager.sm_GameManager.GetGameMode();
            if (NRepeatGameInven.sm_Instance != null)
                repeat = NRepeatGameInven.sm_Instance.IsRepeatGame(mode);

            if (mode == NGameMode.Challenge)
                strMsg = NUtil.Localize("Message_Challange_Exit");
            else if (mode == NGameMode.PvPFriend)
                strMsg = NUtil.Localize("Message_Friend_Pvp_Exit");
            else if (NGameManager.sm_GameManager.GetGameMode() == NGameMode.GameView)
                strMsg = NUtil.Localize("Message_Option_ExitGame_BattleTest");
        }

        if (string.IsNullOrEmpty(strMsg))
            strMsg = NUtil.Localize("Message_Option_ExitGame");

        if (repeat)
            strMsg = string.Format("{0}\n{1}", strMsg, NUtil.Localize("Message_InGame_CancleAutoRepeat"));

        NMessageBoxYesNo.OpenMessageBoxYesNo(strMsg, new NEventDelegate(this, "OnExitGame"), null);
    }

    public void OnExitGame()
    {
        // Below tutorial index 15 the player only gets a notice and stays in the game.
        if (NUserInstance.sm_Instance.GetLastTutorialIndex() < 15)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Tutorial_Cant_ExitGame"), null, string.Empty);
            return;
        }

        if (NRepeatGameInven.sm_Instance != null)
            NRepeatGameInven.sm_Instance.StopRepeatGame();

        if (NGameManager.sm_GameManager != null)
        {
            // The exit notice is sent only before the win/lose title state, but the stage change
            // happens either way.
            if (NGameManager.sm_GameManager.m_GameState < NGameState.NGameState_WinLose_Title)
            {
                NGameManager.sm_GameManager.OnGameExitGame();
            }

            NGameManager.sm_GameManager.ChangePreStage();
        }

        OnClick_Close();
    }
}
