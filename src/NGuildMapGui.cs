using UnityEngine;

/// <summary>
/// Holds the region widgets set in the scene for the guild map.
/// </summary>
public class NGuildMapGui : MonoBehaviour
{
    public NGuildRegionGui[] m_GuildRegionGuiList;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
