using GTA;
using GTA.Math;
using GTA.Native;
using System;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Removes every known speaker prefix wherever it occurs, then restores one from the start of
    /// the original line; lang is not used.
    /// </summary>
    private string GenericTranslateText(string english, Language lang)
    {
        string e = english.Replace("Amanda:", "").Replace("Michael:", "").Replace("Rick:", "").Replace("Amanda:", "").Replace("Michael:", "").Trim();
        // Only a prefix at the very start is restored, with a single space; "Rick:Hi" becomes
        // "Rick: Hi".
        if (english.StartsWith("Amanda:")) e = "Amanda: " + e;
        else if (english.StartsWith("Michael:")) e = "Michael: " + e;
        else if (english.StartsWith("Rick:")) e = "Rick: " + e;
        else if (english.StartsWith("Amanda:")) e = "Amanda: " + e;
        else if (english.StartsWith("Michael:")) e = "Michael: " + e;
        return e;
    }
}
