/*
 * Holds one ability entry's starting stats as a serializable record with no behavior. Every field
 * uses an Anti-Cheat Toolkit obscured type, which keeps the value encoded in memory and converts
 * implicitly to a plain int or float.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


[Serializable]
public class NAbilityData
{
	public ObscuredInt m_AbilityIndex;
	public ObscuredInt m_InitStrength;
	public ObscuredInt m_InitAgility;
	public ObscuredInt m_InitIntelligence;
	public ObscuredInt m_InitStamina;
	
	public ObscuredInt m_InitHP;
	public ObscuredInt m_InitMana;
	public ObscuredFloat m_InitHpRegen;
	public ObscuredFloat m_InitManaRegen;
	public ObscuredInt m_InitArmor;
	public ObscuredFloat m_InitAttackSec;
	public ObscuredFloat m_InitFatalChance;
	public ObscuredFloat m_InitFatalDamagePersent;
	public ObscuredInt m_InitAD;
	public ObscuredInt m_InitAP;
	public ObscuredInt m_InitResist;
	public ObscuredFloat m_InitSpeed;
}
