/*
 * While idle, the camera moves its look-at target to the centre of the players that are nearer to
 * the target than the camera is.
 */
using UnityEngine;

using System.Collections.Generic;


public class NTestModeCamera : NMainCamera
{
	public List<NPlayer> playerList;

	//-------------------------------------------------
	protected override	void	Update_Idle( )
	{
		DefaultCamera();
	}
	//-------------------------------------------------
	public	void	DefaultCamera()
	{
		if (playerList.Count <= 0)
		{
			return;
		}

		List<Vector3> posList = new List<Vector3>();
		// Squared lengths are compared, so no square root is needed.
		float fStartToTargetDistance = Vector3.SqrMagnitude(m_CamTarPos - m_CamPos);

		for(int i = 0; i < playerList.Count; ++i)
		{
			Vector3 pos = playerList[i].gameObject.transform.position;

			float fDist = (pos - m_CamTarPos).sqrMagnitude;

			if (fDist < fStartToTargetDistance)
			{
				posList.Add(pos);
			}
		}

		// If no player qualifies, the target stays where it was.
		if (posList.Count > 0)
		{
			Vector3 nMaxPos = posList[0];
			Vector3 nMinPos = posList[0];

			for(int i = 0; i < posList.Count; ++i)
			{
				nMaxPos = Vector3.Max(nMaxPos, posList[i]);
				nMinPos = Vector3.Min(nMinPos, posList[i]);
			}

			// Centre of the per-axis bounding box; players at x=0 and x=4 give x=2, and the target
			// is then raised 0.3.
			Vector3 center = (nMaxPos + nMinPos) / 2.0f;
			center.y += 0.3f;

			m_CamTarPos = center;
		}
	}
}
