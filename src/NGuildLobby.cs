using UnityEngine;

/// <summary>
/// Holds the gate mark objects set in the scene for the guild lobby.
/// </summary>
public class NGuildLobby : MonoBehaviour {

    public GameObject[] m_GateMark;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
