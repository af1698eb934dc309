/*
 * Passes a dice number to an Animator integer parameter named by m_MecaniName. Setting DiceNum
 * while the object is active starts a coroutine that pushes the value; it does nothing if there is
 * no dice object or the number is 0.
 */
using UnityEngine;
using System.Collections;

public class NPanelBattleDiceGui : MonoBehaviour
{
    public GameObject   m_DiceObj = null;
    public int          m_DiceNum = 0;
    public string       m_MecaniName = string.Empty;

    /// <summary>
    /// While the object is inactive, the value is only stored and not pushed to the Animator.
    /// </summary>
    public int DiceNum { get { return m_DiceNum; } set { m_DiceNum = value; if (gameObject.activeSelf) StartCoroutine(UpdateBattleDiceGui()); } }
    
	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public IEnumerator UpdateBattleDiceGui()
    {
        if (m_DiceObj == null || m_DiceNum == 0)
            yield break;
            
        Animator anim = m_DiceObj.GetComponent<Animator>();
        if (anim != null)
            anim.SetInteger(m_MecaniName, m_DiceNum);
    }
    
    public void OnDestroy()
    {
        Destroy(gameObject);
    }
}
