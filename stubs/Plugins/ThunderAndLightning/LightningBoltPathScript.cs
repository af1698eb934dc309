// Stands in for Thunder and Lightning's LightningBoltPathScript: draws lightning through a list of
// objects (renderer-side); here a plain holder of that list.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltPathScript : MonoBehaviour
	{
		public class GameObjectList
		{
			public List<GameObject> List = new List<GameObject>();
		}

		public GameObjectList LightningPath = new GameObjectList();
	}
}
