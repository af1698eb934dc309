/*
 * Splits a raw URL-like message into a scheme, a path and a map of unescaped query arguments, and
 * logs an error when the message contains no "://".
 */
using UnityEngine;
using System.Collections.Generic;

public struct UniWebViewMessage {
    public string rawMessage{ get; private set; }
    public string scheme { get; private set; }
    public string path { get; private set; }
    public Dictionary<string,string> args { get; private set; }

    public UniWebViewMessage(string rawMessage){
        this = new UniWebViewMessage ();
        this.rawMessage = rawMessage;

        string[] temp = rawMessage.Split (new string[]{"://"}, System.StringSplitOptions.None);
        if (temp.Length >= 2) {
            scheme = temp [0];
            string temp2 = string.Empty;
            for (int i = 1; i < temp.Length; i++) {
                temp2 += (i > 1 ? "://" : "") + temp [i];
            }
            string[] temp3 = temp2.Split (new char[]{'?'}, 2);

            path = temp3 [0].TrimEnd ('/');

            args = new Dictionary<string, string> ();
            if (temp3.Length > 1) {
                string[] argPairs = temp3 [1].Split ('&');
                foreach (string argPair in argPairs) {
                    // Pairs without "=" are skipped, and a repeated key keeps its last value.
                    string[] split = argPair.Split (new char[]{'='}, 2);
                    if (split.Length > 1) {
                        args [split [0]] = WWW.UnEscapeURL(split [1]);
                    }
                }
            }

        } else {
            // On this branch, scheme, path and args all stay null.
            Debug.LogError ("Bad url scheme. Can not be parsed to UniWebViewMessage: "+rawMessage);
        }
    }
}
