/*
 * Unity component for one battle unit, whether hero, enemy, minion, tower or skill object. It ties
 * a card instance to loaded models, a team, and the AI, ability, skill and cinematic helpers.
 * Models arrive through BuildPlayer, LoadModelCo, BuildModel and AppendModel, which also fill the
 * parallel lists of renderers, backed-up colors and backed-up shaders. Every shader and color
 * routine later walks those lists, so these effects only act once a model is appended. Update
 * advances the damage flash, stiffen, burn and fade state machines and the life timer each frame.
 * Cinematic signals turn skill data into projectiles, explosions, buffs and damage against the AI
 * target list, and TakeDamage and SetPlayerState report deaths to the deck or enemy manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CinemaDirector;

//! 플레이어 클래스.
/*! 모든 클래스는 플레이어 단위로 구성된다. \n
    적이나, 미니언, 타워, 스킬 모두 다 포함한다. \n
    NCardManager 를 통하여 직간접적으로 생성한다. \n
*/
public class NPlayer : MonoBehaviour {
	public static class AniState { public enum Stand { TalkDialog = 1 } }
	// public
	//! 카드 정보 관리자.
	protected NCardInstance m_CardInstance = null;
	/// <summary>
	/// BuildPlayer and BuildPlayerNoModel replace this card instance. Most getters below fall back
	/// to fixed defaults when it or its card data is null.
	/// </summary>
	public NCardInstance CardInst { get { return m_CardInstance; } set { m_CardInstance = value; } }
	
	/// <summary>
	/// Start and SetPlayerState set this. Fade steps 3 and 6 write Destroy directly, without the
	/// Disable handling or AI notification that SetPlayerState performs.
	/// </summary>
	public NPlayerState m_PlayerState { get; protected set; }
	
	public NCinemaHandle m_CineHandle = null;                   //!< 시네마틱 제어 핸들.
	public NAiBase m_Ai = null;                                 //!< Ai 관리자.
	public NSkillInven m_SkillInven = null;                     //!< 스킬 인벤토리.
	public NAbilityBase m_Ability = null;                       //!< 어빌리티 버프 제어.
	
	/// <summary>
	/// Raw team as set by SetTeamFlag, and Max until then. GetTeamFlag may report the opposite
	/// team. IsSameTeam, ApplySkillPermission and AttackPermission compare the other player's raw
	/// flag with this player's effective flag.
	/// </summary>
	protected NTeamFlag m_TeamFlag = NTeamFlag.Max;
	public NTeamFlag TeamFlag { get { return m_TeamFlag; } }
	
	/*! \brief 팀 설정 합니다
	 * 
	 * 
	 * @param  teamFlag 설정할 팀 정보
	*/
	public void SetTeamFlag(NTeamFlag teamFlag)
	{
		// Stores the flag as given; GetTeamFlag applies any swap when it is read.
		m_TeamFlag = teamFlag;
	}
	
	/*! \brief 팀 정보를 반환합니다.
	 * 융합형 스킬등의 특수 스킬로 반대 팀에 탑승하였을때 적용대상을 결정하기 위함
	 * @return 이 플레이어가 속한 팀 플레그
	*/
	public NTeamFlag GetTeamFlag()
	{
		// While the ability reports its team state as disabled, User reads as Enemy and Enemy as
		// User. For example, a User unit under such a buff is treated as an enemy by its former
		// teammates. Any other flag, such as Max, comes back unchanged, and with no ability the
		// raw flag is returned.
		if(m_Ability != null)
		{
			if(m_Ability.GetTeamEnableState() == false)
			{
				if(m_TeamFlag == NTeamFlag.User)
					return NTeamFlag.Enemy;
				else if(m_TeamFlag == NTeamFlag.Enemy)
					return NTeamFlag.User;
			}
		}
		
		return m_TeamFlag;
	}
	
	/// <summary>
	/// When true, entering Disable starts DestroyPlayer, which burns the model away after two
	/// seconds.
	/// </summary>
	[HideInInspector]
	public bool m_DestroyOnDeath = false;                       //!< 죽었을때 소멸 여부.
	[HideInInspector]
	public bool m_FocusForSkill = false;						//!< 스킬용 focus 기능 On/Off.
	
	/// <summary>
	/// Fade state machine run by UpdateFadeModel: 0 idle, 1 to 3 fade out, 4 to 6 fade in, 7 to 9
	/// hold the fade shader for a time.
	/// </summary>
	int m_FadeModelStep = 0;                                    //!< 페이드 모델 적용 단계.
	/// <summary>
	/// Burn state machine run by UpdateBurnModel: 0 idle, 1 swap materials, 2 dissolve over time, 3
	/// hide and destroy the game object.
	/// </summary>
	int m_BurnModelStep = 0;                                    //!< 태우는 모델 적용 단계.
	
	/// <summary>
	/// Duration and elapsed time are shared by the fade and burn machines, so starting one resets
	/// the other's clock.
	/// </summary>
	float m_FadeDuration = 0.0f;                                //!< 전환시간.
	float m_FadeProcTime = 0.0f;                                //!< 전환 수행시간.
	bool m_FadeDestroySelf = false;                             //!< 모델 소멸 여부.
	/// <summary>
	/// Seconds left to live; zero or less means no limit, since Update only counts down positive
	/// values. On expiry Update sets Hp to 0 and disables the player.
	/// </summary>
	float m_LifeTime = 0.0f;                                    //!< 생명시간.
	
	public int FadeModelStep { get { return m_FadeModelStep; } }
	public float LifeTime { get { return m_LifeTime; } set { m_LifeTime = value; } }
	
	// protected
	//! Player 의 모델 리스트.
	protected List<GameObject> m_ModelObjList = new List<GameObject>();
	/// <summary>
	/// Each model instance under this player. RemoveModel and ClearModel must remove a model from
	/// here and from the renderer lists together.
	/// </summary>
	public List<GameObject> ModelObjList { get { return m_ModelObjList; } }
	/// <summary>
	/// Colors saved in AppendModel in renderer order. RecoverColor reads them by renderer index and
	/// uses white past the end.
	/// </summary>
	private List<Color> m_BackUpColorList = new List<Color>();
	/// <summary>
	/// Shaders captured by SetLightShader after its swaps. RecoverShader reads them by renderer
	/// index.
	/// </summary>
	private List<Shader> m_BackUpShaderList = new List<Shader>();
	/// <summary>
	/// Every renderer found under every appended model. Flash, fade, burn, gray and rim effects all
	/// iterate this list.
	/// </summary>
	private List<Renderer> m_RendererList = new List<Renderer>();
	
	[HideInInspector]
	public bool m_RenderModel = true;
	[HideInInspector]
	public bool m_SkipCine = false;								//!< 시네스킵 활성화 시네마틱에 POST Process 보정값이 삽입 되어 있을경우 special 인식 되어 tutorial 에서 시네마틱 제어가 되지 않음 대응.

	/// <summary>
	/// When true, RecoverShader does nothing, so fade and hold effects leave whatever shader they
	/// set in place.
	/// </summary>
	protected bool m_SkipRecoverShader = false;					//!< Shader 리스토어 스킵을 선택한 케릭터
	public bool SkipRecoverShader { get { return m_SkipRecoverShader; } set { m_SkipRecoverShader = value; } }

	/// <summary>
	/// Seconds left on the damage flash; UpdateTakeDamageFlash counts it down and calls
	/// RecoverColor at zero.
	/// </summary>
	private float m_ProcTakeDamageFlash = 0.0f;                  //<! 깜빡임 체뎀.
	public float ProcTakeDamageFlash { get { return m_ProcTakeDamageFlash; } set { m_ProcTakeDamageFlash = value; } }
	
	private NStiffenData m_StiffenData = new NStiffenData();
	/// <summary>
	/// When false, the flash and stiffen timers count with unscaled delta time.
	/// StartZeroTimeUpdater clears it and ClearZeroTimeUpdater sets it again.
	/// </summary>
	private bool m_UseTimeScale = true;
	public bool UseTimeScale { get { return m_UseTimeScale; } set { m_UseTimeScale = value; } }
	/// <summary>
	/// Hit-stop state: the slowed animation scale in effect, the time it has left, and the playback
	/// rate restored when it ends.
	/// </summary>
	private class NStiffenData
	{
		public float m_StiffenRecoverScale = 0.0f;
		public float m_StiffenProcTime = 0.0f;
		public float m_StiffenAniScale = 1.0f;
	}
	
	/// <summary>
	/// False while BuildModel runs, after a null prefab and after ClearModel; true once BuildModel
	/// has appended a model. SetGrayShader waits on it.
	/// </summary>
	protected bool m_bRenderCheck = false;     // Rendering check

	/// <summary>
	/// When set, BuildModel negates each new model's X scale to mirror it.
	/// </summary>
	protected bool m_xNeg = false;
	public bool xNeg { get { return m_xNeg; } }

	/// <summary>
	/// When set, SetRenderModel toggles only this model and leaves the others alone; AppendModel
	/// with forceAdd sets it.
	/// </summary>
	protected GameObject m_ForceModel = null;
	
	/// <summary>
	/// Path of the model being loaded asynchronously; LoadModelCo clears it when the load finishes.
	/// </summary>
	private string m_LoadingModelPath = null;
	protected NGroundPlanRenderer.NGroundPlanInfo m_GroundPlanInfo = null;
	public NGroundPlanRenderer.NGroundPlanInfo GroundPlanInfo { get { return m_GroundPlanInfo; } }

	/// <summary>
	/// Remembered so that AppendModel reapplies the LOD choice to each newly added model.
	/// </summary>
	protected bool m_UseLOD = true;
	
	/// <summary>
	/// Handle of the load started by BuildPlayer, so ClearModel can stop a load that is still
	/// running.
	/// </summary>
	protected Coroutine m_LoadingModelCo = null;
	
	protected NAttribute m_Attribute = NAttribute.Max;
	public NAttribute Attribute
	{
		get
		{
			return m_Attribute;
		}
		set
		{
			m_Attribute = value;
		}
	}
	
	/// <summary>
	/// Seconds until UpdateEmotion next tries an idle emotion; counts down in unscaled time.
	/// </summary>
	protected float m_EmotionTime = 0.0f;
	
	// Use this for initialization
	protected virtual void Start ()
	{
		// The first idle emotion comes 2 to 10 seconds after start; later ones come every 2 to 20
		// seconds.
		m_PlayerState = NPlayerState.Enable;
		
		m_EmotionTime = Random.Range(2.0f, 10.0f);
	}

	protected void OnDestroy()
	{
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
		// The visual timers run first and the life timer last, so the frame a unit's life expires
		// still draws its flash and fades.
		UpdateTakeDamageFlash();
		UpdateStiffen();
		UpdateBurnModel();
		UpdateFadeModel();
		
		UpdateEmotion();
		
		bool bProcDelta = true;
		if((NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying() == true) ||
			(NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.IsUltimatePlaying() == true))
		{
			// 튜토리얼중이거나 혹은 궁극기 연출중엔 life time은 흐르지 않는다.
			bProcDelta = false;
		}

		// Life time drains with game delta time, except while the tutorial or an ultimate is
		// playing. With 0.1 s left and a 0.25 s frame it drops to -0.15, is clamped to 0, and an
		// enabled unit loses all Hp and becomes Disabled.
		if( ( bProcDelta == true ) && ( m_LifeTime > 0.0f ))
		{
			m_LifeTime -= NUtil.GameDeltaTime();
			if(m_LifeTime <= 0.0f)
			{
				m_LifeTime = 0.0f;
				if(m_PlayerState == NPlayerState.Enable)
				{
					m_Ability.Hp = 0;
					SetPlayerState(NPlayerState.Disable);
				}
			}
		}
		
		if(m_UseTimeScale == false)
		{
			UpdateZeroTimeAnimatorUpdater();
		}
	}

	//! 모델을 추가한다.
	/*! \param cardData 카드 데이터.
	    \return 모델 로딩 코루틴.
	*/
	public Coroutine AppendModel(NCardData cardData, bool forceAdd = false)
	{
		// Starts an asynchronous load of the card's model using the current mirror flag and
		// returns the coroutine. Unlike BuildPlayer, it does not store the handle in
		// m_LoadingModelCo.
		if(cardData == null)
			return null;

		return StartCoroutine(LoadModelCo(cardData.GetModelPath(), cardData.m_CardIndex, m_xNeg, forceAdd));
	}
	
	/// <summary>
	/// Instantiates the prefab under this player and registers its renderers and backup colors. It
	/// then sets shaders, rim color, LOD, visibility, AI state and a ground plan. Returns the new
	/// instance, or null when the prefab or the instance is null.
	/// </summary>
	public GameObject AppendModel(GameObject prefabObj, int cardIdx, bool forceAdd = false)
	{
		if(prefabObj == null)
		{
			Debug.Log( "NPlayer::AppendModel::prefabObj is null.");
			return null;
		}
		
		GameObject atObj = AssetLoader.GetModelInst(prefabObj);
		if(atObj != null)
		{
			// With card data, model scale is the parent's local scale times the card scale; a
			// parent scaled (2,2,2) with card scale 0.5 gives (1,1,1). Without a parent it is the
			// card scale on all axes.
			atObj.transform.parent = gameObject.transform; 
			if(m_CardInstance != null && m_CardInstance.m_CardData != null)
			{
				if(transform.parent != null)
					atObj.transform.localScale = transform.parent.localScale * m_CardInstance.m_CardData.m_Scale;
				else
					atObj.transform.localScale = Vector3.one * m_CardInstance.m_CardData.m_Scale;
			}
			
			NUtil.SetLayer(atObj, gameObject.layer, "shadowQuad");
			atObj.transform.localPosition = Vector3.zero;
			atObj.transform.localRotation = Quaternion.identity;
			// A card index of 0 means "use this player's own card", so FindModel can still locate
			// the model by card.
			if(cardIdx == 0 && m_CardInstance != null && m_CardInstance.m_CardData != null)
				cardIdx = m_CardInstance.m_CardData.m_CardIndex;

			// Every model carries an NPlayerModelInfo holding its card index, which FindModel and
			// RemoveModelByCardIdx rely on.
			NPlayerModelInfo pmInfo = atObj.GetComponent<NPlayerModelInfo>();
			if(pmInfo == null)
			{
				pmInfo = atObj.AddComponent<NPlayerModelInfo>();
			}
			if(pmInfo != null)
			{
				pmInfo.m_CardIndex = cardIdx;
			}
			
			// The model joins the list before SetUseLOD runs, so the stored LOD choice reaches its
			// LOD switchers too.
			m_ModelObjList.Add(atObj);
			
			SetUseLOD(m_UseLOD);

			// Accessing Renderer.material gives each renderer its own material instance, so later
			// color and shader changes do not touch shared assets. The backup color comes from
			// _Color, else _TintColor, else white.
			Renderer[] aList = atObj.transform.GetComponentsInChildren<Renderer>();		
			foreach(Renderer rd in aList)
			{
				if(rd == null)
					continue;

				m_RendererList.Add(rd);
				
				if(rd.material != null)
				{
					if(rd.material.HasProperty("_Color") == true)
					{
						m_BackUpColorList.Add(rd.material.color);
					}
					else if(rd.material.HasProperty("_TintColor") == true)
					{
						m_BackUpColorList.Add(rd.material.GetColor("_TintColor"));
					}
					else
					{
						m_BackUpColorList.Add(Color.white);
					}
				}
			}
			
			// 게임 화면에서 로우퀄 출력 모드이면 저사양 쉐이더, 그 외에는 출력 쉐이더 셋팅
			if(NSession.sm_Session != null &&
			   (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Game ||
				NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_GameView) &&
			   NConfigManager.GragrapicQuality == 0)
			{
				SetLightShader( false );
			}
			else
			{
				SetLightShader( true );
			}
			
			// The rim color is applied after the shader swap above, so it lands on the final
			// shaders' _RimColor property.
			SetRimColor(NManagerBase.sm_BaseInstance.m_PlayerRimColor);

			// Advances a pending fade by one step now that the model list is no longer empty;
			// UpdateFadeModel returns early while it is empty.
			UpdateFadeModel();

			// A player already hidden keeps new models hidden, unless the model is forced, in
			// which case it stays visible.
			if (m_RenderModel == false && forceAdd == false)
			{
				SetRenderModel( m_RenderModel );
			}

			if(forceAdd == true)
			{
				m_ForceModel = atObj;
			}
			
			// The AI is initialised again each time a model is added, after the model exists in
			// the hierarchy.
			if(m_Ai != null)
			{
				m_Ai.InitAi();
			}
			
			Animator ani = atObj.transform.GetComponent<Animator>();
			if(ani != null)
			{
				//플레이어시간이 겹치지 않도록 하기 위해 강제 시간 갱신을 시킨다
				ani.Update(Random.Range(0.0f, 5.0f));
			}
			
			// A ground plan is created once and kept until ClearModel, DestroyPlayer or a
			// self-destroying fade removes it. Its two entries use layers 0 and either 2 for Enemy
			// or 1 otherwise. Their scales are the radius plus 0.3 and plus 0.1, so radius 0.5
			// gives 0.8 and 0.6.
			if(m_GroundPlanInfo == null && NGroundPlanRenderer.sm_Instance != null)
			{
				int[] layerList = new int[2];
				layerList[0] = 0;
				if(m_TeamFlag == NTeamFlag.Enemy)
					layerList[1] = 2;
				else
					layerList[1] = 1;
					
				float[] fScaleList = new float[2];
				fScaleList[0] = GetRadius() + 0.3f;
				fScaleList[1] = GetRadius() + 0.1f;

				NGroundPlanRenderer.NGroundPlanRotation[] fRotList = new NGroundPlanRenderer.NGroundPlanRotation[2];
				fRotList[0] = NGroundPlanRenderer.NGroundPlanRotation.Mathch_Sun;
				fRotList[1] = NGroundPlanRenderer.NGroundPlanRotation.Mathch_Forward;
				
				m_GroundPlanInfo = NGroundPlanRenderer.sm_Instance.CreateGroundPlan(this, layerList, fScaleList, fRotList);
			}
		}
		
		return atObj;
	}

	// 출력 쉐이더 v2.0
	public void SetLightShader( bool recover )
	{
		// With recover true, the Shader Forge rim shaders are replaced by the high-quality
		// variants from NConstants; with false, the Marmoset mobile rim shaders are replaced by
		// the low variants. The transparent check is a separate if, so it runs against whatever
		// shader the first branch left.
		foreach(Renderer rd in m_RendererList)
		{
			if(rd.material != null && rd.material.shader != null)
			{
				if( recover )
				{
					if( rd.material.shader.name == "Shader Forge/rimSpecDiff")
					{
						rd.material.shader = NConstants.sm_Instance.InGame_HighRimSpec;
					}
					else if( rd.material.shader.name == "Shader Forge/rimSpecCutDiff")
					{
						rd.material.shader = NConstants.sm_Instance.InGame_HighRimSpecCut;
					}

					if( rd.material.shader.name == "Shader Forge/rimTrSpecDiff")
					{
						rd.material.shader = NConstants.sm_Instance.InGame_HighTrRimSpecShader;
					}
				}
				else
				{
					if( rd.material.shader.name == "Marmoset/Mobile/Specular IBL Rim Fast")
					{
						rd.material.shader = NConstants.sm_Instance.InGame_RimSpec;
					}
					else if( rd.material.shader.name == "Marmoset/Mobile/Specular IBL Rim Cut Fast")
					{
						rd.material.shader = NConstants.sm_Instance.InGame_RimSpecCut;
					}

					if( rd.material.shader.name == "Marmoset/Mobile/Transparent/Specular IBL Rim Fast")
					{
						rd.material.shader = NConstants.sm_Instance.InGame_TrRimSpecShader;
					}
				}
			}
		}

		// The backup shader list is rebuilt from the shaders now in use, so RecoverShader later
		// restores these swapped shaders rather than the prefab's originals.
		if (m_BackUpShaderList != null)
		{
			m_BackUpShaderList.Clear();

			foreach (Renderer rd in m_RendererList)
			{
				if (rd.material != null && rd.material.shader != null)
				{
					m_BackUpShaderList.Add(rd.material.shader);
				}
			}
		}
	}
	
	/// <summary>
	/// Polls once per end of frame, up to 128 frames, for a model with renderers, then applies the
	/// color; if none appears in that time it ends without applying.
	/// </summary>
	private IEnumerator SetRimColorCo(Color rimColor, bool includeA = false)
	{
		int waitMax = 128;
		while(waitMax > 0)
		{
			if(m_ModelObjList.Count > 0 && m_RendererList.Count > 0)
			{
				SetRimColor(rimColor, includeA);
				break;
			}
			waitMax--;
			yield return new WaitForEndOfFrame();
		}
		yield return null;
	}
	
	/// <summary>
	/// Without models or renderers the call is deferred to SetRimColorCo. With includeA false only
	/// RGB is replaced: an existing (0,0,0,0.4) set to (1,0.5,0,1) becomes (1,0.5,0,0.4). Materials
	/// lacking _RimColor are skipped.
	/// </summary>
	public void SetRimColor(Color rimColor, bool includeA = false)
	{
		if(m_ModelObjList.Count == 0 || m_RendererList.Count == 0)
		{
			StartCoroutine(SetRimColorCo(rimColor, includeA));
			return;
		}
		
		for(int i=0; i<m_RendererList.Count; i++)
		{
			Renderer rd = m_RendererList[i];
			if(rd == null)
				continue;
				
			Material mt = rd.material;
			if(mt == null)
				continue;
				
			if(mt.HasProperty("_RimColor") == false)
				continue;
				
			Color atRim = mt.GetColor("_RimColor");
			if(includeA == true)
			{
				atRim = rimColor;
			}
			else
			{
				atRim.r = rimColor.r;
				atRim.g = rimColor.g;
				atRim.b = rimColor.b;
			}
			
			mt.SetColor("_RimColor", atRim);
		}
	}
	
	public bool ExistModel()
	{
		if(m_ModelObjList.Count > 0)
			return true;

		return false;
	}
	
	/// <summary>
	/// Matches by reference against the model list.
	/// </summary>
	public bool ExistModel(GameObject modelObj)
	{
		if(m_ModelObjList.Count > 0)
		{
			for(int i=0; i<m_ModelObjList.Count; i++)
			{
				if(m_ModelObjList[i] == modelObj)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first model whose NPlayerModelInfo card index matches, or null. Null entries and
	/// models without the component are skipped.
	/// </summary>
	public GameObject FindModel(int cardIdx)
	{
		for(int i=0; i<m_ModelObjList.Count; i++)
		{
			NPlayerModelInfo modelInfo = null;
			if( m_ModelObjList[i] != null )
			{
				modelInfo = m_ModelObjList[i].GetComponent<NPlayerModelInfo>();
			}
			if(modelInfo != null && modelInfo.m_CardIndex == cardIdx)
			{
				return m_ModelObjList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Only the upper bound is checked, so the index must not be negative.
	/// </summary>
	public void RemoveModel(int atModel)
	{
		if(atModel < m_ModelObjList.Count)
		{
			RemoveModel(m_ModelObjList[atModel]);
		}
	}

	/// <summary>
	/// When no model matches, FindModel returns null and RemoveModel returns at once.
	/// </summary>
	public void RemoveModelByCardIdx(int cardIdx)
	{
		RemoveModel( FindModel(cardIdx) );
	}

	/// <summary>
	/// Ignores null and foreign objects. Otherwise it drops the model's renderers from the three
	/// lists, clears m_ForceModel if it pointed at this model, and destroys the object.
	/// </summary>
	public void RemoveModel(GameObject modelObj)
	{
		if(modelObj == null)
			return;
		
		if(ExistModel(modelObj) == false)
			return;
			
		Renderer[] children = modelObj.GetComponentsInChildren<Renderer>();
		foreach(Renderer rd in children)
		{
			if(rd == null)
				continue;
				
			if(rd.material != null)
			{
				// The color index must be read before the renderer leaves m_RendererList below,
				// because both lists share renderer order.
				int colorIdx = m_RendererList.IndexOf(rd);
				if(colorIdx >= 0 && colorIdx < m_BackUpColorList.Count)
				{
					m_BackUpColorList.RemoveAt(colorIdx);
				}
			}

			if(rd.material != null && rd.material.shader != null)
			{
				// Removes the first backup entry equal to this shader, which can be another
				// renderer's entry when several renderers share a shader.
				m_BackUpShaderList.Remove(rd.material.shader);
			}
		
			m_RendererList.Remove(rd);
		}

		if(m_ForceModel == modelObj)
		{
			m_ForceModel = null;
		}

		m_ModelObjList.Remove(modelObj);
		Destroy(modelObj);
	}
	
	/// <summary>
	/// Resets all model state. It drops the AI's animator array and destroys the ground plan, stops
	/// any pending load and destroys every model. It then empties the parallel lists and marks the
	/// model as not yet rendered. BuildPlayer calls this first.
	/// </summary>
	public void ClearModel()
	{
		if( m_Ai != null )
		{
			m_Ai.m_Animators = null;
		}
		
		if(m_GroundPlanInfo != null && NGroundPlanRenderer.sm_Instance != null)
		{
			NGroundPlanRenderer.sm_Instance.DestroyGroundPlan(m_GroundPlanInfo);
			m_GroundPlanInfo = null;
		}
		
		m_ForceModel = null;
		
		if(m_LoadingModelCo != null)
		{
			StopCoroutine(m_LoadingModelCo);
			m_LoadingModelCo = null;
		}
		
		foreach(GameObject mObj in m_ModelObjList)
		{
			Destroy(mObj);
		}
		m_ModelObjList.Clear();
		m_RendererList.Clear();
		m_BackUpColorList.Clear();
		m_BackUpShaderList.Clear();
		
		m_bRenderCheck = false;
	}

	//! 플레이어 생성/로딩.
	/*! \param CardInst 카드 정보 관리자.
	*/
	public void BuildPlayer(NCardInstance CardInst, bool xNeg = false, GameObject model = null, bool forceAdd = false)
	{
		// Rebuilds the player from a card: the old models go, the state becomes Enable, and
		// colliders come back on. The model then loads asynchronously, or is built at once when a
		// prefab is given. CardInst must not be null, because its CardData is read before any null
		// check.
		ClearModel();

		SetPlayerState(NPlayerState.Enable);
		
		SetCollider( true );

		m_CardInstance = CardInst;		
		m_xNeg = xNeg;

		m_Attribute = CardInst.CardData.m_Attribute;

		m_FadeModelStep = 0;
		m_RenderModel = true;
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			string modelPath = m_CardInstance.m_CardData.GetModelPath();
			
			if(m_LoadingModelCo != null)
			{
				if(m_LoadingModelPath == modelPath)
				{
					return;
				}
			}
			
			m_LoadingModelPath = modelPath;
			
			// The ability, skills, AI and mounts below are built right after the load starts,
			// without waiting for the model.
			if(model == null)
			{
				m_LoadingModelCo = StartCoroutine(LoadModelCo(m_LoadingModelPath, m_CardInstance.m_CardData.m_CardIndex, xNeg, forceAdd));
			}
			else
			{
				BuildModel(model, m_CardInstance.m_CardData.m_CardIndex, forceAdd);
			}
			
			if(m_Ability != null)
			{
				m_Ability.BuildAbility(m_CardInstance);
			}
			if(m_SkillInven != null)
			{
				m_SkillInven.BuildSkill(m_CardInstance);
			}
			
			if(m_Ai != null )
			{
				m_Ai.BuildAi(m_CardInstance);
			}
			
			// 마운트 붙임.
			BuildMount(m_CardInstance);
		}
	}
	
	/// <summary>
	/// Sets up card, ability and skills only; no model, AI, state, collider or mount work is done.
	/// </summary>
	public void BuildPlayerNoModel(NCardInstance CardInst)
	{
		m_CardInstance = CardInst;
		
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			if(m_Ability != null)
			{
				m_Ability.BuildAbility(m_CardInstance);
			}
			if(m_SkillInven != null)
			{
				m_SkillInven.BuildSkill(m_CardInstance);
			}
		}
	}
	
	//! 어빌리티 만 빌드한다.
	public void BuildPlayerAbility()
	{
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			if(m_Ability != null)
			{
				m_Ability.BuildAbility(m_CardInstance);
			}
		}
	}
	
	/// <summary>
	/// Loads the prefab at modelPath through AssetLoader and hands it to BuildModel. Without an
	/// AssetLoader instance the model stays null, and BuildModel logs and returns.
	/// </summary>
	public IEnumerator LoadModelCo(string modelPath, int cardIdx, bool xNeg = false, bool forceAdd = false)
	{
		if(string.IsNullOrEmpty(modelPath))
		{
			Debug.LogError("NPlayer::LoadModel - modelPath is empty");
			yield break;
		}
		
		m_xNeg = xNeg;
		GameObject model = null;
		
		if(AssetLoader.sm_Instance != null)
		{
			yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>(modelPath, delegate(GameObject value) { model = value; }, false, true, GameLoad.CachingType.Mortality_LoadStep));
		}
		// The loading markers are cleared before building, so a BuildPlayer call made from inside
		// BuildModel is not treated as a duplicate load.
		m_LoadingModelPath = null;
		m_LoadingModelCo = null;
		
		BuildModel(model, cardIdx, forceAdd);
	}

	/// <summary>
	/// Wraps AppendModel and brackets it with m_bRenderCheck. A null prefab leaves the flag false,
	/// so a waiting StartGrayShaderCo keeps waiting.
	/// </summary>
	public void BuildModel( GameObject prefab, int cardIdx = 0, bool forceAdd = false )
	{
		m_bRenderCheck = false;
		
		if (prefab == null)
		{
			Debug.Log("NPlayer::BuildPlayer - prefab is null");
			return;
		}
		

		GameObject modelObj = AppendModel(prefab, cardIdx, forceAdd);
		// Mirroring negates the X scale after AppendModel has scaled the model: (1.2,1.2,1.2)
		// becomes (-1.2,1.2,1.2).
		if (m_xNeg == true)
		{	
			if(modelObj != null)
			{
				Vector3 scale = modelObj.transform.localScale;
				scale.x = scale.x * -1.0f;
				modelObj.transform.localScale = scale;
			}
		}
			
		m_bRenderCheck = true;
	}
	
	//! 장비에 붙은 메쉬 부착.
	/*! \param CardInst 카드 정보 관리자.
	    \return void.
	*/
	public void BuildMount(NCardInstance CardInst)
	{	
		// Uses this player's own card when none is passed. Mounts are skipped when the card locks
		// them or has no equipment list. Items need both a mount name and an image path to be
		// mounted.
		if(CardInst == null)
		{
			CardInst = m_CardInstance;
		}		
		if(CardInst == null)
		{
			Debug.Log("BuildMount::m_CardInstance is null.");
			return;
		}
		if(CardInst.m_CardData == null)
			return;
				
		if(CardInst.m_EquipItems != null && CardInst.m_CardData.m_LockMount == false )
		{	
			// 모든 장비들을 확인해서 마운드될게 있으면 마운트시킴.			
			foreach(NItemInstance itemInst in CardInst.m_EquipItems)
			{
				if(itemInst == null || itemInst.ItemData == null)
				{
					continue;
				}
				
				if(itemInst.ItemData.m_MountName == null || itemInst.ItemData.m_MountName.Length == 0)
					continue;
					
				if(itemInst.ItemData.m_ItemImagePath == null || itemInst.ItemData.m_ItemImagePath.Length == 0)
					continue;
				
				MountImage(itemInst.ItemData.m_MountName, itemInst.ItemData.m_ItemImagePath);
			}
		}
	}
	
	//! 모델에 이미지를 부착시킨다.
	/*! \param mountName 부착될 이름.
	    \param itemImagePath 부착될 이미지 경로.
	    \return 부착 리소스 로딩 성공 여부.
	*/
	public bool MountImage(string mountName, string itemImagePath)
	{
		// Loads the mount prefab synchronously. Each model gets one instance under its first
		// transform whose name matches exactly, case-sensitive, scaled by the card scale. Returns
		// true once the prefab loads, even if no node matched.
		GameObject mountFab = AssetLoader.LoadAsset<GameObject>(itemImagePath, true, GameLoad.CachingType.Mortality_LoadStep);
		if(mountFab == null)
		{
			Debug.Log("NPlayer::MountImage::" + itemImagePath + " cant find.");
			return false;
		}
		
		//모든 모델에서 적용.
		foreach(GameObject modelObj in m_ModelObjList)
		{	
			// 설정된 이름의 노드가 존재하면 붙임.
			Transform[] children = modelObj.GetComponentsInChildren<Transform>();
			foreach(Transform atChild in children)
			{
				// GetComponentsInChildren includes the model root itself, so the root's own name
				// can match.
				if(string.Compare(atChild.name, mountName, false) == 0)
				{	
					GameObject mountObj = Object.Instantiate<GameObject>(mountFab);
					
					mountObj.transform.parent = atChild;
					mountObj.transform.localPosition = Vector3.zero;
					mountObj.transform.localRotation = Quaternion.identity;
					
					if(m_CardInstance != null && m_CardInstance.m_CardData != null)
					{
						Vector3 vScale = mountObj.transform.localScale;
						vScale *= m_CardInstance.m_CardData.m_Scale;
						mountObj.transform.localScale = vScale;
					}
					
					break;
				}
			}
		}
		
		return true;
	}
	
	//////////////////////////////////////////////////////////////////////////
	//! 플레이어 상태 설정.
	/*! \param playerState 설정될 플레이어 상태값.
	    \return void.
	*/
	public virtual void SetPlayerState(NPlayerState playerState)
	{
		// Repeating the current state does nothing. The team's manager is notified with the state
		// already updated. Leaving Enable makes every member of the team, this player included,
		// feel the partner-death emotion. Then the per-state work runs, and the AI is notified
		// last.
		if(m_PlayerState == playerState)
			return;

		m_PlayerState = playerState;
		switch(m_TeamFlag)
		{
		case NTeamFlag.User:
			if(NDeckManager.sm_Instance != null)
			{
				NDeckManager.sm_Instance.OnNotify_PlayerState(this);
			}
			
			if(NCardEmotionManager.sm_Instance != null)
			{
				if(playerState != NPlayerState.Enable)
				{
					// everyone in my team feels fear
					NCardEmotionManager.sm_Instance.FeelEmotion(
						NDeckManager.sm_Instance.GetPlayerList(null).ToArray(),
						NEmotion.PartnerDie, false, this, true);
				}
			}
			break;
		case NTeamFlag.Enemy:
			if(NEnemyManager.sm_Instance != null)
			{
				NEnemyManager.sm_Instance.OnNotify_PlayerState(this);
			}
			if(playerState != NPlayerState.Enable && NCardEmotionManager.sm_Instance != null)
			{
				// every one in enemy team feels fear
				NCardEmotionManager.sm_Instance.FeelEmotion(
					NEnemyManager.sm_Instance.GetPlayerList(null).ToArray(),
					NEmotion.PartnerDie, false, this, true);
			}
			break;
		}
		
		switch(m_PlayerState)
		{
		case NPlayerState.Enable:
		{
			SetCollider(true);
			break;
		}
		case NPlayerState.Disable:
		{
			if(m_GroundPlanInfo != null)
			{
				m_GroundPlanInfo.Render = false;
			}
			
			if(m_Ability != null)
			{
				m_Ability.ClearBuffInst(false);
			}
			
			if(m_SkillInven != null)
			{
				m_SkillInven.ResetSkillCool();
			}
			
			if(m_DestroyOnDeath == true)
			{
				// A unit that dies with m_DestroyOnDeath set burns away after two seconds.
				StartCoroutine(DestroyPlayer(2.0f));
			}
			
			SetCollider(false);
			break;
		}
		case NPlayerState.Destroy:
		{
			break;
		}
		}
		
		if(m_Ai != null)
		{
			m_Ai.OnAiNotify_PlayerState(m_PlayerState);
		}
	}

	/// <summary>
	/// After the wait, the ground plan is removed and a 3 second burn starts. The burn's last step
	/// destroys this game object.
	/// </summary>
	public IEnumerator DestroyPlayer(float waitTime)
	{
		if(waitTime > 0.0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		if(m_GroundPlanInfo != null && NGroundPlanRenderer.sm_Instance != null)
		{
			NGroundPlanRenderer.sm_Instance.DestroyGroundPlan(m_GroundPlanInfo);
			m_GroundPlanInfo = null;
		}
		
		float fadeTime = 3.0f;
		SetBurnModel(fadeTime);
		yield return null;
	}
	
	/// <summary>
	/// Collision lives on the AI's navigation component; without an AI or navigation nothing
	/// changes.
	/// </summary>
	public void SetCollider(bool enable)
	{
		if(m_Ai != null)
		{
			if(m_Ai.m_Navi != null)
			{
				m_Ai.m_Navi.SetCollider( enable );
			}
		}
	}
	
	/// <summary>
	/// Step 1 runs immediately to swap materials; the dissolve then advances each Update. The
	/// collider turns off at once so the dying unit stops blocking.
	/// </summary>
	public void SetBurnModel(float burnDuraion)
	{
		m_BurnModelStep = 1;
		m_FadeProcTime = 0.0f;
		m_FadeDuration = burnDuraion;
		UpdateBurnModel();
		
		SetCollider(false);
	}
	
	public void SetLifeTime(float lifeTime)
	{
		m_LifeTime = lifeTime;
	}

	/// <summary>
	/// A burn in progress blocks any fade. A fade already running has its shader restored before
	/// restarting. Fade out starts at step 1 and fade in at step 4. With no duration the three
	/// calls finish it at once: out goes 1, 2 with alpha 0, then 3 hidden; in goes 4, 5, then 6.
	/// UpdateFadeModel does nothing while there is no model.
	/// </summary>
	public void SetFadeModel(bool fadeOut, float fadeDuraion = 0.0f, bool destroySelf = false)
	{
		if(m_BurnModelStep > 0)
			return;
			
		if(m_FadeModelStep > 0)
		{
			RecoverShader();
			m_FadeModelStep = 0;
		}
		
		if(fadeOut == true)
			m_FadeModelStep = 1;
		else
			m_FadeModelStep = 4;
			
		m_FadeProcTime = 0.0f;
		m_FadeDuration = fadeDuraion;
		
		m_FadeDestroySelf = destroySelf;
		
		UpdateFadeModel();

		if (m_FadeDuration <= 0.0f)
		{
			UpdateFadeModel();
			UpdateFadeModel();
		}
	}

	//! 페이드 모델 체이지를 중간단계에 까지 출력하고 멈춰있게한다.

	public void SetFadeHold(float fadeDuraion)
	{
		// Swaps to the fade shader, waits the duration, then restores shaders, without changing
		// alpha. With zero duration the two calls reach step 9, which runs on the next Update.
		if (m_BurnModelStep > 0)
			return;
		
		m_FadeModelStep = 7;
		m_FadeProcTime = 0.0f;
		m_FadeDuration = fadeDuraion;
		
		m_FadeDestroySelf = false;
		
		UpdateFadeModel();

		if (m_FadeDuration <= 0.0f)
		{
			UpdateFadeModel();
		}
	}

	/// <summary>
	/// Waits one end of frame and tries again. SetFadeShader starts another wait while the model is
	/// still missing and the object is active.
	/// </summary>
	IEnumerator SetFadeShaderCo()
	{
		yield return new WaitForEndOfFrame();
		SetFadeShader();
	}
	
	/// <summary>
	/// Defers while there is no model. Otherwise it puts every renderer on the transparent rim
	/// shader, low for quality below 3 and high otherwise. Particle and portal shaders keep their
	/// own.
	/// </summary>
	public void SetFadeShader()
	{
		if(m_ModelObjList.Count == 0 || m_RendererList.Count == 0)
		{
			if(gameObject.activeSelf == true)
			{
				StartCoroutine(SetFadeShaderCo());
			}
			return;
		}
			
		List<string> exceptShaderNameList = new List<string>();

		exceptShaderNameList.Add("Particles/Additive");
		exceptShaderNameList.Add("Particles/Alpha Blended");
		exceptShaderNameList.Add("Particles/Multiply");
		exceptShaderNameList.Add("FXMaker/Mask Additive");

		exceptShaderNameList.Add("Shader Forge/defTrDiff");

		if (NConfigManager.GragrapicQuality < 3)
		{
			SetShader(NConstants.sm_Instance.InGame_TrRimSpecShader, exceptShaderNameList);
		}
		else
		{
			SetShader(NConstants.sm_Instance.InGame_HighTrRimSpecShader, exceptShaderNameList);
		}
	}

	/// <summary>
	/// Looks the shader up by name and does nothing if it is not found. An empty exception name
	/// means no exceptions.
	/// </summary>
	public void SetShader(string shaderName, string exceptShaderName = "")
	{
		Shader atShader = Shader.Find(shaderName);
		if( atShader != null )
		{
			List<string> exceptShaderNameList = null;
			
			if( string.IsNullOrEmpty( exceptShaderName ) == false )
			{
				exceptShaderNameList = new List<string>();
				exceptShaderNameList.Add(exceptShaderName);
			}
			
			SetShader(atShader, exceptShaderNameList);
		}
	}
	
	/// <summary>
	/// Assigns the shader to every listed renderer except those whose current shader name is
	/// excepted. The assignment is skipped where the shader is already in place.
	/// </summary>
	public void SetShader(Shader _shader, List<string> exceptShaderNameList)
	{
		if(_shader == null)
			return;

		for(int i=0; i<m_RendererList.Count; i++)
		{
			Renderer rd = m_RendererList[i];
			if(rd == null || rd.gameObject == null)
				continue;

			// The OR of two layer numbers is 0 only when both are layer 0, so renderers are
			// skipped only when both they and this player sit on layer 0.
			if((rd.gameObject.layer | gameObject.layer) == 0)
				continue;
				
			if(exceptShaderNameList != null)
			{	
				bool exceptCheck = false;
				for(int k=0; k<exceptShaderNameList.Count; k++)
				{
					if(exceptShaderNameList[k] == rd.material.shader.name)
					{	
						exceptCheck = true;
						break;
					}
				}
				
				if(exceptCheck == true)
					continue;
			}

			if(rd.material.shader != _shader)
			{				
				rd.material.shader = _shader;
			}
		}
		
	}
	
	/// <summary>
	/// Applies the gray shaders now if the model is built, otherwise once BuildModel finishes.
	/// </summary>
	public void SetGrayShader()
	{
		if(m_bRenderCheck == true)
		{
			StartGrayShader();
		}
		else
		{
			StartCoroutine(StartGrayShaderCo());
		}
	}

	/// <summary>
	/// Checks once per end of frame until BuildModel marks the model rendered, then applies the
	/// gray shaders.
	/// </summary>
	public IEnumerator StartGrayShaderCo()
	{
		while(m_bRenderCheck == false)
		{
			yield return new WaitForEndOfFrame();
		}

		if(m_bRenderCheck == true)
		{
			StartGrayShader();
		}		
	}
	
	/// <summary>
	/// Maps both the high and the low rim shaders, by name, to the high gray variants; any other
	/// shader is left as it is. Nothing happens without NConstants.
	/// </summary>
	public void StartGrayShader()
	{
		if(NConstants.sm_Instance == null)
			return;
		
		foreach(Renderer rd in m_RendererList)
		{  
			if((rd.gameObject.layer | gameObject.layer) == 0)
				continue;

			if(rd.material.shader.name == NConstants.sm_Instance.InGame_HighRimSpec.name)
			{
				rd.material.shader = NConstants.sm_Instance.InGame_HighGrayRimSpec;
			} 
			else if(rd.material.shader.name == NConstants.sm_Instance.InGame_HighRimSpecCut.name)
			{
				rd.material.shader = NConstants.sm_Instance.InGame_HighGrayRimSpecCut;
			}
			else if(rd.material.shader.name == NConstants.sm_Instance.InGame_HighTrRimSpecShader.name)
			{
				rd.material.shader = NConstants.sm_Instance.InGame_HighGrayTrRimSpecShader;
			}
			else if(rd.material.shader.name == NConstants.sm_Instance.InGame_RimSpec.name)
			{
				rd.material.shader = NConstants.sm_Instance.InGame_HighGrayRimSpec;
			}
			else if(rd.material.shader.name == NConstants.sm_Instance.InGame_RimSpecCut.name)
			{       
				rd.material.shader = NConstants.sm_Instance.InGame_HighGrayRimSpecCut;
			} 
		}
	}
	
	/// <summary>
	/// Step 1 swaps each renderer to the shared fade material, keeping its main texture and
	/// resetting its tint to white. Step 2 drives the dissolve from 0 to 1 over the duration: 1.5 s
	/// into a 3 s burn gives 0.5. Step 3 hides the model and destroys this object.
	/// </summary>
	void UpdateBurnModel()
	{
		switch(m_BurnModelStep)
		{
		case 1:
		{
			if(NConstants.sm_Instance != null && NConstants.sm_Instance.FadeMaterial != null)
			{
				foreach(Renderer rd in m_RendererList)
				{
					if(rd.material == null)
						continue;

					// Portal and particle shaders keep their materials here; step 2 fades these by
					// alpha instead of dissolving them.
					if(rd.material.shader.name == "Shader Forge/defTrDiff")
						continue; //!< 궁극기의 포탈 계열 쉐이더.
						
					// 파티클류 쉐이더는 제외 시킨다.
					if(rd.material.shader.name == "Particles/Additive")
						continue;
				
					if(rd.material.shader.name == "Particles/Alpha Blended")
						continue;

					if(rd.material.shader.name == "Particles/Multiply")
						continue;

					if(rd.material.shader.name == "FXMaker/Mask Additive")
						continue;
					
					// The old material is kept so its texture can be copied after the swap.
					// Reading rd.material after assigning sharedMaterial gives a fresh instance,
					// so the shared fade material asset stays unchanged.
					Material tempMat = rd.material;
					rd.sharedMaterial = NConstants.sm_Instance.FadeMaterial;
					
					rd.material.SetTexture("_MainTex", tempMat.GetTexture("_MainTex"));
					
					if(rd.material.HasProperty("_Color") == true)
					{
						rd.material.SetColor("_Color", Color.white);
					}
					else if(rd.material.HasProperty("_TintColor") == true)
					{
						rd.material.SetColor("_TintColor", Color.white);
					}
				}
			}
			
			// Step 1 always advances, even when NConstants or its fade material is missing.
			m_BurnModelStep = 2;
			break;
		}
		case 2:
		{
			m_FadeProcTime += NUtil.GameDeltaTime();
			
			float fadeScale  = 0.0f;
			if(m_FadeDuration > 0.0f)
			{
				fadeScale = Mathf.Clamp(m_FadeProcTime / m_FadeDuration, 0.0f, 1.0f);
			}
			else
			{
				fadeScale = 1.0f;
			}
			
			foreach(Renderer rd in m_RendererList)
			{
				if(rd != null && rd.material != null)
				{
					// 궁극기의 포탈 계열 쉐이더와 파티클류 쉐이더는 알파값으로 사라지게 한다.
					if(rd.material.shader.name == "Shader Forge/defTrDiff" ||
					   rd.material.shader.name == "Particles/Additive" ||
					   rd.material.shader.name == "Particles/Alpha Blended" ||
					   rd.material.shader.name == "Particles/Multiply" ||
					   rd.material.shader.name == "FXMaker/Mask Additive")
					{
						if(rd.material.HasProperty("_Color") == true)
						{
							Color burnRimDif = rd.material.GetColor("_Color");
							burnRimDif.a = 1.0f - fadeScale;
							rd.material.SetColor("_Color", burnRimDif);
						}
						else if(rd.material.HasProperty("_TintColor") == true)
						{
							Color burnRimDif = rd.material.GetColor("_TintColor");
							burnRimDif.a = 1.0f - fadeScale;
							rd.material.SetColor("_TintColor", burnRimDif);
						}
					}
					else if( rd.material.HasProperty( "_SliceAmount" ) == true )
					{
						rd.material.SetFloat( "_SliceAmount", fadeScale );
					}
					else if( rd.material.HasProperty( "_Cutoff" ) == true )
					{
						rd.material.SetFloat( "_Cutoff", fadeScale );
					}
				}
			}
			
			if(fadeScale >= 1.0f)
			{
				m_BurnModelStep = 3;
			}
			
			break;
		}
		case 3:
		{
			SetRenderModel(false);
			m_BurnModelStep = 0;
			
			Destroy(gameObject);
			
			break;
		}
		}
	}
	
	/// <summary>
	/// Nothing advances while the player has no model, so a fade started before loading waits for
	/// AppendModel. Steps 1, 4 and 7 set the fade shader; steps 2, 5 and 8 run timed progress;
	/// steps 3, 6 and 9 finish.
	/// </summary>
	void UpdateFadeModel()
	{
		if(m_ModelObjList.Count == 0)
			return;
			
		switch(m_FadeModelStep)
		{
		case 1:
			SetFadeShader();
			m_FadeModelStep = 2;
			break;
		case 2:
		{
			// Progress is elapsed time over duration, clamped to 0..1. With 0.5 s and 0.1 s
			// frames, alpha falls 0.8, 0.6, and so on to 0. A zero duration jumps straight to 1.
			m_FadeProcTime += NUtil.GameDeltaTime();
			
			float fadeScale  = 0.0f;
			if(m_FadeDuration > 0.0f)
			{
				fadeScale = Mathf.Clamp(m_FadeProcTime / m_FadeDuration, 0.0f, 1.0f);
			}
			else
			{
				fadeScale = 1.0f;
			}
		
			foreach(Renderer rd in m_RendererList)
			{
				if(rd != null && rd.material != null)
				{
					if(rd.material.HasProperty("_Color") == true)
					{
						Color nextColor = rd.material.GetColor("_Color");
						nextColor.a = 1.0f - fadeScale;
						rd.material.SetColor("_Color", nextColor);
					}
					else if(rd.material.HasProperty("_TintColor") == true)
					{
						Color nextColor = rd.material.GetColor("_TintColor");
						nextColor.a = 1.0f - fadeScale;
						rd.material.SetColor("_TintColor", nextColor);
					}
					else
					{
						Color nextColor = rd.material.color;
						nextColor.a = 1.0f - fadeScale;
						rd.material.color = nextColor;
					}
				}
			}
			
			if(fadeScale >= 1.0f)
			{
				m_FadeModelStep = 3;
			}
		}
			break;
		case 3:
			// After a fade out, shaders are restored but the model is hidden and the collider
			// turned off, so the unit stays invisible until a fade in.
			RecoverShader();
			SetRenderModel(false);
			
			m_FadeModelStep = 0;
			
			SetCollider(false);
			
			// A self-destroying fade clears every buff and marks the player destroyed directly. It
			// notifies its team's manager, removes the ground plan and destroys the object.
			if(m_FadeDestroySelf == true)
			{
				m_Ability.ClearBuffInstALL();
				m_PlayerState = NPlayerState.Destroy;
				
				switch(m_TeamFlag)
				{
				case NTeamFlag.User:
					if(NDeckManager.sm_Instance)
					{
						NDeckManager.sm_Instance.OnNotify_PlayerState(this);
					}
					break;
				case NTeamFlag.Enemy:
					if(NEnemyManager.sm_Instance)
					{
						NEnemyManager.sm_Instance.OnNotify_PlayerState(this);
					}
					break;
				}
				
				if(m_GroundPlanInfo != null && NGroundPlanRenderer.sm_Instance != null)
				{
					NGroundPlanRenderer.sm_Instance.DestroyGroundPlan(m_GroundPlanInfo);
					m_GroundPlanInfo = null;
				}

				Destroy(gameObject);
			}
			break;
		case 4:
			SetRenderModel(true);
			SetFadeShader();
			m_FadeModelStep = 5;
			break;
		case 5:
		{
			m_FadeProcTime += NUtil.GameDeltaTime();
			
			float fadeScale  = 0.0f;
			if(m_FadeDuration > 0.0f)
			{
				fadeScale = Mathf.Clamp(m_FadeProcTime / m_FadeDuration, 0.0f, 1.0f);
			}
			else
			{
				fadeScale = 1.0f;
			}
			
			foreach(Renderer rd in m_RendererList)
			{
				if(rd != null && rd.material != null)
				{
					if(rd.material.HasProperty("_Color") == true)
					{
						Color nextColor = rd.material.GetColor("_Color");
						// Fade in mirrors fade out with alpha equal to the progress, 0 rising to
						// 1.
						nextColor.a = fadeScale;
						rd.material.SetColor("_Color", nextColor);
					}
					else if(rd.material.HasProperty("_TintColor") == true)
					{
						Color nextColor = rd.material.GetColor("_TintColor");
						nextColor.a = fadeScale;
						rd.material.SetColor("_TintColor", nextColor);
					}
					else
					{
						Color nextColor = rd.material.color;
						nextColor.a = fadeScale;
						rd.material.color = nextColor;
					}
				}
			}
			
			if(fadeScale >= 1.0f)
			{
				m_FadeModelStep = 6;
			}
			
			break;
		}
		case 6:
			// A finished fade in restores shaders and turns the collider back on. It too destroys
			// the player if destroySelf was requested.
			RecoverShader();
			m_FadeModelStep = 0;
			
			SetCollider(true);
			
			if(m_FadeDestroySelf == true)
			{
				m_Ability.ClearBuffInstALL();
				m_PlayerState = NPlayerState.Destroy;

				switch(m_TeamFlag)
				{
				case NTeamFlag.User:
					if(NDeckManager.sm_Instance)
					{
						NDeckManager.sm_Instance.OnNotify_PlayerState(this);
					}
					break;
				case NTeamFlag.Enemy:
					if(NEnemyManager.sm_Instance)
					{
						NEnemyManager.sm_Instance.OnNotify_PlayerState(this);
					}
					break;
				}
				
				if(m_GroundPlanInfo != null && NGroundPlanRenderer.sm_Instance != null)
				{
					NGroundPlanRenderer.sm_Instance.DestroyGroundPlan(m_GroundPlanInfo);
					m_GroundPlanInfo = null;
				}
				
				Destroy(gameObject);
			}
			break;

		// 페이드 모델 체인지 모드의 홀드 기능.
		case 7:
			SetFadeShader();
			m_FadeModelStep = 8;
			break;
		case 8:
			{
				m_FadeProcTime	+= NUtil.GameDeltaTime();
			
				float fadeScale = 0.0f;
				// The hold only counts time; alpha is left as the fade shader shows it.
				if(m_FadeDuration > 0.0f ) fadeScale  = Mathf.Clamp(m_FadeProcTime / m_FadeDuration, 0.0f, 1.0f );
				else fadeScale = 1.0f;
			

				if(fadeScale >= 1.0f)
				{
					m_FadeModelStep = 9;
				}
			
				break;
			}
		case 9:
			RecoverShader();
			m_FadeModelStep = 0;
			break;
		}
	}

	/// <summary>
	/// Card hit height times card scale, for example 1.2 × 1.5 = 1.8; 0 without card data.
	/// </summary>
	public float GetHitHeight()
	{
		float hitHeight = 0.0f;
		
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			hitHeight = m_CardInstance.m_CardData.m_HitHeight * m_CardInstance.m_CardData.m_Scale;
		}
		
		return hitHeight;
	}
	
	/// <summary>
	/// World position raised by the scaled hit height, or by 1.3 without card data.
	/// </summary>
	public Vector3 GetHitPosition()
	{
		Vector3 hitPos = transform.position;
		
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			hitPos.y += m_CardInstance.m_CardData.m_HitHeight * m_CardInstance.m_CardData.m_Scale;
		}
		else
		{
			hitPos.y += 1.3f;
		}

		return hitPos;
	}
	
	/// <summary>
	/// World position raised by the scaled view height, or by 1.5 without card data; GetViewHeight
	/// instead returns 0 in that case.
	/// </summary>
	public Vector3 GetViewPosition()
	{
		Vector3 viewPos = transform.position;
		
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			viewPos.y += m_CardInstance.m_CardData.m_ViewHeight * m_CardInstance.m_CardData.m_Scale;
		}
		else
		{
			viewPos.y += 1.5f;
		}
		return viewPos;
	}
	
	public float GetViewHeight()
	{
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			return (m_CardInstance.m_CardData.m_ViewHeight * m_CardInstance.m_CardData.m_Scale);
		}

		return 0.0f;
	}
	
	/// <summary>
	/// Returns the card's initial grade, or 0 without card data.
	/// </summary>
	public int GetTotalStar()
	{
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			return m_CardInstance.m_CardData.m_InitGrade;
		}
		
		return 0;
	}
	
	public int GetTotalLevel()
	{
		if(m_CardInstance != null)
		{
			return m_CardInstance.Level;
		}
		
		return 0;
	}
	
	/// <summary>
	/// The base version reports no damage of either kind as AdDamage. ApplySkill therefore deals
	/// damage only through an override.
	/// </summary>
	public virtual void GetTotalSkillDamage(NSkillInstance skillInst, NPlayer tarPlayer, out int adDamage, out int apDamage, out NVitalDealType vitalDealType, int forceDamage = 0, bool buffCheck = true )
	{
		adDamage = 0;
		apDamage = 0;
		vitalDealType = NVitalDealType.AdDamage;
	}
	
	/// <summary>
	/// Only the card data is null-checked here, so m_CardInstance must already be set.
	/// </summary>
	public float GetMaxSpeed()
	{
		if( m_CardInstance.m_CardData != null)
		{
			return m_CardInstance.m_CardData.m_AbilityData.m_InitSpeed;
		}
		return 0.0f;
		
	}

	// Cinema Message.
	//!////////////////////////////////////////////////////////////////////////
	//! 시네마틱 충돌.
	/*! \param mgsEvent 이벤트.
	    \return void.
	*/
	public void OnCineSignal_Collision(SetCollisionEvent mgsEvent)
	{
		// Accepts a collision only with an object that carries an NPlayer. When the AI has
		// targets, that player must be one of them; an empty target list accepts any player. The
		// event then goes through the attack path.
		if(mgsEvent == null)
		{
			Debug.Log("OnCineSignal_Collision::mgsEvent is null");
			return;
		}
		
		GameObject collideObj = mgsEvent.GetCollideObj();
		if(collideObj == null)
			return;
		
		NPlayer atCollidePlayer = collideObj.GetComponent<NPlayer>();
		if(atCollidePlayer == null)
			return;

		if(m_Ai.m_TargetList != null && m_Ai.m_TargetList.Count > 0)
		{
			bool exist = false;

			foreach(NPlayer target in m_Ai.m_TargetList)
			{
				if(target == atCollidePlayer)
				{
					exist = true;
					break;
				}
			}

			if(exist == false)
				return;
		}

		OnCineSignal_Attack(mgsEvent);
	}
	
	/// <summary>
	/// Looks up the cutscene's skill and gives up without one. It can turn toward the first target
	/// and picks the skill instance, from the inventory or newly made. It then spawns damage,
	/// projectiles or explosions according to the targeting type.
	/// </summary>
	public void OnCineSignal_Attack(SetAttackEvent mgsEvent)
	{
		if(mgsEvent == null)
		{
			Debug.Log("OnCineSignal_Attack:: mgsEvent is null.");
			return;
		}
		
		NSkillData atSkillData = null;
		if(mgsEvent.Cutscene != null && mgsEvent.Cutscene.SkillIndex > 0)
		{
			if(NDataManager.sm_Instance != null)
			{
				atSkillData = NDataManager.sm_Instance.FindSkillData(mgsEvent.Cutscene.SkillIndex);
			}
			
			if(atSkillData == null)
				return;
		}
		
		
		if(atSkillData == null)
		{
			Debug.Log("OnCineSignal_Attack:: atSkillData is null.");
			return;
		}
		
		
		// 회전 수행.
		if(mgsEvent.m_AimRotation == true && m_Ai.m_TargetList.Count > 0)
		{
			if( m_Ai.m_TargetList[0] != null )
			{
				
				Vector3 atDir = m_Ai.m_TargetList[0].transform.position - transform.position;
				// The turn is skipped when the target is within 0.1 of this player, and the
				// direction is flattened so the unit only yaws.
				if(NUtil.EqualVec(atDir, Vector3.zero, 0.1f) == false)
				{
					atDir.y = 0;
					transform.rotation = Quaternion.LookRotation(atDir);
				}
			}
			else
			{
				m_Ai.m_TargetList.Clear();
			}
		}
		
		// A skill not in the inventory still fires through a temporary instance made from the
		// skill data.
		NSkillInstance atSkillInst = m_SkillInven.FindSkillInst(atSkillData);
		if(atSkillInst == null)
		{
			atSkillInst = new NSkillInstance(atSkillData);
		}
		
		NTargetingType targetingType = atSkillData.m_TargetingType;

		//버프 체크임. 범위형의 광폭화기능을 넣기 위해 추가함.
		if(atSkillData.m_SelfBuffData != null)
		{
			NBuffInstance findBuff = m_Ability.FindBuffInst(atSkillData.m_SelfBuffData);
			// When the skill's own self buff is past its first phase, the skill is handled as
			// Melee.
			if(findBuff != null && findBuff.BuffPhase > 1)
			{
				targetingType = NTargetingType.Melee;
			}
		}
		
		// 타겟팅 타입애 따라 수행방식이 달라진다.
		Vector3 atPos = mgsEvent.transform.localScale;
		Quaternion atRot = mgsEvent.transform.localRotation;
		
		Vector3 userData = Vector3.zero;
		if(mgsEvent.Cutscene != null)
			userData = mgsEvent.Cutscene.userDataVec1;
		
		switch(targetingType)
		{
		case NTargetingType.None:
		case NTargetingType.Melee:
		case NTargetingType.MeleeSpot:
		{
			for(int i=0; i<m_Ai.m_TargetList.Count; i++)
			{
				NPlayer atTargetPlayer = m_Ai.m_TargetList[i];
				if(atTargetPlayer == null)
					continue;
					
				// 타겟오더값이 있으면 특정 순서까지만 수행시킨다.
				if(mgsEvent.m_TargetOrder > 0)
				{	
					// The target order is 1-based and 0 means every target: order 2 hits only the
					// second target, and the loop then ends at the break below.
					int atTargetOrder = mgsEvent.m_TargetOrder - 1;
					if(i != atTargetOrder)
						continue;
				}
				
				// 근접형 스킬 이펙트 출력.
				if(targetingType == NTargetingType.MeleeSpot)
				{
					// The spot is the event's local offset rotated by this player's facing, added
					// to the cutscene's user vector.
					Vector3 spotPos = transform.rotation * mgsEvent.transform.localPosition;
					ApplySkill(atTargetPlayer, atSkillInst, userData + spotPos);
				}
				else
				{
					ApplySkill(atTargetPlayer, atSkillInst, mgsEvent.transform.position);
				}
				
				// 대상에게 폭발 스킬 이펙트 출력.
				if(atSkillData.m_ExplosionData != null)
				{
					// The explosion sits at the target's position plus the event's unrotated local
					// offset. Its size is the target's scale times the event's, per axis: (1,2,1)
					// and (2,1,1) give (2,2,1).
					Vector3 atSpawnPos = atTargetPlayer.transform.position + mgsEvent.transform.localPosition;
					Quaternion atSpawnRot = atTargetPlayer.transform.rotation * atRot;
					Vector3 atSpawnSize = new Vector3(atTargetPlayer.transform.localScale.x * atPos.x,
					                                  atTargetPlayer.transform.localScale.y * atPos.y,
					                                  atTargetPlayer.transform.localScale.z * atPos.z);
					
					NExplosion.SpawnExplosion(this, atTargetPlayer, atSpawnPos, atSpawnRot, atSpawnSize,
					                          new Vector3(0.0f, 1.0f, 0.0f), atSkillInst,
					                          atSkillData.m_ExplosionData, atSkillData.m_ApplyType);
				}

				if( atSkillData.m_DamageDisable == false && atSkillData.m_ExpFlashData != null )
				{
					Vector3 atFlashPos = Vector3.zero;

					if(mgsEvent.GetCollideObj() != null)
					{
						NPlayer enemyPlayer = mgsEvent.GetCollideObj().GetComponent<NPlayer>();
						if(enemyPlayer != null)
						{						
							Vector3 atFlashDir = transform.position - enemyPlayer.GetHitPosition();
							atFlashDir.y = 0.0f;
							atFlashDir.Normalize();
							// The flash is placed on the line from the collided player's hit
							// position toward this attacker, at the target's radius plus 0.1. A
							// radius of 0.5 puts it 0.6 units out.
							atFlashPos = enemyPlayer.GetHitPosition() + (atFlashDir * (atTargetPlayer.GetRadius() + 0.1f));
						}
					}
					else
					{
						atFlashPos = atTargetPlayer.GetHitPosition();
					}

					Quaternion atSpawnRot = Quaternion.identity;
					Vector3 atSpawnSize = new Vector3(atTargetPlayer.transform.localScale.x * atPos.x,
													  atTargetPlayer.transform.localScale.y * atPos.y,
													  atTargetPlayer.transform.localScale.z * atPos.z);
                    
					NExplosion.SpawnExplosion(this, atTargetPlayer, atFlashPos, atSpawnRot, atSpawnSize,
					                          new Vector3(0.0f, 1.0f, 0.0f), atSkillInst,
					                          atSkillData.m_ExpFlashData, NApplyType.None);
				}

				// 단일 스킬 오더만 수행.
				if(mgsEvent.m_TargetOrder > 0)
					break;
			}
			
			break;
		}
		case NTargetingType.Projectile:
		{
			// Unlike the other cases, a null target still gets an untargeted projectile. An order
			// larger than the target count skips no one and breaks after the first target, so
			// order 5 with 3 targets fires once, at the first.
			for(int i=0; i<m_Ai.m_TargetList.Count; i++)
			{
				NPlayer atTargetPlayer = m_Ai.m_TargetList[i];
				if(atTargetPlayer == null)
				{
					NProjectile.SpawnProjectile(this, null,
					                            mgsEvent.transform.position, mgsEvent.transform.rotation, mgsEvent.transform.localScale,
					                            atSkillInst);
					continue;
				}
				
				// 타겟오더값이 있으면 특정 순서까지만 수행시킨다.
				if(mgsEvent.m_TargetOrder > 0 && mgsEvent.m_TargetOrder <= m_Ai.m_TargetList.Count)
				{	
					int atTargetOrder = mgsEvent.m_TargetOrder - 1;
					if(i != atTargetOrder)
						continue;
				}
				
				NProjectile.SpawnProjectile(this, atTargetPlayer,
				                            mgsEvent.transform.position, mgsEvent.transform.rotation, mgsEvent.transform.localScale,
				                            atSkillInst);

				// 단일 스킬 오더만 수행.
				if(mgsEvent.m_TargetOrder > 0)
					break;
			}
			break;
		}
		case NTargetingType.ProjectileCenter:
		case NTargetingType.ExplosionCenter:
		{
			// 타겟의 중앙지점에 투사체 혹은 폭팔을 일으킨다.
			Vector3 spawnPos = Vector3.zero;
			// Non-null target positions are summed, but the division uses the full count. Targets
			// at (0,0,0) and (4,0,2) give (2,0,1). A single target gives its own position, and no
			// targets give the origin.
			for(int i=0; i<m_Ai.m_TargetList.Count; i++)
			{
				NPlayer atTargetPlayer = m_Ai.m_TargetList[i];
				if(atTargetPlayer == null)
					continue;
				
				spawnPos += atTargetPlayer.transform.position;
			}
			
			// 한명 이상일 경우에만 평균값 내줌.
			if(m_Ai.m_TargetList.Count > 1)
				spawnPos /= m_Ai.m_TargetList.Count;
			
			// When the skill has both, the projectile wins and no explosion spawns.
			if(atSkillData.m_ProjectileData != null)
			{
				NProjectile.SpawnProjectile(this, null,
				                            mgsEvent.transform.localPosition + spawnPos,
				                            mgsEvent.transform.localRotation, mgsEvent.transform.localScale,
				                            atSkillInst);
			}
			else if(atSkillData.m_ExplosionData != null)
			{
				NExplosion.SpawnExplosion(this, null,
				                          mgsEvent.transform.localPosition + spawnPos,
				                          atRot, atPos,
				                          new Vector3(0.0f, 1.0f, 0.0f), atSkillInst,
				                          atSkillData.m_ExplosionData, atSkillData.m_ApplyType);
			}
			break;
		}
		case NTargetingType.ProjectileSpawn:
		{
			for(int i=0; i<m_Ai.m_TargetList.Count; i++)
			{
				NPlayer atTargetPlayer = m_Ai.m_TargetList[i];
				if(atTargetPlayer == null)
					continue;
				
				// 타겟오더값이 있으면 특정 순서까지만 수행시킨다.
				if(mgsEvent.m_TargetOrder > 0)
				{	
					int atTargetOrder = mgsEvent.m_TargetOrder - 1;
					if(i != atTargetOrder)
						continue;
				}
				
				// 타겟의 스폰지점에 투사체를 일으킨다.
				if(atSkillData.m_ProjectileData != null)
				{
					NProjectile.SpawnProjectile(this, atTargetPlayer,
					                            mgsEvent.transform.localPosition + atTargetPlayer.transform.position,
					                            mgsEvent.transform.localRotation, mgsEvent.transform.localScale,
					                            atSkillInst);
				}
				
				// 단일 스킬 오더만 수행.
				if(mgsEvent.m_TargetOrder > 0)
					break;
			}
			
			break;
		}
		
		case NTargetingType.ProjectileSpot:
		{
			// Spawns one untargeted projectile from the event transform and passes the cutscene
			// user vector through.
			NProjectile.SpawnProjectile(this, null,
			                            mgsEvent.transform.position, mgsEvent.transform.rotation, mgsEvent.transform.localScale,
			                            atSkillInst, userData);
			break;
		}
		
		case NTargetingType.ExplosionSpawn:
		{
			// 타겟의 위치에 폭팔을 일으킨다.
			for(int i=0; i<m_Ai.m_TargetList.Count; i++)
			{
				NPlayer atTargetPlayer = m_Ai.m_TargetList[i];
				if(atTargetPlayer == null)
					continue;
				
				if(mgsEvent.m_TargetOrder > 0)
				{	
					int atTargetOrder = mgsEvent.m_TargetOrder - 1;
					if(i != atTargetOrder)
						continue;
				}
				
				if(atSkillData.m_ExplosionData != null)
				{
					NExplosion.SpawnExplosion(this, null,
					                          mgsEvent.transform.localPosition + atTargetPlayer.transform.position,
					                          atRot, atPos,
					                          new Vector3(0.0f, 1.0f, 0.0f), atSkillInst,
					                          atSkillData.m_ExplosionData, atSkillData.m_ApplyType);
				}
				
				if(mgsEvent.m_TargetOrder > 0)
					break;
			}
			
			break;
		}
		
		case NTargetingType.ExplosionRand:
		{
			Vector3 spawnPos = mgsEvent.transform.position;
			// The offset is drawn separately on x and z within plus or minus the skill range, so
			// the spread covers a square: range 3 allows up to 3 on each axis.
			spawnPos.x += Random.Range(-atSkillData.GetApplySkillRage(), atSkillData.GetApplySkillRage());
			spawnPos.z += Random.Range(-atSkillData.GetApplySkillRage(), atSkillData.GetApplySkillRage());
		
			NExplosion.SpawnExplosion(this, null,
			                          spawnPos,
			                          mgsEvent.transform.rotation, atPos,
			                          new Vector3(0.0f, 1.0f, 0.0f), atSkillInst,
			                          atSkillData.m_ExplosionData, atSkillData.m_ApplyType);
			break;
		}
		
		case NTargetingType.Explosion:
		{
			NPlayer onHitPlayer = null;
			// The first target, if any, is handed to the explosion as the hit player.
			if(m_Ai.m_TargetList.Count > 0)
				onHitPlayer = m_Ai.m_TargetList[0];
			
			NExplosion.SpawnExplosion(this, onHitPlayer,
			                          mgsEvent.transform.position,
			                          mgsEvent.transform.rotation, atPos,
			                          new Vector3(0.0f, 1.0f, 0.0f), atSkillInst,
			                          atSkillData.m_ExplosionData, atSkillData.m_ApplyType);
			break;
		}
		
		case NTargetingType.ExplosionSpot:
		{
			// The explosion is placed at the cutscene user vector itself, which is zero when the
			// event has no cutscene.
			NExplosion.SpawnExplosion(this, null,
			                          userData,
			                          mgsEvent.transform.rotation, atPos,
			                          new Vector3(0.0f, 1.0f, 0.0f), atSkillInst,
			                          atSkillData.m_ExplosionData, atSkillData.m_ApplyType);
			break;
		}
		
		default:
			Debug.Log(atSkillData.GetSkillName() + " dosent assigned target Type");
			break;
		}
	}
    
	/// <summary>
	/// Applies the skill's self buff to this player, recorded against the first AI target, or
	/// against this player when there is none, and only while alive. Cutscene is non-null here,
	/// since skill data is only found through it.
	/// </summary>
	public void OnCineSignal_Buff(SetBuffEvent mgsEvent)
	{
		if(mgsEvent == null)
		{
			Debug.Log("OnCineSignal_Buff:: mgsEvent is null.");
			return;
		}
		
		NSkillData atSkillData = null;
		if(mgsEvent.Cutscene != null && mgsEvent.Cutscene.SkillIndex > 0)
		{
			if(NDataManager.sm_Instance != null)
			{
				atSkillData = NDataManager.sm_Instance.FindSkillData(mgsEvent.Cutscene.SkillIndex);
			}
			
			if(atSkillData == null)
				return;
		}
		
		if(atSkillData == null)
		{
			Debug.Log("OnCineSignal_Buff:: atSkillData is null.");
			return;
		}
		
		NPlayer targetPlayer = this;
		if(m_Ai.m_TargetList != null && m_Ai.m_TargetList.Count > 0)
		{
			targetPlayer = m_Ai.m_TargetList[0];	
		}
		
		if(atSkillData.m_SelfBuffData != null && m_Ability != null && m_Ability.IsAlive() == true)
		{
			m_Ability.AddBuffInstance(this, targetPlayer,
			                      atSkillData.m_SelfBuffData, new NSkillInstance(atSkillData),
			                      null,
			                      mgsEvent.Cutscene.userDataVec1 );
		}
	}
	
	/// <summary>
	/// Removes this skill's buff instances from this player's ability.
	/// </summary>
	public void OnCineSignal_UnBuff(SetUnBuffEvent mgsEvent)
	{
		if(mgsEvent == null)
		{
			Debug.Log("OnCineSignal_UnBuff:: mgsEvent is null.");
			return;
		}
		
		NSkillData atSkillData = null;
		if(mgsEvent.Cutscene != null && mgsEvent.Cutscene.SkillIndex > 0)
		{
			if(NDataManager.sm_Instance != null)
			{
				atSkillData = NDataManager.sm_Instance.FindSkillData(mgsEvent.Cutscene.SkillIndex);
			}
			
			if(atSkillData == null)
				return;
		}
		
		if(atSkillData == null)
		{
			Debug.Log("OnCineSignal_UnBuff:: atSkillData is null.");
			return;
		}
		
		m_Ability.RemoveBuffInstance(atSkillData);
	}
	
	/// <summary>
	/// Starts a hit-stop that slows AI animation and cinema playback to 0.03 for 0.2 s divided by
	/// the cutscene speed. Speed 2 gives 0.1 s, and zero or negative speed keeps 0.2 s. Objects
	/// spawned by the main cutscene's spawn tracks get the same slowdown through NZeroTimeUpdater.
	/// </summary>
	public void OnCineSignal_Stiffen(SetCollisionEvent mgsEvent)
	{
		if(m_StiffenData == null)
			return;
			
		if(mgsEvent == null)
			return;
			
		if(mgsEvent.m_StiffenDisable == true)
			return;
		
		if(m_StiffenData.m_StiffenProcTime > 0.0f)
		{
			// An active hit-stop is cleared first so the previous rate is restored before the
			// recovery rate is sampled. Otherwise the stored rate would be the slowed 0.03.
			ClearUpdateStiffen();		
		}
		
		float atDurationTime = 0.2f;
		float atStiffenAniScale = 0.03f;
		
		float atCineTime = 1.0f;
		if(mgsEvent.ActorTrackGroup != null)
		{
			atCineTime = mgsEvent.ActorTrackGroup.Cutscene.PlaybackSpeed;
		}
		
		if(atCineTime > 0.0f)
		{
			m_StiffenData.m_StiffenProcTime = atDurationTime / atCineTime;
		}
		else
		{
			m_StiffenData.m_StiffenProcTime = atDurationTime;
		}
		
		m_StiffenData.m_StiffenAniScale = atStiffenAniScale;
		if(m_CineHandle == true)
		{
			m_StiffenData.m_StiffenRecoverScale = m_CineHandle.GetPlaybackRate();
		}
		else
		{
			m_StiffenData.m_StiffenRecoverScale = 1.0f;
		}
		
		if(m_Ai != null)
		{
			m_Ai.SetAniSacle(m_StiffenData.m_StiffenAniScale);
		}
		
		if(m_CineHandle != null)
		{
			m_CineHandle.SetPlaybackRate(m_StiffenData.m_StiffenAniScale);

			// 스폰된 이벤트들은 별도의 스크립트 실행!

			Cutscene atCutScene = m_CineHandle.GetMainCutScene();
			if(atCutScene != null)
			{
				SpawnTrack[] spawnTrack = atCutScene.gameObject.GetComponentsInChildren<SpawnTrack>();
				if(spawnTrack != null)
				{
					for(int i=0; i<spawnTrack.Length; i++)
					{
						for(int k=0; k<spawnTrack[i].m_SpawnList.Count; k++)
						{
							GameObject spwanObj = spawnTrack[i].m_SpawnList[k];
							if(spwanObj == null)
								continue;

							NZeroTimeUpdater utApply = spwanObj.GetComponent<NZeroTimeUpdater>();
							if(utApply == null)
							{
								utApply = spwanObj.AddComponent<NZeroTimeUpdater>();
							}
							if(utApply != null)
							{
								utApply.LifeTime = GetStiffenProcTime();
								utApply.TimeScale = GetStiffenAniScale();

								utApply.StartZeroTimeUpdater();
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 0 when no stiffen data exists, meaning no hit-stop.
	/// </summary>
	public float GetStiffenProcTime()
	{
		if(m_StiffenData != null)
		{
			return m_StiffenData.m_StiffenProcTime;
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// 1, normal speed, when no stiffen data exists.
	/// </summary>
	public float GetStiffenAniScale()
	{
		if(m_StiffenData != null)
		{
			return m_StiffenData.m_StiffenAniScale;
		}
		
		return 1.0f;
	}

	/// <summary>
	/// Shows everything again: stage props when the event applies to statics, and every deck and
	/// enemy model with its collider when it applies to players. It then resets the layer collision
	/// ignores.
	/// </summary>
	public void OnSignal_UndoShowFlag(SetHideEvent mgsEvent)
	{
		if(NGameManager.sm_GameManager != null && mgsEvent.m_ApplyStatic == true)
		{
			NGameManager.sm_GameManager.ShowStageProb(true);
		}
		
		if(NDeckManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
		{
			NDeckManager.sm_Instance.ShowPlayerModel(true);
			NDeckManager.sm_Instance.SetCollider(true);
		}
		
		if(NEnemyManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
		{
			NEnemyManager.sm_Instance.ShowPlayerModel(true);
			NEnemyManager.sm_Instance.SetCollider(true);
		}

		if(NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.SetIgnoreLayerCollision();
		}
	}
	//!////////////////////////////////////////////////////////////////////////
	//! 캐릭터 출력여부.
	/*! \param mgsEvent 이벤트.
	*/
	public void OnSignal_ShowFlag(SetHideEvent mgsEvent)
	{
		// Each hide mode first undoes earlier hiding, so hides start from a fully shown scene;
		// HideSelf and UnHideSelf skip that. UnHideAll also reruns the spawn placement pass.
		switch(mgsEvent.m_ShowFlag)
		{
		case SetHideEvent.ShowFlag.UnHideAll :
			OnSignal_UndoShowFlag(mgsEvent);
			
			// 잔존 출력물들이 화면상에 남아 있을 수 있기에 배치규칙 재적용 루틴 실행.
			if(NGameManager.sm_GameManager != null)
			{
				NGameManager.sm_GameManager.OutSpawnToSpawn();
			}
			
			break;
		case SetHideEvent.ShowFlag.HideUnUsed:
			OnSignal_UndoShowFlag(mgsEvent);

			// HideUnUsed hides every other deck and enemy player that is not an AI target, leaving
			// this player and its targets visible.
			if(NDeckManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				for(int i=0; i<NDeckManager.sm_Instance.m_PlayerList.Count; i++ )
				{
					NPlayerStateInfo showPlayer = NDeckManager.sm_Instance.m_PlayerList[i];
					if(showPlayer.m_Player == null)
						continue;
					
					if(showPlayer.m_Player == this)
						continue;
					
					bool exist = false;
					foreach(NPlayer target in m_Ai.m_TargetList)
					{   
						if(target == showPlayer.m_Player)
						{
							exist = true;
							break;
						}
					}
					
					if(exist == true)
						continue;
				
					showPlayer.ShowPlayerModel(false);
				}
			}
				
			if(NEnemyManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				for(int i=0; i<NEnemyManager.sm_Instance.m_PlayerList.Count; i++)
				{
					NPlayerStateInfo showPlayer = NEnemyManager.sm_Instance.m_PlayerList[i];
						
					if(showPlayer.m_Player == null)
						continue;
						
					if(showPlayer.m_Player == this)
						continue;
						
					bool exist = false;
					foreach(NPlayer target in m_Ai.m_TargetList)
					{   
						if(target == showPlayer.m_Player)
						{
							exist = true;
							break;
						}
					}
						
					if(exist == true)
						continue;
							
					showPlayer.ShowPlayerModel(false);
				}
			}

			if(NGameManager.sm_GameManager != null && mgsEvent.m_ApplyStatic == true)
			{
				NGameManager.sm_GameManager.ShowStageProb(false);
			}
				 
			break;
		case SetHideEvent.ShowFlag.HideAll :
			OnSignal_UndoShowFlag(mgsEvent);
		
			if(NDeckManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NDeckManager.sm_Instance.ShowPlayerModel(false);
			}
		
			if(NEnemyManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NEnemyManager.sm_Instance.ShowPlayerModel(false);
			}
				
			if(NGameManager.sm_GameManager && mgsEvent.m_ApplyStatic == true)
			{
				NGameManager.sm_GameManager.ShowStageProb(false);
			}
			
			break;

		case SetHideEvent.ShowFlag.HideAllWithOutSelf :
			OnSignal_UndoShowFlag(mgsEvent);
		
			if(NDeckManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NDeckManager.sm_Instance.ShowPlayerModel(false, this);
			}
		
			if(NEnemyManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NEnemyManager.sm_Instance.ShowPlayerModel(false, this);
			}
				
			if(NGameManager.sm_GameManager && mgsEvent.m_ApplyStatic == true)
			{
				NGameManager.sm_GameManager.ShowStageProb(false);
			}
			
			break;
			
		case SetHideEvent.ShowFlag.HideSelf :
			// Hiding or showing only this player goes through RenderPlayerModel on both managers
			// rather than ShowPlayerModel.
			if(NDeckManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NDeckManager.sm_Instance.RenderPlayerModel(false, this);
			}
			
			if(NEnemyManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NEnemyManager.sm_Instance.RenderPlayerModel(false, this);
			}
			
			break;
			
		case SetHideEvent.ShowFlag.UnHideSelf :
			if(NDeckManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NDeckManager.sm_Instance.RenderPlayerModel(true, this);
			}
			
			if(NEnemyManager.sm_Instance && mgsEvent.m_ApplyPlayer == true)
			{
				NEnemyManager.sm_Instance.RenderPlayerModel(true, this);
			}
			
			break;
		}
	}
	
	//! 시네마틱 이벤트 제작. 
	public void OnCineSignal_FadeScene(SetFadeEvent mgsEvent)
	{
		// Ignored for zero or negative duration or for another team. This player, and its active
		// targets when asked, are kept out of the darkening.
		if(mgsEvent == null)
			return;
		
		if(mgsEvent.Duration <= 0.0f)
			return;
		
		// 팀 정보가 모두(0) 혹은 해당 팀일 경우만 수행.
		if(mgsEvent.m_TeamFlag != NTeamFlag.Max)
		{
			if(mgsEvent.m_TeamFlag != m_TeamFlag)
				return;
		}
		
		List<GameObject> gameObjList = new List<GameObject>();
		gameObjList.Add(gameObject);
		
		if(mgsEvent.m_ExceptTarget == true && m_Ai != null && m_Ai.m_TargetList != null)
		{
			foreach(NPlayer targetPlayer in m_Ai.m_TargetList)
			{
				if(targetPlayer != null && targetPlayer.gameObject != null && targetPlayer.gameObject.activeSelf == true)
				{
					gameObjList.Add(targetPlayer.gameObject);
				}
			}
		}
		
		if(NGameManager.sm_GameManager)
		{
			// 지정된 오브젝트 이외의 모든것은 어둡게 출력처리함.
			NGameManager.sm_GameManager.SetFadeScene(mgsEvent.Duration,
													 mgsEvent.m_FadeInRatio,
													 mgsEvent.m_FadeOutRatio,
			                                         mgsEvent.m_LightFactor,
			                                         gameObjList);
		}
	}
	
	// set damage
	public void TakeDamage(NVitalDealType vitalDealType, int adDamage, int apDamage = 0,
						   NPlayer attPlayer = null, NSkillInstance skillInst = null,
						   bool printDamage = true)
	{
		// Only an Enable player takes damage. Total damage is AD plus AP, and a negative total
		// heals up to max Hp: 100 of 120 taking -30 ends at 120. Spend damage can never kill, and
		// it skips hit notifications, flash and damage numbers. Hp reaching exactly 0 disables the
		// player at the end.
		if(m_PlayerState != NPlayerState.Enable)
			return;

		// 데미지 발생시 공격자 대상으로 온 히트 데미지 버프 처리.
		if(attPlayer != null)
		{
			// The attacker's on-hit buff is told first, using the raw damage, even if this hit
			// ends up not killing; the attacker must have an ability.
			attPlayer.m_Ability.OnBuffNotify_HitDamage(adDamage, apDamage, this, skillInst);
		}
		
		int	damage = adDamage + apDamage;
		
		if(m_Ability != null)
		{
			int maxHp = m_Ability.GetTotalLifeMax();
			
			m_Ability.Hp -= damage;
			if(m_Ability.Hp > maxHp)
			{
				m_Ability.Hp = maxHp;
			}
			
			if(NGameManager.sm_GameManager != null)
			{
				// The god cheat, asked with whether this unit is on the User team, keeps Hp at 1.
				if(m_Ability.Hp <= 0 && NCheatManager.sm_Instance != null && NCheatManager.sm_Instance.IsGod(TeamFlag == NTeamFlag.User) == true)
				{
					m_Ability.Hp = 1;
				}
			}
			
			if(m_Ability.Hp <= 0 && m_Ability.GetDeathEnableState() == false)
			{
				m_Ability.Hp = 1;
			}
			
			if(m_Ability.Hp <= 0)
			{
				// A fatal blow reports the kill to the attacker before the death notice. A lethal
				// Spend cost, such as 10 against 5 Hp, leaves the unit at 1 Hp.
				if(vitalDealType != NVitalDealType.Spend)
				{
					m_Ability.Hp = 0;
					if(attPlayer != null)
					{
						attPlayer.m_Ability.OnBuffNotify_Kill(this, skillInst);
					}
					m_Ability.OnBuffNotify_Death(attPlayer, skillInst);
				}
				else
				{
					m_Ability.Hp = 1;
				}
			}
			else
			{
				if(vitalDealType != NVitalDealType.Spend)
				{
					m_Ability.OnBuffNotify_OnHitDamage(adDamage, apDamage, attPlayer, skillInst);
				}
				if(vitalDealType != NVitalDealType.Spend)
				{
					m_Ai.OnAiNotify_OnHitDamage(adDamage, apDamage, attPlayer, skillInst);
				}
			}
		}
		
		// set flash color
		if(vitalDealType != NVitalDealType.Spend)
		{
			if(damage > 0)
			{
				// Only a positive total flashes, so heals do not; the red-white color has
				// components above 1.
				SetFlash(new Color(5.0f, 2.5f, 2.5f), 0.2f);
			}
		
			if(printDamage == true && NGameManager.sm_GameManager != null)
			{
				NGameManager.sm_GameManager.AddVitalDeal(attPlayer, vitalDealType, this, damage);
			}
				
			// 컨트롤 카드에 데미지를 출력
			// 기존 DeckManager에서만 가능했던 루틴
			if(NPanelDeckAbilityGuiDlg.sm_Instance != null)
				NPanelDeckAbilityGuiDlg.sm_Instance.OnNotify_Damage(attPlayer, vitalDealType, this, damage, skillInst);
			
			//공격이 들어온놈, 공격을 한놈 누가 덱인지는 자동으로 걸러짐.
			if(NDeckManager.sm_Instance != null)
				NDeckManager.sm_Instance.AddDeckDamage(attPlayer, this, adDamage, apDamage);

			if(NEnemyManager.sm_Instance != null)
				NEnemyManager.sm_Instance.AddDeckDamage(attPlayer, this, adDamage, apDamage);
			
			//emotion
			if(NCardEmotionManager.sm_Instance != null)
				NCardEmotionManager.sm_Instance.CheckFeelEmotion(this, NEmotion.Fear, false, attPlayer, true);
		}
		
		// Every path above leaves non-positive Hp at exactly 0 or 1, so checking equality with 0
		// catches every death.
		if(m_Ability != null && m_Ability.Hp == 0)
		{
			SetPlayerState(NPlayerState.Disable);
		}
	}

	/// <summary>
	/// Skipped while a fade scene is active. It overwrites every renderer's material color and arms
	/// the timer; UpdateTakeDamageFlash restores the saved colors afterwards.
	/// </summary>
	public void SetFlash(Color flashColor, float flashTime = 0.2f)
	{
		if( NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.IsFadeScene() == true )
			return;

		m_ProcTakeDamageFlash = flashTime;
		
		foreach(Renderer rd in m_RendererList)
		{
			if(rd != null && rd.material != null)
			{
				rd.material.color = flashColor;
			}
		}
	}
	
	//! 피격 깜빡임 업데이트.
	void UpdateTakeDamageFlash()
	{
		// With a 0.2 s flash and 0.05 s frames the colors return on the fourth frame. Unscaled
		// time is used while the zero-time updater is active.
		if(m_ProcTakeDamageFlash <= 0.0f)
			return;
			
		float dt = 0.0f;
		if(m_UseTimeScale == true)
		{
			dt = NUtil.GameDeltaTime();
		}
		else
		{
			dt = NUtil.UnscaledDeltaTime();
		}
		
		m_ProcTakeDamageFlash -= dt;
		if(m_ProcTakeDamageFlash > 0.0f)
			return;
		
		m_ProcTakeDamageFlash = 0.0f;
		
		RecoverColor();
	}
	
	/// <summary>
	/// Counts the hit-stop down in game or unscaled time and restores normal rates when it runs
	/// out.
	/// </summary>
	void UpdateStiffen()
	{
		if(m_StiffenData.m_StiffenProcTime <= 0.0f || m_StiffenData == null)
			return;
			
		float dt = 0.0f;
		if(m_UseTimeScale == true)
		{
			dt = NUtil.GameDeltaTime();
		}
		else
		{
			dt = NUtil.UnscaledDeltaTime();
		}
			
		m_StiffenData.m_StiffenProcTime -= dt;
		if(m_StiffenData.m_StiffenProcTime > 0.0f)
			return;
			
		m_StiffenData.m_StiffenProcTime = 0.0f;
		ClearUpdateStiffen();
	}
	
	/// <summary>
	/// Restores the AI animation scale and cinema playback rate saved when the hit-stop began.
	/// </summary>
	void ClearUpdateStiffen()
	{
		if(m_StiffenData == null)
			return;
			
		m_StiffenData.m_StiffenProcTime	 = 0.0f;
		
		if(m_Ai != null)
		{
			m_Ai.SetAniSacle(m_StiffenData.m_StiffenRecoverScale);
		}
		
		if(m_CineHandle == true)
		{
			m_CineHandle.SetPlaybackRate(m_StiffenData.m_StiffenRecoverScale);
		}
	}
	
	//! 백업된 색상 복원.
	public void RecoverColor()
	{
		// Writes the saved color for each renderer by index through material.color, using white
		// where no backup exists.
		for(int i=0; i<m_RendererList.Count; i++)
		{
			Renderer rd = m_RendererList[i];
			if(rd == null)
				continue;
				
			if(rd.material == null)
				continue;
				
			Color atColor = Color.white;
			if(i < m_BackUpColorList.Count)
			{
				atColor = m_BackUpColorList[i];
			}
			
			rd.material.color = atColor;
		}
	}
	
	//! 백업된 쉐이더 복원.
	public void RecoverShader()
	{
		// Puts each renderer back on the shader saved at the same index in the backup list.
		if( m_SkipRecoverShader )		// true : for tuto, island
		{
			return;
		}
			
		for(int i=0; i<m_RendererList.Count; i++)
		{
			Renderer rd = m_RendererList[i];
			if(rd == null)
				continue;
				
			if(rd.material == null || rd.material.shader == null)
				continue;
			
			Shader atShader = null;
			if(i < m_BackUpShaderList.Count)
			{
				atShader = m_BackUpShaderList[i];
			}
			
			if(rd.material.shader != atShader)
			{
				rd.material.shader = atShader;
			}
		}
	}

	//! NPlayer의 rendering 여부
	public void SetRenderModel(bool renderModel)
	{
		// Shows or hides the active state of each model's direct children, not the model root.
		// With no models, direct children that have an Animator are adopted as models first. An
		// Enable player's ground plan follows the flag. A Disabled player plays its death
		// animation and blocks cinematics whatever the flag.
		m_RenderModel = renderModel;

		if (m_ModelObjList != null)
		{
			if (m_ModelObjList.Count == 0)
			{
				for (int i = 0; i < transform.childCount; ++i)
				{
					if (transform.GetChild(i).GetComponent<Animator>() != null)
					{
						m_ModelObjList.Add(transform.GetChild(i).gameObject);
					}
				}
			}
			
			for (int i = 0; i < m_ModelObjList.Count; i++ )
			{
				GameObject modelObj = m_ModelObjList[i];
				if (modelObj != null)
				{
					if (m_ForceModel != null)
					{
						if (m_ForceModel != modelObj)
						{
							continue;
						}
					}

					for (int t=0; t<modelObj.transform.childCount; t++)
					{
						Transform tf = modelObj.transform.GetChild(t);
						if (tf.gameObject.activeSelf != renderModel)
						{
							tf.gameObject.SetActive(renderModel);
						}
					}
				}
			}
		}
		
		if(m_PlayerState == NPlayerState.Enable)
		{
			if(m_GroundPlanInfo != null)
			{
				m_GroundPlanInfo.Render = renderModel;
			}
		}
		else if(m_PlayerState == NPlayerState.Disable)
		{
			if(m_Ai != null)
			{
				// 사망 상태에서 시네마틱 재생을 못하게 막고 사망 애니를 재생한다.
				m_SkipCine = true;

				m_Ai.AniState_Death(true);
				m_Ai.PlayAniState("death", 0, 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Base troop slot of the card, or 0 without a card.
	/// </summary>
	public byte GetDeckSlotIdx()
	{
		if(m_CardInstance != null)
		{
			return m_CardInstance.GetDeckSlotPos(TroopType.Troop_Base);
		}
		
		return 0;
	}
	
	/*! \brief 나와 같은 팀인지 판정
	 * 
	 * 같으면 true 같지 않으면 false
	 * @param  nPlayer 상대
	 * @return 같은 팀 유무 
	*/ 
	public bool IsSameTeam(NPlayer nPlayer)
	{
		// Compares the other player's raw team with this player's effective team. A User unit
		// whose team is swapped reads as Enemy, so another User unit counts as not on its team.
		if(nPlayer.m_TeamFlag == GetTeamFlag())
		{
			return true;
		}		
		return false;
	}
	
	//! 스킬의 타겟 대상.
	/*! \param onHitPlayer 스킬의 효과가 적용될 대상.\n
	\return 적용 가능 여부.
	*/
	public bool ApplySkillPermission(NPlayer onHitPlayer, NSkillData skillData)
	{
		// Enemy skills need different teams, and Team skills need the same team. Self skills need
		// the same card GUID, but pass when either card is missing. All and unknown types always
		// pass. Null inputs fail.
		if(onHitPlayer == null || skillData == null)
			return false;

		switch(skillData.m_ApplyType)
		{
		case NApplyType.Enemy:
			if(onHitPlayer.m_TeamFlag == GetTeamFlag())
				return false;
			break;
		case NApplyType.Team:
			if(onHitPlayer.m_TeamFlag != GetTeamFlag())
				return false;
			break;
		case NApplyType.Self:
			// 우선은 m_TeamFlag는 팀 구분에 고려하지 않고 cardGuid로만 판정.
			if(m_CardInstance != null && onHitPlayer.CardInst != null)
			{
				if(onHitPlayer.CardInst.m_CardGuid != m_CardInstance.m_CardGuid)
					return false;
			}
			break;
		case NApplyType.All:
		default:
			break;
		}
		
		return true;
	}
	
	public bool AttackPermission(NPlayer onHitPlayer)
	{
		if(onHitPlayer == null)
			return false;
		
		if(onHitPlayer.m_TeamFlag != GetTeamFlag())
		{
			return true;
		}
		
		return false;
	}

	//! 스킬 적용.
	/*! \param onHitPlayer 스킬의 효과가 적용될 대상.
	    \param skillInst 스킬 정보 관리자.
	    \param attackPos 공격 좌표.
	    \return 적용 여부.
	*/
	public bool ApplySkill(NPlayer onHitPlayer, NSkillInstance skillInst, Vector3 attackPos)
	{
		// In order: the target may refuse the skill, unless the target is this player. A
		// non-passive skill buffs this player. Damage is computed, the target's debuff applied
		// when allowed, and nonzero damage dealt. Finally the on-hit reaction may interrupt the
		// target. Returns true once past the refusal check, even with no damage.
		if(onHitPlayer == null || skillInst == null)
			return false;
		
		if(onHitPlayer != this && onHitPlayer.m_Ability.GetApplySkillEnableState(this, skillInst.m_SkillData) == false)
		{
			return false;
		}
		
		// These starting values are overwritten by GetTotalSkillDamage's out parameters.
		int totalAdDamage = 1;
		int totalApDamage = 0;
		NVitalDealType vitalDealType = NVitalDealType.None;
		
		
		// 자신에게 버프 처리를 적용.
		if(skillInst.m_SkillData.m_SkillType != NSkillType.Passive && skillInst.m_SkillData.m_SelfBuffData != null)
		{
			if(m_Ability != null)
			{
				m_Ability.AddBuffInstance(this, onHitPlayer,
											  skillInst.m_SkillData.m_SelfBuffData, skillInst,
											  null, attackPos);
			}
		}

		if(this == onHitPlayer)
		{
			GetTotalSkillDamage(skillInst, null, out totalAdDamage, out totalApDamage, out vitalDealType);
		}
		else
		{
			GetTotalSkillDamage(skillInst, onHitPlayer, out totalAdDamage, out totalApDamage, out vitalDealType);
		}
					  
		// 대상에게 버프 처리를 적용.
		if(skillInst.m_SkillData.m_TargetingType != NTargetingType.None && skillInst.m_SkillData.m_TarBuffData != null)
		{
			if(onHitPlayer.m_Ability != null && onHitPlayer.m_Ability.GetDeBuffEnableState(skillInst.m_SkillData.m_TarBuffData) == true)
			{
				onHitPlayer.m_Ability.AddBuffInstance(this, onHitPlayer,
													  skillInst.m_SkillData.m_TarBuffData, skillInst,
													  null, attackPos);
			}
		}
		
		// 데미지 적용.
		if(totalAdDamage != 0 || totalApDamage != 0)
		{
			if( skillInst.m_SkillData.m_DamageDisable == false )
				onHitPlayer.TakeDamage(vitalDealType, totalAdDamage, totalApDamage, this, skillInst);
		}
		
		// 피격 버프 처리.
		if(skillInst.m_SkillData.m_OnHitData != null)
		{
			if(totalAdDamage != 0 || totalApDamage != 0)
			{
				if( skillInst.m_SkillData.m_DamageDisable == false &&
					onHitPlayer.m_Ai != null &&	 onHitPlayer.m_Ability != null && onHitPlayer.m_Ability.IsAlive() == true)
				{
					// A target casting a skill is interrupted only when that skill is a base
					// attack, and then only with the skill's stoppable-base chance. Running, an
					// ability block, or the buff state checked with NBuffType.None also prevent
					// the reaction.
					bool onHitState = true;
					if(onHitPlayer.m_Ai.IsSkillSync() == true || onHitPlayer.m_Ai.AiState == NAiState.AiState_Skill)
					{
						// 몬스터 처럼 기본 공격(근접일 경우)중이면. 일정 비율로 스킬상태를 중단 시킨다.
						if(onHitPlayer.m_Ai.m_ActiveSkillData != null && onHitPlayer.m_Ai.m_ActiveSkillData.m_SkillType == NSkillType.Base)
						{
							if(NUtil.TestChance(skillInst.m_SkillData.m_OnHitData.m_StopableBaseChance) == false)
							{
								onHitState = false;
							}
						}
						else
						{
							onHitState = false;
						}
					}
						
					if(onHitPlayer.m_Ai.IsRunning() == true)
					{
						onHitState = false;
					}
					
					if(onHitPlayer.m_Ability.GetOnHitEnableState(skillInst.m_SkillData) == false)
					{
						onHitState = false;
					}

					if(onHitPlayer.m_Ability.GetEnableState(NBuffType.None) == false)
					{
						onHitState = false;
					}

					if(onHitState == true)
					{
						// 피격 버프 적용.
						if(skillInst.m_SkillData.m_OnHitData != null &&
						   skillInst.m_SkillData.m_OnHitData.m_OnHitBuff != null)
						{
							if(onHitPlayer.m_Ability.GetDeBuffEnableState(skillInst.m_SkillData.m_OnHitData.m_OnHitBuff) == true)
							{
								NBuffInstance atBuff = onHitPlayer.m_Ability.AddBuffInstance(this, null,
															  skillInst.m_SkillData.m_OnHitData.m_OnHitBuff,
															  skillInst,
															  null, attackPos);
								// The on-hit buff gets no icon of its own.
								if(atBuff != null)
									atBuff.HideBuffIcon = true;
							}
						}
	
						// 피격 에니 처리.
						onHitPlayer.m_Ai.SetAiState_None();
		                onHitPlayer.m_Ai.AniState_Social(0);
						onHitPlayer.m_Ai.AniState_Skill(0);
						onHitPlayer.m_Ai.SetAniSacle(1.0f);
						
						if(onHitPlayer.m_Ability.GetEnableState(NBuffType.None) == true)
						{
							onHitPlayer.m_Ai.AniState_Damage(skillInst.m_SkillData.m_OnHitData.m_Mecanim);
						}
					}
				}
			}
		}
		
		return true;
	}

	//! 리액트 스킬 적용.
	public bool ApplyReActSkill(NPlayer onHitPlayer, NSkillInstance skillData, Vector3 attackPos, float buffParam)
	{
		// Passes straight to NRealTurnBuffInstance.OnReActBuff after the null checks.
		if(onHitPlayer == null || skillData == null)
			return false;
	
		NRealTurnBuffInstance.OnReActBuff(this, onHitPlayer, skillData, buffParam, attackPos);
		
		return true;
	}
	
	//! 충돌 반경 값 리턴.
	/*! \return float.
	*/
	public float GetRadius()
	{
		// Card radius times card scale, for example 0.4 × 2 = 0.8; 0.5 without card data.
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			return m_CardInstance.m_CardData.m_Radius * m_CardInstance.m_CardData.m_Scale;
		}
		
		return 0.5f;
	}

	//! 충돌 높이 값 리턴.
	/*! \return float.
	*/
	public float GetHeight()
	{
		// Card height times card scale; 2.0 without card data.
		if(m_CardInstance != null && m_CardInstance.m_CardData != null)
		{
			return m_CardInstance.m_CardData.m_Height * m_CardInstance.m_CardData.m_Scale;
		}
	
		return 2.0f;
	}
	
	//! 충돌 영역 값 리턴.
	/*! \return Vector3.
	*/ 
	public Vector3 GetSize()
	{
		// Radius on X and Z, height on Y.
		float atRadius = GetRadius();
		float atHeight= GetHeight();
		
		return new Vector3(atRadius, atHeight, atRadius);
	}
	
	//! 중앙의 위치를 World 좌표로 리턴. 버프의 폭팔, 관통 광역공격 처리시의 데미지와 타격 지점의 판정을 위해 존재.
	/*! \param void.
	    \return Vector3.
	*/
	public Vector3 GetCenterInWorld()
	{
		// Half the collision height above the feet: a height of 2 puts the center 1 unit up.
		Vector3 worldCenter = transform.position;
		worldCenter.y += GetHeight() / 2.0f;
		
		return worldCenter;
	}

	/// <summary>
	/// Makes cutscenes and the AI's animators run in real time and switches the flash and stiffen
	/// timers to unscaled delta time. m_Ai must be set.
	/// </summary>
	public void StartZeroTimeUpdater()
	{
		if( m_CineHandle != null )
		{
			foreach( Cutscene cs in m_CineHandle.CineList )
			{
				if( cs != null )
				{
					cs.realTimeUpdate = true;
				}
			}
		}

		Animator[] atAniList = m_Ai.m_Animators;
		if(atAniList != null && atAniList.Length > 0)
		{
			for(int i=0; i<atAniList.Length; i++)
			{
				if( atAniList[i] != null)
				{
					atAniList[i].updateMode = AnimatorUpdateMode.UnscaledTime;
				}
			}
		}
		
		m_UseTimeScale = false;
	}
	
	/// <summary>
	/// Reverses StartZeroTimeUpdater: scaled cutscenes and animators, and game delta time for the
	/// timers.
	/// </summary>
	public void ClearZeroTimeUpdater()
	{
		if( m_CineHandle != null )
		{
			foreach( Cutscene cs in m_CineHandle.CineList )
			{
				if( cs != null )
				{
					cs.realTimeUpdate = false;
				}
			}
		}
		
		Animator[] atAniList = m_Ai.m_Animators;
		if(atAniList != null && atAniList.Length > 0)
		{
			for(int i=0; i<atAniList.Length; i++)
			{
				if( atAniList[i] != null)
				{
					atAniList[i].updateMode = AnimatorUpdateMode.Normal;
				}
			}
		}
		
		m_UseTimeScale = true;
	}
	
	void UpdateZeroTimeAnimatorUpdater()
	{
	}
	
	/// <summary>
	/// Every 2 to 20 unscaled seconds, this player may start an idle-talk emotion with the others
	/// around it. In battle that happens only during battle begin or intro wave without an
	/// ultimate. Outside a game it happens unless the hero detail view is open. Partners come from
	/// the team manager, lobby spawns or hero manager, never this player.
	/// </summary>
	void UpdateEmotion()
	{
		if( m_EmotionTime > 0.0 )
		{
			m_EmotionTime -= Time.unscaledDeltaTime;
			if( m_EmotionTime > 0.0 )
				return;

			m_EmotionTime = Random.Range( 2.0f, 20.0f );
		}

		NEmotion emotion = NEmotion.None;
		if(NGameManager.sm_GameManager != null)
		{
			if(NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin ||
			   NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_IntroWave)
			{
				if(NGameManager.sm_GameManager.IsUltimatePlaying() == false)
					emotion = NEmotion.IdleTalk;
			}
		}
		else
		{
			// 커스텀의 상황에 따른 체크...
			bool isRtDetail = false;
			if(NRtHeroManager.sm_RtInstance != null)
			{
				isRtDetail = NRtHeroManager.sm_RtInstance.IsDetailMode();
			}
			
			if(isRtDetail == true)
			{
				emotion = NEmotion.None;
			}
			else
			{
				emotion = NEmotion.IdleTalk;
			}
		}

		if(emotion != NEmotion.None)
		{
			// 덱처리시 부하가 조금 있을수도...
			List<NPlayer> playerList = null;
			
			if(NGameManager.sm_GameManager != null)
			{
				if(m_TeamFlag == NTeamFlag.User)
				{
					playerList = NDeckManager.sm_Instance.GetPlayerList(this);
				}
				else
				{
					playerList = NEnemyManager.sm_Instance.GetPlayerList(this);
				}
			}
			else if(NLobbyManager.sm_Instance != null && NLobbyManager.sm_Instance.m_SpawnObjList != null)
			{
				playerList = new List<NPlayer>();
				for(int i=0; i<NLobbyManager.sm_Instance.m_SpawnObjList.Length; i++ )
				{
					NPlayer atPlayer = NLobbyManager.sm_Instance.m_SpawnObjList[i];
					if(atPlayer != null && atPlayer != this)
					{
						playerList.Add(atPlayer);
					}
				}
			}
			else if(NHeroManager.sm_Instance != null && NHeroManager.sm_Instance.m_PlayerList != null)
			{
				playerList = new List<NPlayer>();
				for(int i=0; i<NHeroManager.sm_Instance.m_PlayerList.Length; i++)
				{
					NPlayer atPlayer = NHeroManager.sm_Instance.m_PlayerList[i];
					if(atPlayer != null && atPlayer != this)
					{
						playerList.Add(atPlayer);
					}
				}
			}
			
			if(NCardEmotionManager.sm_Instance != null && playerList != null && playerList.Count > 0)
			{
				NCardEmotionManager.sm_Instance.FeelEmotion(this, emotion, false, playerList.ToArray(), true);
			}
		}
	}
	
	/// <summary>
	/// Intro wave triggers Go, and reward or battle end triggers ClearWave. Battle begin sets no
	/// emotion, so nothing fires for it. Emotions are checked for this player alone, with no
	/// partner.
	/// </summary>
	public void OnEmotion_GameState(NGameState gameState)
	{
		// 각종 상황별 이모션 출력.
		NEmotion emotion = NEmotion.None;
		bool inBattle = false;
		
		switch(gameState)
		{
		case NGameState.NGameState_IntroWave:
			emotion = NEmotion.Go;
			break;
		case NGameState.NGameState_BattleBegin:
			inBattle = true;
			break;
		case NGameState.NGameState_GameReward:
			emotion = NEmotion.ClearWave;
			break;
		case NGameState.NGameState_BattleEnd:
			emotion = NEmotion.ClearWave;
			break;
		}
		
		if(emotion != NEmotion.None && NCardEmotionManager.sm_Instance != null)
		{
			if(inBattle == true)
			{
				// 덱처리시 부하가 조금 있을수도...
				NCardManager cardMan = null;
				if(m_TeamFlag == NTeamFlag.User)
				{
					cardMan = NDeckManager.sm_Instance;
				}
				else
				{
					cardMan = NEnemyManager.sm_Instance;
				}
				
				List<NPlayer> playerList = null;
				if(cardMan != null)
				{					
					playerList = cardMan.GetPlayerList(null);
				}
				
				if(playerList != null)
				{
					NCardEmotionManager.sm_Instance.FeelEmotion(this, emotion, false, playerList.ToArray(), true);
				}
			}	
			else
			{
				NCardEmotionManager.sm_Instance.CheckFeelEmotion(this, emotion, false, null, true);
			}
		}
	}
	/// <summary>
	/// Resizes the AI navigation collider; without an AI or navigation nothing changes.
	/// </summary>
	public void SetColliderSize(float radius, float height)
	{
		if( m_Ai != null )
		{
			if( m_Ai.m_Navi != null )
			{
				m_Ai.m_Navi.SetColliderSize( radius, height );
			}
		}
	}
	
	/// <summary>
	/// Disabling LOD turns each switcher off and pins it at level 0, the first level. The choice is
	/// stored for models added later.
	/// </summary>
	public void SetUseLOD(bool useLOD)
	{
		m_UseLOD = useLOD;
		
		foreach(GameObject modelObj in m_ModelObjList)
		{
			if(modelObj == null)
				continue;
				
			LODSwitcher[] lodSwitchers = modelObj.GetComponentsInChildren<LODSwitcher>();
			if(lodSwitchers == null)
				continue;
			
			foreach(LODSwitcher lodSch in lodSwitchers)
			{
				if(lodSch != null)
				{
					if(m_UseLOD == true)
					{
						lodSch.enabled = true;
					}
					else
					{
						lodSch.enabled = false;
						lodSch.SetLODLevel(0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves through AI navigation, so without an AI the position does not change.
	/// </summary>
	public void SetPosition(Vector3 wPos)
	{
		if(m_Ai != null)
		{
			m_Ai.NavPosition(wPos);
		}
	}
	
	/// <summary>
	/// Clears emotions held by the ability; nothing happens without one.
	/// </summary>
	public void ClearEmotion()
	{
		if(m_Ability != null)
		{
			m_Ability.ClearEmotion();
		}
	}
	
	/// <summary>
	/// Snaps the position to the navigation ground through the AI, or returns it unchanged without
	/// an AI.
	/// </summary>
	public Vector3 AttachNavGround(Vector3 pos)
	{
		if(m_Ai != null)
		{
			return m_Ai.AttachNavGround(pos);
		}
		return pos;
	}
}
