/*
 * Describes the text for one detail type: a title key, plus target and description key lists
 * indexed by achievement method. 1-based override lists swap in a different method and format.
 * Lookups outside a list return an empty string or null, so callers can pass unchecked values.
 */
using System;
using System.Collections.Generic ;

public class NAchieveDetailData
{
	public NAchieveDetailType m_DetailType ;			

	public string m_DetailTitleNs = string.Empty ;
	
	public List<string> m_TargetNs	= new List<string> () ;		
	public List<string> m_DescNs	= new List<string> () ;		

	public class OverrideFormat
	{
		public NAchieveMethod method;
		public string desc ;
	}
	public List<OverrideFormat> m_OverrideTarget	= new List<OverrideFormat> () ;
	public List<OverrideFormat> m_OverrideDesc		= new List<OverrideFormat> () ;

	/// <summary>
	/// The method enum's integer value is the list position, so the lists must follow the enum's
	/// order; a method past the end of the list gives an empty string.
	/// </summary>
	public string GetTargetNs( NAchieveMethod method_type) 
	{
		int index = (int)method_type;
		if ( index >= 0 && index < m_TargetNs.Count) 
		{
			return m_TargetNs[ index ];
		}

		return string.Empty;
	}

	public string GetDescNs( NAchieveMethod method_type ) 
	{
		int index = (int)method_type;
		if ( index >= 0 && index < m_DescNs.Count) 
		{
			return m_DescNs[ index ];
		}

		return string.Empty;
	}

	/// <summary>
	/// Override indexes are 1-based: 1 reads the first entry, and 0 or less returns null.
	/// </summary>
	public OverrideFormat GetOverrideTargetNs(int index)
	{
		index -= 1;
		if (index < 0) { return null; }

		if (index < m_OverrideTarget.Count)
		{
			return m_OverrideTarget[index];
		}

		return null;
	}
	public OverrideFormat GetOverrideDescNs(int index)
	{
		index -= 1;
		if (index < 0) { return null; }

		if (index < m_OverrideDesc.Count)
		{
			return m_OverrideDesc[index];
		}

		return null;
	}

	public static NAchieveDetailType StrToAchieveDetailType( string str)						
	{ 
		NUtil.StrTrim( str, ' ');
		NAchieveDetailType returntype = NAchieveDetailType.None ; 
			
		try
		{
			returntype = ( NAchieveDetailType ) Enum.Parse ( typeof ( NAchieveDetailType ), str ) ;
		}
		catch ( Exception exe )
		{
			UnityEngine.Debug.LogErrorFormat("StrToAchieveDetailType Error, Can not find {0}", str);
			return NAchieveDetailType.None ; 
		}
			
		return returntype ;
	}

} ;
