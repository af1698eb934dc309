/*
 * Holds the day, friend and honor ranking tab toggles; only the day handler inspects a toggle,
 * checking that the first one is on.
 */
using UnityEngine;

public class NChallengeRankGui : MonoBehaviour 
{
	public UIToggle[] m_ToggleList;

	void Start()
	{
	}

	void Update()
	{
	}

	public void OnToggle_DayRank()
	{
		if (m_ToggleList != null && 0 < m_ToggleList.Length
			&& m_ToggleList[0] != null && m_ToggleList[0].value == true)
		{
			
		}
	}

	public void OnToggle_FriendRank()
	{
	}

	public void OnToggle_HonorRank()
	{
	}
};
