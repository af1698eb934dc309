/*
 * Configures one stage slot on the adventure map. The owner calls UpdateStageCrystalSlot with the
 * chapter, the zero-based slot index and the player's progress. On Epic difficulty the slot shows
 * a crystal, whose lightning path grows with the chapter's crystal charge, plus an open or closed
 * marker. On other difficulties it shows a boss whose state (Open, OpenNew, Try, Clear, Close) is
 * derived from progress; Close grays the boss and Try spawns an effect. Tap events are subscribed
 * while the component is enabled, though the handler does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;

public class NStageCrystalSlot : MonoBehaviour
{
    /// <summary>
    /// Progress state chosen in the non-Epic branch of UpdateStageCrystalSlot; every path of that
    /// branch assigns it before the switch reads it.
    /// </summary>
    NStageSlotState m_StageSlotState;

    /// <summary>
    /// Ordered anchor points for the lightning path; the charge percentage decides how many of
    /// them, counted from the front, are used.
    /// </summary>
    public GameObject[] m_ChargePointList;
    public DigitalRuby.ThunderAndLightning.LightningBoltPathScript m_ThunderLine;

    public GameObject m_BossRoot;
    public GameObject m_CrystalRoot;

    public GameObject m_Open;
    public GameObject m_Close;

    public string[] m_ThroughGuiTagList;

    /// <summary>
    /// Chapter, one-based slot and stage-table index of this slot; m_StageIndex keeps its previous
    /// value when the stage lookup finds nothing.
    /// </summary>
    int m_ChapterIndex;
    int m_StageSlot;
    int m_StageIndex;
    public int ChapterIndex { get { return m_ChapterIndex; } }
    public int StageSlot { get { return m_StageSlot; } }
    public int StageIndex { get { return m_StageIndex; } }

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        // Paired with UnsubscribeEvent from both OnDisable and OnDestroy; removing a handler that
        // is not attached has no effect on a C# event, so the second call does nothing.
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }
    void OnDestroy()
    {
        UnsubscribeEvent();
    }
    void UnsubscribeEvent()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void On_SimpleTap(Gesture gesture)
    {
    }

    public void UpdateStageCrystalSlot(
        int chapter, 
        int slotIdx, 
        int nextChapter, 
        int nextSlot, 
        int lastClearSlot,
        NLevelOfDifficulty levelOfDifficulty)
    {
        m_ChapterIndex = chapter;
        // Stored one-based, so slotIdx 0 becomes slot 1; nextSlot and lastClearSlot below are
        // compared against this one-based value.
        m_StageSlot = slotIdx + 1;
        if (NDataManager.sm_Instance)
        {
            // The lookup uses the user's last chosen difficulty, not the levelOfDifficulty
            // argument.
            NStageData stage = NDataManager.sm_Instance.FindStageData(m_ChapterIndex, m_StageSlot, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);
            if (stage != null)
            {
                m_StageIndex = (int)stage.m_StageIndex;
            }
        }
        
        if (levelOfDifficulty == NLevelOfDifficulty.Epic)
        {
            if (m_BossRoot != null)
            {
                m_BossRoot.SetActive(false);
            }
            if (m_CrystalRoot != null)
            {
                m_CrystalRoot.SetActive(true);
            }

            int chargeNeedCount = 0;
            if (NDataManager.sm_Instance != null)
            {
                chargeNeedCount = NDataManager.sm_Instance.GetEpicDungeonChargePoint(NLevelOfDifficulty.Easy);
            }
            int chargeRate = 0;
            if (NCrystalInven.sm_Instance != null)
            {
                chargeRate = NCrystalInven.sm_Instance.GetCrystalChargePoint(m_ChapterIndex);
            }

            chargeRate = Mathf.Clamp(chargeRate, 0, 100);
            float rate = (float)chargeRate / 100;
            // Rounds to the nearest point count: with 5 charge points and a charge of 60, (4 ×
            // 0.6) + 0.5 = 2.9, which truncates to 2.
            int effectCount = (int)(((m_ChargePointList.Length - 1) * rate) + 0.5f);

            // Without a lightning component the method returns here, before the open and closed
            // markers are set.
            if (m_ThunderLine == null)
                return;

            m_ThunderLine.LightningPath.List.Clear();
            // Adds non-null points until the list holds effectCount + 1 of them, so a charge of 0
            // still yields one point and 100 uses every point; null entries are skipped and do not
            // count.
            foreach (GameObject target in m_ChargePointList)
            {
                if (target == null)
                    continue;

                m_ThunderLine.LightningPath.List.Add(target);
                if (m_ThunderLine.LightningPath.List.Count > effectCount)
                    break;
            }


            bool isOpen = false;
            if (NCrystalInven.sm_Instance != null)
            {
                // The markers follow whether the chapter's crystal dungeon can be entered, not the
                // charge level.
                isOpen = NCrystalInven.sm_Instance.GetEnterEnableCrystal(m_ChapterIndex);
            }
            if (isOpen)
            {
                if (m_Open != null)
                {
                    m_Open.SetActive(true);
                }
                if (m_Close != null)
                {
                    m_Close.SetActive(false);
                }
            }
            else
            {
                if (m_Open != null)
                {
                    m_Open.SetActive(false);
                }
                if (m_Close != null)
                {
                    m_Close.SetActive(true);
                }
            }
        }
        else
        {
            if (m_BossRoot != null)
            {
                m_BossRoot.SetActive(true);
            }
            if (m_CrystalRoot != null)
            {
                m_CrystalRoot.SetActive(false);
            }
            // Clearing the path stops a slot that was last set up in Epic mode from still drawing
            // its lightning.
            if (m_ThunderLine != null)
            {
                m_ThunderLine.LightningPath.List.Clear();
            }
            bool isImmediate = false;
            if (NUserInstance.sm_Instance != null)
            {
                // Once the world of the user's last adventure is cleared at this difficulty, every
                // slot is shown as Open regardless of its position.
                if (NUserInstance.sm_Instance.IsClearAdventure(
                    (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld, 
                    levelOfDifficulty))
                {
                    isImmediate = true;
                }
            }

            if (isImmediate)
            {
                m_StageSlotState = NStageSlotState.Open;
            }
            else if (chapter == nextChapter)
            {
                // Example with nextSlot 3 in the same chapter: slotIdx 2 (slot 3) is OpenNew if
                // lastClearSlot is also 3, otherwise Try; slotIdx 0 or 1 falls to Clear; slotIdx 3
                // and above are Close.
                if (slotIdx + 1 == nextSlot)
				{
					if (slotIdx + 1 == lastClearSlot)
					{
						m_StageSlotState = NStageSlotState.OpenNew;
					}
					else
					{
						m_StageSlotState = NStageSlotState.Try;
					}
				}
                else if (slotIdx < nextSlot)
                {
                    m_StageSlotState = NStageSlotState.Clear;
                }
                else
                {
                    m_StageSlotState = NStageSlotState.Close;
                }
            }
            else if (chapter < nextChapter)
            {
                // 올클리어했으니 열림
                m_StageSlotState = NStageSlotState.Open;
            }
            else if (chapter > nextChapter)
            {
                m_StageSlotState = NStageSlotState.Close;
            }


            // Only Close and Try produce visible changes here; the other states leave the boss as
            // it is.
            switch (m_StageSlotState)
            {
                case NStageSlotState.Close:
                    SetBossGrayShader();
                    break;
                case NStageSlotState.Open:
                    break;
                case NStageSlotState.Try:
					if (NSceneAdventureRootGui.sm_Instance != null && NSceneAdventureRootGui.sm_Instance.m_AdvSlotBossEff != null)
					{
						// The effect is parented to this slot at its origin, and the root GUI
						// keeps only the most recently spawned one in its field.
						NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj = Object.Instantiate(NSceneAdventureRootGui.sm_Instance.m_AdvSlotBossEff);
						if (NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj != null)
						{
							NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj.transform.parent = transform;
							NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj.transform.localPosition = Vector3.zero;
						}
					}
                    break;
                case NStageSlotState.OpenNew:
                    break;
                case NStageSlotState.Clear:
                    break;
            }
        }
    }

    void SetBossGrayShader()
    {
        if (m_BossRoot == null)
            return;
        
		Renderer[] renderers = m_BossRoot.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{	
			// The bitwise OR is zero only when both this slot and the renderer are on layer 0, so
			// such renderers are left unchanged.
			if((r.gameObject.layer | gameObject.layer) == 0)
				continue;
			// Shaders are matched by name and swapped to their gray counterparts; reading
			// Renderer.material gives each renderer its own material instance, so the shared asset
			// is not altered.
			if (r.material.shader.name == NConstants.sm_Instance.InGame_HighRimSpec.name)
			{
                r.material.shader = NConstants.sm_Instance.InGame_HighGrayRimSpec;
                
			}
			else if (r.material.shader.name == NConstants.sm_Instance.InGame_HighRimSpecCut.name)
			{
                r.material.shader = NConstants.sm_Instance.InGame_HighGrayRimSpecCut;

			}
			else if (r.material.shader.name == NConstants.sm_Instance.InGame_HighTrRimSpecShader.name)
			{
                r.material.shader = NConstants.sm_Instance.InGame_HighGrayTrRimSpecShader;

            }
		}
    }
}
