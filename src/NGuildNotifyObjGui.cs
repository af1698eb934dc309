using UnityEngine;

/// <summary>
/// Notification row with a title and picture; its update method sets nothing.
/// </summary>
public class NGuildNotifyObjGui : MonoBehaviour
{
    public UILabel m_Title;
    public UISprite m_Pic;

	// Use this for initialization
	void Start ()
    {
	   
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

	public void UpdateGuildNotifyObjGui()
	{
		
	}
}
