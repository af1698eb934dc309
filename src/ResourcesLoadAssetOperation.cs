/*
 * Loads an asset from a Resources folder by path and type. A synchronous load happens inside
 * GetAsset, while an asynchronous load uses a ResourceRequest started on the first
 * UpdateLoadOperation call.
 */
using UnityEngine;
using System;

// Get resource in Resources folder.
public class ResourcesLoadAssetOperation : LoadAssetOperation
{
    protected string m_AssetName;
    protected Type m_Type;
    protected bool m_IsAsync;
    private ResourceRequest m_Request;

    //-------------------------------------------------
	public ResourcesLoadAssetOperation(string assetName, Type type, bool isAsync)
    {
        m_AssetName = assetName;
        m_Type = type;
        m_IsAsync = isAsync;
    }

    //-------------------------------------------------
    public override T GetAsset<T>()
    {
        // synchronous loading
        if (m_IsAsync == false)
        {
            // Each call performs a fresh Resources.Load, and nothing is cached in this class.
            return Resources.Load(m_AssetName, m_Type) as T;
        }
        // Asynchronous Loading
        else if (m_Request != null && m_Request.isDone == true)
        {
            return m_Request.asset as T;
        }
        return null;
    }

    //-------------------------------------------------
    public override bool UpdateLoadOperation()
    {
        // Loading Asynchronous Loading
        if (m_IsAsync == true && m_Request == null)
        {            
            // The request is started only once; later updates leave the existing request alone.
            m_Request = Resources.LoadAsync(m_AssetName, m_Type);
        }

        return false;
    }

    //-------------------------------------------------
    public override bool IsDone()
    {
        // Synchronous loads count as done at once, since their load happens inside GetAsset.
        return (m_IsAsync == true) ? (m_Request != null && m_Request.isDone == true) : true;
    }
}
