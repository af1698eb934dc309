using UnityEngine;

/// <summary>
/// Placeholder melee component. Its collider and collision calls have no effect.
/// </summary>
public class NMeleeBehaviour : MonoBehaviour
{    
	public NMeleeBehaviour()
	{
    }

    // Use this for initialization
    void Start()
    {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CreateCollider()
	{
        
	}

	public void SetCollisionActive( bool active )
	{
        
	}
}
