/*
 * Forces a render queue, and a sorting order when it is above 0, onto every Renderer under this
 * object, reapplying whenever Update sees either inspector field differ from the last applied
 * values. In play mode each renderer gets a cloned material so the shared asset keeps its queue;
 * clones are tracked in m_MatList and destroyed on the next change and in OnDestroy. Outside play
 * mode renderer.material is edited directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NRenderQueue : MonoBehaviour 
{
	
	public int			m_RenderQueue = 3000;
	public int			m_SortingOrder = 0;
	
	private int			m_LastRenderQueue;
	private int			m_LastSortingOrder;
	
	private List< Material >	m_MatList;
	
	void Awake()
	{	
		m_MatList = new List<Material>();
	}

    // Use this for initialization
    void Start () 
	{
		// The last values start at 0, so the first pass runs unless both fields are 0.
		if( m_LastRenderQueue != m_RenderQueue || m_LastSortingOrder != m_SortingOrder)
			ReflashRenderQueue();
	}
	
	void OnDestroy()
	{
		if(null != m_MatList )
		{
			for(int n = 0; n < m_MatList.Count; ++n )
			{
				if(m_MatList[n] != null )
					Destroy(m_MatList[n]);
			}
			m_MatList = null;
		}
	}
	
	void Update () 
	{
		if( m_LastRenderQueue != m_RenderQueue || m_LastSortingOrder != m_SortingOrder)
		{
			if(null != m_MatList )
			{
				for(int n = 0; n < m_MatList.Count; ++n )
				{
					if(m_MatList[n] != null )
						Destroy(m_MatList[n]);
				}
				m_MatList.Clear();
			}
			ReflashRenderQueue();
		}
	}
	
	public void ReflashRenderQueue()
	{
		m_LastRenderQueue = m_RenderQueue;
		m_LastSortingOrder = m_SortingOrder;
		
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		if (renderers != null)
		{
			foreach (Renderer renderer in renderers)
			{
				if(renderer == null) continue;
				
                // A sorting order of 0 or below leaves each renderer's own value in place.
                if (m_SortingOrder > 0)
                {
                    renderer.sortingOrder = m_SortingOrder;
                }
                
                if (Application.isPlaying) 
				{
					if (renderer.sharedMaterial)
					{
						// A clone per renderer keeps the queue change from reaching other objects
						// that share the material; it is tracked so it can be destroyed later.
						Material newMat = new Material(renderer.sharedMaterial);
						newMat.renderQueue = m_RenderQueue;
						renderer.sharedMaterial = newMat;
						m_MatList.Add(newMat);
					}
				}
				else
				{
					if (renderer.material)
						renderer.material.renderQueue = m_RenderQueue;
				}
			}
		}
	}
	
	/// <summary>
	/// Does the same per-renderer work as ReflashRenderQueue as a coroutine, without recording the
	/// last applied values.
	/// </summary>
	IEnumerator SetRenderQueueCo()
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		if (renderers != null)
		{
			foreach (Renderer renderer in renderers)
			{
				if(renderer == null) continue;
				
                if (m_SortingOrder > 0)
                {
                    renderer.sortingOrder = m_SortingOrder;
                }
                
                if (Application.isPlaying) 
				{
					if (renderer.sharedMaterial)
					{
						Material newMat = new Material(renderer.sharedMaterial);
						newMat.renderQueue = m_RenderQueue;
						renderer.sharedMaterial = newMat;
						m_MatList.Add(newMat);
					}
				}
				else
				{
					if (renderer.material)
						renderer.material.renderQueue = m_RenderQueue;
				}
			}
		}

		yield return null;
	}
}
