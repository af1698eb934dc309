/*
 * Plays sound through one scene component reached via a static instance: looping music and ambient
 * tracks keyed by an integer channel, and one-shot effects placed at a point or attached to a
 * transform. Looping tracks reuse one GameObject per channel held in mAudioSources, while each
 * one-shot gets its own tagged GameObject that is destroyed after 1.5 times the clip length. A
 * one-shot whose clip data is not yet loaded starts a coroutine that loads it and waits up to 5
 * unscaled seconds before calling Play again. A queue drained in Update offers the same
 * wait-then-play path. Volumes come from the NConfigManager mute and volume settings, and the tags
 * let UpdateAudioVolume and StopAudioAll find live one-shots.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NAudioManager : MonoBehaviour {
	/// <summary>
	/// A pending play request for the Update queue; m_Tm, when not null, is used instead of
	/// m_Point, and m_ProcTime counts the seconds spent in the Loading state.
	/// </summary>
	public class NAudioClipLoad{
		public float		m_ProcTime 		 	= 0 ;		
		public AudioClip	m_Clip				= null;
		public Vector3		m_Point				= Vector3.zero;
		public Transform	m_Tm				= null;
		public float		m_Pitch				= 1f;
		public string		m_ObjName			= "";
	} ;

	/// <summary>
	/// Assigned in Awake and set to null in OnDestroy unconditionally, so with two instances the
	/// last Awake wins and destroying either one clears it.
	/// </summary>
	public static NAudioManager sm_Instance = null;

	/// <summary>
	/// Created in Awake, so PushAudioClipLoad must not run before Awake or it hits a null list.
	/// </summary>
	List<NAudioClipLoad> m_AudioClipLoadList = null;

	/// <summary>
	/// Channel number to looping GameObject, shared by PlayMusic and PlayAmb, so ambient on channel
	/// 0 replaces music on channel 0; entries can point to destroyed objects and are pruned when
	/// looked up.
	/// </summary>
	private Dictionary<int,GameObject> mAudioSources = new Dictionary<int,GameObject>();

	void Awake () 
	{
		sm_Instance = this;
		m_AudioClipLoadList = new List<NAudioClipLoad>();
	}

	void Start(){	}

	protected void OnDestroy()
	{
		sm_Instance = null;
	}

	#region Event Sound

	/// <summary>
	/// Only the head of the queue is examined each frame, so requests complete in order and one at
	/// a time; an item waiting on loading blocks the ones behind it.
	/// </summary>
	void Update()
	{
		if(m_AudioClipLoadList!=null && m_AudioClipLoadList.Count > 0)
		{
			NAudioClipLoad load_item = m_AudioClipLoadList[0];
			if(load_item==null)
			{
				m_AudioClipLoadList.RemoveAt(0);
				return;
			}

			switch(load_item.m_Clip.loadState)
			{
			case AudioDataLoadState.Unloaded:
				load_item.m_Clip.LoadAudioData();
				break;

			case AudioDataLoadState.Loading:
				// Unscaled time keeps the timeout running while Time.timeScale is 0.
				load_item.m_ProcTime+=Time.unscaledDeltaTime;
				// At 60 frames per second each frame adds about 0.0167, so an item stuck in
				// Loading is dropped after roughly 300 frames.
				if(load_item.m_ProcTime>= 5)
				{
					m_AudioClipLoadList.Remove(load_item);
					return;
					// 실패 
				}
				break;

			case AudioDataLoadState.Loaded:
				{
					// 로드 완료.
					if(load_item.m_Tm!=null)
					{
						// The clip is Loaded here, so Play creates the source directly instead of
						// starting a coroutine.
						Play(load_item.m_Clip,load_item.m_Tm,load_item.m_Pitch, load_item.m_ObjName);	
					}
					else
					{
						Play(load_item.m_Clip,load_item.m_Point,load_item.m_Pitch, load_item.m_ObjName);	
					}
					
					m_AudioClipLoadList.Remove(load_item);
				}
				return;

			case AudioDataLoadState.Failed:
					m_AudioClipLoadList.Remove(load_item);	
				break;
			}
		}
	}


	void PushAudioClipLoad( AudioClip clip, Vector3 point , float pitch, string objName) {
		NAudioClipLoad load_item = new NAudioClipLoad();
		load_item.m_ProcTime 	= 0;
		load_item.m_Clip		= clip;
		load_item.m_Point		= point;
		load_item.m_Pitch		= pitch;
		load_item.m_ObjName		= objName;
		
		m_AudioClipLoadList.Add(load_item);	
	}	
	
	void PushAudioClipLoad(AudioClip clip, Transform tm , float pitch, string objName) {
		NAudioClipLoad load_item = new NAudioClipLoad();
		load_item.m_ProcTime 	= 0;
		load_item.m_Clip		= clip;
		load_item.m_Tm			= tm;
		load_item.m_Pitch		= pitch;	
		load_item.m_ObjName		= objName;
		
		m_AudioClipLoadList.Add(load_item);
	}

	#endregion

	#region Music & Ambient
	/// <summary>
	/// Loads the clip through AssetLoader and delegates; a failed load gives a null clip, which
	/// makes PlayMusic return null.
	/// </summary>
	public AudioSource PlayMusic( string clip_path,int chanel =0,float volume =1.0f,float pitch =1.0f)
	{
		AudioClip clip = AssetLoader.LoadAsset<AudioClip>(clip_path,true,GameLoad.CachingType.Mortality_LoadStep);
		return PlayMusic(clip, chanel,  volume,  pitch);
	}

	public AudioSource PlayAmb( string clip_path,int chanel =0,float volume =1.0f,float pitch =1.0f)
	{
		AudioClip clip = AssetLoader.LoadAsset<AudioClip>(clip_path,true,GameLoad.CachingType.Mortality_LoadStep);
		return PlayAmb(clip, chanel,  volume,  pitch);
	}

	public AudioSource PlayMusic(AudioClip clip)	{
		return PlayMusic(clip,0,1.0f,1.0f);
	}
	/// <summary>
	/// 지정한 오딧음을 재생한다.
	/// </summary>
	/// <param name="clip">음원</param>
	/// <param name="chanel">채널번호</param>
	/// <param name="volume">볼륨</param>
	/// <param name="pitch">피치(초당 속도)</param>
	public AudioSource PlayMusic(AudioClip clip, int chanel, float volume , float pitch )
	{
		if(clip==null)	{
			return null;
		}

		GameObject go =null;		
		AudioSource aus = null;

		// 채널 체크
		if(mAudioSources.ContainsKey(chanel))
		{
			// Unity's overloaded null check treats a destroyed object as null, so a stale entry is
			// removed here and a fresh object is created below.
			if(mAudioSources[chanel]!=null)
				go = mAudioSources[chanel].gameObject;

			if(go==null)
				mAudioSources.Remove(chanel);
			else 
				aus = go.GetComponent<AudioSource>();
		}

		// null 체크
		if (go ==null)	{
			go  = new GameObject("Audio-loop");
			go.tag = "Audio-loop";
			// Music objects survive scene loads; PlayAmb skips this call, so an ambient object
			// dies with its scene and its channel entry is pruned on the next lookup.
			DontDestroyOnLoad(go);
			mAudioSources.Add(chanel,go);
		}

		go.transform.position = Vector3.zero;
		if (aus ==null)	{
			aus = go.AddComponent<AudioSource>();
		}

		// Asking for the clip that is already playing on the channel keeps it playing without restarting
		// it and returns null, so callers cannot tell this apart from a null clip.
		if(aus.clip!=null && aus.clip.name == clip.name && aus.isPlaying)
			return null;

		aus.loop = true;
		aus.clip = clip;

		// Volume comes from the music settings, and mute forces it to 0.
		if (NConfigManager.MuteMusic)
			aus.volume=0;
		else
			aus.volume= NConfigManager.VolumeMusic;
		
		aus.pitch = pitch;
		aus.Play();
		return aus;
	}

	/// <summary>
	/// Same flow as PlayMusic, also using the music mute and volume settings, but the channel
	/// object is not kept across scene loads.
	/// </summary>
	public AudioSource PlayAmb(AudioClip clip, int chanel =0, float volume =1.0f, float pitch =1.0f )
	{
		if(clip==null)	{
			return null;
		}

		GameObject go =null;		
		AudioSource aus = null;

		// 채널 체크
		if(mAudioSources.ContainsKey(chanel))
		{
			if(mAudioSources[chanel]!=null)
				go = mAudioSources[chanel].gameObject;

			if(go==null)
				mAudioSources.Remove(chanel);
			else 
				aus = go.GetComponent<AudioSource>();
		}

		// null 체크
		if (go ==null)	{
			go  = new GameObject("Audio-loop");
			go.tag = "Audio-loop";
			mAudioSources.Add(chanel,go);
		}

		go.transform.position = Vector3.zero;
		if (aus ==null)	{
			aus = go.AddComponent<AudioSource>();
		}

        if(aus.clip != null && aus.clip.name == clip.name && aus.isPlaying)
			return null;

		aus.loop = true;
		aus.clip = clip;

		if (NConfigManager.MuteMusic)
			aus.volume=0;
		else
			aus.volume= NConfigManager.VolumeMusic;

		aus.pitch = pitch;
		aus.Play();
		return aus;
	}

	#endregion


	#region One Shot Sound

	/// <summary>
	/// Play the specified clip on emitter position.
	/// </summary>
	/// <param name="clip">재생할 원샷 음원.</param>
	/// <param name="emitter">특정 객체 위치.</param>
	public AudioSource Play(AudioClip clip, Transform emitter, string objName)	{
		return Play(clip,emitter,1f, objName);
	}
    
    public AudioSource Play(string clip_path, Transform emitter, string objName, float pitch = 1.0f)
    {
		AudioClip clip = AssetLoader.LoadAsset<AudioClip>(clip_path,true,GameLoad.CachingType.Mortality_LoadStep);
		return Play(clip, emitter , pitch, objName );
	}

	/// <summary>
	/// Requests loading if needed, then polls once per end of frame; it gives up silently when
	/// loading fails or takes more than 5 unscaled seconds, otherwise it calls Play, which now
	/// finds the clip Loaded.
	/// </summary>
	IEnumerator PlayForLoadingCo(AudioClip clip, Transform emitter, float pitch , string objName) 
	{
		float waitTime = 0;

		if(clip.loadState == AudioDataLoadState.Unloaded)
			clip.LoadAudioData();

		while(true)
		{
			// 로드 완료.
			if(clip.loadState == AudioDataLoadState.Loaded )
			{
				break;
			}

			if(clip.loadState == AudioDataLoadState.Failed)
				yield break;

			waitTime+=Time.unscaledDeltaTime;
			if(waitTime > 5) 
				yield break;

			yield return new WaitForEndOfFrame();
		}
		
		Play(clip,emitter,pitch, objName);	

		yield return null;
	}
	/// <summary>
	/// When the clip is not yet loaded the sound plays later from the coroutine and this call
	/// returns null, so callers get no AudioSource in that case.
	/// </summary>
	public AudioSource Play(AudioClip clip, Transform emitter,float pitch, string objName)
	{
		if(clip == null)			return null;
		
		if(clip.loadState != AudioDataLoadState.Loaded)
		{
			StartCoroutine(PlayForLoadingCo(clip,emitter,pitch, objName));
			return null;
		}
		
		if(string.IsNullOrEmpty(objName))
			objName = "NoName";

		// For objName "Hero" and clip "Step" the object is named "Audio-oneshot:Hero-Step"; the
		// tag must be defined in the project for the assignment to succeed.
		GameObject go = new GameObject(string.Format("Audio-oneshot:{0}-{1}",objName, clip.name));
		go.tag = "Audio-oneshot";		
		
		// With a null emitter the object stays unparented at the world origin.
		if (emitter != null) 	{
			go.transform.parent		= emitter;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
		}

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;

		if (NConfigManager.MuteEffect)
			source.volume=0;
		else
			source.volume= NConfigManager.VolumeEffect;
		
		source.pitch = pitch;
		source.Play();
		DontDestroyOnLoad(go);

		// NDestory removes the object after the lifetime, for example 3 seconds for a 2-second
		// clip; if the component is unavailable, Destroy with the same delay is used instead.
		NDestory des = go.AddComponent<NDestory>();
		if(des!=null)
		{
			des.m_RealTime = true;
			des.ProcTime = 0;
			des.m_LifeTime = clip.length * 1.5f;	// 사운드의 재생이 끝나도 곧바로 지우지 않도록 재생시간 보다  1.5배 연장한다. ( 혹시 모를 상황을 대비해서.)
		}
		else{
			Destroy(go,clip.length*1.5f);
		}
		return source;
	}


	IEnumerator PlayForLoadingCo(AudioClip clip, Vector3 point, float pitch , string objName) 
	{
		float waitTime = 0;

		if(clip.loadState == AudioDataLoadState.Unloaded)
			clip.LoadAudioData();

		while(true)
		{
			// 로드 완료.
			if(clip.loadState == AudioDataLoadState.Loaded)
			{
				break;				
			}

			if(clip.loadState == AudioDataLoadState.Failed)
				yield break;

			waitTime+=Time.unscaledDeltaTime;
			if(waitTime > 5) 
				yield break;
			
			yield return new WaitForEndOfFrame();
		}
		
		Play(clip,point,pitch, objName);	

		yield return null;
	}
	/// <summary>
	/// Point version of the one-shot path: the object is placed at the given world position rather
	/// than parented.
	/// </summary>
	public AudioSource Play(AudioClip clip, Vector3 point,float pitch, string objName)
	{
		if(clip==null)	return null;


		if(clip.loadState != AudioDataLoadState.Loaded )
		{
			StartCoroutine(PlayForLoadingCo(clip,point,pitch, objName));
			return null;
		}

		if(string.IsNullOrEmpty(objName))
			objName = "NoName";
		
		GameObject go = new GameObject(string.Format("Audio-oneshot:{0}-{1}",objName,clip.name));
		go.tag = "Audio-oneshot";
		go.transform.position = point;

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;

		if (NConfigManager.MuteEffect)
			source.volume=0;
		else
			source.volume= NConfigManager.VolumeEffect;

		source.pitch = pitch;
		source.Play();

		// The one-shot survives scene loads until its lifetime ends.
		DontDestroyOnLoad(go);
		
		NDestory des = go.AddComponent<NDestory>();
		if(des!=null)
		{
			des.m_RealTime = true;
			des.ProcTime = 0;
			des.m_LifeTime = clip.length*1.5f;	// 사운드의 재생이 끝나도 곧바로 지우지 않도록 재생시간 보다  1.5배 연장한다. ( 혹시 모를 상황을 대비해서.)
		}
		else{
			Destroy(go,clip.length*1.5f);
		}
		
		return source;
	}
	
	/// <summary>
	/// Plays the oneshot.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="point">Point.</param>
	public AudioSource Play(AudioClip clip, Vector3 point, string objName)	{
		return Play(clip,point, 1f, objName);
	}

	public AudioSource Play(string clip_path, Vector3 point, string objName, float pitch = 1.0f)
	{
		AudioClip clip = AssetLoader.LoadAsset<AudioClip>(clip_path,true,GameLoad.CachingType.Mortality_LoadStep);
		return Play(clip, point , pitch, objName );
	}

	/// <summary>
	/// One Shot 효과음의 볼륨을 셋팅한다.
	/// </summary>
	/// <param name="volume">볼륨</param>
	/// <param name="isOneshot">One Shot 음원( true-one Shot ) </param>
	public void UpdateAudioVolume(float volume, bool isOneshot)
	{
		if (isOneshot)
		{
			GameObject[] oneShots = GameObject.FindGameObjectsWithTag("Audio-oneshot");
			if (oneShots == null)
				return;

			for (int i = 0; i < oneShots.Length; ++i)
			{
				if (oneShots[i] == null)
					continue;

				AudioSource aus = oneShots[i].GetComponent<AudioSource>();
				if (aus == null)
					continue;

				if (NConfigManager.MuteEffect)
					aus.volume = 0;
				else
					aus.volume = volume;
			}
		}
		else
		{
			foreach (KeyValuePair<int, GameObject> pair in mAudioSources)
			{
				GameObject go = pair.Value;
				if (go == null)
					continue;

				AudioSource aus = go.GetComponent<AudioSource>();
				if (aus == null)
					continue;

				if (NConfigManager.MuteMusic)
					aus.volume = 0;
				else
					aus.volume = volume;
			}
		}
	}
	#endregion

	#region Bgm Sound
	
	/// <summary>
	/// Replays the music.
	/// </summary>
	/// <param name="chanel">Chanel.</param>
	public void ReplayMusic(int chanel = 0)	{
		// Restarts the channel's clip from the beginning; a missing or destroyed channel is
		// ignored.
		if(mAudioSources.ContainsKey(chanel))
		{
			if(mAudioSources[chanel] == null)
				return;
			
			AudioSource aus = mAudioSources[chanel].GetComponent<AudioSource>();
			if(aus == null)
				return;
		
			aus.Play();			
		}
	}

	/// <summary>
	/// Stops the music.
	/// </summary>
	/// <param name="chanel">Chanel.</param>
	public void StopMusic(int chanel = 0,bool destory=false) {
		// Without destory the source is only stopped and can be resumed with ReplayMusic; with it
		// the entry and object are removed, so the next PlayMusic on that channel builds a new
		// object.
		if(mAudioSources.ContainsKey(chanel))
		{
			if(mAudioSources[chanel] == null)
				return;
			
			AudioSource aus = mAudioSources[chanel].GetComponent<AudioSource>();
			if(aus == null)
				return;
			
			if(!destory)
				aus.Stop();
			else
			{
				mAudioSources.Remove(chanel);
				Destroy(aus.gameObject);
			}
		}
	}

	/// <summary>
	/// 재생 중인 사운드 일괄 중지
	/// </summary>
	/// <param name="isOneshot">One Shot 음원( true-one Shot ) </param>
	public void StopAudioAll(bool isOneshot = true)
	{
		// Stops sources but destroys nothing: one-shot objects remain until their lifetime ends,
		// and channel objects can be restarted.
		if (isOneshot)
		{
			GameObject[] oneShots = GameObject.FindGameObjectsWithTag("Audio-oneshot");
			if (oneShots == null)
				return;

			for (int i = 0; i < oneShots.Length; ++i)
			{
				if (oneShots[i] == null)
					continue;

				AudioSource aus = oneShots[i].GetComponent<AudioSource>();
				if (aus == null)
					continue;

				aus.Stop();
			}
		}
		else
		{
			foreach (KeyValuePair<int, GameObject> pair in mAudioSources)
			{
				GameObject go = pair.Value;
				if (go == null)
					continue;

				AudioSource aus = go.GetComponent<AudioSource>();
				if (aus == null)
					continue;

				aus.Stop();
			}
		}
	}

	#endregion
}
