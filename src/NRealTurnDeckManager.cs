/*
 * Chooses where a deck slot stands in battle. Wave index n reads spawn spot n + 1 from
 * m_SpawnSpotList, and that spot's position and rotation go to GetBattlePositionFromSpot with the
 * prepared troop and formation types.
 */
using UnityEngine;

public class NRealTurnDeckManager : NDeckManager
{
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}

	public override Vector3 GetBattlePosition(int waveIdx, byte deckSlotPos)
	{
		Vector3 v3DropPos = Vector3.zero;
		Quaternion qtDropRot = Quaternion.identity;

		// The table is offset by one, so wave 0 uses spot 1. If the index is past the end of the
		// list, the origin and identity rotation are used instead.
		int waveByTableIdx = waveIdx + 1;

		if( waveByTableIdx < 0 )
			waveByTableIdx = 0;

		if( waveByTableIdx >= 0 && waveByTableIdx < m_SpawnSpotList.Length )
		{
			v3DropPos = m_SpawnSpotList[waveByTableIdx].transform.position;
			qtDropRot = m_SpawnSpotList[waveByTableIdx].transform.rotation;
			 

		}

		return GetBattlePositionFromSpot(v3DropPos, qtDropRot, deckSlotPos, m_PrepareTroopType, m_PrepareFormationType, false );
	}

}
