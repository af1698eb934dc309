using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One node of the recipe tree: its material, a table holding the materials it is made from, and
/// the link lines to its parent and children.
/// </summary>
public class NItemCombineMaterialGui : MonoBehaviour
{
	public NItemCombineData.NItemCombineMaterialData m_ItemCombineMatData = null;

	public UITable m_Table = null;
	public UISprite m_UpLink = null;
	public UISprite m_DownLink = null;
	public UISprite m_SideLink = null;

	/// <summary>
	/// Shows the down link only over children, stretches the side link from the first child to the
	/// last, and does the same for every child below.
	/// </summary>
	public void UpdateLinkSprite()
	{
		List<NItemCombineMaterialGui> children = new List<NItemCombineMaterialGui>();
		if (m_Table != null)
		{
			foreach (Transform child in m_Table.GetChildList())
			{
				NItemCombineMaterialGui icm = child.GetComponent<NItemCombineMaterialGui>();
				if (icm != null)
					children.Add(icm);
			}
		}

		if (m_DownLink != null)
			m_DownLink.gameObject.SetActive(children.Count > 0);

		if (m_SideLink != null)
		{
			m_SideLink.gameObject.SetActive(children.Count > 1);
			if (children.Count > 1)
			{
				Transform parent = m_SideLink.transform.parent;
				float left = parent.InverseTransformPoint(children[0].transform.position).x;
				float right = parent.InverseTransformPoint(children[children.Count - 1].transform.position).x;
				Vector3 pos = m_SideLink.transform.localPosition;
				pos.x = (left + right) * 0.5f;
				m_SideLink.transform.localPosition = pos;
				m_SideLink.width = Mathf.RoundToInt(right - left);
			}
		}

		foreach (NItemCombineMaterialGui icm in children)
		{
			if (icm.m_UpLink != null)
				icm.m_UpLink.gameObject.SetActive(true);
			icm.UpdateLinkSprite();
		}
	}
}
