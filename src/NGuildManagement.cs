using UnityEngine;

/// <summary>
/// Component for the guild management area with no behaviour of its own.
/// </summary>
public class NGuildManagement : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
