/*
 * Plain data holder for a book view: a sort index and four integer lists, each starting empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class NBookInfoData
{
	public int m_Index; //책을 보기 위한 Sort
	public List<int> m_King = new List<int>();//코드명
	public List<int> m_Executor = new List<int>();
	public List<int> m_Epic = new List<int>();
	public List<int> m_Normal = new List<int>();
}
