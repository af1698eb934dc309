/*
 * Drives a staged rune roulette. It tracks the current step, highlights that step's sprite and
 * opens the step's purchase dialog. It also lays out a shuffled board of target, decoy and empty
 * runes, spins the board toward a slot chosen by the result code, then grants rewards and moves
 * the step. m_SuccessCode carries the round state: -1 is idle and lets clicks through, while 0, 1
 * and 2 choose the failure, success and keep paths. OnFinish_TarRunePresent reads the m_ToRuneList
 * built by StartRuneRoulette, so it depends on that board being current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NRuneRoulette : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. NPanelRuneRouletteDlg reads prices and writes
    /// m_SuccessCode through it.
    /// </summary>
    public static NRuneRoulette sm_Instance = null;

    public UISprite[] m_RouletteSprites;
    /// <summary>
    /// Round state. -1 is idle; 0 is failure, 1 is success and 2 is keep, and these pick the spin
    /// target and the result dialog. The purchase dialog sets -2. Any value but -1 blocks
    /// OnClick_Roulette, and StartRuneRoulette refuses negative values.
    /// </summary>
    [HideInInspector]
    public int m_SuccessCode = -1;

    public string   m_SelectSpriteName;
    public string   m_UnSelectSpriteName;

    /// <summary>
    /// Indexed by rune number. A board entry picks its name here, and negative or out-of-range
    /// entries use m_VoidRuneSpriteName instead.
    /// </summary>
    public string[]         m_RuneSpriteNames;
    public string           m_VoidRuneSpriteName;
    /// <summary>
    /// Board slots. Their count sets the angle per slot (360 / Length) and how many empty runes are
    /// added.
    /// </summary>
    public UISprite[]       m_RuneSprites;
    public TweenRotation    m_RuneRotation;

    public UISprite         m_RuneTarSprites;
    public TweenAlpha       m_RuneTarAlpha;
    public TweenScale       m_RuneTarScale;

    public string           m_RuneRouletteDlgPath;
    public string           m_RuneRouletteItemPath;
    public string           m_RuneRouletteCardPath;
    public string           m_RouletteSuccessPath;
    public string           m_RouletteTryPath;
    public string           m_RouletteFailedPath;

    public UIGrid           m_RuneRouletteGrid;


    public AudioClip        m_TarRuneAudio;
    public AudioClip        m_RuneCircleRotAudio;

    #region Local_Values
    /// <summary>
    /// Current 0-based step. It chooses the highlighted sprite, the price and the rune layout,
    /// rises on success and falls on failure.
    /// </summary>
    private int m_RouletteStep;
    /// <summary>
    /// Target rune index for the round, chosen at random in StartRuneRoulette; -1 before the first
    /// round.
    /// </summary>
    private int m_SuccessRuneIdx = -1;
    /// <summary>
    /// Shuffled board: slot i holds a rune index or -1 for empty. It is rebuilt each round and read
    /// when aiming the spin.
    /// </summary>
    private List<int> m_ToRuneList = new List<int>();

    /// <summary>
    /// Rewards shown and granted when a round finishes, each only if its guid is non-empty. Both
    /// are cleared at the end of the round.
    /// </summary>
    NItemInstance   m_ItemInst = null;
    NCardInstance   m_CardInst = null;
    #endregion
    private void Awake()
    {
        sm_Instance = this;
    }

    void Start()
    {
        // A fresh panel starts at step 0 with the board and target hidden until a round starts.
        m_RouletteStep = 0;

        ShowTargetRune(false);
        ShowRuneSprites(false);

        InitRouletteSpriteList();
    }

    protected void OnDestroy()
    {
        sm_Instance = null;
    }

    void Update()
    {
	
    }

    /// <summary>
    /// 룬 룰렛 OnClick - 각 OnClick은 m_RouletteSprites배열의 인덱스에 자기 값을 + 해줘서 호출해준다.
    /// + 1이 되는 이유는 배열은 0부터 시작하지만, 첫 번째가 0으로 보이기에 실재 배열 방문시에는 - 1을 해준다. 
    /// </summary>
    /// <param name="idx"></param>
    public void OnClick_Roulette(int idx)
    {
        // While a round is pending, m_SuccessCode is -2 or a result code, and clicks are ignored
        // until OnFinish_RuneRoulettePresent resets it.
        if (m_SuccessCode != -1)
            return;

        // idx is 1-based, so step 0 matches idx 1. Only the current step opens the purchase
        // dialog, which is given the step so it shows that step's price.
        if (m_RouletteStep == idx - 1)
        {
            if (NShopManager.sm_Instance != null && string.IsNullOrEmpty(m_RuneRouletteDlgPath) == false)
            {
                GameObject gameObj = NShopManager.sm_Instance.PushDialog(m_RuneRouletteDlgPath, GameLoad.CachingType.Mortality_LoadStep);
                if (gameObj != null)
                {
                    NPanelRuneRouletteDlg panelRouletteDlg = gameObj.GetComponent<NPanelRuneRouletteDlg>();
                    if (panelRouletteDlg != null)
                    {
                        panelRouletteDlg.UpdateRouletteDlg(m_RouletteStep);
                    }
                }
            }
        }
        else if(m_RouletteStep < idx - 1)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("이전단계룬룰렛필요"), null, string.Empty);
        }
        else
        {
            // An earlier step than the current one was clicked.
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("상급단계룬룰렛도전가능"), null, string.Empty);
        }
    }

    /// <summary>
    /// Rune 정보 Toggle 설정
    /// </summary>
    /// <param name="idx"></param>
    public void OnClick_SetToggle(int idx)
    {

    }
    /// <summary>
    /// 타겟 룬을 보여주고, 회전 애니메이션 TweenRotation의 m_Factor 을 0으로 초기화한다.
    /// </summary>
    public void OnFinish_TarRunePresent()
    {
        if(m_RuneRotation != null)
        {
            // The rotation tween is rewound to factor 0 so it plays again from the start toward
            // the new end angle.
            m_RuneRotation.enabled = true;
            m_RuneRotation.tweenFactor = 0f;

            float rotationUnit = 0f;
            if(m_RuneSprites != null && m_RuneSprites.Length > 0)
            {
                // Degrees per slot; for example, 8 rune sprites give 45. With no sprites the angle
                // per slot stays 0.
                rotationUnit = 360f / m_RuneSprites.Length;
            }

            int squaresNum = 0;

            // 성공(1):여러개의 성공룬중에 첫번째 걸 기준으로 회전 방향을 결정.
            // 유지(2):속임수 룬 스프라이트를 기준으로 회전 방향을 결정.
            // 실패(0):실패룬 스프라이트를 기준으로 회전 방향을 결정.
            switch(m_SuccessCode)
            {
                case 0:
                    {
                        // Failure aims at the first empty slot (-1). With no empty slot,
                        // squaresNum stays 0.
                        for (int i = 0; i < m_ToRuneList.Count; ++i)
                        {
                            if (m_ToRuneList[i] == -1)
                            {
                                squaresNum = i;
                                break;
                            }
                        }
                    }
                    break;
                case 1:
                    {

                        // Success aims at the first slot holding the target rune.
                        for (int i = 0; i < m_ToRuneList.Count; ++i)
                        {
                            if (m_ToRuneList[i] == m_SuccessRuneIdx)
                            {
                                squaresNum = i;
                                break;
                            }
                        }

                    }
                    break;
                case 2:
                    {
                        // Keep aims at the first slot holding a rune index above 0 that is not the
                        // target.
                        for(int i = 0; i < m_ToRuneList.Count; ++i)
                        {
                            if(m_ToRuneList[i] > 0 && m_ToRuneList[i] != m_SuccessRuneIdx)
                            {
                                squaresNum = i;
                                break;
                            }
                        }
                    }
                    break;
            }
            // Two full turns plus the slot offset. With 8 slots and squaresNum 3 this gives 720 +
            // 3 * 45 = 855 degrees. A code other than 0, 1 or 2 leaves squaresNum 0, so the end
            // angle is 720.
            float rot = 720 + (squaresNum * rotationUnit);
            m_RuneRotation.to = new Vector3(0, 0, rot);
        }

        if(!!NAudioManager.sm_Instance)
        {
            if(m_RuneCircleRotAudio != null)
                NAudioManager.sm_Instance.Play(m_RuneCircleRotAudio, null, name);
        }
    }

    /// <summary>
	/// 타겟 룬 보여주고, 회전 애니메이션 종료 후 호출 -= 여기서 모달창의 보여주고 숨김이 결정된다.
	/// </summary>
    public void OnFinish_RuneRoulettePresent()
    {
        Debug.Log("ClosePopupNoTouchBox - OnFinish_RuneRoulettePresent");
        // Closes the touch blocker that StartRuneRoulette opened for the round.
        NPopupNoTouchBox.ClosePopupNoTouchBox();

        if (m_SuccessCode == 1)						// 룬 룰렛 결과 성공(ENUM 설정값 - ROULLETTE_RESULT_TYPE)
        {
            // Success raises the step, capped at m_RouletteSprites.Length. At that cap no sprite
            // index equals the step, so InitRouletteSpriteList highlights none.
            m_RouletteStep++;
			
			if(m_RouletteStep > m_RouletteSprites.Length)
			{
				m_RouletteStep = m_RouletteSprites.Length;
            }

			InitRouletteSpriteList();
        }
        else if (m_SuccessCode == 0)				// 룬 룰렛 결과 실패(ENUM 설정값 - ROULLETTE_RESULT_TYPE)
        {
            // Failure lowers the step, but not below 0. Code 2 leaves the step unchanged.
            m_RouletteStep--;
            if (m_RouletteStep < 0)
            {
                m_RouletteStep = 0;
            }

            InitRouletteSpriteList();
        }

        if(m_RuneRouletteGrid != null)
        {
			// An item reward gets a grid entry built from m_RuneRouletteItemPath that shows the
			// instance. With a session, it is also added to NItemInven.
			if (m_ItemInst != null && string.IsNullOrEmpty(m_ItemInst.m_ItemGuid) == false)
			{
				GameObject itemObj = AssetLoader.LoadAsset<GameObject>(m_RuneRouletteItemPath, true, GameLoad.CachingType.Mortality_LoadStep);
				if(itemObj != null)
				{
					GameObject newItem = NGuiBase.AddChild(m_RuneRouletteGrid.gameObject, itemObj, false);
					if (newItem != null)
					{
						NUpdateItemInfo updateItemInfo = newItem.GetComponent<NUpdateItemInfo>();
						if (updateItemInfo != null)
						{
							updateItemInfo.Item_Inst = m_ItemInst;
						}
					}
				}

                if (NSession.sm_Session != null)
                    NItemInven.sm_Instance.AddItemInst(m_ItemInst);
			}

            // A card reward is handled the same way with m_RuneRouletteCardPath, and with a
            // session it joins the troop in NCardTroopInven.
            if (m_CardInst != null && string.IsNullOrEmpty(m_CardInst.m_CardGuid) == false)
            {
                GameObject cardObj = AssetLoader.LoadAsset<GameObject>(m_RuneRouletteCardPath, true, GameLoad.CachingType.Mortality_LoadStep);
                if (cardObj != null)
                {
                    GameObject newCard = NGuiBase.AddChild(m_RuneRouletteGrid.gameObject, cardObj, false);
                    if (newCard != null)
                    {
                        NUpdateCardInstInfo updateCardInfo = newCard.GetComponent<NUpdateCardInstInfo>();
                        if (updateCardInfo != null)
                        {
                            updateCardInfo.Card_Inst = m_CardInst;
                        }
                    }
                }

                if (NSession.sm_Session != null)
                    NCardTroopInven.sm_Instance.TroopDic.TroopJoin(m_CardInst);
            }

			// Repositions the grid so any new reward entries are laid out.
			m_RuneRouletteGrid.Reposition();
        }

        // One result dialog is pushed per code; other codes push none.
        switch(m_SuccessCode)
        {
            case 0:
                {
                    if (!!NShopManager.sm_Instance)
                    {
                        NShopManager.sm_Instance.PushDialog(m_RouletteFailedPath, GameLoad.CachingType.Mortality_LoadStep);
                    }
                }
                break;
            case 1:
                {
                    if (!!NShopManager.sm_Instance)
                    {
                        NShopManager.sm_Instance.PushDialog(m_RouletteSuccessPath, GameLoad.CachingType.Mortality_LoadStep);
                    }
                }

                break;
            case 2:
                {
                    if (!!NShopManager.sm_Instance)
                    {
                        NShopManager.sm_Instance.PushDialog(m_RouletteTryPath, GameLoad.CachingType.Mortality_LoadStep);
                    }
                }
                
                break;       
        }
        
        // Back to idle so OnClick_Roulette accepts clicks again. The rewards are cleared so the
        // next finish does not grant them again.
        m_SuccessCode = -1;

        m_ItemInst = null;
        m_CardInst = null;
    }

    /// <summary>
	/// 룬 룰렛 단계 설정
	/// </summary>
    private void InitRouletteSpriteList()
    {
        if (m_RouletteSprites != null)
        {
            // Only the sprite at m_RouletteStep gets the selected name; every other non-null
            // sprite gets the unselected one.
            for(int idx = 0; idx < m_RouletteSprites.Length; ++idx)
            {
                if(m_RouletteSprites[idx] == null)
                    continue;

                if(idx == m_RouletteStep)
                {
                    m_RouletteSprites[idx].spriteName = m_SelectSpriteName;
                }
                else
                {
                    m_RouletteSprites[idx].spriteName = m_UnSelectSpriteName;
                }
            }
        }
    }

    /// <summary>
    /// Hides or shows the target rune's object; a null target is ignored.
    /// </summary>
    private void ShowTargetRune(bool show)
    {
        if(m_RuneTarSprites != null)
        {
            m_RuneTarSprites.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Hides or shows every board slot object; null slots are skipped.
    /// </summary>
    private void ShowRuneSprites(bool show)
    {
        if(m_RuneSprites != null)
        {
            foreach(UISprite tmpsprite in m_RuneSprites)
            {
                if(tmpsprite == null)
                    continue;

                tmpsprite.gameObject.SetActive(show);
            }
        }
    }

    public int GetRuneRoulettePrice(int rouletteStep)
    {
        int n_price = 0;

        // Steps 0 to 4 cost 20, 25, 40, 55 and 70. Any other step returns 0, which the purchase
        // dialog treats as invalid and closes on.
        switch (rouletteStep)
        {
            case 0:
                {
                    n_price = 20;
                }
                break;
            case 1:
                {
                    n_price = 25;
                }
                break;
            case 2:
                {
                    n_price = 40;
                }
                break;
            case 3:
                {
                    n_price = 55;
                }
                break;
            case 4:
                {
                    n_price = 70;
                }
                break;
        }

        return n_price;
    }

    /// <summary>
    /// Recv 패킷처리
    /// </summary>
    /// <param name="resultObject"></param>
    public void OnRecvRuneRoulette(WebPacket.RuneRoulett resultObject)
    {
    }

    /// <summary>
    /// 룬 룰렛을 시작하고, 결과 슬롯들에 대한 룬 스프라이트를 설정한다.
	/// </summary>
    private void StartRuneRoulette()
    {
		// The touch blocker opens before the checks below, so each early return closes it again;
		// otherwise OnFinish_RuneRoulettePresent closes it.
		NPopupNoTouchBox.OpenPopupNoTouchBox(false);

        // A result code of 0 or more must be set before this call; the board's layout depends on
        // it only through OnFinish_TarRunePresent.
        if(m_SuccessCode < 0)
        {
            Debug.Log("StartRuneRoulette::successCode is -1.");
            NPopupNoTouchBox.ClosePopupNoTouchBox();
            return;
        }

        if(m_RuneSprites == null)
        {
            Debug.Log("StartRuneRoulette::runeSprites is empty.");
            NPopupNoTouchBox.ClosePopupNoTouchBox();
            return;
        }

        if(m_RuneSpriteNames == null)
        {
            Debug.Log("StartRuneRoulette::m_RuneSpriteNames is empty.");
            NPopupNoTouchBox.ClosePopupNoTouchBox();
            return;
        }

        // Each step fixes how many target copies and decoys the board gets; for example, step 1
        // adds 4 targets and 3 decoys.
        int loopCount = 0;                          // 진짜 룬 인덱스
        int switchCount = 0;                        // 속임수 룬 갯수.

        #region ~06_Notes.txt~
        // (정해진) 0 단계 : 6개 룬 표시
        //                 : 4개 선택 가능
        //                 : 성공시 해당 룬 획득

        // (정해진) 1 단계 : 4개 룬 표시
        //                 : 3개 선택 가능
        //                 : 성공시 해당 룬 획득

        // (정해진) 2 단계 : 3개 룬 표시
        //                 : 3개 선택 가능
        //                 : 성공시 해당 룬 획득

        // (정해진) 3 단계 : 3개 룬 표시
        //                 : 1개 선택 가능
        //                 : 성공시 해당 룬 획득

        // (정해진) 4 단계 : 2개 표시

        // Switch Logic                                 
        #endregion
        switch (m_RouletteStep)
        {
            case 0:
                {
                    loopCount = 6;
                    switchCount = 4;
                }
                break;
            case 1:
                {
                    loopCount = 4;
                    switchCount = 3;
                }
                break;
            case 2:
                {
                    loopCount = 3;
                    switchCount = 3;
                }
                break;
            case 3:
                {
                    loopCount = 1;
                    switchCount = 3;
                }
                break;
            case 4:
                {
                    loopCount = 0;
                    switchCount = 2;
                }
                break;
            // A step outside 0 to 4 builds no board and releases the touch blocker.
            default:
                {
                    Debug.Log("StartRuneRouletteL::m_RouletteStep(" + m_RouletteStep.ToString() + ")");
                    NPopupNoTouchBox.ClosePopupNoTouchBox();
                    return;
                }
        }

        // 원하고자 하는 룬의 값을 결정
        m_SuccessRuneIdx = UnityEngine.Random.Range(0, m_RuneSpriteNames.Length);

        // runeList gathers targets, then decoys, then empties, in that order, before the shuffle.
        List<int> runeList = new List<int>();
        m_ToRuneList.Clear();

        // 첫 번쨰 for문 : 실제 진짜 룬 갯수 판별 루프. - 위에서 결정된 runeSpriteNames.Length에서 loopCount를 결정.
        for (int i = 0; i < loopCount; ++i)
        {
            runeList.Add(m_SuccessRuneIdx); // 실제 성공 룬
        }

        // 두 번째 for문 : 뽑아야 할 속임수 룬 선정 및 뽑힌 진짜 룬 제외.
        for (int i = 0; i < switchCount; ++i)
        {
            // Decoys use indices 0 to switchCount-1, with the target's own index swapped for the
            // one before it, wrapping to the last name. For example, target 0 with 3 decoys and 5
            // names gives 4, 1 and 2.
            int idx = i;
            if (idx == m_SuccessRuneIdx)
            {
                if(m_SuccessRuneIdx > 0)
                {
                    idx = m_SuccessRuneIdx - 1;
                }
                else
                {
                    idx = m_RuneSpriteNames.Length - 1;
                }
            }

            runeList.Add(idx);
        }
		
		// 빈 Rune 추가
		int voidCount = m_RuneSprites.Length - (loopCount + switchCount);
		// Empty runes fill the remaining slots. With 8 sprites at step 1, 8 - 7 leaves 1 empty. At
		// step 0, 10 runes exceed 8 slots, so no empties are added and the list is longer than the
		// board.
		if(voidCount < 0)
		{
			voidCount = 0;
		}
		
		for(int i = 0; i < voidCount; ++i)
		{
			runeList.Add( -1 );
		}

        // 정해진 Rune List를 랜덤 순으로 섞는 Loop
        while(runeList.Count > 0)
        {
            // Drawing a random remaining entry each pass moves every entry into m_ToRuneList in
            // random order.
            int idx = UnityEngine.Random.Range(0, runeList.Count);
            
            m_ToRuneList.Add(runeList[idx]);
            runeList.RemoveAt(idx);
        }

        // 룬 스프라이트 보이게
        ShowRuneSprites(true);

        // 룬 스프라이트들을 돌림.
        for(int i = 0; i < m_RuneSprites.Length; ++i)
        {
            UISprite runeSprite = m_RuneSprites[i];

            if(runeSprite == null)
                continue;

            int curRune = -1;
            // A slot past the end of the list stays empty (-1). List entries past the sprite count
            // are never shown.
            if (i < m_ToRuneList.Count)
            {
                curRune = m_ToRuneList[i];
            }

            // 보여줘야할 룬 스프라이트로 셋팅.
            if( curRune < 0) // void Sprite
            {
                runeSprite.spriteName = m_VoidRuneSpriteName;
            }
            else if(curRune < m_RuneSpriteNames.Length) // 특정 Sprite
            {
                runeSprite.spriteName = m_RuneSpriteNames[curRune];
            }
            else // void Sprite
            {
                runeSprite.spriteName = m_VoidRuneSpriteName;
            }

            // 원래 크기로 복귀시킴.
            TweenScale ts = runeSprite.gameObject.GetComponent<TweenScale>();
            if(ts != null)
            {
                // Each slot's scale tween is rewound so it replays every round.
                ts.enabled = true;
                ts.tweenFactor = 0f;
            }
        }

        // 타겟용 Sprite 보이게 하자.
        ShowTargetRune(true);

        // 타겟 룬 스프라이트 Alpha값 변화 초기화
        if(m_RuneTarAlpha != null)
        {
            // The target's alpha tween is rewound so it replays from the start.
            m_RuneTarAlpha.enabled = true;
            m_RuneTarAlpha.tweenFactor = 0f;
        }

        // 타겟 룬 스프라이트 Scale값 변화 초기화
        if(m_RuneTarScale != null)
        {
            // The target's scale tween is rewound so it replays from the start.
            m_RuneTarScale.enabled = true;
            m_RuneTarScale.tweenFactor = 0f;
        }
				
		// 타겟용 Sprite 값을 셋팅해주자.
		if(m_RuneTarSprites != null)
		{
			// The target shows its own rune's sprite, or the void sprite when that name is empty.
			if(string.IsNullOrEmpty(m_RuneSpriteNames[m_SuccessRuneIdx]) == false)
			{
	            m_RuneTarSprites.spriteName = m_RuneSpriteNames[m_SuccessRuneIdx];
			}
			else
			{
				m_RuneTarSprites.spriteName = m_VoidRuneSpriteName;
			}
		}
        
        if (!!NAudioManager.sm_Instance)
        {
            if(m_TarRuneAudio != null)
                NAudioManager.sm_Instance.Play(m_TarRuneAudio, null, name);
        }
	}
};
