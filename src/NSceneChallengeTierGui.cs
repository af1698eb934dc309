/*
 * Holds a label that shows a given tier name; with no label, UpdateTier does nothing.
 */
using UnityEngine;

public class NSceneChallengeTierGui : MonoBehaviour
{
	#region Member Variables
	public UILabel m_TxTierName;
	#endregion

	#region Init Functions
	#endregion

	#region Update
	public void UpdateTier(string tier)
	{
		if(m_TxTierName!=null)
			m_TxTierName.text = tier;
	}
	#endregion

	#region ETC Methods
	#endregion
}
