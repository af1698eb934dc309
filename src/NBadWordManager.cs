/* NBadWordManager
 * Bad Word를 검출하며, 대치해주며, Bad Word리스트를 수집해준다.
 * Bad Word 대치 방식은 '*'로 변환.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

public class NBadWordManager : MonoBehaviour
{

    public static NBadWordManager sm_Instance = null;


    public IList<string> m_CensoredWords { get; private set; }

	void Awake()
	{
		sm_Instance = this;
	}

	// Use this for initialization
	void Start ()
	{

	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	/// <summary>
	/// Keeps the caller's list as is, so later changes to that list affect every check.
	/// </summary>
	public void InitBadWordList( List<string> censoredWords)
	{
		m_CensoredWords = censoredWords;
	}

	public bool IsBadWordContain( string text)
	{
		if( string.IsNullOrEmpty(text) || m_CensoredWords == null)
			return false;

		foreach( string word in m_CensoredWords)
		{
			// The match is case-sensitive and ordinal, unlike CensorText, which ignores case.
			if( text.IndexOf(word) >= 0)
				return true;
		}

		return false;
	}
    
    public string CensorText(string text)
    {
		if(string.IsNullOrEmpty(text))
			return string.Empty;

		if(m_CensoredWords == null)
			return text;

        string retText = text;

        foreach (string word in m_CensoredWords)
        {
            // Each word is escaped before use as a regex pattern, so it matches as literal text.
            retText = Regex.Replace(retText, Regex.Escape(word), StarCensoredMatch,
                                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant |
                                    RegexOptions.IgnorePatternWhitespace);
        }

        return retText;
    }

    //This is used to match words against text so that we can scan for censored words.
	private static string StarCensoredMatch(Match m)
	{
		string word = m.Captures[0].Value;
		// Each match is replaced with as many '*' as it has characters, so the text keeps its
		// length.
		return new String('*', word.Length);
	}

    /// <summary>
    /// Turns a wildcard word into a regex: '*' becomes a lazy run of any characters and '?' becomes
    /// one character.
    /// </summary>
    private string ToRegexPattern(string wildcardSearch)
    {
        string regexSearch = Regex.Escape(wildcardSearch);
        regexSearch = regexSearch.Replace(@"\*", ".*?");
        regexSearch = regexSearch.Replace(@"\?", ".");

        if (regexSearch.StartsWith(".*?"))
        {
            regexSearch = regexSearch.Substring(3);
            regexSearch = @"(^\b)*?" + regexSearch;
        }

        // The added \w+ needs at least one more word character after the pattern, so the bare word
        // at the end of a word does not match.
        regexSearch = @"\b" + regexSearch + @"\w+";

        return regexSearch;
    }
}
