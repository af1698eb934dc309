/*
 * Plays a skill cutscene through the owning NPlayer's cine handle when an animator state is
 * entered. The player is found once from the animator's parent and cached. A pending skip flag on
 * the player consumes one entry without playing. Otherwise the prefab's Cutscene supplies a skill
 * index, which drives a duration multiplier, the AI OnSkill notification and the ultimate flag
 * passed to PlayCine. The AI's target move position is written into the spawned cutscene
 * afterwards.
 */
using UnityEngine;
using CinemaDirector;

public class NMecanimSyncBehaviour : StateMachineBehaviour
{
    public GameObject m_Cine;

    /// <summary>
    /// Cached after the first successful lookup; the lookup is not repeated once it is set.
    /// </summary>
    NPlayer m_Player;

    public NMecanimSyncBehaviour()
    {
    }
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!Application.isPlaying)
            return;

        // The player must sit on the animator's parent; with no parent, no cutscene is ever
        // played.
        if (m_Player == null && animator.transform.parent != null)
        {
            m_Player = animator.transform.parent.GetComponent<NPlayer>();
        }

        // m_SkipCine is a one-shot flag: it is reset here, so only this entry is skipped.
        if (m_Player != null && m_Player.m_SkipCine == true)
        {
            m_Player.m_SkipCine = false;
            return;
        }
        
        // Without a cine handle the whole method is a no-op, including the AI notification.
        if (m_Player != null && m_Player.m_CineHandle != null)
        {
            GameObject cinePrefab = m_Cine;
            GameObject cineObject = null;
            float durationMul = 1f;
            // A missing prefab or a prefab without Cutscene logs a warning and returns before the
            // AI is notified.
            if (cinePrefab == null)
            {
                if (m_Player.CardInst != null)
                    Debug.LogWarning("NMecanimSyncBehaviour::OnStateEnter:: no CinePrefab:: " + m_Player.CardInst.m_CardData.GetModelName());
                else
                    Debug.LogWarning("NMecanimSyncBehaviour::OnStateEnter:: no CinePrefab");
                return;
            }

            Cutscene cutscene = cinePrefab.GetComponent<Cutscene>();
            if (cutscene == null)
            {
                Debug.LogWarning("NMecanimSyncBehaviour::OnStateEnter:: no CineScene");
                return;
            }

            NSkillData skillData = null;
            // A SkillIndex of zero or below means no skill data; the OnSkill and PlayCine calls
            // below still run with null.
            if (cutscene.SkillIndex > 0
                && NDataManager.sm_Instance != null)
            {
                skillData = NDataManager.sm_Instance.FindSkillData(cutscene.SkillIndex);
            }

            // Only Base-type skills are stretched. With a cutscene Duration of 2 and a max attack
            // time of 1.6, durationMul becomes 1.25; when Duration is at or below the max, it
            // stays 1.
            if (skillData != null
                && m_Player.m_Ability != null
                && skillData.m_SkillType == NSkillType.Base
                && cutscene.Duration > m_Player.m_Ability.GetTotalAttSecMax(null))
            {
                durationMul = cutscene.Duration / m_Player.m_Ability.GetTotalAttSecMax(null);
            }

            // The AI is told the skill succeeded before the cutscene is created.
            if (m_Player.m_Ai)
                m_Player.m_Ai.OnSkill(NSkillPermission.SkillPermission_Success, skillData, cutscene);

            bool bUltimate = false;
            if (skillData != null
    			&& m_Player.m_Ai != null
				&& m_Player.m_Ai.IsUltimateSkill(skillData) == true)
            {
                bUltimate = true;
            }

            // The animator's local scale is passed so that the cutscene matches the character's
            // size.
            cineObject = m_Player.m_CineHandle.PlayCine(cinePrefab, animator.transform.localScale, durationMul, m_Player.UseTimeScale, bUltimate);

            // The target position is handed over only while the AI is in its skill state and
            // PlayCine returned an object.
            if (cineObject != null
                && m_Player.m_Ai != null
                && m_Player.m_Ai.AiState == NAiState.AiState_Skill)
            {
                NAiBase.NAiStateInfo state = m_Player.m_Ai.GetAiStateInfo();
                if (state != null)
                {
                    Cutscene cineScene = cineObject.GetComponent<Cutscene>();
                    if (cineScene)
                    {
                        cineScene.userDataVec1 = state.m_TarMovePos;
                    }
                }
            }
        }
    }
}
