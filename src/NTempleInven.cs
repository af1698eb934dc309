/*
 * Holds stage occupation data received from the server, keyed by chapter number, and exposes the
 * live component as sm_Instance. AddAdventureOccupationInfo adds one array per chapter. The arrays
 * are read by chapter, searched by stage index across all chapters, and updated in place. Clear
 * empties the map, and ProcTempleRecoveryInfo runs once per component.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One stage's occupation entry; getters hand out the same object, so SetStageOccupationInfo
/// changes what earlier callers hold.
/// </summary>
public class NStageOccupationNet
{
    public int stage_index;
    public int occupation;
    public bool attacked;
}

public class NTempleRecoveryInfo
{
    public int m_TempleIndex;
    public string[] m_RecoverHeroList;
}

public class NTempleInven : MonoBehaviour
{
	public static NTempleInven	sm_Instance		= null;

    bool bPreRecoveryInfo = false;
    Dictionary<int, NStageOccupationNet[]> m_StageOccupationMap = null;

	void Awake ()
	{
		sm_Instance = this;

        // Created in Awake, so the other methods can use the map once the component has woken.
        m_StageOccupationMap = new Dictionary<int, NStageOccupationNet[]>();
    }

	void Start ()
	{
	}

	void OnDestroy ()
	{
		sm_Instance = null;
	}

    public void Clear()
    {
        m_StageOccupationMap.Clear();
    }

    public NStageOccupationNet GetStageOccupationInfo( int stageIndex )
    {
        // Returns the first entry with that stage index in the dictionary's enumeration order;
        // null entries are skipped and no match gives null.
        foreach (KeyValuePair< int, NStageOccupationNet[] > iter in m_StageOccupationMap)
        {
            foreach (NStageOccupationNet pInfo in iter.Value)
            {
                if (pInfo == null)
                    continue;

                if (pInfo.stage_index == stageIndex)
                    return pInfo;
            }
        }

        return null;
    }

    public void SetStageOccupationInfo( int chapter, int stageIndex, int occupation )
    {
        NStageOccupationNet[] pInfoArr = GetStageOccupationInfoArray( chapter );
        if( pInfoArr != null )
        {
            foreach( NStageOccupationNet pInfo in pInfoArr )
            {
                if (pInfo == null)
                    continue;

                // Only the first matching entry in that chapter is changed; an unknown chapter or
                // stage changes nothing.
                if (pInfo.stage_index == stageIndex)
                {
                    pInfo.occupation = occupation;
                    return;
                }
            }
        }
    }

    public NStageOccupationNet[] GetStageOccupationInfoArray(int chapter)
    {
        NStageOccupationNet[] pInfoArr = null;

        if (m_StageOccupationMap.TryGetValue(chapter, out pInfoArr))
            return pInfoArr;

        return null;
    }

    public bool ExistOccupationInfo(int chapter)
    {
        NStageOccupationNet[] pInfoArr = null;

        if (m_StageOccupationMap.TryGetValue(chapter, out pInfoArr))
            return true;

        return false;
    }

    public void AddAdventureOccupationInfo( int chapter, WebPacket.AdventureCrystalInfo.Response recvData )
    {
        List<NStageOccupationNet> stageOccupationList = new List<NStageOccupationNet>();

        if (recvData != null)
        {
            // Dictionary.Add throws ArgumentException if the chapter already has an entry; a null
            // response adds nothing but still sends the notification below.
            m_StageOccupationMap.Add(chapter, stageOccupationList.ToArray());
        }

        if (NSceneAdventureRootGui.sm_Instance)
        {
            NSceneAdventureRootGui.sm_Instance.OnNotify_ChapterChangePresent(true);
        }
    }

	public void ProcTempleRecoveryInfo()
	{
		// The body runs at most once per component, and Clear does not reset this flag.
		if( bPreRecoveryInfo )
			return;

        bPreRecoveryInfo = true;

    }
}
