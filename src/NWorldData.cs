/*
 * Describes one world and its chapters, with chapter lookup by number and the localized world
 * name.
 */
using System;
using System.Collections.Generic ;

public class NWorldData
{
	public Int32 m_WorldIndex ;
	public string m_WorldName ;
	public bool m_LockWorkd;
	
	public List <NChapterData> m_ChapterList = new List <NChapterData>() ;

	/// <summary>
	/// Returns the first non-null chapter with a matching number, or null.
	/// </summary>
	public NChapterData FindContainChapter ( Int32 chapter ) 
	{ 
		foreach (NChapterData data in m_ChapterList) 
		{
			if ( data != null && data.m_Chapter == chapter ) 
				return data ;
		}
		return null ; 
	}

	public string GetWorldName()
	{
		return NUtil.Localize( m_WorldName );
	}

} ;
