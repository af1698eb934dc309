/*
 * Holds quest info entries and the camera position and target objects.
 */
using UnityEngine;


public class NQuestWorldMap : MonoBehaviour
{

	public NQuestInfoGui[]		m_QuestInfoList;

	public GameObject m_CamPos;
	public GameObject m_CamTar;
		
	void Start ()
	{
		
	}
		
	void Update ()
	{
		
	}
	
	
}
