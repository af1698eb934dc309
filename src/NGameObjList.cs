using UnityEngine;

/// <summary>
/// Holds an inspector-assigned list of objects for other scripts to read.
/// </summary>
public class NGameObjList : MonoBehaviour {

    public GameObject [] m_GameObjs;
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
