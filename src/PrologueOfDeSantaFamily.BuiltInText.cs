/*
 * Returns built-in on-screen text for a key and a language. GetBuiltInText is the entry point.
 * Most keys get an English sentence, which goes out unchanged for English and through
 * AutoTranslateText for any other language. Some keys return a per-language string straight away,
 * either through a nested switch or through PickAll. Keys with a marriage prefix that the first
 * switch leaves unresolved are passed to GetMarriageBuiltInText, which builds the line from fixed
 * cases, numbered dialogue sets or ceremony lines. Dialogue keys accepted by
 * IsPostPickupMarriageDialogueKey come back in English; other marriage text keeps its speaker
 * prefix and only the spoken part is sent to GenericTranslateText.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Control = GTA.Control;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using NativeUI;

public partial class PrologueOfDeSantaFamily : GTA.Script
{
    /// <summary>
    /// Resolves a key in two ways. Cases that end in break only set the English text, which is then
    /// translated at the end of the method. Cases that return exit at once with text that is
    /// already localized, so AutoTranslateText is never reached for them. A key that no case
    /// handles keeps its own name as the English text.
    /// </summary>
    private string GetBuiltInText(string key, TextCategory category, Language language)
    {
        // Starting with the key itself is what lets the marriage check after the switch detect "no
        // case handled this key". It is also why an unknown key comes back unchanged in English.
        string english = key;

        // Placeholders such as {KEY}, {VALUE}, {SECONDS}, {LEFT} and {ACT} are left in the
        // returned text as they are; this method does not fill them in.
        switch (key)
        {
            case "Msg_PressAnyKeyHotkey": english = "Press any key to set hotkey, or ESC to cancel."; break;
            case "Msg_PressControllerHotkey": english = "Press any controller button to set, or Keyboard ESC to cancel."; break;
            case "Msg_MenuStarted": english = "Menu started."; break;
            case "Msg_MenuStartedPress": english = "Menu started. Press {KEY} to open."; break;
            case "Msg_Cancelled": english = "Cancelled."; break;
            case "Msg_Saved": english = "Saved: {VALUE}"; break;
            case "Msg_HotkeyCancelled": english = "Hotkey binding cancelled."; break;
            case "Msg_HotkeySaved": english = "Hotkey saved: {VALUE}"; break;
            case "Msg_RelationshipReset": english = "Relationship Reset. Restart game to play intro mission."; break;
            case "Msg_RelationshipDecreased5": english = "Relationship Decreased: Trust -5, Fun -5, Love -5"; break;
            case "Msg_RelationshipDecreased2": english = "Relationship Decreased: Trust -2, Fun -2, Love -2"; break;
            // This key starts with Msg_Marriage, but because it gets an English value here,
            // english no longer equals key. It therefore skips GetMarriageBuiltInText and is
            // translated like any other message.
            case "Msg_MarriageSoon": english = "~y~Marriage will be added Soon"; break;
            case "Sub_Version": english = "~b~You are in v1.5 version"; break;
            case "Sub_RelationshipMoreThan40": english = "~r~Your Relationship must be more than 40% for this activity"; break;
            case "Sub_AngryManyInvites": english = "~r~She is angry due to many Invites"; break;
            case "Sub_LongDriveRemaining": english = "Long Drive time remaining: {SECONDS}s"; break;
            case "Sub_JetSkiRemaining": english = "Jet Ski time remaining: {SECONDS}s"; break;
            case "Sub_WalkRemaining": english = "Walk time remaining: {SECONDS}s"; break;
            // {VALUE} appears three times, so whatever fills it in puts the same number on all
            // three lines, for example Trust +3, Fun +3, Love +3. {LEFT} is the first line, set
            // apart by a newline.
            case "Msg_RelationshipGain": english = "{LEFT}\nTrust +{VALUE}\nFun +{VALUE}\nLove +{VALUE}"; break;
            // Every branch of the inner switch returns, so this key never reaches the
            // break-and-translate path or AutoTranslateText.
            case "Sub_WaitAmandaJetSki":
                // Each listed language has a fixed sentence. Any language without its own case,
                // English included, falls to default.
                switch (language)
                {
                    case Language.UrduHindi: return "Amanda ke Jet Ski par bethne ka wait karo";
                    case Language.Punjabi: return "Amanda de Jet Ski te baithan da wait kar";
                    case Language.Italian: return "Aspetta che Amanda salga sulla moto d'acqua";
                    case Language.Russian: return "Dozhdites, poka Amanda syadet na gidrotsikl";
                    case Language.Portuguese: return "Espere Amanda sentar no Jet Ski";
                    case Language.Tamil: return "Amanda Jet Ski la ukkarum varai wait pannunga";
                    case Language.Spanish: return "Espera a que Amanda se siente en la moto de agua";
                    case Language.Polish: return "Poczekaj, az Amanda usiadzie na skuterze wodnym";
                    case Language.Persian: return "Sabr kon ta Amanda roo Jet Ski beshine";
                    case Language.Arabic: return "Estanna lamma Amanda terkab el Jet Ski";
                    case Language.Chinese: return "Wait for Amanda to sit on the Jet Ski";
                    case Language.French: return "Attends que Amanda monte sur le jet-ski";
                    case Language.Marathi: return "Amanda Jet Ski var Basel toparyant thamb";
                    case Language.Indonesian: return "Tunggu sampai Amanda duduk di Jet Ski";
                    case Language.Japanese: return "Wait for Amanda to sit on the Jet Ski";
                    case Language.Bengali: return "Amanda Jet Ski-te bosha porjonto wait koro";
                    default: return "Wait for Amanda to sit on the Jet Ski";
                }
            // The variants passed to PickAll come in a fixed order. English is first, then the
            // same language order used by the Jet Ski cases: UrduHindi, Punjabi, Italian, Russian,
            // Portuguese, Tamil, Spanish, Polish, Persian, Arabic, Chinese, French, Marathi,
            // Indonesian, Japanese and Bengali, which makes seventeen entries.
            case "PostHome_Night_Reject":
                // PickAll gets the language along with the variants, and its result is returned
                // directly, so AutoTranslateText is not applied.
                return PickAll(
                    language,
                    "Amanda: It is way too late for that. Let us go tomorrow.",
                    "Amanda: Abhi bohat dair ho gayi hai. Kal chalo gy.",
                    "Amanda: Hun bohat der ho gayi ae. Kal chalan ge.",
                    "Amanda: E troppo tardi per questo. Andiamo domani.",
                    "Amanda: Uzhe slishkom pozdno. Poedem zavtra.",
                    "Amanda: Esta muito tarde para isso. Vamos amanha.",
                    "Amanda: Ippo romba late aayiduchu. Nalaiku polam.",
                    "Amanda: Es muy tarde para eso. Vamos manana.",
                    "Amanda: Jest za pozno na to. Chodzmy jutro.",
                    "Amanda: Alan kheili dire. Farda berim.",
                    "Amanda: El waqt metakhar awi. Nekhrog bokra.",
                    "Amanda: Xianzai tai wan le. Women mingtian qu ba.",
                    "Amanda: Il est beaucoup trop tard. On ira demain.",
                    "Amanda: Khup ushir zala aahe. Udya jauya.",
                    "Amanda: Sudah sangat larut. Ayo pergi besok.",
                    "Amanda: Mou osugiru. Ashita ni shimasho.",
                    "Amanda: Onek deri hoye geche. Kal jabo.");
            // Uses the same seventeen-entry order as the night rejection: English first, Bengali
            // last.
            case "PostHome_Sleep_Reject":
                return PickAll(
                    language,
                    "Amanda: Michael, I am trying to sleep. Later!",
                    "Amanda: Michael, main so rahi hoon. Baad mein!",
                    "Amanda: Michael, main sau rahi aan. Baad ch!",
                    "Amanda: Michael, sto cercando di dormire. Dopo!",
                    "Amanda: Michael, ya pytayus spat. Potom!",
                    "Amanda: Michael, estou tentando dormir. Depois!",
                    "Amanda: Michael, naan thoongittu irukken. Apram!",
                    "Amanda: Michael, estoy intentando dormir. Luego!",
                    "Amanda: Michael, probuje spac. Pozniej!",
                    "Amanda: Michael, daram mikhabam. Badan!",
                    "Amanda: Michael, ana bahawel anam. Ba'den!",
                    "Amanda: Michael, wo zai shui jiao. Yihou!",
                    "Amanda: Michael, j'essaie de dormir. Plus tard!",
                    "Amanda: Michael, mi zopatey. Nanatar!",
                    "Amanda: Michael, aku sedang tidur. Nanti saja!",
                    "Amanda: Michael, neyou to shiteiru. Ato de!",
                    "Amanda: Michael, ami ghumachhi. Pore hobe!");
            // The built-in template is used only when listDb has no entry under this key. When
            // listDb does have the entry, the case breaks with english still equal to the key.
            case "PostHome_Invites":
                if (!listDb.ContainsKey("PostHome_Invites"))
                {
                    // {ACT} is returned unfilled and without translation, whatever the language.
                    return "Want to do {ACT}?";
                }
                // Once listDb holds the key, the method ends up returning the key name itself for
                // English, or AutoTranslateText(key, key, language) for other languages.
                break;
            // Follows the same pattern as PostHome_Invites: a fixed English template only when
            // listDb lacks the key, and otherwise the key name passed through the final return.
            case "PostHome_Cooldown_Refusal":
                if (!listDb.ContainsKey("PostHome_Cooldown_Refusal"))
                {
                    return "We just finished {ACT}, give me a minute!";
                }
                break;
            // Every room menu and timer case below passes seventeen strings to PickAll in the same
            // language order as PostHome_Night_Reject. A slot that repeats the English word still
            // counts as that language's entry, so removing one would shift every later language.
            case "RoomHangoutTitle": return PickAll(language, "ROOM HANGOUT", "ROOM HANGOUT", "ROOM HANGOUT", "STANZA", "KOMNATA", "QUARTO", "ROOM HANGOUT", "HABITACION", "POKOJ", "OTAGH", "GHORFA", "Fangjian Huodong", "CHAMBRE", "ROOM HANGOUT", "KAMAR", "ROOM HANGOUT", "ROOM HANGOUT");
            case "RoomMenu_ChangeClothes": return PickAll(language, "Ask to Change Clothes", "Kapray change karne ko kaho", "Kapray badlan layi keh", "Chiedi di cambiarsi", "Poprosit smenit odezhdu", "Pedir para trocar de roupa", "Dress change panna sollu", "Pedir que se cambie", "Popros o zmiane ubran", "Bekhah lebas avaz kone", "Etlob taghyeer el malabes", "Qing Geng Yi", "Demander de changer de tenue", "Kapde badalnyas sang", "Minta ganti pakaian", "Kigae wo tanomU", "Kapra bodlate bolo");
            case "RoomMenu_ChangeClothesDesc": return PickAll(language, "Ask Amanda to change clothes.", "Amanda ko kapray change karne ko kaho.", "Amanda nu kapray badlan layi keh.", "Chiedi a Amanda di cambiarsi.", "Poprosi Amanda smenit odezhdu.", "Peca para Amanda trocar de roupa.", "Amanda kitte dress change panna sollunga.", "Pide a Amanda que se cambie.", "Popros Amanda o zmiane ubrania.", "Az Amanda bekhah lebas avaz kone.", "Etlob men Amanda teghayar malabes.", "Qing Amanda gengyi.", "Demande a Amanda de changer de tenue.", "Amanda la kapde badalnyas sang.", "Minta Amanda ganti pakaian.", "Amanda ni kigae wo tanomU.", "Amanda-ke kapra bodlate bolo.");
            case "RoomMenu_Dance": return PickAll(language, "Dance", "Dance", "Dance", "Balla", "Tanets", "Dancar", "Dance", "Bailar", "Taniec", "Raghs", "Raqs", "Tiaowu", "Danser", "Dance", "Menari", "Dansu", "Dance");
            case "RoomMenu_DanceDesc": return PickAll(language, "Dance together for two minutes.", "Do minute sath dance karo.", "Do minute naal dance kar.", "Ballate insieme per due minuti.", "Tantsuyte vmeste dve minuty.", "Dancem juntos por dois minutos.", "Rendu nimisham serndhu dance pannunga.", "Bailen juntos dos minutos.", "Tanczcie razem przez dwie minuty.", "Do daghighe ba ham beraghsid.", "Erqoso sawa le deqiqtein.", "Yiqi tiaowu liang fenzhong.", "Dansez ensemble pendant deux minutes.", "Don minute sobat dance kara.", "Menari bersama dua menit.", "Nifun kan issho ni odoru.", "Dui minute eksathe dance koro.");
            case "RoomMenu_PrivateDance": return PickAll(language, "Private Dance", "Private Dance", "Private Dance", "Ballo privato", "Privatny tanets", "Danca privada", "Private Dance", "Baile privado", "Taniec prywatny", "Raghs khosoosi", "Raqs khass", "Siren Wudao", "Danse privee", "Private Dance", "Tarian pribadi", "Puraibeto Dansu", "Private Dance");
            case "RoomMenu_PrivateDanceDesc": return PickAll(language, "Ask for a private dance. Requires 60% relationship.", "Private dance mango. 60% relation chahiye.", "Private dance mang. 60% relation chahida.", "Chiedi un ballo privato. Richiede 60%.", "Poprosi privatny tanets. Nuzhno 60%.", "Peca uma danca privada. Requer 60%.", "Private dance kekkunga. 60% relation venum.", "Pide un baile privado. Requiere 60%.", "Popros o prywatny taniec. Wymaga 60%.", "Private dance bekhah. 60% relation lazeme.", "Etlob raqs khass. Laazem 60%.", "Qing siren wudao. Xuyao 60%.", "Demande une danse privee. Requiert 60%.", "Private dance sanga. 60% relation pahije.", "Minta tarian pribadi. Butuh 60%.", "Puraibeto dansu wo tanomU. 60% kankei hitsuyou.", "Private dance chao. 60% relation dorkar.");
            case "RoomMenu_Conversation": return PickAll(language, "Conversation", "Baat Cheet", "Gal Baat", "Conversazione", "Razgovor", "Conversa", "Pesu", "Conversacion", "Rozmowa", "Sohbat", "Kalam", "Liaotian", "Conversation", "Gappa", "Percakapan", "Kaiwa", "Kotha Bola");
            case "RoomMenu_ConversationDesc": return PickAll(language, "Talk together for two minutes.", "Do minute sath baat karo.", "Do minute naal gallan kar.", "Parlate insieme per due minuti.", "Pogovorite dve minuty.", "Conversem por dois minutos.", "Rendu nimisham pesunga.", "Hablen dos minutos.", "Rozmawiajcie przez dwie minuty.", "Do daghighe sohbat konid.", "Etkalmo sawa deqiqtein.", "Yiqi liaotian liang fenzhong.", "Parlez ensemble pendant deux minutes.", "Don minute gappa mara.", "Mengobrol dua menit.", "Nifun kan hanasu.", "Dui minute kotha bolo.");
            case "RoomMenu_Workout": return PickAll(language, "Workout", "Workout", "Workout", "Allenamento", "Trenirovka", "Treino", "Workout", "Ejercicio", "Trening", "Tamrin", "Tamarin", "Duanlian", "Sport", "Workout", "Olahraga", "Waakauto", "Workout");
            case "RoomMenu_WorkoutDesc": return PickAll(language, "Do a quick workout together.", "Sath choti workout karo.", "Naal choti workout kar.", "Fate un breve allenamento.", "Sdelayte bystruyu trenirovku.", "Facam um treino rapido.", "Serndhu workout pannunga.", "Hagan ejercicio juntos.", "Zrobcie krotki trening.", "Ba ham tamrin konid.", "Etmarano sawa.", "Yiqi kuai su duanlian.", "Faites un petit entrainement.", "Sobat workout kara.", "Olahraga bersama.", "Issho ni hayaku undou suru.", "Eksathe workout koro.");
            case "RoomMenu_Yoga": return PickAll(language, "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Joga", "Yoga", "Yoga", "Yujia", "Yoga", "Yoga", "Yoga", "Yoga", "Yoga");
            case "RoomMenu_YogaDesc": return PickAll(language, "Do yoga together.", "Sath yoga karo.", "Naal yoga kar.", "Fate yoga insieme.", "Zanimaytes yogoy vmeste.", "Facam yoga juntos.", "Serndhu yoga pannunga.", "Hagan yoga juntos.", "Zrobcie joge razem.", "Ba ham yoga konid.", "E'malo yoga sawa.", "Yiqi zuo yujia.", "Faites du yoga ensemble.", "Sobat yoga kara.", "Yoga bersama.", "Issho ni yoga wo suru.", "Eksathe yoga koro.");
            case "RoomMenu_SleepTogether": return PickAll(language, "Sleep Together", "Sath sona", "Naal sona", "Dormire insieme", "Spat vmeste", "Dormir juntos", "Serndhu thoongu", "Dormir juntos", "Spac razem", "Ba ham bekhabid", "Namo sawa", "Yiqi shuijiao", "Dormir ensemble", "Sobat zopa", "Tidur bersama", "Issho ni neru", "Eksathe ghumao");
            case "RoomMenu_SleepTogetherDesc": return PickAll(language, "Sleep together. Requires 70% relationship.", "Sath sona. 70% relation chahiye.", "Naal sona. 70% relation chahida.", "Dormire insieme. Richiede 70%.", "Spat vmeste. Nuzhno 70%.", "Dormir juntos. Requer 70%.", "Serndhu thoonga. 70% relation venum.", "Dormir juntos. Requiere 70%.", "Spanie razem. Wymaga 70%.", "Ba ham khabidan. 70% relation lazeme.", "Nom sawa. Laazem 70%.", "Yiqi shuijiao. Xuyao 70%.", "Dormir ensemble. Requiert 70%.", "Sobat zopa. 70% relation pahije.", "Tidur bersama. Butuh 70%.", "Issho ni neru. 70% kankei hitsuyou.", "Eksathe ghumao. 70% relation dorkar.");
            // The key letter is written into each language's sentence here, so it is not filled
            // from any {KEY} placeholder.
            case "RoomTimerSkip": return PickAll(language, "Press E to Skip", "Skip ke liye E dabao", "Skip layi E daba", "Premi E per saltare", "Nazhmi E chtoby propustit", "Pressione E para pular", "Skip panna E press pannunga", "Pulsa E para saltar", "Nacisnij E, aby pominac", "Baraye skip E bezan", "Edghat E lel takhatti", "An E jian tiaoguo", "Appuie sur E pour passer", "Skip sathi E daba", "Tekan E untuk lewati", "E de skip suru", "Skip korte E chapun");
            case "RoomTimer_Dancing": return PickAll(language, "Dancing", "Dancing", "Dancing", "Ballando", "Tanets", "Dancando", "Dance", "Bailando", "Taniec", "Raghs", "Raqs", "Tiaowu zhong", "Danse", "Dancing", "Menari", "Dansu chuu", "Dancing");
            case "RoomTimer_Talking": return PickAll(language, "Talking", "Baat ho rahi hai", "Gallan ho rahi ne", "Parlando", "Razgovor", "Conversando", "Pesikittu irukkom", "Hablando", "Rozmowa", "Sohbat", "Kalam", "Liao tian zhong", "Discussion", "Gappa", "Berbicara", "Hanashichuu", "Kotha hocche");
            case "RoomTimer_Workout": return PickAll(language, "Workout", "Workout", "Workout", "Allenamento", "Trenirovka", "Treino", "Workout", "Ejercicio", "Trening", "Tamrin", "Tamarin", "Duanlian zhong", "Sport", "Workout", "Olahraga", "Undou chuu", "Workout");
            case "RoomTimer_Yoga": return PickAll(language, "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Yoga", "Joga", "Yoga", "Yoga", "Yujia zhong", "Yoga", "Yoga", "Yoga", "Yoga chuu", "Yoga");
            case "RoomTimer_Sleep": return PickAll(language, "Resting", "Aaram", "Aaram", "Riposo", "Otdykh", "Descansando", "Rest", "Descansando", "Odpoczynek", "Esterahat", "Raha", "Xiuxi zhong", "Repos", "Aaram", "Istirahat", "Kyuukei chuu", "Bishram");
            case "RoomMenu_Music": return PickAll(language, "Music", "Music", "Music", "Musica", "Muzyka", "Musica", "Music", "Musica", "Muzyka", "Musighi", "Musiqa", "Yinyue", "Musique", "Sangeet", "Musik", "Ongaku", "Sangeet");
            case "RoomMenu_MusicDesc": return PickAll(language, "Play music together.", "Sath music bajao.", "Naal music bajao.", "Suonate musica insieme.", "Igrayte muzyku vmeste.", "Toquem musica juntos.", "Serndhu music pannunga.", "Toquen musica juntos.", "Grajcie muzyke razem.", "Ba ham musighi bezanid.", "Ezfo musiqa sawa.", "Yiqi zou yinyue.", "Jouez de la musique ensemble.", "Sobat sangeet vaja.", "Bermain musik bersama.", "Issho ni ongaku wo hiku.", "Eksathe sangeet bajao.");
        }

        // A key starting with Marriage_, Sub_Marriage or Msg_Marriage that the switch above left
        // without an english value takes its text from GetMarriageBuiltInText.
        if (english == key && (key.StartsWith("Marriage_") || key.StartsWith("Sub_Marriage") || key.StartsWith("Msg_Marriage"))) return GetMarriageBuiltInText(key, language);
        // AutoTranslateText gets both the key and the English sentence. For a key no case handled,
        // both arguments are the same key name.
        return language == Language.English ? english : AutoTranslateText(key, english, language);
    }

    /// <summary>
    /// Reached only from GetBuiltInText for keys starting with Marriage_, Sub_Marriage or
    /// Msg_Marriage that the first switch left unresolved. Fixed keys are resolved by the switch;
    /// numbered dialogue keys are built by the prefix branches. The result is either returned in
    /// English or sent to LocalizeMarriageText, depending on IsPostPickupMarriageDialogueKey.
    /// </summary>
    private string GetMarriageBuiltInText(string key, Language language)
    {
        // A marriage key that neither the switch nor any prefix branch recognises keeps its own
        // name as its text.
        string english = key;

        // Msg_ and Sub_ keys here carry ~r~, ~y~, ~g~ and ~h~ colour codes but no speaker colon.
        // LocalizeMarriageText therefore passes them whole, codes included, to the translator.
        switch (key)
        {
            case "Msg_MarriageNeed100": english = "~r~You need 100% relationship to propose marriage."; break;
            case "Sub_MarriageNeed100": english = "~r~Relationship must be 100% for marriage"; break;
            case "Sub_MarriageChooseOutfit": english = "~y~Choose your amazing outfit. Press ~g~Y~y~ to confirm or ~r~N~y~ to cancel."; break;
            case "Sub_MarriageChooseCar": english = "~y~Sit in the perfect wedding car. Press ~g~Y~y~ to confirm the car or ~r~N~y~ to cancel."; break;
            case "Sub_MarriageReturnCar": english = "~y~Go back to your wedding car"; break;
            case "Sub_MarriageCallAmanda": english = "~y~Press ~g~Y~y~ to call Amanda or ~r~N~y~ to cancel everything"; break;
            case "Sub_MarriageGoObservatory": english = "~y~Go to the Observatory"; break;
            case "Msg_MarriageSuccess": english = "~g~~h~You are successfully married with Amanda"; break;
            case "Sub_MarriageSuccess": english = "~g~~h~You are successfully married with Amanda"; break;
            // Marriage_Call_ is a shorter prefix than Marriage_Call_AmandaReply_, so this key is
            // not caught by the reply branch below and keeps this text.
            case "Marriage_Call_Michael": english = "Michael: Want to go somewhere with me? I planned something special."; break;
            case "Marriage_Proposal_Michael": english = "Michael: I love you, Amanda. Will you marry me?"; break;
            case "Marriage_Ceremony_Final": english = "Priest: Now you are husband and wife."; break;
        }

        // The prefix branches below overwrite whatever the switch set. That applies to any key
        // listed in the switch that also starts with one of these prefixes, except the final
        // ceremony line, which no ceremony set holds.
        if (key.StartsWith("Marriage_NightReject_"))
        {
            // GetTrailingSetNumber looks only at the key's ending. Marriage_NightReject_2 gives 2.
            // Any ending other than _1 or _2, such as _3, _12 or no number at all, gives 3 and the
            // third sentence.
            int setNumber = GetTrailingSetNumber(key);
            // Night rejections come back as one line per set, not as four-line dialogue, and they
            // are localized later because IsPostPickupMarriageDialogueKey does not include them.
            if (setNumber == 1) english = "Amanda: It is too late for a big plan tonight. Ask me tomorrow.";
            else if (setNumber == 2) english = "Amanda: Not between night hours, Michael. I am staying home.";
            else english = "Amanda: I am not coming out this late. We can go another day.";
        }
        else if (key.StartsWith("Marriage_Call_AmandaReply_"))
        {
            // The reply set is chosen the same way as the night rejections, and the reply is also
            // translated afterwards with its speaker prefix kept.
            int setNumber = GetTrailingSetNumber(key);
            if (setNumber == 1) english = "Amanda: That sounds nice. Pick me up, but do not be weird.";
            else if (setNumber == 2) english = "Amanda: Okay, I am ready. You better have a good plan.";
            else english = "Amanda: Fine, I trust you. Come get me.";
        }
        else if (key.StartsWith("Marriage_DriveQuestion_"))
        {
            // Each set holds four lines in Amanda, Michael, Amanda, Michael order, which
            // GetMarriageSetText relies on when it picks by speaker. For example,
            // Marriage_DriveQuestion_3_Amanda_2 gives set 3, index 2: "That is actually kind of
            // sweet."
            english = GetMarriageSetText(key,
                new string[] {
                    "Amanda: So where are we going today?",
                    "Michael: Somewhere quiet. I want to do something special.",
                    "Amanda: Special sounds suspicious.",
                    "Michael: Trust me. You are going to like this."
                },
                new string[] {
                    "Amanda: Michael, this is a long drive. What are you planning?",
                    "Michael: A surprise that needed the right place.",
                    "Amanda: You are making me nervous.",
                    "Michael: Good nervous, I hope."
                },
                new string[] {
                    "Amanda: Are you finally going to tell me the destination?",
                    "Michael: Not yet. I want the view to say it first.",
                    "Amanda: That is actually kind of sweet.",
                    "Michael: Wait until you see it."
                });
        }
        else if (key.StartsWith("Marriage_ArrivalSurprise_"))
        {
            // Uses the same four-line alternating layout as the other sets, so keys of the form
            // Marriage_ArrivalSurprise_{set}_{speaker}_{1 or 2} select these lines.
            english = GetMarriageSetText(key,
                new string[] {
                    "Amanda: Why did we come all the way up here?",
                    "Michael: Because I have a surprise, and this place deserves it.",
                    "Amanda: A surprise at the Observatory?",
                    "Michael: The best one I could think of."
                },
                new string[] {
                    "Amanda: Michael, what is this place about?",
                    "Michael: It is about us. Just walk with me.",
                    "Amanda: You are being serious today.",
                    "Michael: More serious than I have ever been."
                },
                new string[] {
                    "Amanda: You dragged me into the hills for what?",
                    "Michael: For something I should have said properly a long time ago.",
                    "Amanda: Now I really want to know.",
                    "Michael: Come on. It is just ahead."
                });
        }
        else if (key.StartsWith("Marriage_ProposalTalk_"))
        {
            english = GetMarriageSetText(key,
                new string[] {
                    "Amanda: This view is beautiful.",
                    "Michael: I wanted the moment to feel bigger than our usual noise.",
                    "Amanda: You have been different today.",
                    "Michael: Because what I am about to say matters."
                },
                new string[] {
                    "Amanda: I did not expect this from you.",
                    "Michael: I did not expect you to change my life either.",
                    "Amanda: Michael...",
                    "Michael: Let me say it right."
                },
                new string[] {
                    "Amanda: You are quiet. That is new.",
                    "Michael: I am trying not to mess this up.",
                    "Amanda: Then just be honest.",
                    "Michael: That is exactly the plan."
                });
        }
        else if (key.StartsWith("Marriage_Accept_"))
        {
            // The layout is the same as the other sets. Every Marriage_Accept_ key is also covered
            // by IsPostPickupMarriageDialogueKey, so these lines stay in English in every
            // language.
            english = GetMarriageSetText(key,
                new string[] {
                    "Amanda: Yes. Of course yes.",
                    "Michael: You mean that?",
                    "Amanda: I mean it. I love you too.",
                    "Michael: Then you just made me the happiest man in Los Santos."
                },
                new string[] {
                    "Amanda: I will marry you, Michael.",
                    "Michael: I was hoping you would say that.",
                    "Amanda: Stop shaking and come here.",
                    "Michael: I am trying."
                },
                new string[] {
                    "Amanda: Yes, Michael. I want this.",
                    "Michael: With me?",
                    "Amanda: With you. Do not make me repeat it.",
                    "Michael: Never."
                });
        }
        else if (key.StartsWith("Marriage_Ceremony_") && key != "Marriage_Ceremony_Final")
        {
            // Excluding the final key keeps the priest line set by the switch. Without the check,
            // GetMarriageCeremonyText would find no match and return the raw key.
            english = GetMarriageCeremonyText(key);
        }
        else if (key.StartsWith("Marriage_AfterCeremony_"))
        {
            // These sets follow the same four-line speaker order and are returned untranslated,
            // like the other post-pickup dialogue.
            english = GetMarriageSetText(key,
                new string[] {
                    "Amanda: So when are you taking me to your house?",
                    "Michael: Very soon. I want it ready for you.",
                    "Amanda: It better have room for my things.",
                    "Michael: I will make room for all of it."
                },
                new string[] {
                    "Amanda: I still cannot believe we did that.",
                    "Michael: Believe it. You are my wife now.",
                    "Amanda: Then take your wife home soon.",
                    "Michael: Soon, Mrs. Clinton."
                },
                new string[] {
                    "Amanda: This night feels unreal.",
                    "Michael: It is real. And it is just the start.",
                    "Amanda: Promise?",
                    "Michael: Promise."
                });
        }
        else if (key.StartsWith("Marriage_DropHome_"))
        {
            // Marriage_DropHome_2_Michael_2 gives set 2, index 3: "Always."
            english = GetMarriageSetText(key,
                new string[] {
                    "Amanda: Do not make me wait too long, okay?",
                    "Michael: I will not. I will call you soon.",
                    "Amanda: Husband better keep his promises.",
                    "Michael: He will."
                },
                new string[] {
                    "Amanda: Tonight was perfect.",
                    "Michael: You deserved perfect.",
                    "Amanda: Text me when you get home.",
                    "Michael: Always."
                },
                new string[] {
                    "Amanda: I am going in before I start crying again.",
                    "Michael: Happy tears are allowed.",
                    "Amanda: Goodnight, Michael.",
                    "Michael: Goodnight, Amanda."
                });
        }

        // Any key accepted here leaves in English whatever the language requested. That includes a
        // ceremony key GetMarriageCeremonyText could not match, which returns the raw key name.
        if (IsPostPickupMarriageDialogueKey(key)) return english;
        // Only the fixed Msg_ and Sub_ texts, Marriage_Call_Michael, the night rejections and
        // Amanda's call replies reach this point, along with any unrecognised marriage key, which
        // is passed on as its own name.
        return LocalizeMarriageText(english, language);
    }

    /// <summary>
    /// The checks use the same prefixes as the dialogue-set and ceremony branches, plus two exact
    /// keys. A new dialogue prefix that is not added here will be translated instead of kept in
    /// English.
    /// </summary>
    private bool IsPostPickupMarriageDialogueKey(string key)
    {
        return key.StartsWith("Marriage_DriveQuestion_")
            || key.StartsWith("Marriage_ArrivalSurprise_")
            || key.StartsWith("Marriage_ProposalTalk_")
            || key == "Marriage_Proposal_Michael"
            || key.StartsWith("Marriage_Accept_")
            || key.StartsWith("Marriage_Ceremony_")
            || key == "Marriage_Ceremony_Final"
            || key.StartsWith("Marriage_AfterCeremony_")
            || key.StartsWith("Marriage_DropHome_");
    }

    /// <summary>
    /// Only the last two characters decide the result, so there are exactly three outcomes. The
    /// caller never receives 0 or a number above 3.
    /// </summary>
    private int GetTrailingSetNumber(string key)
    {
        if (key.EndsWith("_1")) return 1;
        if (key.EndsWith("_2")) return 2;
        return 3;
    }

    /// <summary>
    /// The key is split on underscores. The set number is read from the third segment from the
    /// end, the speaker from the second from the end, and the line number from the last segment.
    /// </summary>
    private string GetMarriageSetText(string key, string[] set1, string[] set2, string[] set3)
    {
        // Split keeps empty segments. A key that ends in an underscore therefore has an empty last
        // part, which fails to parse.
        string[] parts = key.Split('_');
        int setNumber = 1;
        // When parsing fails, int.TryParse sets the out value to 0, overwriting the initial 1. A
        // non-numeric set segment gives 0, and the set choice below treats that as set 1. Keys
        // with three or fewer parts parse "1".
        int.TryParse(parts.Length > 3 ? parts[parts.Length - 3] : "1", out setNumber);
        // With exactly three parts, the speaker is the second part, which is the prefix word
        // itself. It matches neither name, so the sequence number decides the line.
        string speaker = parts.Length > 2 ? parts[parts.Length - 2] : "";
        int seq = 1;
        // Split always returns at least one element, so the last segment always exists. A
        // non-numeric one gives seq 0.
        int.TryParse(parts.Length > 0 ? parts[parts.Length - 1] : "1", out seq);

        // Any set number other than 2 or 3, including 0 from a failed parse, selects the first
        // set.
        string[] set = setNumber == 2 ? set2 : (setNumber == 3 ? set3 : set1);
        int index = 0;
        if (speaker == "Michael") index = seq == 2 ? 3 : 1;
        else if (speaker == "Amanda") index = seq == 2 ? 2 : 0;
        else index = Math.Max(0, Math.Min(set.Length - 1, seq - 1));

        // The fixed indices up to 3 require every set to have at least four lines, which all sets
        // passed from GetMarriageBuiltInText do.
        return set[index];
    }

    /// <summary>
    /// Matches by substring and not by splitting the key. Set number, speaker and line number must
    /// appear together as _{set}_{speaker}_{line}; for example, Marriage_Ceremony_2_Amanda_1 gives
    /// the second set's Amanda vow.
    /// </summary>
    private string GetMarriageCeremonyText(string key)
    {
        // The checks run in this order and the first match wins, so a key containing more than one
        // pattern gets the earliest one listed.
        if (key.Contains("_1_Priest_1")) return "Priest: We are gathered here for Michael and Amanda.";
        if (key.Contains("_1_Michael_1")) return "Michael: I choose Amanda, today and every day after.";
        if (key.Contains("_1_Amanda_1")) return "Amanda: I choose Michael, even when he drives me crazy.";
        if (key.Contains("_1_Priest_2")) return "Priest: Then with these vows, your lives are joined.";
        if (key.Contains("_2_Priest_1")) return "Priest: Love is not a quiet promise. It is a daily choice.";
        if (key.Contains("_2_Michael_1")) return "Michael: I promise to protect this, and to protect you.";
        if (key.Contains("_2_Amanda_1")) return "Amanda: I promise to stand with you and build something real.";
        if (key.Contains("_2_Priest_2")) return "Priest: Your promises have been heard.";
        if (key.Contains("_3_Priest_1")) return "Priest: Michael and Amanda, speak with honest hearts.";
        if (key.Contains("_3_Michael_1")) return "Michael: My heart is yours. I am not running from it.";
        if (key.Contains("_3_Amanda_1")) return "Amanda: And mine is yours. Do not make me regret saying that.";
        if (key.Contains("_3_Priest_2")) return "Priest: Then let this place witness your marriage.";
        // An unmatched key comes back as itself. Because IsPostPickupMarriageDialogueKey accepts
        // every Marriage_Ceremony_ key, that key name is shown as is, without translation.
        return key;
    }

    private string LocalizeMarriageText(string english, Language language)
    {
        // English returns before any splitting, so the text comes back exactly as built, including
        // any colour codes.
        if (language == Language.English) return english;
        string speakerPrefix = "";
        string core = english;
        // Only the first colon counts, so a colon later in the sentence stays inside the
        // translated part.
        int colon = english.IndexOf(':');
        // A colon at index 0, or no colon at all, means there is no speaker label, and the whole
        // text, colour codes included, is translated.
        if (colon > 0)
        {
            // Substring(0, colon + 1) keeps the colon itself. The single added space replaces
            // whatever spacing followed it, because the core is trimmed next.
            speakerPrefix = english.Substring(0, colon + 1) + " ";
            // Trim removes the space after the colon and any trailing spaces. That way the
            // translator gets only the sentence, and the rebuilt line has exactly one space after
            // the label.
            core = english.Substring(colon + 1).Trim();
        }

        // The speaker name is never sent for translation, so it stays the same in every language.
        return speakerPrefix + TranslateMarriageCore(core, language);
    }

    /// <summary>
    /// The spoken part of a marriage line in a language that has no ready text for it.
    /// </summary>
    private string TranslateMarriageCore(string core, Language language)
    {
        // Marriage text has no table of its own here; the spoken part takes the same
        // GenericTranslateText path with only the language passed along.
        return GenericTranslateText(core, language);
    }
}
