using GTA;
using GTA.UI;

#pragma warning disable 0162

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Returns the argument matching lang; any language not among these six yields an empty string,
    /// so callers must handle blank text.
    /// </summary>
    private string PickLang(Language lang, string chinese, string french, string marathi, string indonesian, string japanese, string bengali)
    {
        // Each enum value maps to exactly one parameter, so argument order must match the
        // parameter list.
        if (lang == Language.Chinese) return chinese;
        else if (lang == Language.French) return french;
        else if (lang == Language.Marathi) return marathi;
        else if (lang == Language.Indonesian) return indonesian;
        else if (lang == Language.Japanese) return japanese;
        else if (lang == Language.Bengali) return bengali;
        else return "";
    }

    /// <summary>
    /// Returns the text at lang's place in the order English, UrduHindi, Punjabi, Italian, Russian,
    /// Portuguese, Tamil, Spanish, Polish, Persian, Arabic, Chinese, French, Marathi, Indonesian,
    /// Japanese, Bengali, which is the order of the Language enum.
    /// </summary>
    private string PickAll(Language lang, params string[] texts)
    {
        return texts[(int)lang];
    }
}
