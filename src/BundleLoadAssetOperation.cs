/*
 * Loads one named asset of a given type from an asset bundle, either at once or through a Unity
 * asset request. The caller keeps calling UpdateLoadOperation until AssetLoader reports the bundle
 * as loaded. On the first call where it is, the load is started and m_IsLoadCall latches, so later
 * updates do nothing. IsDone then reports completion, GetAsset reads the result, and Unload
 * releases the bundle and its dependencies through AssetLoader.
 */
using UnityEngine;
using System;

public class BundleLoadAssetOperation : LoadAssetOperation
{
    protected string m_AssetBundleName;
    protected string m_AssetName;
    protected string m_Error;
    protected Type m_Type;
    protected bool m_IsAsync;
    protected bool m_IsLoadCall;
    protected AssetBundleRequest m_AssetBundleRequest;
    protected UnityEngine.Object m_LoadObject;

    //-------------------------------------------------
	public BundleLoadAssetOperation(string bundleName, string assetName, Type type, bool isAsync)
    {
        m_AssetBundleName = bundleName;
        m_AssetName = assetName;
        m_Type = type;
        m_IsAsync = isAsync;
    }

    //-------------------------------------------------
    public override T GetAsset<T>()
    {
        if (m_IsAsync == true)
        {
            if (m_AssetBundleRequest != null && m_AssetBundleRequest.isDone == true)
                return  m_AssetBundleRequest.asset as T;
        }
        else
        {
            if (m_LoadObject != null)
                return m_LoadObject as T;
        }

        return null;
    }

    //-------------------------------------------------
    public override bool UpdateLoadOperation()
    {
        // Once the load has been issued, every later update returns false without touching
        // AssetLoader again.
        if (m_IsLoadCall == true)
            return false;

        // m_Error is overwritten on each call until the load starts; a non-empty value makes
        // IsDone report true even though no asset was loaded.
        LoadedAssetBundle bundle = AssetLoader.GetLoadedAssetBundle(m_AssetBundleName, out m_Error);
        if (bundle != null && bundle.m_AssetBundle != null)
        {
            if (m_IsAsync)
            {
                m_AssetBundleRequest = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
            }
            else
            {
                m_LoadObject = bundle.m_AssetBundle.LoadAsset(m_AssetName, m_Type);
            }
            m_IsLoadCall = true;
            return false;
        }

        // Returns true while the bundle or its AssetBundle is still missing, so no load has been
        // requested yet.
        return true;
    }

    //-------------------------------------------------
    public override bool IsDone()
    {
        // Return if meeting downloading error.
        if (!string.IsNullOrEmpty(m_Error))
        {
            return true;
        }

        return (m_IsAsync == true) ?
            (m_AssetBundleRequest != null && m_AssetBundleRequest.isDone == true) : m_IsLoadCall;
    }

    //-------------------------------------------------
    public override void Unload()
    {
        base.Unload();
        AssetLoader.UnloadBundleDependenciesAll(m_AssetBundleName);
    }

}
