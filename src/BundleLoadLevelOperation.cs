/*
 * Loads a scene whose bundle is tracked by AssetLoader, following the same pattern as the bundle
 * asset operation. UpdateLoadOperation polls until the bundle is available. It then starts the
 * scene load once through SceneManager, either additively or replacing the loaded scenes, and
 * latches m_IsLoadCall. IsDone reports an error or completion, and Unload releases the bundle and
 * its dependencies.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class BundleLoadLevelOperation : LoadOperation
{
    protected string m_AssetBundleName;
    protected string m_LevelName;
    protected string m_Error;
    protected bool m_IsAsync;
    protected bool m_IsAdditive;
    protected bool m_IsLoadCall;
    protected AsyncOperation m_AsyncOperation;

    //-------------------------------------------------
	public BundleLoadLevelOperation(string assetbundleName, string levelName,
                                    bool isAsync, bool isAdditive)
    {
        m_AssetBundleName = assetbundleName;
        m_LevelName = levelName;
        m_IsAsync = isAsync;
        m_IsAdditive = isAdditive;
    }

    //-------------------------------------------------
    public override AsyncOperation GetAsyncOperation()
    {
        return m_AsyncOperation;
    }    
    
    //-------------------------------------------------
    public override bool IsSceneLoading()
    {
        // Always true, marking this operation as a scene load rather than an asset load.
        return true;
    }
    
    //-------------------------------------------------
    public override bool IsAsync()
    {
        return m_IsAsync;
    }

    //-------------------------------------------------
    public override bool UpdateLoadOperation()
    {
        // wait bundle loading check
        if (m_IsLoadCall == true)        
            return false;

        LoadedAssetBundle bundle = AssetLoader.GetLoadedAssetBundle(m_AssetBundleName, out m_Error);
        if (bundle != null && bundle.m_AssetBundle != null)
        {
            if (m_IsAsync)
            {
                m_AsyncOperation = SceneManager.LoadSceneAsync(m_LevelName, (m_IsAdditive == true) ? LoadSceneMode.Additive : LoadSceneMode.Single);
                // With activation held back, Unity keeps isDone false until allowSceneActivation
                // is set to true, so IsDone waits on code elsewhere changing it through
                // GetAsyncOperation.
                if (m_AsyncOperation != null)
                    m_AsyncOperation.allowSceneActivation = false;
            }
            else
            {
                // IsDone treats the synchronous path as finished as soon as this call has been
                // made.
                SceneManager.LoadScene(m_LevelName, (m_IsAdditive == true) ? LoadSceneMode.Additive : LoadSceneMode.Single);
            }
            m_IsLoadCall = true;
            return false;
        }

        return true;
    }

    //-------------------------------------------------
    public override bool IsDone()
    {
        // Return if meeting downloading error.
        if (!string.IsNullOrEmpty(m_Error))
        {
            return true; ;
        }

        return (m_IsAsync == true) ?
            (m_AsyncOperation != null && m_AsyncOperation.isDone == true) : m_IsLoadCall;
    }

    //-------------------------------------------------
    public override void Unload()
    {
        base.Unload();
        AssetLoader.UnloadBundleDependenciesAll(m_AssetBundleName);
    }
}
