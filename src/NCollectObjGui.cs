/*
 * Draws one slot of a collection row: either a required card, shown as owned or not, or a job icon
 * whose sprite is named after the job and drawn gray while unmet.
 */
using UnityEngine;

public class NCollectObjGui : MonoBehaviour {
	//-------------------------

	public NUpdateCardInstInfo m_UpdateCard;
	public UISprite m_UpdateJob;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateGui(NCardData card, NJobType job, bool IsOpen)
	{
		if (m_UpdateCard != null)
		{
			bool bActive = (card != null);
			m_UpdateCard.gameObject.SetActive(bActive);
			if (bActive)
			{
                m_UpdateCard.SetExistCard(IsOpen);
                m_UpdateCard.Card_Inst = new NCardInstance(card);
			}
		}
		if(m_UpdateJob != null)
		{
			// None and Max are what card slots pass, so the job icon is hidden for them.
			bool bActive = !(job == NJobType.None || job == NJobType.Max);
			m_UpdateJob.gameObject.SetActive(bActive);
			if(bActive)
			{
                m_UpdateJob.color = (IsOpen)? Color.white: Color.gray;
				m_UpdateJob.spriteName = string.Format("JobType_{0}", job);
			}
		}
	}
}
