// Stands in for Thunder and Lightning's LightningBoltPathScript: draws lightning through a list of
// objects (renderer-side), kept in a ReorderableList_GameObject; here a plain holder of that list.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class ReorderableList_GameObject
	{
		public List<GameObject> List = new List<GameObject>();
	}

	public class LightningBoltPathScript : MonoBehaviour
	{
		public ReorderableList_GameObject LightningPath = new ReorderableList_GameObject();
	}
}
