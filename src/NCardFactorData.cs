/*
 * Serializable record of float factors, one per stat, keyed by m_FactorIndex; unlike NAbilityData,
 * its fields are plain int and float rather than obscured types.
 */
using UnityEngine;
using System;

[Serializable]
public class NCardFactorData 
{
	public int m_FactorIndex;
	public float m_FactorHP;
	public float m_FactorMana;
	public float m_FactorHpRegen;
	public float m_FactorManaRegen;
	public float m_FactorArmor;
	public float m_FactorResist;
	public float m_FactorAD;
	public float m_FactorAP;
	public float m_FactorStrength;
	public float m_FactorAgility;
	public float m_FactorIntelligence;
	public float m_FactorStamina;

}
