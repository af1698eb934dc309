/*
 * Keeps the sorting order of every Renderer under this object equal to m_SortingOrder, reapplying
 * whenever Update sees the field differ from the last applied value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NRenderSortOrder : MonoBehaviour 
{
	public int			m_SortingOrder = 0;
    
    private int			m_LastSortingOrder;
	
	// Use this for initialization
	void Start () 
	{
		if( m_LastSortingOrder != m_SortingOrder)
			ReflashRenderSortOrder();
	}

    // Update is called once per frame
    void Update () 
	{
		if( m_LastSortingOrder != m_SortingOrder)
		{
			ReflashRenderSortOrder();
		}
	}
	
	public void ReflashRenderSortOrder()
	{
		// Recorded before the coroutine starts so Update does not restart it on later frames.
		m_LastSortingOrder = m_SortingOrder;
		StartCoroutine(SetRenderSortOrderCo());
	}
	
	IEnumerator SetRenderSortOrderCo()
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		if (renderers != null)
		{
			foreach (Renderer renderer in renderers)
			{
				if(renderer == null) continue;
				renderer.sortingOrder = m_SortingOrder;
			}
		}

		yield return null;
	}
}
