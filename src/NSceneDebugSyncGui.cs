using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;
#if NOT_USE_UGUI

#else
using UnityEngine.UI;
#endif

public class NSceneDebugSyncGui : MonoBehaviour
{
	public static NSceneDebugSyncGui sm_Instance = null;

	public NPlayer	objUser = null;
	public NPlayer	objEnemy = null;

	public List<GameObject> spawnList;

	public NMainCamera nMainCamera = null;

	//-------------------------------------------------------------------
	public UIButton btnReset = null;

	private bool isAniOpen = false;
	public UILabel lbAniOpen = null;
	//-------------------------------------------------------------------
	public UISlider		uiDistSlider = null;
	public UISlider		uiTimeScaleSlider = null;

	private float fDistance = 1.0f;
	private float fTimeScale = 1.0f;
	private float fDistanceMax = 4.0f;
	private float fTimeScaleMax = 2.0f;

	public float fDefaultTimeScale = 1.0f;

	//---------------------------------------------------------------
	public List<UIButton> btnCheckToggle;
	
	public UILabel uiDistanceLabel = null;
	public UILabel uiTimeScaleLabel = null;
	//---------------------------------------------------------------
	public GameObject animationBox = null;
	//---------------------------------------------------------------
	private List<UIToggle> uiCheckToggle = new List<UIToggle>();

	public List<UIButton> aniBtnList;
	//---------------------------------------------------------------
	public List<UIButton> skillBtnList;
	//---------------------------------------------------------------
	public List<UIButton> skillCheck;
	//---------------------------------------------------------------
	public List<GameObject> skillGrid;
	public List<UIButton>	btnSkill_01;
	public List<UIButton>	btnSkill_02;
	public List<UIButton>	btnSkill_03;
	//---------------------------------------------------------------
	private List<UIToggle> uiSkillToggle = new List<UIToggle>();

	public class SkillMecanim
	{
		public List<int> Skill01	= new List<int> ();
		public List<int> Skill02	= new List<int> ();
	}
	
	public SkillMecanim PlayerMecanim = new SkillMecanim();
	public SkillMecanim EnemyMecanim = new SkillMecanim();
	
	class SkillButton
	{
		public GameObject obj;
		public Dictionary<string, UIButton> btnList = new Dictionary<string, UIButton>();
	}
	//---------------------------------------------------------------
	private Dictionary <string, UIButton> objButtonList = new Dictionary <string, UIButton>();
	//---------------------------------------------------------------
	struct tButtonInfo
	{
		public tButtonInfo(string name, int index)
		{
			this.name = name;
			this.index = index;
		}
		public string name;
		public int index;
	}
	//---------------------------------------------------------------
	struct tCameraBackUp
	{
		public Vector3 pos;
		public Vector3 tarPos;
		public float fov;
	}
	
	private tButtonInfo[] buttonInfo = new tButtonInfo[]
		{
		new tButtonInfo("Idle",		0),
		new tButtonInfo("Run",		0),
		new tButtonInfo("Attatck_1",	1),
		new tButtonInfo("Attatck_2",	2),
		new tButtonInfo("Attatck_3",	3),
		new tButtonInfo("Critical",	4),
		new tButtonInfo("Skill_1",	5),
		new tButtonInfo("Skill_2",	6),
		new tButtonInfo("Skill_3",	7),
		new tButtonInfo("Damage",	1),
		new tButtonInfo("Sturn",		2),
		new tButtonInfo("Death",		3),
		new tButtonInfo("Victory",	1),
		new tButtonInfo("Intro",		2),			
		new tButtonInfo("LevelUp",	3),
	};
	//---------------------------------------------------------------
	public class selectCharacter
	{
		public GameObject obj;
	}
	//---------------------------------------------------------------
	private bool isListOpen = false;
	
	public UILabel	lbListOpen = null;
	public UIScrollView scrollview = null;
	public UIGrid	gridCharacter = null;
	public GameObject btnCharacter = null;

	public UIToggle uiUserSeletToggle = null;
	public UIToggle uiEnemySelectToggle = null;

	public GameObject characterBg = null;

	private Dictionary<string, string> m_TestCardList = new Dictionary<string, string>();

	private selectCharacter select_User = new selectCharacter();
	private selectCharacter select_Enemy = new selectCharacter();

	public GameObject btnOpenOption;
	public GameObject objOption;
	//---------------------------------------------------------------
	private List<UIButton> btnCharacterList = new List<UIButton>();
	private List<string> btnNameList = new List<string>();

	public UIInput m_uiSearchInput;
	
	//---------------------------------------------------------------
	private void Awake( )
	{
		sm_Instance = this;
		
		ShowOption(true);
	}
	//---------------------------------------------------------------
	void Start( )
	{
		
	}
	//---------------------------------------------------------------
	void OnDestroy()
	{
		sm_Instance = null;

		if (btnCharacterList != null)
		{
			btnCharacterList.Clear();
			btnCharacterList = null;
		}

		if (btnNameList != null)
		{
			btnNameList.Clear();
			btnNameList = null;
		}
	}
	//---------------------------------------------------------------
	public void UpdateGui()
	{
		TestInit();
		
		InitScene();
	}
	//---------------------------------------------------------------
	/// <summary>
	/// 씬 초기화
	/// </summary>
	//---------------------------------------------------------------
	private void InitScene()
	{
		if (objUser != null)
		{
			ResetState(objUser);
			ResetPostion(objUser, NTeamFlag.User);
			
			objUser.m_Ai.m_TargetList.Clear();
			objUser.m_Ai.m_TargetList.Add(objEnemy);
			
			LoadModelList(objUser, select_User, PlayerMecanim);
		}
		
		if (objEnemy != null)
		{
			ResetState(objEnemy);
			ResetPostion(objEnemy, NTeamFlag.Enemy);
			
			objEnemy.m_Ai.m_TargetList.Clear();
			objEnemy.m_Ai.m_TargetList.Add(objUser);
			
			LoadModelList(objEnemy, select_Enemy, EnemyMecanim);
		}
		
		SetModelSort();

		isListOpen = false;

		animationBox.SetActive(isAniOpen);
		
		uiCheckToggle.Clear();
		for (int i = 0; i < btnCheckToggle.Count; ++i)
		{
			EventDelegate del = new EventDelegate(this, "OnClick_PlayerCheck");
			del.parameters[0] = new EventDelegate.Parameter(i);
			EventDelegate.Add(btnCheckToggle[i].onClick, del);
			
			UIToggle toggle = btnCheckToggle[i].GetComponentInChildren<UIToggle>();
			toggle.value = false;
			uiCheckToggle.Add(toggle);
		}
		
		
		objButtonList.Clear();
		for (int i = 0; i < aniBtnList.Count; ++i)
		{
			EventDelegate del = new EventDelegate(this, "OnClick_Event");
			del.parameters[0] = new EventDelegate.Parameter(i);
			EventDelegate.Add(aniBtnList[i].onClick, del);

			objButtonList.Add(buttonInfo[i].name, aniBtnList[i]);
		}

		uiSkillToggle.Clear();
		for(int i = 0; i < skillCheck.Count; ++i)
		{
			EventDelegate del = new EventDelegate(this, "OnClick_SkillOpen");
			del.parameters[0] = new EventDelegate.Parameter(i);
			EventDelegate.Add(skillCheck[i].onClick, del);

			UIToggle toggle = skillCheck[i].GetComponentInChildren<UIToggle>();
			toggle.value = false;
			uiSkillToggle.Add(toggle);
		}

		for (int i = 0; i < skillGrid.Count; ++i)
		{
			skillGrid[i].SetActive(false);
		}

		for(int i = 0; i < btnSkill_01.Count; ++i)
		{
			EventDelegate del = new EventDelegate(this, "OnClick_Skill");
			del.parameters[0] = new EventDelegate.Parameter(i);
			del.parameters[1] = new EventDelegate.Parameter(0);
			EventDelegate.Add(btnSkill_01[i].onClick, del);
		}

		for (int i = 0; i < btnSkill_02.Count; ++i)
		{
			EventDelegate del = new EventDelegate(this, "OnClick_Skill");
			del.parameters[0] = new EventDelegate.Parameter(i);
			del.parameters[1] = new EventDelegate.Parameter(1);
			EventDelegate.Add(btnSkill_02[i].onClick, del);
		}

		for (int i = 0; i < btnSkill_03.Count; ++i)
		{
			EventDelegate del = new EventDelegate(this, "OnClick_Skill");
			del.parameters[0] = new EventDelegate.Parameter(i);
			del.parameters[1] = new EventDelegate.Parameter(2);
			EventDelegate.Add(btnSkill_03[i].onClick, del);
		}

		ResetTimeScale();
		uiDistanceLabel.text = string.Format("{0}", (uiDistSlider.value * fDistanceMax)+1);
		uiTimeScaleLabel.text = string.Format("{0}", uiTimeScaleSlider.value * fTimeScaleMax);

		if (uiUserSeletToggle != null)
		{
			uiUserSeletToggle.value = false;
		}

		if (uiEnemySelectToggle != null)
		{
			uiEnemySelectToggle.value = false;
		}

		if (characterBg != null)
		{
			characterBg.SetActive(false);
		}

		Debug.Log("InitScene()");
	}
	//---------------------------------------------------------------
	private void OnClick_Event(int idx)
	{
		if (uiCheckToggle.Count < 0)
		{
			return;
		}

		for (int i = 0; i < uiCheckToggle.Count; ++i)
		{
			if (uiCheckToggle[i].value)
			{
				switch (i)
				{
					case 0:
						AnimationPlay(objUser, idx);
						break;

					case 1:
						AnimationPlay(objEnemy, idx);
						break;
				}
			}
		}
	}
	//---------------------------------------------------------------
	private void ResetTimeScale()
	{
		float fScale = fDefaultTimeScale / fTimeScaleMax;
		
		uiTimeScaleSlider.value = fScale;
		fTimeScale = uiTimeScaleSlider.value;
	}
	//---------------------------------------------------------------
	public void OnClick_Reset()
	{
		ResetTimeScale();

		ResetState(objUser);
		ResetPostion(objUser, NTeamFlag.User);
		
		ResetState(objEnemy);
		ResetPostion(objEnemy, NTeamFlag.Enemy);

		uiDistanceLabel.text = string.Format("{0}", (uiDistSlider.value * fDistanceMax)+1);
		uiTimeScaleLabel.text = string.Format("{0}", uiTimeScaleSlider.value * fTimeScaleMax);
		
		NMainCamera pMainCam = NUtil.GetMainCameraSystem();
		if (pMainCam != null)
		{
			pMainCam.SetCameraIdle(false);
		}
	}
	//---------------------------------------------------------------
	public void OnChange_Distance()
	{
		fDistance = 1.0f + (uiDistSlider.value * 5.0f);
		uiDistanceLabel.text = string.Format("{0}", fDistance);
	}
	//---------------------------------------------------------------
	public void OnChange_TimeScale()
	{
		float fold = fTimeScale;
		fTimeScale = uiTimeScaleSlider.value * fTimeScaleMax;
		uiTimeScaleLabel.text = string.Format("{0}", fTimeScale);
		
		if (fold != fTimeScale)
		{
			NSession.TimeScale = fTimeScale;
		}
	}
	//---------------------------------------------------------------
	public void OnClick_PlayerCheck(int idx)
	{
		if (idx > uiCheckToggle.Count)
		{
			return;
		}

		uiCheckToggle[idx].value = !uiCheckToggle[idx].value;
	}
	//---------------------------------------------------------------
	public void OnClick_SkillOpen(int idx)
	{
		if (idx > uiSkillToggle.Count)
		{
			return;
		}

		uiSkillToggle[idx].value = ! uiSkillToggle[idx].value;

		if (skillGrid.Count > idx)
		{
			objButtonList[buttonInfo[6 + idx].name].gameObject.SetActive(!uiSkillToggle[idx].value);
			skillGrid[idx].SetActive(uiSkillToggle[idx].value);
		}
	}
	//---------------------------------------------------------------
	public void OnClick_Skill(int idx, int num)
	{
		if (uiCheckToggle.Count < 0)
		{
			return;
		}

		for (int i = 0; i < uiCheckToggle.Count; ++i)
		{
			if (uiCheckToggle[i].value)
			{
				int index = 0;

				switch (i)
				{
					case 0:
					{
						index = GetMacanimNumber(PlayerMecanim, idx, num);
						if (index > -1)
						{
							SkillPlay(objUser, index);
						}
					}break;

					case 1:
					{
						index = GetMacanimNumber(EnemyMecanim, idx, num);
						if (index > -1)
						{
							SkillPlay(objEnemy, index);
						}
					}break;
				}
				
			}				
		}
	}
	//---------------------------------------------------------------
	public void OnClick_Search()
	{
		if (m_uiSearchInput != null)
		{
			if (btnCharacterList != null && btnNameList != null)
			{
				if (m_uiSearchInput.value.Length > 0)
				{
					// 검색된 리스트만 출력하기.
					m_uiSearchInput.value = m_uiSearchInput.value.Trim();
					
					for (int i = 0; i < btnNameList.Count; ++i)
					{
						if (!btnNameList[i].Contains(m_uiSearchInput.value))
						{
							btnCharacterList[i].gameObject.SetActive(false);
						}
						else
						{
							btnCharacterList[i].gameObject.SetActive(true);
						}
					}
				}
				else
				{
					for (int i = 0; i < btnCharacterList.Count; ++i)
					{
						if (!btnCharacterList[i].gameObject.activeSelf)
						{
							btnCharacterList[i].gameObject.SetActive(true);
						}
					}

				}

				if (gridCharacter != null)
				{
					gridCharacter.Reposition();
				}

				if (scrollview != null)
				{
					scrollview.ResetPosition();
				}
			}
		}
	}
	//---------------------------------------------------------------
	private int GetMacanimNumber(SkillMecanim mecanim, int idx, int num)
	{
		if (mecanim != null)
		{
			switch (idx)
			{
				case 0:
				{
					if (mecanim.Skill01 != null)
					{
						if (mecanim.Skill01.Count > num)
						{
							return mecanim.Skill01[num];
						}
					}
				}break;

				case 1:
				{
					if (mecanim.Skill01 != null)
					{
						if (mecanim.Skill02.Count > num)
						{
							return mecanim.Skill02[num];
						}
					}
				}break;
			}
		}

		return -1;
	}
	//---------------------------------------------------------------
	private void AnimationPlay(NPlayer player, int index)
	{
		if (player.m_PlayerState == NPlayerState.Disable)
		{
			ResetState(player);
		}

		int num = buttonInfo[index].index;

		switch (buttonInfo[index].name)
		{
			case "Idle": IdlePlay(player); break;
			case "Run": RunPlay(player); break;

			case "Attatck_1":
			case "Attatck_2":
			case "Attatck_3":
			case "Critical":
			case "Skill_1":
			case "Skill_2":
			case "Skill_3":
			{
				AttackPlay(player, num);
			}break;

			case "Damage":
			case "Sturn":
			{
				DamagePlay(player, num);
			}break;

			case "Death": DeathPlay(player); break;

			case "Victory":
			case "Intro":
			case "LevelUp":
			{
				SocialPlay(player, num);
			}break;
		}
	}
	//---------------------------------------------------------------
	private void ResetState(NPlayer player)
	{
		if (player != null)
		{
			player.m_Ai.AniState_Death(false);
			player.m_Ai.AniState_Damage(0);
			player.m_Ai.AniState_Skill(0);
			player.m_Ai.AniState_Social(0);
			player.m_Ai.AniState_Speed(0.0f);
			player.SetPlayerState(NPlayerState.Enable);
			player.SetCollider(true);

			player.m_Ability.Hp = 9999;
		}
	}
	//---------------------------------------------------------------
	private void ResetPostion(NPlayer player, NTeamFlag teamTag)
	{
		if (player != null && spawnList.Count > 1)
		{
			Vector3 pos = Vector3.zero;
			if (teamTag == NTeamFlag.User)
			{
				if (spawnList[0] != null)
				{
					pos = new Vector3(spawnList[0].transform.position.x, spawnList[0].transform.position.y, spawnList[0].transform.position.z);
				}
			}
			else
			{
				if (spawnList[1] != null)
				{
					pos = new Vector3(spawnList[1].transform.position.x, spawnList[1].transform.position.y, spawnList[1].transform.position.z * (int)fDistance);
				}
			}

			player.transform.position		= pos;

			ResetState(player);
		}		
	}
	//---------------------------------------------------------------
	public void OnClick_AniOpen()
	{
		isAniOpen = !isAniOpen;

		if (isAniOpen)
		{
			animationBox.SetActive(true);
			lbAniOpen.text = "닫기";
		}
		else 
		{
			animationBox.SetActive(false);
			lbAniOpen.text = "애니메이션\n보기";
		}
	}
	//---------------------------------------------------------------
	private void IdlePlay(NPlayer player)
	{
		player.m_Ai.AniState_Death(false);
		player.m_Ai.AniState_Stand(0);
		player.m_Ai.AniState_Damage(0);
		player.m_Ai.AniState_Skill(0);
		player.m_Ai.AniState_Social(0);
		player.m_Ai.AniState_Speed(0.0f);
	}
	//---------------------------------------------------------------
	private void RunPlay(NPlayer player)
	{
		player.m_Ai.AniState_Death(false);
		player.m_Ai.AniState_Stand(0);
		player.m_Ai.AniState_Damage(0);
		player.m_Ai.AniState_Skill(0);
		player.m_Ai.AniState_Social(0);
		player.m_Ai.AniState_Speed(1.0f);
	}
	//---------------------------------------------------------------
	private void AttackPlay(NPlayer player, int num)
	{
		player.m_Ai.AniState_Death(false);
		player.m_Ai.AniState_Stand(0);
		player.m_Ai.AniState_Damage(0);
		player.m_Ai.AniState_Skill(num);
		player.m_Ai.AniState_Social(0);
		player.m_Ai.AniState_Speed(0.0f);
	}
	//---------------------------------------------------------------
	private void SkillPlay(NPlayer player, int num)
	{
		player.m_Ai.AniState_Death(false);
		player.m_Ai.AniState_Stand(0);
		player.m_Ai.AniState_Damage(0);
		player.m_Ai.AniState_Skill(num);
		player.m_Ai.AniState_Social(0);
		player.m_Ai.AniState_Speed(0.0f);
	}
	//---------------------------------------------------------------
	private void DamagePlay(NPlayer player, int num)
	{
		player.m_Ai.AniState_Death(false);
		player.m_Ai.AniState_Stand(0);
		player.m_Ai.AniState_Damage(num);
		player.m_Ai.AniState_Skill(0);
		player.m_Ai.AniState_Social(0);
		player.m_Ai.AniState_Speed(0.0f);
	}
	//---------------------------------------------------------------
	private void DeathPlay(NPlayer player)
	{
		player.m_Ai.AniState_Death(true);
		player.m_Ai.AniState_Stand(0);
		player.m_Ai.AniState_Damage(0);
		player.m_Ai.AniState_Skill(0);
		player.m_Ai.AniState_Social(0);
		player.m_Ai.AniState_Speed(0.0f);
	}
	//---------------------------------------------------------------
	private void SocialPlay(NPlayer player, int num)
	{
		player.m_Ai.AniState_Death(false);
		player.m_Ai.AniState_Stand(1);
		player.m_Ai.AniState_Damage(0);
		player.m_Ai.AniState_Skill(0);
		player.m_Ai.AniState_Social(num);
		player.m_Ai.AniState_Speed(0.0f);
	}
	
	//---------------------------------------------------------------
	/// <summary>
	/// 모델 리스트 열기
	/// </summary>
	//---------------------------------------------------------------
	public void OnClick_Open()
	{
		isListOpen = !isListOpen;

		string strText = string.Empty;

		if (isListOpen)
		{
			strText = "닫기";

			characterBg.SetActive(true);
		}
		else
		{
			strText = "모델 보기";

			characterBg.SetActive(false);
		}

		if (lbListOpen != null)
		{
			lbListOpen.text = strText;
		}
	}
	//---------------------------------------------------------------
	/// <summary>
	/// 캐릭터를 선택했을 때 정의
	/// </summary>
	/// <param name="Key"></param>
	//---------------------------------------------------------------
	public void OnClick_CharacterChange(string Key)
	{
		if (m_TestCardList.Count > 0)
		{
			string path = m_TestCardList[Key];
			GameObject obj = null;
			if (path.Length > 0)
			{
				obj = AssetLoader.LoadAsset<GameObject>(path, true, GameLoad.CachingType.Mortality_LoadStep);
			}

			if (uiUserSeletToggle.value)
			{
				if (select_User.obj != null)
				{
					Destroy(select_User.obj);
				}

				if (obj != null && objUser != null)
				{
					GameObject target_user = GameObject.Instantiate(obj);
					Transform tf_target_user = target_user.transform;
					tf_target_user.parent = objUser.transform;
					tf_target_user.localPosition = Vector3.zero;
					tf_target_user.localRotation = Quaternion.identity;
					tf_target_user.localScale = Vector3.one;
					
					select_User.obj = target_user;
					objUser.m_Ai.InitAi(); // 코스튬 변경
					
					SetMacanimIndex(Key, PlayerMecanim);
				}
			}

			if (uiEnemySelectToggle.value)
			{
				if (select_Enemy.obj != null)
				{
					Destroy(select_Enemy.obj);
				}

				if (obj != null && objEnemy != null)
				{
					GameObject target_enemy = GameObject.Instantiate(obj);
					Transform tf_target_enemy = target_enemy.transform;
					tf_target_enemy.parent = objEnemy.transform;
					tf_target_enemy.localPosition = Vector3.zero;
					tf_target_enemy.localRotation = Quaternion.identity;
					tf_target_enemy.localScale = Vector3.one;
					
					select_Enemy.obj = target_enemy;
					objEnemy.m_Ai.InitAi();
					
					SetMacanimIndex(Key, EnemyMecanim);
				}
			}
		}
	}
	//---------------------------------------------------------------
	public void SetModelSort()
	{
		btnCharacterList.Clear();
		btnNameList.Clear();
		
		foreach(var item in m_TestCardList)
		{
			GameObject obj = Instantiate(btnCharacter);
			if (obj != null)
			{
				AddItem(scrollview, gridCharacter, obj);
				Transform	tf = obj.transform;
				tf.localPosition = Vector3.zero;
				tf.localRotation = Quaternion.identity;
				tf.localScale = Vector3.one;
				
				UILabel _label = obj.GetComponentInChildren<UILabel>();
				if (_label != null)
				{
					_label.text = item.Key;
				}

				UIButton uiButton = obj.GetComponent<UIButton>();
				
				EventDelegate del = new EventDelegate(this, "OnClick_CharacterChange");
				del.parameters[0] = new EventDelegate.Parameter(item.Key);
				EventDelegate.Add(uiButton.onClick, del);

				btnCharacterList.Add(uiButton);
				btnNameList.Add(item.Key);
			}
		}
		
		btnCharacter.SetActive(false);
		
		if (gridCharacter != null)
		{
			gridCharacter.Reposition();
		}
		
		if (scrollview != null)
		{
			scrollview.ResetPosition();
		}
	}
	//---------------------------------------------------------------
	public void LoadModelList(NPlayer obj, selectCharacter select, SkillMecanim mecanim)
	{
		if (obj != null)
		{
			List<GameObject> oblist = new List<GameObject>();
			foreach(Transform curChild in obj.transform)
			{
				oblist.Add(curChild.gameObject);
			}
			
			for(int i = 0; i < oblist.Count; ++i)
			{
				if (oblist[i].activeSelf)
				{
					select.obj = oblist[i];
				}
				oblist[i].SetActive(false);
			}
			
			if (select.obj != null)
			{
				select.obj.SetActive(true);
				obj.m_Ai.InitAi();
				
				SetMacanimIndex(select.obj.name, mecanim);
			}

			oblist.Clear();
		}
	}
	//---------------------------------------------------------------
	/// <summary>
	/// 스크롤뷰 드래그 가능한 판때기를 생성한다.
	/// </summary>
	/// <param name="scrollView"></param>
	/// <param name="grid"></param>
	/// <param name="obj"></param>
	//---------------------------------------------------------------
	public void AddItem(UIScrollView scrollView, UIGrid grid, GameObject obj)
	{
		if (grid == null) return;
		if (obj == null) return;
		
		obj.transform.parent = grid.transform;
		obj.layer = grid.gameObject.layer;

		if (obj != null)
		{
			UIDragScrollView[] scrollViews = obj.GetComponentsInChildren<UIDragScrollView>();
			if (scrollViews != null)
			{
				foreach (var item in scrollViews)
				{
					item.scrollView = scrollView;
				}
			}
		}
	}
	//---------------------------------------------------------------
	public void OnChange_SelectUser()
	{
		uiUserSeletToggle.value = !uiUserSeletToggle.value;
	}
	//---------------------------------------------------------------
	public void OnChange_SelectEnemy()
	{		
		uiEnemySelectToggle.value = !uiEnemySelectToggle.value;
	}
	//---------------------------------------------------------------
	private void TestInit()
	{
		if (NDataManager.sm_Instance == null)
		{
			return;
		}
		
		m_TestCardList.Clear();

		foreach (var item in NDataManager.sm_Instance.DATA_CARD_MAP)
		{
			string Key = item.Value.GetCardNameNS()+"Lv"+item.Value.m_InitGrade;
			string Path = item.Value.GetModelPath();
			
			if (!m_TestCardList.ContainsKey(Key))
			{
				m_TestCardList.Add(Key, Path);
			}	
			else
			{
				Debug.Log("NSceneDebugSyncGui::duplicate " +Key);
			}
		}
		Debug.Log("TestInit()");
	}
	//---------------------------------------------------------------
	private void SetMacanimIndex(string name, SkillMecanim macanim)
	{
		NSkillData[] _skillList = null;
		
		macanim.Skill01.Clear();
		macanim.Skill02.Clear();
		
		if (m_TestCardList != null)
		{
			string path = string.Empty;
			if (m_TestCardList.TryGetValue(name, out path))
			{
				path = m_TestCardList[name];
				foreach (var item in NDataManager.sm_Instance.DATA_CARD_MAP)
				{
					if (item.Value.GetModelPath() == path)
					{
						_skillList = item.Value.m_ActiveSkillDatas;
						break;
					}
				}
				
				if (_skillList != null)
				{
					for (int j = 0; j < _skillList.Length; ++j)
					{
						if ((_skillList[j] == null) || (_skillList[j].m_MecanimList == null))
						{
							continue;
						}

						int[] _mecanimList = _skillList[j].m_MecanimList;
						
						for (int k = 0; k < _mecanimList.Length; ++k)
						{
							int val = _mecanimList[k];
							
							if (j == 0)
							{
								macanim.Skill01.Add(val);
							}
							else if (j == 1)
							{
								macanim.Skill02.Add(val);
							}
						}						
					}
				}
			}
		}
	}
	//---------------------------------------------------------------
	public void OnChange_Speed(int param)
	{
		if (uiTimeScaleSlider != null)
		{
			switch(param)
			{
				case 0: uiTimeScaleSlider.value = 0.25f; break;
				case 1: uiTimeScaleSlider.value = 0.5f; break;
				case 2: uiTimeScaleSlider.value = 0.65f; break;
				case 3: uiTimeScaleSlider.value = 0.8f; break;
				case 4: uiTimeScaleSlider.value = 1.0f; break;
			}

			fTimeScale = uiTimeScaleSlider.value * fTimeScaleMax;			
			uiTimeScaleLabel.text = string.Format("{0}", fTimeScale);
		}
	}
	//---------------------------------------------------------------
	public void OnClick_OpenOption()
	{
		ShowOption(true);
	}
	//---------------------------------------------------------------
	public void OnClick_CloseOption()
	{
		ShowOption(false);
	}
	//---------------------------------------------------------------
	public void ShowOption(bool bOpen)
	{
		if (btnOpenOption!=null)
		btnOpenOption.SetActive(! bOpen);

		if (objOption!=null)
		objOption.SetActive(bOpen);
	}
}
