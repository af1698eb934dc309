/*
 * Runs each buff's per-update behaviour by switching on the buff type in m_BuffData, with a small
 * state machine for each type. Branches share fields from NBuffInstance. m_ProcTimeSec and
 * m_ProcTime are timers that branches compare and reset; m_BuffPhase and m_BuffActivate track the
 * stage; m_BuffValue serves as an accumulator, counter or pool depending on the type;
 * m_ForceDelete is set when a branch is finished with the buff. Damage usually goes from the
 * caster's GetTotalSkillDamage, through the owner's OnBuffNotify_TryOnHitDamage, into TakeDamage.
 * Recovery is TakeDamage with NVitalDealType.Recover and a negative amount. Movement buffs only
 * add to m_Ability.DeltaPosition.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------
// Turn 버프 인스턴스.(20150203 추가)
// 버프의 종류에 따라 처리를 다르게 하고 싶다면 여기.
//--------------------------------------------------------------
public partial class NRealTurnBuffInstance : NBuffInstance
{
    /// <summary>
    /// Returns nothing: its effects are the field changes and calls made by the chosen branch. Buff
    /// types with no case fall through the switch and do nothing on this update.
    /// </summary>
    protected override void ProcessUpdate()
    {
        // The type comes from the shared buff data, so every instance built from the same data
        // takes the same branch.
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            // 오오라 3~5DL 강화시 업그레이드 버프
            case NBuffType.SoulHarvest:
                // Ends the buff when m_InitSpawn is gone, or when a target player exists and has
                // left the in-game state. A null m_TargetPlayer alone does not end it.
                if (m_InitSpawn == null || (m_TargetPlayer != null && m_TargetPlayer.m_PlayerState != NPlayerState.PlayerState_Ingame)) m_ForceDelete = true;
                break;

            // 20160529 IH_Watchers
            case NBuffType.IH_Watcher:
                // Runs at most once per second of m_ProcTimeSec, and only while m_BuffActivate is
                // false. The reset to 0 drops any overshoot, so 1.04 seconds counts as one tick
                // and the extra 0.04 is lost.
                if (m_BuffActivate == false && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // Enemy casters search NDeckManager and User casters search NEnemyManager. Any
                    // other team flag leaves cardManage null, so no search runs and m_OverlapCount
                    // keeps its previous value.
                    NTeamFlag eTeam = m_CastPlayer.GetTeamFlag();
                    NCardManager cardManage = null;
                    switch (eTeam)
                    {
                        case NTeamFlag.Enemy: cardManage = NDeckManager.sm_Instance; break;
                        case NTeamFlag.User: cardManage = NEnemyManager.sm_Instance; break;
                    }
                    if (cardManage != null)
                    {
                        List<NPlayer> ResultList = new List<NPlayer>();
                        List<GameObject> IgnoreList = new List<GameObject>();
                        // The caster goes into the ignore list so it is never counted among the
                        // players found.
                        IgnoreList.Add(m_CastPlayer.gameObject);

                        // Searches within a radius of GetBuffValue() around the caster and keeps
                        // only the number of hits, as m_OverlapCount.
                        cardManage.SearchPlayer(false, false, m_CastPlayer.transform.position, GetBuffValue(), ResultList, 0, IgnoreList);
                        m_OverlapCount = ResultList.Count;
                    }

                    // Reacts only when the count changes. Example: m_BuffValue 2 and three players
                    // found sets m_BuffValue to 3 and announces 3. When the count drops to 0,
                    // m_BuffValue becomes 0 but nothing is announced.
                    if (Mathf.RoundToInt(m_BuffValue) != m_OverlapCount)
                    {
                        m_BuffValue = m_OverlapCount;
                        if (0 < m_OverlapCount)
                        {
                            OnApplyBuff(this, m_Ability.gameObject, m_BuffData, m_OverlapCount, NVitalDealType.Buff, string.Empty);
                        }
                    }
                }
                break;

            // 20160529 IA_SunFlame
            case NBuffType.IA_Sunflame:
                // Same once-per-second gate as IH_Watcher, again only while not activated.
                if (m_BuffActivate == false && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // Same team-to-manager mapping as IH_Watcher: Enemy uses NDeckManager and User
                    // uses NEnemyManager.
                    NTeamFlag eTeam = m_CastPlayer.GetTeamFlag();
                    NCardManager cardManage = null;
                    switch (eTeam)
                    {
                        case NTeamFlag.Enemy: cardManage = NDeckManager.sm_Instance; break;
                        case NTeamFlag.User: cardManage = NEnemyManager.sm_Instance; break;
                    }
                    if (cardManage != null)
                    {
                        // A fixed radius of 2.5. The other search branches use GetBuffValue() as
                        // the radius instead.
                        float fRange = 2.5f;
                        List<NPlayer> ResultList = new List<NPlayer>();
                        List<GameObject> IgnoreList = new List<GameObject>();
                        IgnoreList.Add(m_CastPlayer.gameObject);

                        cardManage.SearchPlayer(false, false, m_CastPlayer.transform.position, fRange, ResultList, 0, IgnoreList);
                        for (int i = 0; i < ResultList.Count; i++)
                        {
                            NPlayer pTarget = ResultList[i];
                            if (pTarget != null)
                            {
                                // Each non-null player found takes the buff value, rounded by
                                // Mathf.RoundToInt, as the third TakeDamage argument. Halves round
                                // to even, so 12.5 deals 12.
                                pTarget.TakeDamage(GetDealType(), 0, Mathf.RoundToInt(GetBuffValue()), m_CastPlayer, m_BySkillInst, true);
                            }
                        }
                    }
                }
                break;

            // 20160529 IA_Advance
            case NBuffType.IA_Advance:
                if (m_BuffActivate == false && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // The mapping here is the reverse of IH_Watcher: Enemy casters search
                    // NEnemyManager and User casters search NDeckManager.
                    NTeamFlag eTeam = m_CastPlayer.GetTeamFlag();
                    NCardManager cardManage = null;
                    switch (eTeam)
                    {
                        case NTeamFlag.Enemy: cardManage = NEnemyManager.sm_Instance; break;
                        case NTeamFlag.User: cardManage = NDeckManager.sm_Instance; break;
                    }
                    if (cardManage != null)
                    {
                        List<NPlayer> ResultList = new List<NPlayer>();
                        List<GameObject> IgnoreList = new List<GameObject>();
                        IgnoreList.Add(m_CastPlayer.gameObject);

                        cardManage.SearchPlayer(false, false, m_CastPlayer.transform.position, GetBuffValue(), ResultList, 0, IgnoreList);
                        m_OverlapCount = ResultList.Count;
                    }

                    // Same change-only update as IH_Watcher: m_BuffValue follows the count, and
                    // only a positive new count is announced.
                    if (Mathf.RoundToInt(m_BuffValue) != m_OverlapCount)
                    {
                        m_BuffValue = m_OverlapCount;
                        if (0 < m_OverlapCount)
                        {
                            OnApplyBuff(this, m_Ability.gameObject, m_BuffData, m_OverlapCount, NVitalDealType.Buff, string.Empty);
                        }
                    }
                }
                break;

            // 20160523 IW_DelayDeath
            case NBuffType.IW_DelayDeath:
                // m_BuffValue is the remaining damage pool and m_BuffValue1 the amount per tick.
                // The branch goes quiet once the pool reaches 0.
                if (m_BuffActivate == false && 0 < m_BuffValue && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    int iDamage = Mathf.RoundToInt(m_BuffValue1);
                    // Caps each tick at what is left. Example: a pool of 250 with a tick of 100
                    // deals 100, then 100, then 50, which empties the pool.
                    if (iDamage > Mathf.RoundToInt(m_BuffValue)) iDamage = Mathf.RoundToInt(m_BuffValue);
                    if (0 < iDamage)
                    {
                        m_Ability.m_Player.TakeDamage(GetDealType(), 0, iDamage, m_CastPlayer, m_BySkillInst, true);
                    }
                    m_BuffValue -= iDamage;
                    // A remainder below 1 is zeroed so the pool can end. With 0.6 left, the
                    // rounded tick of 1 leaves -0.4, which becomes 0.
                    if (m_BuffValue < 1) m_BuffValue = 0;
                }
                break;

            // 20150323
            // 다크 플레이그
            case NBuffType.DarkPlague:
                // Ticks once per second only while activated. Damage is floor(m_BuffValue ×
                // GetBuffPersent() × 0.01), so 500 at 10 percent deals 50.
                if (m_BuffActivate && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    int iDamage = Mathf.FloorToInt(m_BuffValue * GetBuffPersent() * 0.01f);
                    if (0 < iDamage)
                    {
                        m_Ability.m_Player.TakeDamage(GetDealType(), 0, iDamage, m_CastPlayer, m_BySkillInst, true);
                    }
                }
                break;

            // 20151007 뉴로톡신
            case NBuffType.Neurotoxin:
                // Ticks every second with no activation check. Damage is a percent of the owner's
                // own total max life: 3000 life at 2 percent deals 60.
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    int iDamage = Mathf.FloorToInt(m_Ability.GetTotalLifeMax(null) * GetBuffPersent() * 0.01f);
                    // There is no positivity check here, so a zero result is still passed to
                    // TakeDamage.
                    m_Ability.m_Player.TakeDamage(GetDealType(), 0, iDamage, m_CastPlayer, m_BySkillInst, true);
                }
                break;

            //-----------------------------------
            // 30012 : 쇄도 (버프 시간끝나고 지속뎀)
            //-----------------------------------
            case NBuffType.Surge:
                // Uses the same max-life percentage as Neurotoxin, but only while m_BuffActivate
                // is true.
                if (m_BuffActivate && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;
                    int iDamage = Mathf.FloorToInt(m_Ability.GetTotalLifeMax(null) * GetBuffPersent() * 0.01f);
                    m_Ability.m_Player.TakeDamage(GetDealType(), 0, iDamage, m_CastPlayer, m_BySkillInst, true);
                }
                break;

            // 20150904
            // 스파이더 웹
            case NBuffType.SpiderWeb:
                // Runs every frame while active. A User-team owner gets SkipRecoverShader and a
                // fade shader. Any other owner has its render model turned off; this step is
                // skipped once m_RenderModel is already false.
                if (m_BuffActivate)
                {
                    if (m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
                    {
                        m_Ability.m_Player.SkipRecoverShader = true;
                        m_Ability.m_Player.SetFadeShader();
                    }
                    else if (m_Ability.m_Player.m_RenderModel)
                    {
                        m_Ability.m_Player.SetRenderModel(false);
                    }
                }
                break;

            //-----------------------------------
            // 버프 정화 처리.
            //-----------------------------------
            case NBuffType.WhiteShield:
            // These three types share one body. Whenever the owner holds a clear buff,
            // ClearFlagBuffInst(true) runs and OnApplyBuff announces it with value 0. There is no
            // activation or timer check, so it can run on consecutive frames.
            case NBuffType.SunnyDay:
            case NBuffType.WordShield:

                // 20150225
                // 삭제 버프(Clear)가 있다면 모두 지워버리고 리셋 시키자.
                if (m_Ability.ExistClearBuff())
                {
                    m_Ability.ClearFlagBuffInst(true);
                    OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.Buff, string.Empty);
                }
                break;
            // 버프 삭제 버프 발동 처리 시작.
            case NBuffType.BlackShield:
            // Same cleanse as the WhiteShield group, but only while m_BuffActivate is false.
            case NBuffType.ShieldOfKing:
            case NBuffType.ShadowTent:
            case NBuffType.StormWindShield: // 20150819
                // 현재 버프중 버프 삭제 버프가 존재하고 이번에 발현하지 않았다면 삭제 버프 사용하여 처리.
                if (m_BuffActivate == false)
                {
                    if (m_Ability.ExistClearBuff())
                    {
                        m_Ability.ClearFlagBuffInst(true);
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.Buff, string.Empty);
                    }
                }
                break;

            //-----------------------------------
            // 37904 : 혈액 고치(단순한 구현;)
            //-----------------------------------
            case NBuffType.BloodCocoon:
                // Once per second, the damage is taken from the owner's current Hp rather than its
                // max, so each tick shrinks as Hp falls. Hp 800 at 5 percent drains 40.
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // 현재 체력의 일정 비율을 HP로전환해서 줌.
                    int iDamage = Mathf.FloorToInt(m_Ability.Hp * GetBuffPersent() * 0.01f);
                    if (0 < iDamage)
                    {
                        // OverDo 방지 20150922
                        m_Ability.m_Player.TakeDamage(GetDealType(), 0, iDamage, m_CastPlayer, m_BySkillInst, true);

                        // The drained amount goes to the caster as recovery (a negative third
                        // argument with Recover) when its recovery is enabled. Otherwise only a
                        // localized notice with the amount is shown. With no caster, the drain
                        // still happens but nothing is given back.
                        if (m_CastPlayer != null)
                        {
                            if (m_CastPlayer.m_Ability.GetRecoverEnableState() == true)
                            {
                                // 회복 못하는 상태가 예외적이므로
                                m_CastPlayer.TakeDamage(NVitalDealType.Recover, 0, -iDamage, null, m_BySkillInst, true);
                            }
                            else
                            {
                                OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_CastPlayer.gameObject, m_BuffData, iDamage, string.Empty);
                            }
                        }
                    }
                }
                break;

            // 20150904
            // 마법 감옥, 무효화, 천벌
            case NBuffType.MagicJail:
            // Runs every frame with no timer or activation check. When the owner holds any good
            // buff, ClearFlagBuffInstGood(this) removes them and a DeBuff announcement with value
            // 0 follows.
            case NBuffType.Invalidation:
            case NBuffType.Judgment:
                // 현재 좋은 버프가 존재한다면 모두 삭제하여 처리.
                if (m_Ability.ExistGoodBuff())
                {
                    m_Ability.ClearFlagBuffInstGood(this);
                    OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff, string.Empty);
                }
                break;

            //-----------------------------------
            // 암흑여신 가호
            //-----------------------------------
            case NBuffType.StoneSkin:
                // The test 3 <= m_OverlapCount + 1 is true once m_OverlapCount reaches 2.
                // Requiring phase 1 makes the switch to phase 2 happen only once.
                if (m_BuffActivate)
                {
                    // 1페이즈에서 3회 맞으면
                    if (3 <= m_OverlapCount + 1 && 1 == m_BuffPhase)
                    {
                        // 2페이즈
                        m_BuffPhase = 2;
                        // The counter and both timers restart, so phase 2 timing starts from zero.
                        m_OverlapCount = 0;
                        m_ProcTime = 0f;
                        m_ProcTimeSec = 0f;
                        if (m_Ability.m_Player.m_Ai.IsSkillSync())
                        {
                            m_Ability.m_Player.m_Ai.SyncStop();
                        }
                        // 스킬 취소 시키고
                        m_Ability.m_Player.m_Ai.SetAiState_None();
                        // 서있도록 시킨다. 이래뵈도 쓰러지면 네비늄 경로가 꼬여버리므로.
                        m_Ability.m_Player.m_Ai.SetAniSacle(0f);
                        // 회색조로 변경
                        m_Ability.m_Player.SetGrayShader();
                    }
                }
                break;

            // 벌집
            case NBuffType.StarNest:
                // Works in phase 1 only. The test 4 <= m_OverlapCount + 1 starts the stun when
                // m_OverlapCount reaches 3.
                if (m_BuffActivate && 1 == m_BuffPhase)
                {
                    // 4회 맞으면
                    if (4 <= m_OverlapCount + 1)
                    {
                        // 2페이즈
                        m_BuffPhase = 2;
                        // Unlike StoneSkin, only m_ProcTime is reset here; m_ProcTimeSec keeps
                        // running.
                        m_OverlapCount = 0;
                        m_ProcTime = 0f;
                        if (m_Ability.m_Player.m_Ai.IsSkillSync())
                        {
                            m_Ability.m_Player.m_Ai.SyncStop();
                        }

                        // 스킬 취소 시키고
                        m_Ability.m_Player.m_Ai.SetAiState_None();
                        // The AI state is cleared first and then the stun animation is started.
                        m_Ability.m_Player.m_Ai.AniState_Stun(true);

                        // The stun is announced as a DeBuff. The act effect spawned next is kept
                        // in m_InitEffect, on the owner's game object.
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff, string.Empty);
                        // 기절 이펙트
                        m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, m_Ability.m_Player.gameObject);
                    }
                }
                break;

            //-----------------------------------
            // 20150330 꽃가루
            //-----------------------------------
            case NBuffType.Pollen:
                // Compares GetBuffActTime() with m_ProcTime, not m_ProcTimeSec, and ends the buff
                // once that much time has passed while active.
                if (m_BuffActivate && GetBuffActTime() <= m_ProcTime)
                {
                    m_ForceDelete = true;
                }
                break;

            //-----------------------------------
            // 20141208
            // 고통의 채찍
            //-----------------------------------
            case NBuffType.WhipOfPain:
                // m_AttachPlayerList and m_AttachParentList are read as parallel lists: entry i of
                // one pairs with entry i of the other.
                if (null != m_BuffLine && null != m_BuffLine.m_AttachPlayerList)
                {
                    List<NAttachParent> RemoveParentList = null;
                    List<NPlayer> RemovePlayerList = null;
                    // Players that left the in-game state are only collected during the loop.
                    // Removing them inside it would shift the indices being walked. Null entries
                    // are skipped, not removed.
                    for (int i = 0; i < m_BuffLine.m_AttachPlayerList.Count; i++)
                    {
                        if (m_BuffLine.m_AttachPlayerList[i] != null && m_BuffLine.m_AttachPlayerList[i].m_PlayerState != NPlayerState.PlayerState_Ingame)
                        {
                            // The lists are created only when something is found, so frames with
                            // nothing to remove allocate nothing.
                            if (RemoveParentList == null) RemoveParentList = new List<NAttachParent>();
                            RemoveParentList.Add(m_BuffLine.m_AttachParentList[i]);
                            if (RemovePlayerList == null) RemovePlayerList = new List<NPlayer>();
                            RemovePlayerList.Add(m_BuffLine.m_AttachPlayerList[i]);
                        }
                    }
                    if (RemoveParentList != null)
                    {
                        for (int i = 0; i < RemoveParentList.Count; i++)
                        {
                            // Each collected parent is taken out of the lightning path if there is
                            // one, removed from m_AttachParentList, and its game object destroyed.
                            if (m_BuffLine.m_LightningBolt != null)
                            {
                                m_BuffLine.m_LightningBolt.LightningPath.List.Remove(RemoveParentList[i].gameObject);
                            }
                            m_BuffLine.m_AttachParentList.Remove(RemoveParentList[i]);
                            if (RemoveParentList[i] != null)
                            {
                                Object.Destroy(RemoveParentList[i].gameObject);
                            }
                        }
                    }
                    // Players are removed by value after the parents, so both lists lose the same
                    // pairs.
                    if (RemovePlayerList != null)
                    {
                        for (int i = 0; i < RemovePlayerList.Count; i++)
                        {
                            m_BuffLine.m_AttachPlayerList.Remove(RemovePlayerList[i]);
                        }
                    }
                }
                break;

            //-----------------------------------
            // 모래 안개, 폭설
            //-----------------------------------
            case NBuffType.SandFog:
            case NBuffType.HeavySnow:
                // Active fog or snow ends itself 1.5 seconds into m_ProcTimeSec, measured from the
                // last reset.
                if (m_BuffActivate)
                {
                    if (1.5f <= m_ProcTimeSec) // 20160623 현상수배도 모션 다시 보여주도록 수정
                    {
                        m_ProcTimeSec = 0f;
                        m_ForceDelete = true;
                    }
                }
                break;

            // 20150519 추가.
            // 나무에 붙들림
            case NBuffType.TreeJail:
                // Once per second, the base is floor(caster AD max × percent × 0.01); AD 400 at 15
                // percent gives 60. That base goes into GetTotalSkillDamage against the owner, and
                // the call's outputs replace iAd and iAp.
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // 20150527
                    // 버프 캐스팅 데미지 변경. 공격 타입 마법으로.
                    if (m_CastPlayer != null)
                    {
                        // 시전자 공격력을 기준으로 데미지 계산.
                        // 실제 사용할 데미지.
                        int iAd = 0;
                        int iAp = Mathf.FloorToInt(m_CastPlayer.m_Ability.GetTotalAdMax(null) * GetBuffPersent() * 0.01f);
                        NVitalDealType DealType = GetDealType();
                        // 20150601 시전자 기준 데미지 적용.
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, m_Ability.m_Player, out iAd, out iAp, out DealType, iAp, false);
                        // Only a positive sum is applied, as one combined amount in the third
                        // argument using GetDealType().
                        if (0 < iAd + iAp)
                        {
                            // 일반 데미지
                            m_Ability.m_Player.TakeDamage(GetDealType(), 0, iAd + iAp, m_CastPlayer, m_BySkillInst, true);
                        }
                    }
                }
                break;

            // 20150622
            case NBuffType.CursedFlame:
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // 시전자가 있을때 - 현재 무조건 있음.
                    if (m_CastPlayer != null)
                    {
                        int oAd = 0;
                        // oAd is the sum of the caster's AD max and AP max. With 100 and 50 at 20
                        // percent, the base oAp is floor(150 × 0.2) = 30. GetTotalSkillDamage then
                        // overwrites iAp and oAp through its outputs.
                        oAd = (m_CastPlayer.m_Ability.GetTotalAdMax(null) + m_CastPlayer.m_Ability.GetTotalApMax(null));

                        // 버프에 의한 데미지
                        int iAp = 0;
                        int oAp = Mathf.FloorToInt(oAd * GetBuffPersent() * 0.01f);
                        NVitalDealType DealType = GetDealType();
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, m_Ability.m_Player, out iAp, out oAp, out DealType, oAp, false);

                        // The two outputs are summed and applied as a single amount only when
                        // positive.
                        if (0 < iAp + oAp)
                        {
                            m_Ability.m_Player.TakeDamage(GetDealType(), 0, iAp + oAp, m_CastPlayer, m_BySkillInst, true);
                        }
                    }
                }
                break;

            // 20150602
            // 악마 각성 버프 - 음영
            case NBuffType.Devil_Void:
                // 발동 후 지정시간으로 쿨타임 설정
                if (2 == m_BuffPhase)
                {
                    // Phase 2 returns to 1 after GetBuffTime() seconds of m_ProcTimeSec. This
                    // branch never resets that timer, and phase 1 does nothing here.
                    if (GetBuffTime() <= m_ProcTimeSec)
                    {
                        m_BuffPhase = 1;
                    }
                }
                break;

            // 20150602
            // 악마 각성 버프 - 초기화
            case NBuffType.Devil_Reset:
                // Every GetBuffTime() seconds, each non-null active skill instance has Cooling
                // cleared and CoolTime set to 0. The reset is then announced with the
                // "Devil_Ability" tag; a null skill list skips the loop but still announces.
                if (GetBuffTime() <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;
                    List<NSkillInstance> orBuffList = m_Ability.m_Player.m_SkillInven.ActiveSkillInstList;
                    if (orBuffList != null)
                    {
                        for (int i = 0; i < orBuffList.Count; i++)
                        {
                            if (orBuffList[i] == null) continue;
                            orBuffList[i].Cooling = false;
                            orBuffList[i].CoolTime = 0f;
                        }
                    }
                    OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), "Devil_Ability");
                }
                break;

            // 20150602
            // 악마 각성 버프 - 의식
            case NBuffType.Devil_Rune:
                // Drops one stack every GetBuffTime() seconds of m_ProcTime while stacks remain.
                // The drop from 1 to 0 is not announced. Example: 3 stacks with a 5-second buff
                // time fall to 2, 1 and 0 over 15 seconds, announcing only 2 and 1.
                if (0 < m_OverlapCount && GetBuffTime() <= m_ProcTime)
                {
                    m_ProcTime = 0f;
                    m_OverlapCount -= 1;

                    if (0 < m_OverlapCount)
                    {
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, m_OverlapCount, GetDealType(), "Devil_Ability");
                    }
                }
                break;

            // 20150608
            // 영혼의 원
            case NBuffType.CircleOfSoul:
                // Once per second, m_BuffValue is turned into a heal of floor(m_BuffValue ×
                // percent × 0.01); 200 at 25 percent heals 50.
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    int iRecover = Mathf.FloorToInt(m_BuffValue * GetBuffPersent() * 0.01f);
                    if (0 < iRecover)
                    {
                        NCardManager CM = null;
                        // User casters search NDeckManager; every other team flag searches
                        // NEnemyManager.
                        if (m_CastPlayer.GetTeamFlag() == NTeamFlag.User)
                        {
                            CM = NDeckManager.sm_Instance;
                        }
                        else
                        {
                            CM = NEnemyManager.sm_Instance;
                        }
                        if (CM != null)
                        {
                            List<NPlayer> result = new List<NPlayer>();
                            List<GameObject> search = new List<GameObject>();
                            // The owner itself is ignored, and the fixed radius of 3 is measured
                            // around the owner, not the caster.
                            search.Add(m_Ability.gameObject);
                            CM.SearchPlayer(false, false, m_Ability.transform.position, 3.0f, result, 0, search);
                            if (0 < result.Count)
                            {
                                // The stored value is spent only when someone is in range. With
                                // nobody nearby, it carries over to the next tick.
                                m_BuffValue = 0f;

                                for (int i = 0; i < result.Count; i++)
                                {
                                    if (result[i] != null)
                                    {
                                        // Each player found with recovery enabled heals by
                                        // iRecover, sent as a negative second argument. Otherwise
                                        // a localized notice shows the amount.
                                        if (result[i].m_Ability.GetRecoverEnableState() == true)
                                            result[i].TakeDamage(NVitalDealType.Recover, -iRecover, 0, m_CastPlayer, m_BySkillInst, true);
                                        else
                                            OnApplyBuff(NUtil.Localize("Bf_NotRecover"), result[i].gameObject, m_BuffData, iRecover);
                                    }
                                }
                            }
                        }
                    }
                }
                break;


            //-----------------------------------
            // 20150522 수정.
            // 20150417 피니코스 10Dl 때 추가된 공중 속박 버프.
            // 공중 속박은 구조가 조금 구림. 위치를 속박됨이 처리하는데 어택커의 getbuff.pos를 사용해서1클라 느려지면 멈춘것 같은효과 생김.
            // 20150504 바람 모션에서 죽는 처리 문제로 버프 강제 삭제.
            //-----------------------------------
            case NBuffType.Airbone:
                // Each phase 2 frame adds 9.8 × NUtil.GameDeltaTime() to DeltaPosition.y and takes
                // the same amount off m_BuffValue. m_BuffValue therefore counts down like a
                // remaining budget on the game clock rather than Time.deltaTime.
                if (2 == m_BuffPhase)
                {
                    // 중력 가속.
                    Vector3 TempPoisition = m_Ability.DeltaPosition;
                    TempPoisition.y += 9.8f * NUtil.GameDeltaTime();
                    m_Ability.DeltaPosition = TempPoisition;
                    // 바람 시간도 감소 처리.
                    m_BuffValue -= 9.8f * NUtil.GameDeltaTime();
                    // 시간 아직 남아있는데 땅에 떨어지면. 근데 Y가 0이다 생각되는 시간의 1/2보다 클때만.
                    if (m_BuffValue <= 0f || (m_BuffValue < (m_BuffValue1 / 2f) && m_Ability.m_Player.m_Ai.m_Navi.IsGrounded()))
                    {
                        // The buff ends when the budget is used up, or when it is below half of
                        // m_BuffValue1 while the navigator reports grounded. The half test stops a
                        // grounded start from ending the buff at once. Example: with m_BuffValue1
                        // of 4.9, a grounded finish is allowed only after m_BuffValue drops below
                        // 2.45.
                        m_BuffValue = 0f;
                        m_BuffPhase = 3;
                        m_ForceDelete = true;
                    }
                }
                break;

            //-----------------------------------
            // 20150603
            // 끄는 기능.
            //-----------------------------------
            case NBuffType.Drag:
                if (null != m_Ability)
                {
                    // Pulls the owner toward m_BuffPos at GetBuffValue() units per second, with no
                    // arrival check. The offset is normalized in 3D before y is zeroed, so a
                    // height difference shortens the horizontal step. At m_BuffPos the offset is
                    // zero and stays zero after Normalize, so nothing moves.
                    Vector3 HeadButt_OffsetTemp = m_BuffPos - m_Ability.transform.position;

                    HeadButt_OffsetTemp.Normalize();
                    HeadButt_OffsetTemp *= (GetBuffValue() * Time.deltaTime);
                    HeadButt_OffsetTemp.y = 0f;

                    m_Ability.DeltaPosition += HeadButt_OffsetTemp;
                }
                break;
            //-----------------------------------
            // 자기장 박스
            //-----------------------------------
            case NBuffType.MagneticArrest:
                if (m_BuffActivate)
                {
                    // Pulls the owner toward the caster while active. A step is taken only when
                    // the distance is longer than the step, so the owner stops short instead of
                    // overshooting. Speed 5 at 0.02 seconds gives a 0.1 step, and a 0.08 gap means
                    // no move.
                    if (null != m_Ability && null != m_CastPlayer)
                    {
                        Vector3 HeadButt_OffsetTemp = m_CastPlayer.transform.position - m_Ability.transform.position;
                        float HeadButt_DeltaTemp = GetBuffValue() * Time.deltaTime;
                        float HeadButt_LengthTemp = HeadButt_OffsetTemp.magnitude;
                        if (HeadButt_LengthTemp > 0f && HeadButt_LengthTemp > HeadButt_DeltaTemp)
                        {
                            HeadButt_OffsetTemp /= HeadButt_LengthTemp;
                            HeadButt_OffsetTemp *= HeadButt_DeltaTemp;
                            HeadButt_OffsetTemp.y = 0f;
                            m_Ability.DeltaPosition += HeadButt_OffsetTemp;
                        }
                    }
                }
                break;
            //-----------------------------------
            // 슈퍼노바
            //-----------------------------------
            case NBuffType.EnergyArrest:
                // Same capped pull as MagneticArrest, aimed at m_BuffPos instead of the caster.
                if (m_BuffActivate)
                {
                    if (null != m_Ability)
                    {
                        Vector3 HeadButt_OffsetTemp = m_BuffPos - m_Ability.transform.position;
                        float HeadButt_DeltaTemp = GetBuffValue() * Time.deltaTime;
                        float HeadButt_LengthTemp = HeadButt_OffsetTemp.magnitude;
                        if (HeadButt_LengthTemp > 0f && HeadButt_LengthTemp > HeadButt_DeltaTemp)
                        {
                            HeadButt_OffsetTemp /= HeadButt_LengthTemp;
                            HeadButt_OffsetTemp *= HeadButt_DeltaTemp;
                            HeadButt_OffsetTemp.y = 0f;
                            m_Ability.DeltaPosition += HeadButt_OffsetTemp;
                        }
                    }
                }
                break;
            //-----------------------------------
            // 글라이드
            // 20150512 추가.
            // 넉백버프와 동일. 10Obd(잊혀진 세계),15Ob(블라킬라스) 때 추가된 글라이드 버프.
            // 넉백, 글라이드 버프는 버프 발현시 설정된 위치로 밀려나는 효과.
            //-----------------------------------
            case NBuffType.Glide:
            // These three push the owner away from m_BuffPos every frame for as long as the buff
            // exists, with no activation or phase check. Speed comes from GetBuffValue() per
            // second.
            case NBuffType.KnockBack:
            case NBuffType.HeadButt:
                {
                    Vector3 Glide_OffsetTemp = m_Ability.transform.position - m_BuffPos;
                    Glide_OffsetTemp.Normalize();
                    Glide_OffsetTemp *= (GetBuffValue() * Time.deltaTime);
                    Glide_OffsetTemp.y = 0f;

                    m_Ability.DeltaPosition += Glide_OffsetTemp;
                }
                break;

            //-----------------------------------
            // 20151105 기사단장 검 버프.
            // 발동되었을 때만 계산.
            //-----------------------------------
            case NBuffType.IW_KingSord:
                // Same push as KnockBack, but only while m_BuffActivate is true.
                if (m_BuffActivate)
                {
                    Vector3 Glide_OffsetTemp = m_Ability.transform.position - m_BuffPos;
                    Glide_OffsetTemp.Normalize();
                    Glide_OffsetTemp *= (GetBuffValue() * Time.deltaTime);
                    Glide_OffsetTemp.y = 0f;

                    m_Ability.DeltaPosition += Glide_OffsetTemp;
                }
                break;

            //-----------------------------------
            // 20150512 추가.
            // 10Obd(잊혀진 세계) 때 추가된 글라이드 어텍커 버프.
            // 다른 넉백 버프 계산 방식과 좀 다름. 이건 계속 처리 되어야함.
            //-----------------------------------
            case NBuffType.GlideAttker:
                // Pushes away from the caster's current position rather than a stored point, so
                // the direction follows the caster as it moves. Nothing happens without a caster.
                if (null != m_CastPlayer)
                {
                    Vector3 Glide_OffsetTemp = m_Ability.transform.position - m_CastPlayer.transform.position;
                    Glide_OffsetTemp.Normalize();
                    Glide_OffsetTemp *= (GetBuffValue() * Time.deltaTime);
                    Glide_OffsetTemp.y = 0f;

                    m_Ability.DeltaPosition += Glide_OffsetTemp;
                }
                break;

            //-----------------------------------
            // 20150512 추가.
            // 13Obd(강철 소녀) 때 추가된 닻 갈고리 버프.
            //-----------------------------------
            case NBuffType.Anchor:
                {
                    // 2페이즈는 연계 갈고리 어텍중.
                    if (2 == m_BuffPhase)
                    {
                        // 스킬이 없거나 타겟 포인터가 없으면 제거.
                        if (null == BySkillData || null == m_TargetPlayer || m_TargetPlayer.m_PlayerState != NPlayerState.PlayerState_Ingame)
                        {
                            // Losing the skill data, the target, or the target's in-game state
                            // ends the buff and returns the owner's animation to skill 0. The
                            // return leaves ProcessUpdate at once.
                            m_ForceDelete = true;
                            m_Ability.m_Player.m_Ai.AniState_Skill(0);
                            return;
                        }

                        // 타겟과의 거리가 멀면 이동 갱신.
                        float fTargetRadius = m_TargetPlayer.GetRadius();

                        // The distance is measured between the target and the caster, while the
                        // movement is applied to this buff's owner.
                        Vector3 Anchor_OffsetTemp = m_TargetPlayer.transform.position - m_CastPlayer.transform.position;
                        float Anchor_LengthTemp = Anchor_OffsetTemp.magnitude;
                        // 유저 방향으로 날라간다. 끌려온다.
                        if (BySkillData.GetApplySkillRage() + fTargetRadius >= Anchor_LengthTemp)
                        {
                            // 3페이즈.
                            m_BuffPhase = 3;
                            // Arrival is reached when that distance is within the skill's
                            // GetApplySkillRage() plus the target radius. Range 2 and radius 0.5
                            // stop at 2.5 or less, moving to phase 3 and ending the buff.
                            m_ForceDelete = true;
                        }
                        // 타겟으로 이동중.
                        else
                        {
                            // Moves at a fixed 7 units per second along the caster-to-target
                            // direction, with y zeroed after normalizing.
                            float Anchor_DeltaTemp = 7f;
                            Anchor_OffsetTemp /= Anchor_LengthTemp;
                            Anchor_OffsetTemp.y = 0f;

                            if (null != m_Ability)
                            {
                                m_Ability.DeltaPosition += Anchor_OffsetTemp * Anchor_DeltaTemp * Time.deltaTime;
                            }
                        }
                    }
                }
                break;

            //-----------------------------------
            // 20150512 추가.
            // 14Ob(요정 왕의 장미) 때 추가된 연계 갈고리 버프.
            //-----------------------------------
            case NBuffType.KickMarker:
                {
                    // 2페이즈는 연계 갈고리 어텍중.
                    if (2 == m_BuffPhase)
                    {
                        // 스킬이 없거나 타겟 포인터가 없으면 제거.
                        if (null == BySkillData || null == m_TargetPlayer || m_TargetPlayer.m_PlayerState != NPlayerState.PlayerState_Ingame)
                        {
                            // Same exit as Anchor: the buff ends, the owner's animation goes back
                            // to skill 0, and the method returns.
                            m_ForceDelete = true;
                            m_Ability.m_Player.m_Ai.AniState_Skill(0);
                            return;
                        }

                        // 타겟과의 거리가 멀면 이동 갱신.
                        float fTargetRadius = m_TargetPlayer.GetRadius();

                        // Uses the same arrival rule as Anchor: skill range plus the target
                        // radius.
                        Vector3 Anchor_OffsetTemp = m_TargetPlayer.transform.position - m_CastPlayer.transform.position;
                        float Anchor_LengthTemp = Anchor_OffsetTemp.magnitude;
                        // 유저 방향으로 날라간다. 끌려온다.
                        if (BySkillData.GetApplySkillRage() + fTargetRadius >= Anchor_LengthTemp)
                        {
                            // 3페이즈.
                            m_BuffPhase = 3;

                            // 탕탕! 공격 중.
                            if (null != m_CastPlayer.m_Ai)
                            {
                                if (null != m_TargetPlayer)
                                {
                                    // On arrival, the owner's AI target list is narrowed to the
                                    // single target before the third mecanim entry plays.
                                    // m_ForceDelete is set only when the caster has an Ai.
                                    m_Ability.m_Player.m_Ai.m_TargetList.Clear();
                                    m_Ability.m_Player.m_Ai.m_TargetList.Add(m_TargetPlayer);
                                }

                                m_Ability.m_Player.m_Ai.AniState_Skill(BySkillData.m_MecanimList[2]);
                                m_ForceDelete = true;
                            }
                        }
                        // 타겟으로 이동중.
                        else
                        {
                            // Travels at 10 units per second, compared with 7 for Anchor.
                            float Anchor_DeltaTemp = 10f;
                            Anchor_OffsetTemp /= Anchor_LengthTemp;
                            Anchor_OffsetTemp.y = 0f;

                            if (null != m_Ability)
                            {
                                m_Ability.DeltaPosition += Anchor_OffsetTemp * Anchor_DeltaTemp * Time.deltaTime;
                            }
                        }
                    }
                }
                break;

            //-----------------------------------
            // 20150512 추가.
            // 17Ob(빛 검) 때 추가된 연계 갈고리 버프.
            // 책에서 똑같은게 들어있긴 한데 이름이 달라서 만들음.
            //-----------------------------------
            case NBuffType.LightSword:
                {
                    // 2페이즈는 연계 갈고리 어텍중.
                    if (2 == m_BuffPhase)
                    {
                        // 시전자나 타겟 포인터가 없으면 제거.
                        if (null == m_TargetPlayer || null == m_CastPlayer || m_TargetPlayer.m_PlayerState != NPlayerState.PlayerState_Ingame)
                        {
                            // LightSword needs no skill data; it ends only when the target or
                            // caster is missing or the target has left the game.
                            m_ForceDelete = true;
                            m_Ability.m_Player.m_Ai.AniState_Skill(0);
                            return;
                        }

                        // 타겟과의 거리가 멀면 이동 갱신.
                        Vector3 Anchor_OffsetTemp = m_TargetPlayer.transform.position - m_CastPlayer.transform.position;
                        float Anchor_LengthTemp = Anchor_OffsetTemp.magnitude;
                        // 유저 방향으로 날라간다. 끌려온다.
                        if (m_CastPlayer.GetRadius() + m_TargetPlayer.GetRadius() >= Anchor_LengthTemp)
                        {
                            // 3페이즈.
                            m_BuffPhase = 3;
                            // Arrival uses the sum of the caster's and target's radii instead of a
                            // skill range.
                            m_ForceDelete = true;
                        }
                        // 타겟으로 이동중.
                        else
                        {
                            // Travels at 13 units per second.
                            float Anchor_DeltaTemp = 13f;
                            Anchor_OffsetTemp /= Anchor_LengthTemp;
                            Anchor_OffsetTemp.y = 0f;

                            if (null != m_Ability)
                            {
                                m_Ability.DeltaPosition += Anchor_OffsetTemp * Anchor_DeltaTemp * Time.deltaTime;
                            }
                        }
                    }
                }
                break;

            //-----------------------------------
            // 20150512 추가.
            // 8Do(검은 정령기사 도미니오), 9Og(티벨리어 카인) 때 추가된 돌진 버프.
            //-----------------------------------
            case NBuffType.Assassination:
                {
                    // Only phase 2 does any work, and it moves straight to phase 3, so the landing
                    // and the hit happen once.
                    switch (m_BuffPhase)
                    {
                        case 2:
                            {
                                // 타겟이 없으면 중지.
                                if (null == m_TargetPlayer || m_TargetPlayer.m_PlayerState != NPlayerState.PlayerState_Ingame)
                                {
                                    // Without an in-game target, the buff ends before any move.
                                    m_ForceDelete = true;
                                    return;
                                }

                                // 공격 처리 시작 시점 방향이 잘못됨. 타겟의 뒤쪽을 계산해야함.
                                Vector3 AttackDirection = m_TargetPlayer.transform.forward;
                                // 내 위치 타겟 위치 + 반지름.
                                float fTargetRadius = m_TargetPlayer.GetRadius() + m_Ability.m_Player.GetRadius();
                                // The landing point is the target's position plus its forward
                                // vector times both radii. Radii 0.5 and 0.6 land the owner 1.1
                                // units along the target's forward.
                                Vector3 TargetMyPosition = m_TargetPlayer.transform.position + AttackDirection * fTargetRadius;

                                // 시작 위치에서의 오프셋 계산 처리. 공격 범위 체크용.
                                AttackDirection.x *= -1f;
                                // Negating x and z, with y kept, makes the owner face back along
                                // the target's forward toward the target once it lands there.
                                AttackDirection.z *= -1f;
                                // 20160630 방향 되돌리는 방식 사용하면 멀티일때는 애니메이션 깜빡임 때문에 해결 안됨. 깔끔하게 공격 시작 위치만 따로 받아서 처리하도록 수정.
                                m_BuffPos = m_Ability.m_Player.transform.position;

                                // 목표 위치에 착륙.
                                m_Ability.m_Player.SetPosition(m_Ability.m_Player.AttachNavGround(TargetMyPosition));
                                // 목표를 바라보고 있자.
                                m_Ability.m_Player.transform.rotation = Quaternion.LookRotation(AttackDirection);

                                // Phase 3 is set before the damage step, so this block never
                                // repeats.
                                m_BuffPhase = 3;

                                if (null != m_CastPlayer.m_Ai)
                                {
                                    // 20150608
                                    // 데미지 타입이었는데, 20150717 버프타입으로 변경
                                    int iAd = 0;
                                    int iAp = 0;
                                    NVitalDealType DealType = NVitalDealType.None;

                                    // 20150601 시전자 기준 데미지 적용.
                                    // 20150720 조건 체크
                                    if (null != m_CastPlayer) m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, m_TargetPlayer, out iAd, out iAp, out DealType, 0, false);
                                    // Damage is the caster's full skill damage against the target,
                                    // and the target, not the owner, takes it. The flash plays
                                    // only when that damage is positive.
                                    if (0 < iAd + iAp)
                                    {
                                        // 버프 캐스팅 처리 시키고.
                                        m_TargetPlayer.TakeDamage(GetDealType(), 0, iAd + iAp, m_CastPlayer, m_BySkillInst, true);

                                        // 20150526
                                        // 리액턴스 이펙트 추가.
                                        CreateSkillFlash(m_TargetPlayer);
                                    }

                                    // 탕탕! 공격 중.
                                    if (null != BySkillData.m_MecanimList && 1 < BySkillData.m_MecanimList.Length) m_CastPlayer.m_Ai.AniState_Skill(BySkillData.m_MecanimList[1]);
                                }
                            }
                            break;
                    }
                }

                break;

            //-----------------------------------
            // 20150814
            // 피흘림
            //-----------------------------------
            case NBuffType.IH_DeepBleed:
                {
                    // 걷기일때만, 실제로 움직일때만
                    if (m_BuffActivate)
                    {
                        // m_BuffValue adds up the distance moved since the last frame, and every
                        // full unit walked triggers a hit; standing still adds nothing. Moving 4
                        // units per second at 50 frames adds 0.08 per frame, a hit about every 13
                        // frames.
                        m_BuffValue += (m_BuffPos - m_Ability.m_Player.transform.position).magnitude;
                        m_BuffPos = m_Ability.m_Player.transform.position;

                        if (1f <= m_BuffValue)
                        {
                            // Any distance past 1 is dropped, not carried into the next unit.
                            m_BuffValue = 0f;
                            m_BuffPos = m_Ability.m_Player.transform.position;

                            //추가 데미지
                            int iAd = 0, iAp = 0;
                            NVitalDealType DealType = NVitalDealType.None;

                            // 시전자가 있을때 - 현재 무조건 있음.
                            if (null != m_CastPlayer)
                            {
                                // The caster's skill damage is computed with no target. iAp then
                                // gains floor(caster AD max × percent × 0.01); Bleed uses AP max
                                // here instead.
                                m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, null, out iAd, out iAp, out DealType, 0, false);
                                // 시전자 공격력 기준.
                                iAp += Mathf.FloorToInt(m_CastPlayer.m_Ability.GetTotalAdMax(null) * GetBuffPersent() * 0.01f);
                            }

                            if (0 < iAd + iAp)
                            {
                                // The owner's buffs may change the amounts and type before they
                                // are applied. The sum is checked again afterwards, so the effect
                                // and announcement follow only a non-zero hit.
                                m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, iAd, iAp, DealType, out iAd, out iAp, out DealType);

                                // 20150916
                                // 일반 데미지
                                m_Ability.m_Player.TakeDamage(GetDealType(), iAd, iAp, m_CastPlayer, m_BySkillInst, true);

                                if (0 < iAd + iAp) // 20151102 피흘림은 노미스일수가 없지만.. 일단 이렇게 처리
                                {
                                    // 피격 이펙트 갱신.
                                    SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, m_Ability.m_Player.gameObject);

                                    // 2025 Sender
                                    OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty);
                                }
                            }
                        }
                    }
                }
                break;

            //-----------------------------------
            // 20150304
            // 출혈
            //-----------------------------------
            case NBuffType.Bleed:
                {
                    // 걷기일때만, 실제로 움직일때만
                    m_BuffValue += (m_BuffPos - m_Ability.m_Player.transform.position).magnitude;
                    // Same walk accumulator as IH_DeepBleed, but with no m_BuffActivate check, so
                    // it counts from the first update.
                    m_BuffPos = m_Ability.m_Player.transform.position;

                    if (1f <= m_BuffValue)
                    {
                        m_BuffValue = 0f;
                        m_BuffPos = m_Ability.m_Player.transform.position;

                        //추가 데미지
                        int iAd = 0, iAp = 0;
                        NVitalDealType DealType = NVitalDealType.None;

                        // 시전자가 있을때 - 현재 무조건 있음.
                        if (null != m_CastPlayer)
                        {
                            m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, null, out iAd, out iAp, out DealType, 0, false);
                            // 시전자 공격력 기준.
                            iAp += Mathf.FloorToInt(m_CastPlayer.m_Ability.GetTotalApMax(null) * GetBuffPersent() * 0.01f);
                        }

                        if (0 < iAd + iAp)
                        {
                            m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, iAd, iAp, DealType, out iAd, out iAp, out DealType);

                            // 20150916
                            // 일반 데미지
                            m_Ability.m_Player.TakeDamage(GetDealType(), iAd, iAp, m_CastPlayer, m_BySkillInst, true);

                            if (0 < iAd + iAp) // 20151102 출혈은 노미스일수가 없지만.. 일단 이렇게 처리
                            {
                                // 피격 이펙트 갱신.
                                SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, m_Ability.m_Player.gameObject);

                                // 2025 Sender
                                OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty);
                            }
                        }
                    }
                }
                break;

            //-----------------------------------
            // 20150523
            // 20150814
            // 공간 베기
            // 기존 넉백 버프를 그대로 유지하기로 함.
            // 라인을 없애버리면 버프에 문제가 생길 수 있어서.
            //-----------------------------------
            case NBuffType.SpaceBlade:
                // SpaceBlade has no per-update work.
                break;

            //-----------------------------------
            // 치유의 채찍 - 20150527
            // 체력을 채운 아군이 다음 아군을 찾아서 버프 적용.
            // 보간으로 타겟팅 관리해주면 하나씩 연출되므로 이쁨...
            //-----------------------------------
            case NBuffType.BloodLineSuck:
                if (null == m_CastPlayer)
                {
                    // Without a caster, the buff ends at once, whatever its phase.
                    m_ForceDelete = true;
                }
                else
                {
                    if (2 == m_BuffPhase)
                    {
                        if (1f <= m_ProcTimeSec)
                        {
                            // m_BuffValue counts ticks. At 1.01 per second, its floor first
                            // reaches 4 on the fourth tick (4.04). The check below runs on every
                            // phase 2 frame, so the buff ends right after that tick.
                            m_BuffValue += 1.01f;
                            m_ProcTimeSec = 0f;

                            if (null != m_TargetPlayer && null != m_CastPlayer)
                            {
                                List<NPlayer> ResultList = new List<NPlayer>();
                                // The caster is the only entry, used as the receiver list passed
                                // to the projectile coroutine.
                                ResultList.Add(m_CastPlayer);
                                // 20150601 시전자 기준 데미지 적용.
                                int iAd = 0;
                                int iAp = 0;
                                NVitalDealType DealType = NVitalDealType.None;
                                m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, m_TargetPlayer, out iAd, out iAp, out DealType, 0, false);
                                // The heal is the caster's skill damage against the target plus
                                // floor(target life max × percent × 0.01), capped at GetBuffMax().
                                // Example: 30 plus 5 percent of 2000 gives 130, cut to 100 if the
                                // max is 100.
                                int iHeal = iAd + iAp + Mathf.FloorToInt(m_TargetPlayer.m_Ability.GetTotalLifeMax(null) * GetBuffPersent() * 0.01f);
                                // 힐량이 있을때만 처리, 최대치로 제한.
                                if (0 < iHeal)
                                {
                                    if (iHeal > GetBuffMax()) iHeal = Mathf.RoundToInt(GetBuffMax());

                                    // Buff Amplify 적용.
                                    m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, 0, iHeal, NVitalDealType.Buff, out iAd, out iAp, out DealType);

                                    // 회복량이 있을때만 - 20151102 회복은 노미스일수가 없지만.. 일단 이렇게 처리
                                    if (0 < iAd + iAp)
                                    {
                                        // 타겟팅 보간
                                        m_Ability.StartCoroutine(BuffBegin_SpawnProjectileCo(m_Ability.m_Player, m_BySkillInst, ResultList, iAd + iAp, iHeal));
                                    }
                                }
                            }
                        }

                        if (4 <= Mathf.FloorToInt(m_BuffValue))
                        {
                            m_BuffPhase = 3;
                            m_ForceDelete = true;
                        }
                    }
                }
                break;

            //-----------------------------------
            // 20141208, 수정 20150527
            // 체내 이동 탑승.
            //-----------------------------------
            case NBuffType.Taken:
                if (1 == m_BuffPhase)
                {
                    // Phase 1 only: a missing or out-of-game caster ends the buff before any move.
                    if (null == m_CastPlayer || m_CastPlayer.m_PlayerState != NPlayerState.PlayerState_Ingame)
                    {
                        m_ForceDelete = true;
                        return;
                    }

                    // 체내 이동 진행 중.
                    Vector3 Take_OffsetTemp = m_CastPlayer.transform.position - m_Ability.m_Player.transform.position;
                    float Takne_LengthTemp = Take_OffsetTemp.magnitude;

                    // 20150527
                    // 이펙트가 타겟을 뚫는 문제때문에 타겟에 도달했는지를 반지름을 기준.
                    float fCastRadius = m_CastPlayer.GetRadius();
                    // Arrival is measured against the caster's radius, so the owner stops at its
                    // edge instead of its centre.
                    if (Takne_LengthTemp <= fCastRadius)
                    {
                        m_BuffPhase = 3;
                        m_ForceDelete = true;
                    }
                    else
                    {
                        // Carries the owner toward the caster at 13 units per second, with y
                        // zeroed after normalizing.
                        float Take_DeltaTemp = 13f;
                        Take_OffsetTemp /= Takne_LengthTemp;
                        Take_OffsetTemp.y = 0;

                        if (null != m_Ability)
                        {
                            m_Ability.DeltaPosition += Take_OffsetTemp * Take_DeltaTemp * Time.deltaTime;
                        }
                    }
                }
                break;

            // 20150602
            // 악마 각성 버프 - 점화
            case NBuffType.Devil_Ignition:
                // Ticks once per second while active. The base AP is floor(caster AP max × percent
                // × 0.01), fed into GetTotalSkillDamage with the caster's ItemSkillAp as the skill
                // instance.
                if (m_BuffActivate && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // 버프에 의한 데미지
                    int iAd = 0;
                    int iAp = 0;
                    NVitalDealType DealType = NVitalDealType.None;
                    // 시전자가 있을때 - 방어 관통, 보존도 무시, 피끗뎀 계산 등을 위해서
                    if (null != m_CastPlayer)
                    {
                        iAp = Mathf.FloorToInt(m_CastPlayer.m_Ability.GetTotalApMax(null) * GetBuffPersent() * 0.01f);
                        m_CastPlayer.GetTotalSkillDamage(m_CastPlayer.m_Ability.ItemSkillAp, m_Ability.m_Player, out iAd, out iAp, out DealType, iAp, false);
                    }
                    if (0 < iAd + iAp)
                    {
                        // 20151106
                        // 아이템 버프라서 AD, AP체크 반대
                        m_Ability.m_Player.TakeDamage(BySkillData.GetVitalDealType(), iAd, iAp, null, m_BySkillInst, true);
                    }
                }
                break;
            //-----------------------------------
            // 20160530
            // 데미지
            //-----------------------------------
            case NBuffType.IS_NorthGlacier:
                // Once per second while active, the base is floor(caster AP max × percent × 0.01),
                // so 300 at 10 percent gives 30, or 0 without a caster. It goes straight to the
                // owner's hit notification, and the outputs become the two amounts for TakeDamage.
                if (m_BuffActivate && 1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;
                    // 버프에 의한 데미지
                    int iAp = 0;
                    int oAp = 0;
                    NVitalDealType DealType = NVitalDealType.None;
                    // 시전자가 있을때 - 방어 관통, 보존도 무시, 피끗뎀 계산 등을 위해서
                    if (null != m_CastPlayer)
                    {
                        oAp = Mathf.FloorToInt(m_CastPlayer.m_Ability.GetTotalApMax(null) * GetBuffPersent() * 0.01f);
                    }

                    m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_Ability.ItemSkillAp, 0, iAp + oAp, NVitalDealType.Buff, out iAp, out oAp, out DealType);
                    if (0 < iAp + oAp)
                    {
                        m_Ability.m_Player.TakeDamage(BySkillData.GetVitalDealType(), iAp, oAp, m_CastPlayer, m_BySkillInst, true);
                    }
                }
                break;
            //-----------------------------------
            // 7001 : 화염방사
            // 7004 : 독버프
            // 7022 : 오염지대 버프
            // 7107 : 끝나지 않는 불꽃
            // 36903 : 독 마력 지역(오염지대 버프)
            // 20150620 : 어차피 버프라서 앱. 로는 체크 안함.
            //-----------------------------------
            case NBuffType.Ignition:
            case NBuffType.Poison:
            case NBuffType.PollutionArea:
            case NBuffType.InfiIgnition:
            case NBuffType.DarkEnergy:
            case NBuffType.KissOfSnake:
            case NBuffType.IceJail: // 20181001 아이스 젤 추가
                // Same flow as IS_NorthGlacier but with no activation check, so these ticks run
                // every second for as long as the buff exists.
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // 버프에 의한 데미지
                    int iAp = 0;
                    int oAp = 0;
                    NVitalDealType DealType = NVitalDealType.None;
                    // 시전자가 있을때 - 방어 관통, 보존도 무시, 피끗뎀 계산 등을 위해서
                    if (null != m_CastPlayer)
                    {
                        // With no caster, the base stays 0, though the notification still runs and
                        // may change it.
                        oAp = Mathf.FloorToInt(m_CastPlayer.m_Ability.GetTotalApMax(null) * GetBuffPersent() * 0.01f);
                    }

                    // 아이템 버프의 경우 어차피 ap면 어차피 oAp에서 결론 나기 때문에, OnBuffNotify만 해준다. 20180410
                    m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_Ability.ItemSkillAp, 0, iAp + oAp, NVitalDealType.Buff, out iAp, out oAp, out DealType);
                    if (0 < iAp + oAp)
                    {
                        // 20151106
                        // 아이템 버프라서 AD, AP체크 반대
                        m_Ability.m_Player.TakeDamage(BySkillData.GetVitalDealType(), iAp, oAp, m_CastPlayer, m_BySkillInst, true);
                    }
                }
                break;
            //-----------------------------------
            // 20151202
            // 30001 회복 명상/25001 정화 명상
            //-----------------------------------
            case NBuffType.Meditation:
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0;
                    // Heals a percent of the owner's own life max each second. The (int) cast
                    // truncates, so 2000 at 3.5 percent heals 70.
                    int iAp = (int)(m_Ability.GetTotalLifeMax(null) * GetBuffPersent() * 0.01f);
                    if (m_Ability.GetRecoverEnableState() == true)
                    {
                        m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -iAp, 0, m_CastPlayer, m_BySkillInst, true);
                    }
                    else
                    {
                        // When recovery is blocked, the notice is sent with null buff data.
                        OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, null, iAp);
                    }
                }
                break;
            //-----------------------------------
            // 20151202
            // 30002 파수꾼의 가호/30011 회복
            //-----------------------------------
            case NBuffType.GofOfSavior:
            case NBuffType.Heal:
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;
                    // 버프에 의한 회복량
                    int iAp = 0;
                    int oAp = 0;
                    NVitalDealType DealType = NVitalDealType.None;

                    // 시전자가 있을때 - 회복량 증가 계산용.
                    if (null != m_CastPlayer)
                    {
                        // OverFlow 방지. 20150922
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, null, out iAp, out oAp, out DealType, 0, false);
                    }

                    if (m_Ability.GetRecoverEnableState() == true)
                    {
                        m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -iAp - oAp, 0, m_CastPlayer, m_BySkillInst, true);
                    }
                    else
                    {
                        OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, iAp + oAp);
                    }
                }
                break;
            //-----------------------------------
            // 31002 : 부식
            // 20151008 어택커 방어관통, 보존도 무시적용 등을 위해서 타입 체크 및 ap체크
            //-----------------------------------
            case NBuffType.Corrosion:
                if (1f <= m_ProcTimeSec)
                {
                    m_ProcTimeSec = 0f;

                    // 버프에 의한 데미지
                    int iAp = 0;
                    int oAp = 0;
                    NVitalDealType DealType = NVitalDealType.None;

                    // 시전자가 있을때 - 방어 관통, 보존도 무시, 피끗뎀 계산 등을 위해서
                    if (null != m_CastPlayer)
                    {
                        // The damage is the caster's skill damage against the owner; it then
                        // passes through the owner's hit notification as the AP part.
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, m_Ability.m_Player, out iAp, out oAp, out DealType, 0, false);
                    }
                    m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, 0, iAp + oAp, NVitalDealType.Buff, out iAp, out oAp, out DealType);
                    if (0 < iAp + oAp)
                    {
                        m_Ability.m_Player.TakeDamage(BySkillData.GetVitalDealType(), iAp, oAp, m_CastPlayer, m_BySkillInst, true);
                    }
                }
                break;

            //-----------------------------------
            // 7123 : 격노
            //-----------------------------------
            case NBuffType.Outrage:
                // 1분마다 같은 버프 누적 추가 발생시키기.
                if (60f <= m_ProcTime)
                {
                    // Every 60 seconds of m_ProcTime, another copy of the same buff data is added
                    // to the owner, with no target and a zero position. This instance keeps
                    // running.
                    m_ProcTime = 0f;
                    m_Ability.AddBuffInstance(m_CastPlayer, null, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero);
                }
                break;

            // 20150602
            // 악마 각성 버프 - 강철체
            case NBuffType.Devil_Blessing:
                // Triggers only when inactive, when the AI grants skill permission, and when the
                // HP ratio is at or below m_BuffCondition percent. Example: life max 1000 and
                // condition 30 triggers at Hp 300 or less.
                if (false == m_BuffActivate && null != m_Ability.m_Player && null != m_Ability.m_Player.m_Ai &&
                    NSkillPermission.SkillPermission_Success == m_Ability.m_Player.m_Ai.SkillPermission(m_BySkillInst.m_SkillData, false))
                {
                    float fCurHpRate = (m_Ability.Hp / (float)m_Ability.GetTotalLifeMax(null));
                    if (fCurHpRate <= (float)m_BuffData.m_BuffCondition * 0.01f)
                    {
                        // Activation loads m_BuffValue with GetBuffMax(), restarts both timers,
                        // sets m_Duration and keeps the begin effect in m_InitEffect. It then
                        // records the skill use in the skill inventory.
                        m_BuffActivate = true;
                        m_BuffValue = GetBuffMax();
                        m_ProcTimeSec = 0f;
                        m_ProcTime = 0f;
                        m_Duration = GetBuffTime();
                        m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath, null);
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), "Devil_Ability");

                        m_Ability.m_Player.m_SkillInven.OnSkill(m_BySkillInst.m_SkillData);
                    }
                }

                if (m_BuffActivate)
                {
                    // Active time ends after GetBuffTime() of m_ProcTime and the begin effect is
                    // cleared. The HP trigger above may then fire again.
                    if (GetBuffTime() <= m_ProcTime)
                    {
                        m_BuffActivate = false;
                        ClearInitEffect();
                    }
                }


                break;

            // 20150602
            // 악마 각성 버프 - 연타
            case NBuffType.Devil_Accelerate:
                if (0 < m_OverlapCount && GetBuffTime() <= m_ProcTime)
                {
                    m_ProcTime = 0f;
                    m_OverlapCount -= 1;

                    if (0 < m_OverlapCount)
                    {
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, m_OverlapCount, GetDealType(), "Devil_Ability");
                    }
                }
                break;

            // 20150602
            // 악마 각성 버프 - 저주
            case NBuffType.Devil_Curse:
                // Every second of m_ProcTime while inactive, applies the same buff data to each
                // player within GetBuffValue() of the caster who passes the debuff-immunity check.
                // No ignore list is given to this search.
                if (false == m_BuffActivate && 1f <= m_ProcTime)
                {
                    m_ProcTime = 0f;

                    // Enemy casters search NDeckManager and User casters search NEnemyManager, as
                    // in IH_Watcher.
                    NTeamFlag eTeam = m_CastPlayer.GetTeamFlag();
                    NCardManager cardManage = null;
                    switch (eTeam)
                    {
                        case NTeamFlag.Enemy: cardManage = NDeckManager.sm_Instance; break;
                        case NTeamFlag.User: cardManage = NEnemyManager.sm_Instance; break;
                    }

                    if (null != cardManage)
                    {
                        List<NPlayer> ResultList = new List<NPlayer>();
                        cardManage.SearchPlayer(false, false, m_CastPlayer.transform.position, GetBuffValue(), ResultList);

                        if (0 < ResultList.Count)
                        {
                            // 20150620
                            // 버프의 경우 시전자의 버프 확률 보정 & 대상자 디버프 면역 보정 체크 필요
                            for (int i = 0; i < ResultList.Count; i++)
                            {
                                NPlayer pTarget = ResultList[i];
                                if (null == pTarget || null == pTarget.m_Ability) continue;
                                if (false == pTarget.m_Ability.GetDeBuffEnableState(m_BuffData)) continue;

                                // 메세지 빼먹어서 추가 20151109
                                pTarget.m_Ability.AddBuffInstance(m_CastPlayer, pTarget, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                            }
                        }
                    }
                }
                break;

            // 20150602
            // 악마 각성 버프 - 순수의 정
            case NBuffType.IS_Pure:
                // Cleanses only while active, spawning the act effect with a null parent argument.
                if (m_BuffActivate && m_Ability.ExistClearBuff())
                {
                    m_Ability.ClearFlagBuffInst(true);
                    SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, null);
                    OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty); // 25001 악마 각성은 따로 적용할 필요 없음.
                }
                break;
            // 20151007 정화
            case NBuffType.Purification:
            case NBuffType.ProtectionOfSpirit:
                // 현재 버프중 버프 삭제 버프가 존재하면 삭제 버프 사용하여 처리.
                if (m_Ability.ExistClearBuff())
                {
                    m_Ability.ClearFlagBuffInst(true);
                    SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, null);
                    OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty);
                }
                break;

            // 20150602
            // 악마 각성 버프 - 정화
            // 발동조건 체크(존재 체크 -> 발동조건(사용한적이 없음) 발동(상태 갱신, 실제 적용) -> 상태 체크 -> 초기화(조건에 따라)
            case NBuffType.Devil_Purification:
                // Existence is read once, so the trigger and the cleanse below use the same answer
                // in this frame.
                bool bExistClearBuff = m_Ability.ExistClearBuff();
                // 발동조건 - 아직 시작 안함 & 발동한적없음 & 스킬 조건 체크가 성공해야만
                if (bExistClearBuff && 1 == m_BuffPhase && !m_BuffActivate &&
                    null != m_BySkillInst && NSkillPermission.SkillPermission_Success == m_Ability.m_Player.m_Ai.SkillPermission(m_BySkillInst.m_SkillData, true))
                {
                    // Entering phase 2 restarts m_ProcTimeSec and records the skill use. The same
                    // frame falls through to the phase 2 block and cleanses at once.
                    m_BuffPhase = 2;
                    m_ProcTimeSec = 0f;
                    m_Ability.m_Player.m_SkillInven.OnSkill(m_BySkillInst.m_SkillData);
                }
                // 시전중 - 연출이 필요해서 clear가 없어도 체크
                if (2 == m_BuffPhase)
                {
                    // 초기화
                    if (GetBuffTime() <= m_ProcTimeSec)
                    {
                        // The phase returns to 1 after GetBuffTime() seconds. Cleansing still runs
                        // later in this frame if a clear buff exists.
                        m_BuffPhase = 1;
                    }
                    if (bExistClearBuff)
                    {
                        SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, null);

                        m_Ability.ClearFlagBuffInst(true);
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, m_OverlapCount, NVitalDealType.Buff, "Devil_Ability");
                    }
                }
                break;

            // 20150603
            // 약점 노리기
            case NBuffType.WeakPointAttack:
                // 받을 때 연출 쓰려면 '약점' 버프 자체는 지워져야하지만, 현재 구조는 유지하기로
                if (GetBuffTime() <= m_ProcTimeSec)
                {
                    // Every GetBuffTime() seconds, both stored values are zeroed and the timer
                    // restarts.
                    m_ProcTimeSec = 0f;
                    m_BuffValue = 0f;
                    m_BuffValue1 = 0f;
                }
                break;

            // 20150603
            // 악마 각성 버프 - 재생
            // 체력 조건, 발동 버프타입에 따라서 로직 조정..
            case NBuffType.Devil_Regeneration:
            case NBuffType.StrongWill:
                if (false == m_BuffActivate)
                {
                    float fCurHP = m_Ability.Hp;
                    float fMAXHP = m_Ability.GetTotalLifeMax(null);

                    // A life max above 0 guards the division. The trigger needs HP at or below
                    // GetBuffCondition() percent, the owner in game and the skill permitted; only
                    // Devil_Regeneration gets the "Devil_Ability" tag.
                    if (0 < fMAXHP && (fCurHP / fMAXHP) <= (GetBuffCondition() * 0.01f) &&
                        NPlayerState.PlayerState_Ingame == m_Ability.m_Player.m_PlayerState &&
                        NSkillPermission.SkillPermission_Success == m_Ability.m_Player.m_Ai.SkillPermission(m_BySkillInst.m_SkillData, false))
                    {
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), (m_BuffData.m_BuffTypeData.m_BuffType == NBuffType.Devil_Regeneration) ? "Devil_Ability" : string.Empty);
                        m_Ability.m_Player.m_Ai.SetAiState_Skill(m_BySkillInst.m_SkillData);
                        m_Ability.m_Player.m_SkillInven.OnSkill(m_BySkillInst.m_SkillData);
                        // The effect comes from a new instance of the same buff data on the owner.
                        // This branch never sets m_BuffActivate, so whether it fires again on
                        // later frames depends on SkillPermission.
                        m_Ability.AddBuffInstance(m_CastPlayer, m_Ability.m_Player, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                    }
                }
                break;

            // 20150609
            // 악몽 디버프 - 25보드 : 원도우의 기도, 25증보 : 수도승 종종에게
            case NBuffType.Nightmare:
                if (m_BuffActivate)
                {
                    // An active Nightmare goes back to inactive after 5 seconds of m_ProcTimeSec.
                    if (5 <= m_ProcTimeSec)
                    {
                        m_BuffActivate = false;
                        m_ProcTimeSec = 0;
                    }
                }
                else
                {
                    // 20150616
                    // 악몽의 대상을 잘못된 것으로 수정 : 플레이어 팀에 있으면 플레이어 팀에 있는 플레이어는 악몽 안걸리는 것이 맞음.
                    NCardManager CM = null;
                    // User owners search NEnemyManager and others NDeckManager, within
                    // GetBuffValue() of the owner.
                    if (m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
                    {
                        CM = NEnemyManager.sm_Instance;
                    }
                    else
                    {
                        CM = NDeckManager.sm_Instance;
                    }

                    if (CM != null)
                    {
                        List<NPlayer> result = new List<NPlayer>();
                        CM.SearchPlayer(false, false, m_Ability.transform.position, GetBuffValue(), result);
                        if (0 < result.Count)
                        {
                            // Activates only when the caster itself is among the players found.
                            // The buff with id 31001 is then added if the owner is not immune.
                            if (null != result.Find(s => { return s == m_CastPlayer; }))
                            {
                                m_BuffActivate = true;
                                m_ProcTimeSec = 0;

                                NBuffData Nightmare = NDataManager.sm_Instance.FindBuffData(31001);
                                // If that buff data is missing, the branch still stays active for
                                // its 5 seconds.
                                if (null != Nightmare)
                                {
                                    // 디버프 면역 체크.
                                    if (m_Ability.GetDeBuffEnableState(Nightmare) == true)
                                        m_Ability.AddBuffInstance(m_CastPlayer, m_Ability.m_Player, Nightmare, m_BySkillInst, m_ByItemInst, m_Ability.transform.position);
                                }
                            }
                        }
                    }
                }
                break;
        }
    }
}
