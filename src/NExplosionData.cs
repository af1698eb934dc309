/*
 * Serializable record pairing an explosion index with its prefab name.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NExplosionData
{
    public int m_ExplosionIndex;
    public string m_ExplosionPrefab;
}
