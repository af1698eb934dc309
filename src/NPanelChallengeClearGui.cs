using UnityEngine;

public class NPanelChallengeClearGui : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Leaves the clear panel and moves the game on to the reward state.
	/// </summary>
	public void DestroySelf()
	{
		Destroy( gameObject );
		if (NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.SetGameState( NGameState.NGameState_GameReward );
		}
	}
}
