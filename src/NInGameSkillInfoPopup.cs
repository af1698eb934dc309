/*
 * Shows a skill info popup for one player and skill, keeping at most one instance in sm_Instance.
 * OpenInGameSkillInfoPopup closes that instance, loads the popup prefab under the object named "UI
 * Camera", and hands the player and skill to the popup's NUpdateSkillInfo. While the popup exists,
 * game time is paused unless the tactical GUI is open. On destroy, time is set back to the
 * option's game acceleration under the same condition.
 */
using UnityEngine;

public class NInGameSkillInfoPopup : NGuiBase
{
    public static   NInGameSkillInfoPopup sm_Instance = null;
    public          NUpdateSkillInfo m_UpdateSkillInfo = null;
    void Awake()
    {
        sm_Instance = this;
    }
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Pauses only when the tactical GUI exists and is not open; if it is open, the time scale
        // is left unchanged.
        if (NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem() == false)
            NSession.TimeScale = 0f;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Re-checks the same condition at destroy time, rather than remembering whether Start
        // paused.
        if (NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem() == false)
            NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
        // Clears the static only if it still points here, since a newer popup may already have
        // registered itself in Awake.
        if (sm_Instance == this)
            sm_Instance = null;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static void OpenInGameSkillInfoPopup(NPlayer nPlayer, NSkillInstance skillInst)
    {
        // Closing first means only the new popup is left for sm_Instance to track.
        CloseInGameSkillInfoPopup();
        var obj = GameObject.Find("UI Camera");
        if (obj == null)
        {
            Debug.Log("OpenMessageBox::UI Camera found failed.");
        }
        else
        {
            GameObject msginfo = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NInGameSkillInfoPopup.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
            if (msginfo == null)
            {
                Debug.Log("OpenInGameSkillInfoPopup:: bundle/gui/ingame/NInGameSkillInfoPopup.prefab not found.");
            }
            else
            {
                // If the prefab has no NUpdateSkillInfo, the popup still opens but receives no
                // player or skill.
                var msgchild = AddChild(obj, msginfo, false);
                if (msgchild != null)
                {
                    NInGameSkillInfoPopup ingameSkillInfoPopup = msgchild.GetComponent<NInGameSkillInfoPopup>();
                    if (ingameSkillInfoPopup != null && ingameSkillInfoPopup.m_UpdateSkillInfo != null)
                    {
                        ingameSkillInfoPopup.m_UpdateSkillInfo.Player = nPlayer;
                        ingameSkillInfoPopup.m_UpdateSkillInfo.Skill_Inst = skillInst;
                    }
                }
            }
        }
    }

    public static void CloseInGameSkillInfoPopup()
    {
        if (sm_Instance != null)
            sm_Instance.OnClick_Close();
    }
}
