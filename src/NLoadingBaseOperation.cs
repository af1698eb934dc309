using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

/// <summary>
/// Base for loading steps. WaitForLoadingCo polls at every frame end until the step completes, then
/// starts the screen fade-in for scene loads.
/// </summary>
public abstract class LoadOperation
{
	public object Current
	{
		get { return null; }
	}
	
	/// <summary>
	/// 로딩 시작 아래 WaitForLoadingCo 를 구현한다.
	/// </summary>
	/// <returns>
	/// The for loading co.
	/// </returns>
	public IEnumerator WaitForLoadingCo() 
	{
		// Each blocking check yields and restarts the loop, so every condition must clear in the
		// same pass before activation.
		while(true)	
		{
			if (IsSceneLoading()) 
			{
				if (IsAsync()) 
				{
					AsyncOperation asyncOperation = GetAsyncOperation();
					if (asyncOperation == null)
					{
						yield return new WaitForEndOfFrame();
						continue;		
					}

					// AssetLoader가 Preoading 되고 로딩이 끝났을 시 로딩화면을 페이드 아웃하지 않는다.
					if (AssetLoader.sm_Instance != null && 
					    AssetLoader.sm_Instance.PreloadObject != null && 
					    AssetLoader.sm_Instance.PreloadObject.Count > 0)
					{
						yield return new WaitForEndOfFrame();
						continue;
					}
					
					// AssetLoader의 메모리에서 pool 사이즈에 넘어진 오브젝트를 삭제를 완료하고 로딩이 끝났을 시 로딩화면을 페이드 아웃하지 않는다.
					if (AssetLoader.sm_Instance != null && 
					    AssetLoader.sm_Instance.PoolingList != null && 
					    AssetLoader.sm_Instance.PoolingList.Count > 0)
					{
						yield return new WaitForEndOfFrame();
						continue;
					}
					
					// AssetLoader가 Preoading 중이고 로딩이 끝났을 시 로딩화면을 페이드 아웃하지 않는다.
					if (AssetLoader.sm_Instance != null &&
					    AssetLoader.sm_Instance.IsPreLoading == true)
					{
						yield return new WaitForEndOfFrame();
						continue;
					}
					
					// 스크린 페이드 아웃 중이면 로딩화면을 페이드 아웃하지 않는다.
					if (NScreenFadeGui.sm_Instance != null &&
						NScreenFadeGui.sm_Instance.FadeType == NScreenFadeGui.NFadeType.NFadeType_Out &&
						NScreenFadeGui.sm_Instance.IsDone() == false)
					{
						yield return new WaitForEndOfFrame();
						continue;
					}
					
					// While allowSceneActivation is false, async progress stops at 0.9. Activation
					// is allowed only after asset work and fade-out finish, and isDone turns true
					// on a later frame.
					if (asyncOperation.progress >= 0.9f && 
					    asyncOperation.allowSceneActivation == false)
					{
						asyncOperation.allowSceneActivation = true;
						yield return new WaitForEndOfFrame();
						continue;
					}

					if (IsDone())
					{
						NScreenFadeGui.StartScreenFadeGuiIn();
						break;
					}
				}
				// Async가 아닐 때 처리, 화면 처리
				else
				{
					// 스크린 페이드 아웃이 끝났으면 로딩화면을 처리하고 빠져나간다.
					if (NScreenFadeGui.sm_Instance != null &&
						NScreenFadeGui.sm_Instance.IsDone() == true)
					{
						// For non-async scene loads, fade in once the fade-out is done. While no
						// fade GUI exists, the loop keeps waiting.
						NScreenFadeGui.StartScreenFadeGuiIn();
						break;
					}
				}
			}
			// IsSceneLoading 아닐 때 로딩 UI 애니메이션 처리
			else
			{
				// Steps that are not scene loads only wait for IsDone and start no fade-in.
				if (IsDone()) break;
			}
			
			yield return new WaitForEndOfFrame();
		}

		yield return null;
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public virtual void Reset () {}
	
	/// <summary>
	/// Removes all references.
	/// </summary>
	public virtual void Unload() {}
	
	/// <summary>
	/// Returns true if the operation loads a scene.
	/// </summary>
	public virtual bool 	IsSceneLoading()	{ return false; }
	
	/// <summary>
	/// Returns true if the loading operation is asynchronous.
	/// </summary>
    public virtual bool 	IsAsync()	{ return false; }

	/// <summary>
	/// Lodding AsyncOperation 을 반환. nouse is null.
	/// </summary>
	public virtual AsyncOperation GetAsyncOperation() { return null; }

	/// <summary>
	/// Updates the load operation.
	/// </summary>
	/// <returns>
	/// The load operation.
	/// </returns>
	public abstract bool UpdateLoadOperation();
	
	/// <summary>
	/// Returns true if the loading operation is done.
	/// </summary>
	public abstract bool IsDone();
}

/// <summary>
/// Loads one scene, single or additive, synchronously or asynchronously.
/// </summary>
public class LoadLevelOperation : LoadOperation 
{
    protected string m_LevelName;
    protected bool m_IsAdditive;
    protected bool m_IsAsync;

	protected AsyncOperation m_AsyncOperation;
	protected bool m_IsLoadCall = false;
    
	public LoadLevelOperation(string levelName, bool isAdditive, bool async) 
	{ 
		m_LevelName = levelName; 
		m_IsAdditive = isAdditive; 
		m_IsAsync = async; 
	}

	public override AsyncOperation GetAsyncOperation() { return m_AsyncOperation; }
	
	public override bool IsSceneLoading() { return true; }
	
	public override bool IsAsync()	{ return m_IsAsync; }
	
	/// <summary>
	/// Starts the load only on the first call. It always returns false.
	/// </summary>
	public override bool UpdateLoadOperation()
	{
		if (m_IsLoadCall == true)
			return false;

		m_IsLoadCall = true;

		if (m_IsAsync) 
		{
            m_AsyncOperation = SceneManager.LoadSceneAsync(m_LevelName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
			// Activation is held back so WaitForLoadingCo decides when the scene switches.
			if (m_AsyncOperation != null)
				m_AsyncOperation.allowSceneActivation = false;
		}
		else 
		{
			SceneManager.LoadScene(m_LevelName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		}
		
		return false;
	}
	
	/// <summary>
	/// A synchronous load counts as done once LoadScene has been called.
	/// </summary>
	public override bool IsDone()
	{
		if (m_IsAsync)
			return (m_AsyncOperation != null && m_AsyncOperation.isDone == true);
		else
			return m_IsLoadCall;
	}
}
