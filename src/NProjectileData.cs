/*
 * Serializable record pairing a projectile index with its prefab name.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NProjectileData
{
	public int m_ProjectileIndex;
	public string m_ProjectilePrefab;
}
