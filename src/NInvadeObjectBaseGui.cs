/*
 * Fills one battle log row from an NInvadeBattleLogInfo. Assigning a non-null entry through
 * INVADE_LOGINFO starts Load_Gui, and Start runs it again, so a row set before Start is filled
 * twice with the same result. Load_Gui never yields before finishing, so every label is set in its
 * first step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NInvadeObjectBaseGui : MonoBehaviour 
{	
	[HideInInspector] public NInvadeBattleLogInfo m_loginfo = null;				// 전투기록차트

	public UILabel    m_TxUserName;
	public UILabel    m_TxUserLevel;
	public UILabel    m_TxUserHonor;
	public UILabel    m_TxUserGold;
	public UILabel    m_TxTime;
	public UILabel    m_TxAorD;
	public UIButton   m_BtnRevenge;
	public UIButton   m_BtnReplay;
    public GameObject[] m_GradeSprites;

	// setter getter 
	public NInvadeBattleLogInfo INVADE_LOGINFO { get { return m_loginfo; } 
                                                   set{ m_loginfo = value;
                                                    if( m_loginfo != null )
                                                        StartCoroutine( Load_Gui () );
                                                   }   
                                                 }

	// Use this for initialization
	void Start () 
	{
       StartCoroutine( Load_Gui () );
	}
	
    IEnumerator Load_Gui()
    {
          if( m_loginfo == null )
        	  yield break;

          // An entry counts as an attack only when attack is exactly 1 and as a success only when
          // clear_step is 3. Anything else is shown as a defence or as a failure, and failure text
          // is colored.
          bool bAttack = false;
          if( m_loginfo.attack == 1 )
            bAttack = true;

	      int clearStep    = m_loginfo.clear_step;       // 클리어 단계 (0 / 1 / 2 / 3) 

          bool bClear = false;
          if( clearStep == 3 )
              bClear = true;

          if( m_TxUserName )
          {
              m_TxUserName.text = m_loginfo.enemy_nick_name;
          }

          if( m_TxUserLevel )
          {
              int userLevel = 1; 
              // An experience of 0 shows level 1 without consulting the level table.
              if( m_loginfo.enemy_user_exp != 0 )
              {
                  userLevel = NDataManager.GetUserLevel( (int)m_loginfo.enemy_user_exp );
              }

              m_TxUserLevel.text = userLevel.ToString();
          }
      

          if( m_TxUserHonor )
          {
              int point = m_loginfo.get_point;
              string str = point.ToString(); 
              // On defence rows the value is negated and wrapped in color markup, so a get_point
              // of 15 shows as -15.
              if( !bAttack )
              {
                  point *= -1;
                  str = "[ff1212]" + point.ToString() + "[-]";
              }
              m_TxUserHonor.text = str;
          }

          if( m_TxUserGold )
          {
              int gold = m_loginfo.get_gold;
              string str = gold.ToString(); 
              if( !bAttack )
              {
                  gold *= -1;
                  str = "[ff1212]" + gold.ToString() + "[-]";
              }
              m_TxUserGold.text = str;
          }

          if( m_TxTime )
          {
              m_TxTime.text = m_loginfo.battle_time.ToString();
          }
          

          if( m_TxAorD )
          {
              string str = NUtil.Localize( "Armor" );

              if( bAttack )
              {
                  str = NUtil.Localize( "공격" );                  
              }
              
              if( bClear )
              {
                  str = str + " " + NUtil.Localize( "성공" );
              }
              else
              {
                  str = str + " " + NUtil.Localize( "실패" );

                  string colorStr = "[ff1212]" + str + "[-]";
                  str = colorStr;
              }
              
              m_TxAorD.text = str;
          }

          if( m_BtnRevenge )
          {          
			  // The revenge button appears only on rows where the player defended; replay is
			  // disabled on every row.
			  m_BtnRevenge.gameObject.SetActive(!bAttack);
          }

	      if( m_BtnReplay )
	      {
		      m_BtnReplay.isEnabled = false;
	      }


        // 성공갯수 설정 
        if( m_GradeSprites != null)
        {
            for( int i = 0; i < m_GradeSprites.Length; i++)
            {
                bool bSetGrade = false;
                // The first clear_step sprites are switched on and the rest off. With clear_step 2
                // and three sprites, sprites 0 and 1 show and sprite 2 is hidden.
                if( clearStep > i )
                    bSetGrade = true;                
                
                if( m_GradeSprites[i] != null )
                    m_GradeSprites[i].SetActive( bSetGrade );
            }
        }

        yield break;
    }
	
	public void OnClick_Revenge()
	{
	}
	
	public void OnClick_Replay()
	{
	}
}
