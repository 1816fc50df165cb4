using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Removes every known speaker prefix wherever it occurs, then restores one from the start of
    /// the original line; lang is not used.
    /// </summary>
    private string GenericTranslateText(string english, Language lang)
    {
        string stripped = english.Replace("Amanda:", "").Replace("Michael:", "").Replace("Rick:", "").Trim();
        // Only a prefix at the very start is restored, with a single space; "Rick:Hi" becomes
        // "Rick: Hi".
        if (english.StartsWith("Amanda:")) stripped = "Amanda: " + stripped;
        else if (english.StartsWith("Michael:")) stripped = "Michael: " + stripped;
        else if (english.StartsWith("Rick:")) stripped = "Rick: " + stripped;
        return stripped;
    }

    /// <summary>
    /// A line in a language that has no ready text: the English line through GenericTranslateText.
    /// </summary>
    private string AutoTranslateText(string key, string english, Language lang)
    {
        return GenericTranslateText(english, lang);
    }

    /// <summary>
    /// Each line of a group that has no ready text in lang, in the same order.
    /// </summary>
    private List<string> AutoTranslateCommonList(string key, List<string> english, Language lang)
    {
        List<string> lines = new List<string>();
        foreach (string line in english) lines.Add(AutoTranslateText(key, line, lang));
        return lines;
    }
}
