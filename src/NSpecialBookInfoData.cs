using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A special book page; m_Show controls whether it is listed.
/// </summary>
public class NSpecialBookInfoData
{
	public int m_Index; //책을 보기 위한 Sort
	public string titleNS;
	public bool m_Show;
	public List<int> m_Special = new List<int>();
}
