using UnityEngine;

/// <summary>
/// Holds an inspector-set int and bool for other scripts to read.
/// </summary>
public class NParamComp : MonoBehaviour {

    public int m_ParamA = 0;
    public bool m_ParamBool = false;
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
