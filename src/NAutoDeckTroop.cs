/*
 * MonoBehaviour holding an inspector-assigned sprite array; its Start does nothing.
 */
using UnityEngine;

public class NAutoDeckTroop : MonoBehaviour
{

	public UISprite[] m_SpRol;
	void Start () {
	
	}
}
