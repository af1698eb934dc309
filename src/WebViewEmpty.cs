using UnityEngine;
using System;   
 
/// <summary>
/// Type exposing only UniqueID, which always returns String.Empty.
/// </summary>
public class WebViewEmpty
{
    //
    // 요약:
    //     Gets the unique identifier of the webview.
    //
    // 반환 형식:
    //     The unique identifier.
    public string UniqueID
    {
        get
        {
            return String.Empty;
        }
    }
}
