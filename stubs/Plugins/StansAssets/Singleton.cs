// Stands in for Stan's Assets' SA.Common.Pattern.Singleton<T> (and names SA.Common.Models, which the
// game imports): one component per plug-in class, found in the scene or made on its own object.
// Plug-in answers are raised a frame later (Later), as the phone's callbacks would come, so a
// handler the game adds just after its call still hears the answer.
using System;
using System.Collections;
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T sm_Instance;

		public static T Instance
		{
			get
			{
				if (sm_Instance == null)
				{
					sm_Instance = (T)FindObjectOfType(typeof(T));
					if (sm_Instance == null)
					{
						sm_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
						DontDestroyOnLoad(sm_Instance.gameObject);
					}
				}
				return sm_Instance;
			}
		}

		// True once the instance that existed has been destroyed.
		public static bool IsDestroyed
		{
			get { return !ReferenceEquals(sm_Instance, null) && sm_Instance == null; }
		}

		protected void Later(Action answer)
		{
			StartCoroutine(NextFrame(answer));
		}

		static IEnumerator NextFrame(Action answer)
		{
			yield return null;
			answer();
		}
	}
}

namespace SA.Common.Models
{
	// Base of the plug-in's result objects.
	public class Result
	{
		public bool IsSucceeded;
		public string Message;

		public Result(bool succeeded, string message)
		{
			IsSucceeded = succeeded;
			Message = message;
		}
	}
}
