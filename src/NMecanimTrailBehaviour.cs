/*
 * Inspector settings for a weapon trail: parent node name, material, height, minimum distance and
 * in, out and tween timings.
 */
using UnityEngine;

public class NMecanimTrailBehaviour : StateMachineBehaviour
{
	public string m_ParentNodeName;
	public Material	m_TrailMaterial;

	public float m_TrailHeight = 1.0f;
	public float m_TrailMinDistance = 0.01f;

	public float m_TrailTime = 1.0f;
	public float m_TrailInTime = 0.05f;
	public float m_TrailOutTime = 0.1f;

	public float m_TimeToTweenTo = 0.3f;

	NWeaponTrail m_WeaponTrail = null;
}
