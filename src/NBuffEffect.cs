using UnityEngine;

/// <summary>
/// Holds a reference to a buff effect object; it has no behaviour of its own.
/// </summary>
public class NBuffEffect : MonoBehaviour {
    public GameObject m_BuffObj;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
