using UnityEngine;

/// <summary>
/// The search area of an explosion or projectile prefab: its collider grows to m_ColliderScaleTo.
/// The larger of x and z is the radius the skill reaches (NSkillData.GetApplySkillRage, NExplosion).
/// </summary>
public class NExplosionAreaSerch : MonoBehaviour
{
	public Vector3 m_ColliderScaleTo = Vector3.one;
}
