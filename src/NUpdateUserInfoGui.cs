/*
 * Shows the current user's nickname, level, master card image, castle level and experience
 * progress. Start calls UpdateGui once, reading from the NUserInstance.sm_Instance singleton, and
 * other code can call UpdateGui again to refresh. Nickname and level text can also be written
 * directly through the write-only properties, and each widget is skipped when unassigned.
 */
using UnityEngine;

public class NUpdateUserInfoGui : MonoBehaviour {

    public UILabel m_TxNickName;	//사용자 닉네임
    public UILabel m_TxLevel;	//사용자 레벨
    //성 
    public UISlider m_SliderCastlePoint;	//사용자 성수
    public UILabel m_TxCastleLevel;     //사용자 성레벨 
    //사용자 레벨//
    public UISlider m_SliderUserLevel; //사용자 레벨 경험치
    public UILabel m_LabelUserExpPercent;
    public UISprite m_MasterCard;

    //외부에서 값을 바로 얻기 초기화 하기 위한 함수 
	public string UserNickName { 
		set 
		{
			if(m_TxNickName != null)
				m_TxNickName.text = value;
		} 
	}
	
	public string UserLevel { 
		set 
		{
			if(m_TxLevel != null)
				m_TxLevel.text = value;
		} 
	}

    private void Start()
    {
        UpdateGui();
    }

    public void UpdateGui()
    {
        // The card image changes only when a master card with data exists; otherwise the previous
        // sprite stays.
        if (m_MasterCard != null && NUserInstance.sm_Instance.MasterCardInst != null && NUserInstance.sm_Instance.MasterCardInst.m_CardData != null)
        {
            m_MasterCard.atlas = NUserInstance.sm_Instance.MasterCardInst.GetCardAtlas();
            m_MasterCard.spriteName = NUserInstance.sm_Instance.MasterCardInst.GetCardSpriteName();   
        }

        //성 수치 넣기
        // 성 수치 연산 
        int userCastle = 1;
        if (m_SliderCastlePoint)
        {
            int zeroExp = 0;
            if (userCastle > 1)
            {
                zeroExp = 0;
            }

            int nextExp = 0;
            int progress = 0;

            float ratio = 0.0f;
            if (progress > 0)
            {
                int need = (nextExp - zeroExp);
                ratio = progress / (float)need;
            }
            m_SliderCastlePoint.value = ratio;
        }

        //유저 레벨 수치 넣기
        if (m_SliderUserLevel != null)
        {
            int userLevel = 0;
            if (NUserInstance.sm_Instance != null)
                userLevel = NUserInstance.sm_Instance.UserLevel;

            // Below the level cap the slider shows progress inside the current level: (exp -
            // threshold(level)) / (threshold(level+1) - threshold(level)), with level 1 using 0 as
            // its base. Thresholds 1000 and 1500 with 1250 exp give 250 / 500 = 0.5, and progress
            // of zero or less gives 0.
            if (userLevel < NConstantsCS.Restriction.MaxUserLevel)
            {
                int stack_exp = System.Convert.ToInt32(NUserInstance.sm_Instance.BaseInfo.user_exp);

                int zeroExp = 0;
                if (userLevel > 1)
                {
                    zeroExp = NDataManager.GetUserLevelExp(userLevel);
                }
                int nextExp = NDataManager.GetUserLevelExp(userLevel + 1);
                int progress = stack_exp - zeroExp;

                float ratio = 0.0f;
                if (progress > 0)
                {
                    int need = (nextExp - zeroExp);
                    ratio = progress / (float)need;
                }
                m_SliderUserLevel.value = ratio;

                if (m_LabelUserExpPercent != null)
                {
                    // Truncates to two decimals: ratio 0.123456 becomes 1234, then 12.34, shown as
                    // "12.34%".
                    int curPercent = (int)(ratio * 10000.0f);
                    float convPercent = curPercent / 100.0f;
                    m_LabelUserExpPercent.text = convPercent.ToString() + "%";
                }
            }
            else
            {
                // At or above MaxUserLevel the bar is full and the label reads "Max".
                m_SliderUserLevel.value = 1.0f;
                if (m_LabelUserExpPercent != null)
                    m_LabelUserExpPercent.text = "Max";
            }
            

        }


        if(m_TxCastleLevel)
            m_TxCastleLevel.text = userCastle.ToString();

    }
}
