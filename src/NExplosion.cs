using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An explosion effect spawned by a skill, a projectile hit or a buff. On its first frame it applies
/// the skill to every player its skill can reach within the prefab's search area (unless applying is
/// off or the apply type is None), then it removes itself after m_LifeTime seconds.
/// </summary>
public class NExplosion : MonoBehaviour
{
	public float m_LifeTime = 3.0f;
	[HideInInspector] public bool m_EnableApplySkill = true;

	public NPlayer OwnerPlayer { get; private set; }
	public NZeroTimeUpdater ZeroTimeUpdater { get; set; }

	private NSkillInstance m_SkillInst;
	private NApplyType m_ApplyType;
	private bool m_ReAct;
	private float m_BuffParam;

	public static GameObject SpawnExplosion(NPlayer owner, NPlayer target, Vector3 spawnPos, Quaternion spawnRot, Vector3 spawnScale, Vector3 normal,
		NSkillInstance skillInst, NExplosionData expData, NApplyType applyType, bool reAct = false, float buffParam = 0.0f)
	{
		if (expData == null || string.IsNullOrEmpty(expData.m_ExplosionPrefab))
			return null;

		GameObject res = AssetLoader.LoadAsset<GameObject>(expData.m_ExplosionPrefab, true, GameLoad.CachingType.Mortality_LoadStep);
		GameObject obj = res != null ? Instantiate(res) : null;
		if (obj == null)
			return null;

		GameObject root = NCineConfig.sm_Instance != null ? NCineConfig.sm_Instance.GetSpawnRoot(false) : null;
		if (root != null)
			obj.transform.parent = root.transform;
		obj.transform.position = obj.transform.position + spawnPos;
		obj.transform.rotation = Quaternion.Euler(obj.transform.rotation.eulerAngles + spawnRot.eulerAngles);
		Vector3 scale = obj.transform.localScale;
		obj.transform.localScale = new Vector3(scale.x * spawnScale.x, scale.y * spawnScale.y, scale.z * spawnScale.z);

		NExplosion explosion = obj.GetComponent<NExplosion>();
		if (explosion == null)
			explosion = obj.AddComponent<NExplosion>();
		explosion.OwnerPlayer = owner;
		explosion.m_SkillInst = skillInst;
		explosion.m_ApplyType = applyType;
		explosion.m_ReAct = reAct;
		explosion.m_BuffParam = buffParam;

		// Players outside time scale (monopoly skills) run their effects on unscaled time.
		if (owner != null && owner.UseTimeScale == false)
		{
			NZeroTimeUpdater updater = obj.AddComponent<NZeroTimeUpdater>();
			updater.StartZeroTimeUpdater();
			if (NGameManager.sm_GameManager)
				NGameManager.sm_GameManager.m_MonopolyObjList.Add(updater);
		}
		return obj;
	}

	void Start()
	{
		ApplySkill();
		if (m_LifeTime > 0f)
			Destroy(gameObject, m_LifeTime);
	}

	void ApplySkill()
	{
		if (m_EnableApplySkill == false || m_ApplyType == NApplyType.None || OwnerPlayer == null || OwnerPlayer.m_Ai == null || m_SkillInst == null)
			return;

		NExplosionAreaSerch area = GetComponentInChildren<NExplosionAreaSerch>();
		float range = area != null ? Mathf.Max(area.m_ColliderScaleTo.x, area.m_ColliderScaleTo.z) : m_SkillInst.m_SkillData.GetApplySkillRage();

		List<NPlayer> targets = new List<NPlayer>();
		OwnerPlayer.m_Ai.FindSkillApplyTarget(m_SkillInst.m_SkillData, targets, OwnerPlayer.GetTeamFlag(), transform.position, 99, range);

		foreach (NPlayer target in targets)
		{
			if (target == null)
				continue;
			if (m_ReAct)
				OwnerPlayer.ApplyReActSkill(target, m_SkillInst, transform.position, m_BuffParam);
			else
				OwnerPlayer.ApplySkill(target, m_SkillInst, transform.position);
		}
	}
}
