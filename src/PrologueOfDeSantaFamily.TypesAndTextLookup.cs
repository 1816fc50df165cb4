/*
 * Defines the stage enums for the script's mission flows and the text layer that turns string keys
 * into localized lines and reads yes/no input. Every lookup infers or takes a TextCategory, maps
 * it to one of four per-category language settings, and reads textDb (one line per language) or
 * listDb (a list of variants per language). When the chosen language has no entry, the lookup
 * falls back to English. GetRandomText also widens its pool with PostHome_ and _Michael variants,
 * depending on the marriage and mission flags. AddTextEntry and AddListEntry fill those tables,
 * and UpdatePromptsForInputMethod rewrites the yes/no prompt when the controller is selected.
 */
using System;
using System.IO.Compression;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using NativeUI;

public partial class PrologueOfDeSantaFamily : Script
{
    private enum IntroMissionStage
    {
        RentBlip,
        TalkToHelper,
        LeaveStripClub,
        WaitAwayForHelp,
        HelpBlip
    }

    private enum MarriageStage
    {
        None,
        ChooseOutfit,
        ChooseCar,
        ConfirmCall,
        WaitingForReply,
        GoingToPickup,
        Pickup,
        GoingToDestination,
        ParkAtDestination,
        WalkToObservatory,
        ReturnToCar,
        ReturnHome
    }

    private enum RoomHangoutMode { None, Dance, PrivateDance, Conversation, Workout, Yoga, SleepTogether, Music }
    private enum RoomHangoutLocation { IntroMichael, IntroAmanda, DanceMichael, DanceAmanda, PrivateMichael, PrivateAmanda, Conversation1, Conversation2, WorkoutAmanda, WorkoutMichael, Yoga1, Yoga2, Music1, Music2 }

    private enum SneakStage
    {
        None,
        WaitingForResponse,
        GoingToHouse,
        SneakingIn,
        Cutscene,
        RoomHangoutMenu,
        RoomHangoutActivity,
        SneakingOut,
        LeavingProperty,
        Caught,
        Escaping
    }

    private enum ActivityStage
    {
        None,
        InviteReceived,
        WaitingForReply,
        GoingToHouse,
        Pickup,
        GoingToLocation,
        OnSite,
        DoingDemand,
        ReturnHome
    }

    private enum AmandaHomeLocation
    {
        Entrance,
        Kitchen,
        TV,
        PhoneCall,
        Yoga,
        DancePractice,
        Sunbath,
        Sleep
    }

    private enum AmandaHomeStage
    {
        None,
        WaitingForReply,
        GoingToPickup,
        Pickup,
        GoingHome,
        EnteringHome
    }

    /// <summary>
    /// Inner key of every textDb and listDb entry; lookups fall back to the English slot, so
    /// English is the one language each entry must carry.
    /// </summary>
    public enum Language
    {
        English,
        UrduHindi,
        Punjabi,
        Italian,
        Russian,
        Portuguese,
        Tamil,
        Spanish,
        Polish,
        Persian,
        Arabic,
        Chinese,
        French,
        Marathi,
        Indonesian,
        Japanese,
        Bengali
    }

    /// <summary>
    /// Chooses between the Y/N keys and the pad's right/left buttons in IsAcceptPressed and
    /// IsRejectPressed, and decides whether UpdatePromptsForInputMethod rewrites the prompt.
    /// </summary>
    public enum InputMethod
    {
        Keyboard,
        Controller
    }

    /// <summary>
    /// Each category reads its own language setting through GetLanguageForCategory, so dialogue,
    /// messages, instructions and menus can each be shown in a different language.
    /// </summary>
    private enum TextCategory
    {
        Dialogue,
        Message,
        Instruction,
        Menu
    }

    /// <summary>
    /// Returns one line drawn from a pool built from up to four listDb keys. PostHome_ plus the
    /// key, and PostHome_Invites for invite keys, are used only once married to Amanda with the
    /// home configured; the key itself is always tried; the key plus _Michael is used while
    /// Michael's mission is unfinished. Each key contributes its list in the category's language,
    /// or its English list when that language is absent.
    /// </summary>
    private string GetRandomText(string key, PrologueOfDeSantaFamily.TextCategory category)
    {
        List<string> options = new List<string>();
        PrologueOfDeSantaFamily.Language lang = GetLanguageForCategory(category);

        if (marriedToAmanda && amandaHomeConfigured)
        {
            string homeKey = "PostHome_" + key;
            if (listDb.ContainsKey(homeKey))
            {
                if (listDb[homeKey].ContainsKey(lang)) options.AddRange(listDb[homeKey][lang]);
                else options.AddRange(listDb[homeKey][PrologueOfDeSantaFamily.Language.English]);
            }
            // For key Invites, homeKey is already PostHome_Invites, so those lines are added
            // twice: with 2 of them and 3 plain Invites lines the pool has 7 entries and each
            // PostHome line is picked with chance 2/7.
            if (key == "Invites" || key == "Activity_Invites")
            {
                string homeKeyInv = "PostHome_Invites";
                if (listDb.ContainsKey(homeKeyInv))
                {
                    options.AddRange(listDb[homeKeyInv].ContainsKey(lang) ? listDb[homeKeyInv][lang] : listDb[homeKeyInv][PrologueOfDeSantaFamily.Language.English]);
                }
            }
        }

        if (listDb.ContainsKey(key))
        {
            if (listDb[key].ContainsKey(lang)) options.AddRange(listDb[key][lang]);
            else options.AddRange(listDb[key][PrologueOfDeSantaFamily.Language.English]);
        }

        if (!michaelMissionCompleted)
        {
            string michaelKey = key + "_Michael";
            if (listDb.ContainsKey(michaelKey))
            {
                if (listDb[michaelKey].ContainsKey(lang)) options.AddRange(listDb[michaelKey][lang]);
                else options.AddRange(listDb[michaelKey][PrologueOfDeSantaFamily.Language.English]);
            }
        }

        if (options.Count > 0)
        {
            // Pools all matching lines and picks one uniformly, so a key with more variants in the
            // pool is chosen proportionally more often. The script's one generator is used, since
            // new ones made close together share a clock seed and return the same index.
            return options[rng.Next(options.Count)];
        }
        // With nothing pooled, the key itself is returned, so a missing entry shows up on screen
        // as its raw key rather than as blank text.
        return key;
    }

    /// <summary>
    /// Overloads without a category infer it from the key's prefix via InferTextCategory.
    /// </summary>
    private string GetRandomText(string key)
    {
        return GetRandomText(key, InferTextCategory(key));
    }

    private string GetText(string key)
    {
        return GetText(key, InferTextCategory(key));
    }

    /// <summary>
    /// The textDb line in the category's language, English where that language has none; keys
    /// with no textDb entry come from GetBuiltInText.
    /// </summary>
    private string GetText(string key, PrologueOfDeSantaFamily.TextCategory category)
    {
        PrologueOfDeSantaFamily.Language lang = GetLanguageForCategory(category);
        if (!textDb.ContainsKey(key)) return GetBuiltInText(key, category, lang);
        string text;
        // An empty or null line counts as missing, so it falls through to the English line instead
        // of showing blank text.
        if (textDb[key].TryGetValue(lang, out text) && !string.IsNullOrEmpty(text)) return text;
        return textDb[key][PrologueOfDeSantaFamily.Language.English];
    }

    private PrologueOfDeSantaFamily.Language GetLanguageForCategory(PrologueOfDeSantaFamily.TextCategory category)
    {
        // Dialogue is the default branch, so any category not listed here reads dialogueLanguage.
        switch (category)
        {
            case PrologueOfDeSantaFamily.TextCategory.Message: return messagesLanguage;
            case PrologueOfDeSantaFamily.TextCategory.Instruction: return instructionsLanguage;
            case PrologueOfDeSantaFamily.TextCategory.Menu: return menuLanguage;
            default: return dialogueLanguage;
        }
    }

    /// <summary>
    /// The key's prefix names its category: Msg_ messages, Sub_ instructions, the room menu and
    /// timer labels menu text; everything else is dialogue.
    /// </summary>
    private PrologueOfDeSantaFamily.TextCategory InferTextCategory(string key)
    {
        if (key.StartsWith("Msg_")) return PrologueOfDeSantaFamily.TextCategory.Message;
        if (key.StartsWith("Sub_")) return PrologueOfDeSantaFamily.TextCategory.Instruction;
        // RoomHangoutTitle is matched exactly, while the other menu keys match by prefix, so
        // RoomTimer covers any key that begins with it.
        if (key.StartsWith("RoomMenu_") || key.StartsWith("RoomTimer") || key == "RoomHangoutTitle") return PrologueOfDeSantaFamily.TextCategory.Menu;
        return PrologueOfDeSantaFamily.TextCategory.Dialogue;
    }

    private List<string> GetTextList(string key)
    {
        return GetTextList(key, InferTextCategory(key));
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so a caller that edits the result changes listDb
    /// for every later lookup. A missing key gives a fresh empty list, and unlike GetRandomText, no
    /// PostHome_ or _Michael variants are merged in.
    /// </summary>
    private List<string> GetTextList(string key, PrologueOfDeSantaFamily.TextCategory category)
    {
        PrologueOfDeSantaFamily.Language lang = GetLanguageForCategory(category);
        if (listDb.ContainsKey(key))
        {
            if (listDb[key].ContainsKey(lang)) return listDb[key][lang];
            return listDb[key][PrologueOfDeSantaFamily.Language.English];
        }
        return new List<string>();
    }

    /// <summary>
    /// InitTranslations runs first. Only then, when the controller is selected, every language's
    /// Msg_PressYorN line has its yellow Y marker turned into Right and its red N marker into Left,
    /// matching the pad buttons that IsAcceptPressed and IsRejectPressed read.
    /// </summary>
    private void UpdatePromptsForInputMethod()
    {
        InitTranslations();
        if (currentInputMethod == PrologueOfDeSantaFamily.InputMethod.Controller)
        {
            if (textDb.ContainsKey("Msg_PressYorN"))
            {
                Dictionary<PrologueOfDeSantaFamily.Language, string> pressYorNTexts = textDb["Msg_PressYorN"];
                // The keys are copied first so the loop can overwrite values without enumerating
                // the dictionary it is changing.
                List<PrologueOfDeSantaFamily.Language> langs = new List<PrologueOfDeSantaFamily.Language>(pressYorNTexts.Keys);
                foreach(var lang in langs)
                {
                    // Only the exact colour-coded tokens are replaced; a translation that writes Y
                    // or N in another form keeps its keyboard wording.
                    pressYorNTexts[lang] = pressYorNTexts[lang].Replace("~y~Y~w~", "~y~Right~w~").Replace("~r~N~w~", "~r~Left~w~");
                }
            }
        }
    }

    /// <summary>
    /// The keyboard check reports whether Y is held, which is true on every frame the key is down,
    /// while the controller check is true only on the frame the button is first pressed.
    /// </summary>
    private bool IsAcceptPressed()
    {
        if (currentInputMethod == PrologueOfDeSantaFamily.InputMethod.Keyboard) return Game.IsKeyPressed(Keys.Y);
        return Game.IsControlJustPressed(GTA.Control.ScriptPadRight);
    }

    private bool IsRejectPressed()
    {
        if (currentInputMethod == PrologueOfDeSantaFamily.InputMethod.Keyboard) return Game.IsKeyPressed(Keys.N);
        return Game.IsControlJustPressed(GTA.Control.ScriptPadLeft);
    }

    /// <summary>
    /// Replaces any existing entry for the key. The first eleven languages are stored as passed,
    /// null included. The last six take the given text, or, when it is null or empty, an
    /// AutoTranslateText result built from the English line.
    /// </summary>
    private void AddTextEntry(string key, string eng, string urdu, string punjabi, string italian, string russian, string portuguese, string tamil, string spanish, string polish, string persian, string arabic, string chinese = null, string french = null, string marathi = null, string indonesian = null, string japanese = null, string bengali = null)
    {
        textDb[key] = new Dictionary<PrologueOfDeSantaFamily.Language, string>
        {
            { PrologueOfDeSantaFamily.Language.English, eng },
            { PrologueOfDeSantaFamily.Language.UrduHindi, urdu },
            { PrologueOfDeSantaFamily.Language.Punjabi, punjabi },
            { PrologueOfDeSantaFamily.Language.Italian, italian },
            { PrologueOfDeSantaFamily.Language.Russian, russian },
            { PrologueOfDeSantaFamily.Language.Portuguese, portuguese },
            { PrologueOfDeSantaFamily.Language.Tamil, tamil },
            { PrologueOfDeSantaFamily.Language.Spanish, spanish },
            { PrologueOfDeSantaFamily.Language.Polish, polish },
            { PrologueOfDeSantaFamily.Language.Persian, persian },
            { PrologueOfDeSantaFamily.Language.Arabic, arabic },
            { PrologueOfDeSantaFamily.Language.Chinese, string.IsNullOrEmpty(chinese) ? AutoTranslateText(key, eng, PrologueOfDeSantaFamily.Language.Chinese) : chinese },
            { PrologueOfDeSantaFamily.Language.French, string.IsNullOrEmpty(french) ? AutoTranslateText(key, eng, PrologueOfDeSantaFamily.Language.French) : french },
            { PrologueOfDeSantaFamily.Language.Marathi, string.IsNullOrEmpty(marathi) ? AutoTranslateText(key, eng, PrologueOfDeSantaFamily.Language.Marathi) : marathi },
            { PrologueOfDeSantaFamily.Language.Indonesian, string.IsNullOrEmpty(indonesian) ? AutoTranslateText(key, eng, PrologueOfDeSantaFamily.Language.Indonesian) : indonesian },
            { PrologueOfDeSantaFamily.Language.Japanese, string.IsNullOrEmpty(japanese) ? AutoTranslateText(key, eng, PrologueOfDeSantaFamily.Language.Japanese) : japanese },
            { PrologueOfDeSantaFamily.Language.Bengali, string.IsNullOrEmpty(bengali) ? AutoTranslateText(key, eng, PrologueOfDeSantaFamily.Language.Bengali) : bengali }
        };
    }

    /// <summary>
    /// List counterpart of AddTextEntry: the last six languages use the given list unless
    /// NullIfEmpty turns it into null, in which case AutoTranslateList derives one from the English
    /// list.
    /// </summary>
    private void AddListEntry(string key, List<string> eng, List<string> urdu, List<string> punjabi, List<string> italian, List<string> russian, List<string> portuguese, List<string> tamil, List<string> spanish, List<string> polish, List<string> persian, List<string> arabic, List<string> chinese = null, List<string> french = null, List<string> marathi = null, List<string> indonesian = null, List<string> japanese = null, List<string> bengali = null)
    {
        listDb[key] = new Dictionary<PrologueOfDeSantaFamily.Language, List<string>>
        {
            { PrologueOfDeSantaFamily.Language.English, eng },
            { PrologueOfDeSantaFamily.Language.UrduHindi, urdu },
            { PrologueOfDeSantaFamily.Language.Punjabi, punjabi },
            { PrologueOfDeSantaFamily.Language.Italian, italian },
            { PrologueOfDeSantaFamily.Language.Russian, russian },
            { PrologueOfDeSantaFamily.Language.Portuguese, portuguese },
            { PrologueOfDeSantaFamily.Language.Tamil, tamil },
            { PrologueOfDeSantaFamily.Language.Spanish, spanish },
            { PrologueOfDeSantaFamily.Language.Polish, polish },
            { PrologueOfDeSantaFamily.Language.Persian, persian },
            { PrologueOfDeSantaFamily.Language.Arabic, arabic },
            { PrologueOfDeSantaFamily.Language.Chinese, NullIfEmpty(chinese) ?? AutoTranslateList(key, eng, PrologueOfDeSantaFamily.Language.Chinese) },
            { PrologueOfDeSantaFamily.Language.French, NullIfEmpty(french) ?? AutoTranslateList(key, eng, PrologueOfDeSantaFamily.Language.French) },
            { PrologueOfDeSantaFamily.Language.Marathi, NullIfEmpty(marathi) ?? AutoTranslateList(key, eng, PrologueOfDeSantaFamily.Language.Marathi) },
            { PrologueOfDeSantaFamily.Language.Indonesian, NullIfEmpty(indonesian) ?? AutoTranslateList(key, eng, PrologueOfDeSantaFamily.Language.Indonesian) },
            { PrologueOfDeSantaFamily.Language.Japanese, NullIfEmpty(japanese) ?? AutoTranslateList(key, eng, PrologueOfDeSantaFamily.Language.Japanese) },
            { PrologueOfDeSantaFamily.Language.Bengali, NullIfEmpty(bengali) ?? AutoTranslateList(key, eng, PrologueOfDeSantaFamily.Language.Bengali) }
        };
    }

    /// <summary>
    /// Maps an empty list to null so the ?? in AddListEntry treats an empty list like an omitted
    /// one; for example, a zero-item French list still triggers translation.
    /// </summary>
    internal static List<string> NullIfEmpty(List<string> values)
    {
        return values != null && values.Count > 0 ? values : null;
    }
}
