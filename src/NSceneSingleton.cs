/*
 * Instance finds an object of type T in the scene and caches it; until one is found, every access
 * searches again.
 */
using UnityEngine;

public class NSceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T sm_Instance;
	public static T Instance
	{ 
		get
		{
			if(sm_Instance==null)
			{
				sm_Instance = FindObjectOfType(typeof(T)) as T;
			}
			return sm_Instance;
		}
	}
}
