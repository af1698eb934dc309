using UnityEngine;

public class NDontDestroy : MonoBehaviour
{
	
	// Use this for initialization
	void Start()
	{
		// MonoBehaviour를 상속받았으므로 GameObject로 DontDestroyOnLoad 가능
		DontDestroyOnLoad(this.gameObject);
	}
}
