/*
 * Picks the dialogue lines for one group key in one language for the script's partial class. The
 * key and the language name are joined with '|' and matched against hard-coded cases for six
 * languages. A match gives one '|'-joined string, which is split into the returned list. On a
 * miss, the same key, the English list and the language are passed to AutoTranslateCommonList, and
 * its result is returned unchanged. Nothing is stored between calls, so calls can come in any
 * order.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NativeUI;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// A match returns a new list built from a literal, and the english argument is ignored. On a
    /// miss, english is forwarded untouched, so on that path its contents decide the result. A null
    /// key still joins to text such as "|French". That matches no label, so it goes to the fallback
    /// instead of throwing here. Matching is exact and case-sensitive, so "rick_taunts" or
    /// "Rick_Taunts " misses every case and also falls back.
    /// </summary>
    private List<string> AutoTranslateList(string key, List<string> english, Language lang)
    {
        // ðŸŸ¢ Groups not listed here will fallback to AutoTranslateCommonList
        string translated = null;

        // The text switched on is key, a '|' and the name lang.ToString() returns. For example,
        // key "Movie_Reviews" with lang French gives "Movie_Reviews|French", which hits that case.
        // The labels only name Chinese, French, Marathi, Indonesian, Japanese and Bengali. Any
        // other language misses every case, even for a group listed here, and is handled by the
        // fallback. Label order does not affect matching, and C# rejects a duplicated case label
        // at compile time.
        switch (key + "|" + lang.ToString())
        {
            // â”€â”€Rick Taunts
            case "Rick_Taunts|Chinese":
                // Each assignment holds every entry of one group for one language, joined by '|'.
                // That character is the only split point at the end of the method, so a '|' typed
                // inside a sentence would cut it into two list items. Other punctuation inside an
                // entry is kept.
                translated = "Rick: å“¦ï¼Œäº²çˆ±çš„ Amandaï¼Œä½\u00A0æœ€å\u0090Žä¸€å¤©åˆ°äº†!|Rick: è·Ÿä½\u00A0çš„ç¤¾äº¤ç”Ÿæ´»è¯´å†\u008Dè§\u0081å\u0090§!"; break;
            // For French this group splits into two entries, and each begins with the speaker tag
            // "Rick :". The speaker name is therefore part of every returned string, and this
            // method adds no prefix of its own.
            case "Rick_Taunts|French":
                translated = "Rick : Oh chÃ¨re Amanda, ton dernier jour !|Rick : Dis adieu Ã\u00A0 ta vie sociale !"; break;
            case "Rick_Taunts|Marathi":
                translated = "Rick: à¤…à¤°à¥‡ à¤ªà¥\u008Dà¤°à¤¿à¤¯ Amanda, à¤¤à¥\u0081à¤\u009Dà¤¾ à¤¶à¥‡à¤µà¤Ÿà¤šà¤¾ à¤¦à¤¿à¤µà¤¸!|Rick: à¤¤à¥\u0081à¤\u009Dà¥\u008Dà¤¯à¤¾ à¤¸à¥‹à¤¶à¤² à¤²à¤¾à¤‡à¤«à¤²à¤¾ à¤¬à¤¾à¤¯ à¤®à¥\u008Dà¤¹à¤£!"; break;
            // The Indonesian text also splits into two entries, each with its own "Rick:" tag.
            // That tag has no space before the colon, unlike the French one, and the caller gets
            // each tag exactly as written in the literal.
            case "Rick_Taunts|Indonesian":
                translated = "Rick: Oh Amanda sayang, hari terakhirmu!|Rick: Ucapkan selamat tinggal pada kehidupan sosialmu!"; break;
            case "Rick_Taunts|Japanese":
                translated = "Rick: ã\u0081Šã\u0081Šã€\u0081è¦ªæ„›ã\u0081ªã‚‹ Amandaã€\u0081æœ€å¾Œã\u0081®æ—¥ã\u0081\u00A0ï¼\u0081|Rick: ç¤¾äº¤ç”Ÿæ´»ã\u0081«ã\u0081•ã‚ˆã\u0081ªã‚‰ã\u0081—ã\u0081ªï¼\u0081"; break;
            case "Rick_Taunts|Bengali":
                translated = "Rick: à¦“ à¦ªà§\u008Dà¦°à¦¿à¦¯à¦¼ Amanda, à¦¤à§‹à¦®à¦¾à¦° à¦¶à§‡à¦· à¦¦à¦¿à¦¨!|Rick: à¦¤à§‹à¦®à¦¾à¦° à¦¸à¦¾à¦®à¦¾à¦œà¦¿à¦• à¦œà§€à¦¬à¦¨à¦•à§‡ à¦¬à¦¿à¦¦à¦¾à¦¯à¦¼ à¦¬à¦²à§‹!"; break;

            // â”€â”€Activity Invites
            case "Activity_Invites|Chinese":
                translated = "æƒ³åŽ»æµ·æ»©å\u0090—?|åŽ»å…œé£Žå\u0090—?|ä¸€èµ·çœ‹ç”µå½±?|åŽ»æ¸¸ä¹\u0090ç\u00A0\u0081å¤´å\u0090§ã€‚"; break;
            // French invites split into four entries in the written order: beach, drive, movie,
            // then amusement park. Split keeps that order, so index 0 of the result is the beach
            // line and index 3 the park line.
            case "Activity_Invites|French":
                translated = "Tu veux aller Ã\u00A0 la plage ?|On va faire un tour en voiture ?|On regarde un film ?|Allons au parc d'attractions."; break;
            case "Activity_Invites|Marathi":
                translated = "à¤¬à¥€à¤šà¤µà¤° à¤œà¤¾à¤¯à¤šà¤‚à¤¯ à¤•à¤¾?|à¤²à¤¾à¤\u0081à¤— à¤¡à¥\u008Dà¤°à¤¾à¤‡à¤µà¥\u008Dà¤¹à¤²à¤¾ à¤œà¤¾à¤Šà¤¯à¤¾ à¤•à¤¾?|à¤¸à¤¿à¤¨à¥‡à¤®à¤¾ à¤ªà¤¾à¤¹à¥‚à¤¯à¤¾ à¤•à¤¾?|à¤«à¤¨ à¤ªà¤¿à¤…à¤°à¤²à¤¾ à¤œà¤¾à¤Šà¤¯à¤¾."; break;
            case "Activity_Invites|Indonesian":
                // The Indonesian invites also give four entries, in the same beach, drive, movie,
                // park order as the French ones.
                translated = "Mau pergi ke pantai?|Mau berkendara jauh?|Mau nonton film?|Ayo ke dermaga hiburan."; break;
            case "Activity_Invites|Japanese":
                translated = "ãƒ“ãƒ¼ãƒ\u0081ã\u0081«è¡Œã\u0081‹ã\u0081ªã\u0081„ï¼Ÿ|ãƒ\u00ADãƒ³ã‚°ãƒ‰ãƒ©ã‚¤ãƒ–ã\u0081—ã\u0081ªã\u0081„ï¼Ÿ|æ˜\u00A0ç”»ã‚’è¦‹ã\u0081ªã\u0081„ï¼Ÿ|é\u0081Šåœ’åœ°ã\u0081®æ¡Ÿæ©‹ã\u0081¸è¡Œã\u0081“ã\u0081†ã€‚"; break;
            case "Activity_Invites|Bengali":
                translated = "à¦¬à¦¿à¦šà§‡ à¦¯à§‡à¦¤à§‡ à¦šà¦¾à¦“?|à¦²à¦‚ à¦¡à§\u008Dà¦°à¦¾à¦‡à¦\u00ADà§‡ à¦¯à¦¾à¦¬?|à¦®à§\u0081à¦\u00ADà¦¿ à¦¦à§‡à¦–à¦¬?|à¦«à¦¾à¦¨ à¦ªà¦¿à¦¯à¦¼à¦¾à¦°à§‡ à¦šà¦²à¥¤"; break;

            // â”€â”€Random Invites
            case "Random_Invites|Chinese":
                translated = "å˜¿ï¼Œä½\u00A0æœ‰ç©ºå\u0090—?|æˆ‘æœ‰ç‚¹æ—\u00A0è\u0081Šã€‚|æƒ³ä¸€èµ·å‡ºåŽ»å\u0090—?|æ\u009D¥é™ªé™ªæˆ‘ã€‚"; break;
            // For French this group gives four entries. The first two end with '?' and the last
            // two with '.', and none of them affects the split.
            case "Random_Invites|French":
                translated = "HÃ©, tu es libre ?|Je m'ennuie un peu.|Tu veux sortir ?|Viens passer du temps avec moi."; break;
            case "Random_Invites|Marathi":
                translated = "à¤…à¤°à¥‡, à¤¤à¥‚ à¤®à¥‹à¤•à¤³à¤¾ à¤†à¤¹à¥‡à¤¸ à¤•à¤¾?|à¤®à¤²à¤¾ à¤¥à¥‹à¤¡à¤¾ à¤•à¤‚à¤Ÿà¤¾à¤³à¤¾ à¤†à¤²à¤¾à¤¯.|à¤¬à¤¾à¤¹à¥‡à¤° à¤œà¤¾à¤¯à¤šà¤‚ à¤•à¤¾?|à¤®à¤¾à¤\u009Dà¥\u008Dà¤¯à¤¾à¤¸à¥‹à¤¬à¤¤ à¤¥à¥‹à¤¡à¤¾ à¤µà¥‡à¤³ à¤˜à¤¾à¤²à¤µ."; break;
            case "Random_Invites|Indonesian":
                // The Indonesian version has four entries as well, so a French or Indonesian
                // request for this group returns a list of length four.
                translated = "Hei, kamu senggang?|Aku agak bosan.|Mau keluar?|Temani aku sebentar."; break;
            case "Random_Invites|Japanese":
                translated = "ã\u0081\u00ADã\u0081ˆã€\u0081æš‡ï¼Ÿ|ã\u0081¡ã‚‡ã\u0081£ã\u0081¨é€€å±ˆã\u0081ªã\u0081®ã€‚|å‡ºã\u0081‹ã\u0081‘ã\u0081ªã\u0081„ï¼Ÿ|å°‘ã\u0081—ä¸€ç·’ã\u0081«ã\u0081„ã\u0081¦ã€‚"; break;
            case "Random_Invites|Bengali":
                translated = "à¦\u008Fà¦‡, à¦¤à§\u0081à¦®à¦¿ à¦«à§\u008Dà¦°à¦¿?|à¦†à¦®à¦¾à¦° à¦\u008Fà¦•à¦Ÿà§\u0081 à¦¬à¦¿à¦°à¦•à§\u008Dà¦¤ à¦²à¦¾à¦—à¦›à§‡à¥¤|à¦¬à¦¾à¦‡à¦°à§‡ à¦¯à¦¾à¦¬à§‡?|à¦†à¦®à¦¾à¦° à¦¸à¦™à§\u008Dà¦—à§‡ à¦\u008Fà¦•à¦Ÿà§\u0081 à¦¸à¦®à¦¯à¦¼ à¦•à¦¾à¦Ÿà¦¾à¦“à¥¤"; break;

            // â”€â”€Sneak Invites
            case "Sneak_Invites|Chinese":
                translated = "æ™šä¸Šæ\u009D¥æˆ‘æˆ¿é—´å\u0090§ã€‚|å\u0081·å\u0081·æ\u009D¥è§\u0081æˆ‘ã€‚|å®¶é‡Œå®‰é\u009D™ï¼Œè¿‡æ\u009D¥ã€‚|ä½\u00A0èƒ½æ‚„æ‚„æ\u009D¥å\u0090—?"; break;
            // The French sneak invites split into four entries. The key has no suffix, so these
            // entries are separate from the "_Michael" group that follows.
            case "Sneak_Invites|French":
                translated = "Viens dans ma chambre ce soir.|Viens me voir discrÃ¨tement.|La maison est calme, viens.|Tu peux venir en douce ?"; break;
            case "Sneak_Invites|Marathi":
                translated = "à¤†à¤œ à¤°à¤¾à¤¤à¥\u008Dà¤°à¥€ à¤®à¤¾à¤\u009Dà¥\u008Dà¤¯à¤¾ à¤°à¥‚à¤®à¤®à¤§à¥\u008Dà¤¯à¥‡ à¤¯à¥‡.|à¤®à¤²à¤¾ à¤šà¥‹à¤°à¥‚à¤¨ à¤\u00ADà¥‡à¤Ÿà¤¾à¤¯à¤²à¤¾ à¤¯à¥‡.|à¤˜à¤° à¤¶à¤¾à¤‚à¤¤ à¤†à¤¹à¥‡, à¤¯à¥‡.|à¤¤à¥‚ à¤šà¥‹à¤°à¥‚à¤¨ à¤¯à¥‡à¤Š à¤¶à¤•à¤¤à¥‹à¤¸ à¤•à¤¾?"; break;
            case "Sneak_Invites|Indonesian":
                // The Indonesian sneak invites also split into four entries.
                translated = "Datang ke kamarku malam ini.|Temui aku diam-diam.|Rumah sedang sepi, datanglah.|Bisa menyelinap ke sini?"; break;
            case "Sneak_Invites|Japanese":
                translated = "ä»Šå¤œç§\u0081ã\u0081®éƒ¨å±‹ã\u0081«æ\u009D¥ã\u0081¦ã€‚|ã\u0081“ã\u0081£ã\u0081\u009Dã‚Šä¼šã\u0081„ã\u0081«æ\u009D¥ã\u0081¦ã€‚|å®¶ã\u0081¯é\u009D™ã\u0081‹ã\u0081\u00A0ã\u0081‹ã‚‰æ\u009D¥ã\u0081¦ã€‚|å¿\u008Dã\u0081³è¾¼ã‚\u0081ã‚‹ï¼Ÿ"; break;
            case "Sneak_Invites|Bengali":
                translated = "à¦†à¦œ à¦°à¦¾à¦¤à§‡ à¦†à¦®à¦¾à¦° à¦˜à¦°à§‡ à¦\u008Fà¦¸à§‹à¥¤|à¦šà§\u0081à¦ªà¦¿à¦šà§\u0081à¦ªà¦¿ à¦†à¦®à¦¾à¦•à§‡ à¦¦à§‡à¦–à¦¤à§‡ à¦\u008Fà¦¸à§‹à¥¤|à¦¬à¦¾à¦¡à¦¼à¦¿ à¦¶à¦¾à¦¨à§\u008Dà¦¤, à¦\u008Fà¦¸à§‹à¥¤|à¦šà§\u0081à¦ªà¦¿à¦šà§\u0081à¦ªà¦¿ à¦†à¦¸à¦¤à§‡ à¦ªà¦¾à¦°à¦¬à§‡?"; break;

            // "Sneak_Invites_Michael" is its own key, not a variant chosen inside this method. A
            // request for "Sneak_Invites" never returns these lines; the caller has to pass the
            // suffixed key to get them. An unlisted language with this key goes to the fallback
            // under the full suffixed name.
            case "Sneak_Invites_Michael|Chinese":
                translated = "å°\u008Få¿ƒï¼Œçˆ¸çˆ¸åœ¨é™„è¿‘ã€‚|Michael å\u008F¯èƒ½ä¼šå\u0090¬è§\u0081ã€‚|åˆ«è®©çˆ¸çˆ¸çœ‹åˆ°ä½\u00A0ã€‚"; break;
            case "Sneak_Invites_Michael|French":
                // In French the Michael variant gives three entries, one fewer than the unsuffixed
                // group. A list built from these cases can differ in length between related keys.
                translated = "Attention, papa est dans le coin.|Michael pourrait entendre.|Ne laisse pas papa te voir."; break;
            case "Sneak_Invites_Michael|Marathi":
                translated = "à¤¸à¤¾à¤µà¤§, à¤¬à¤¾à¤¬à¤¾ à¤œà¤µà¤³ à¤†à¤¹à¥‡à¤¤.|Michael à¤\u0090à¤•à¥‚ à¤¶à¤•à¤¤à¥‹.|à¤¬à¤¾à¤¬à¤¾à¤‚à¤¨à¤¾ à¤¤à¥\u0081à¤²à¤¾ à¤ªà¤¾à¤¹à¥‚ à¤¦à¥‡à¤Š à¤¨à¤•à¥‹."; break;
            case "Sneak_Invites_Michael|Indonesian":
                // The Indonesian Michael variant also splits into three entries.
                translated = "Hati-hati, ayah ada di sekitar.|Michael bisa mendengar.|Jangan sampai ayah melihatmu."; break;
            case "Sneak_Invites_Michael|Japanese":
                translated = "æ°—ã‚’ã\u0081¤ã\u0081‘ã\u0081¦ã€\u0081ãƒ‘ãƒ‘ã\u0081Œè¿‘ã\u0081\u008Fã\u0081«ã\u0081„ã‚‹ã€‚|Michael ã\u0081«è\u0081žã\u0081“ã\u0081ˆã‚‹ã\u0081‹ã‚‚ã€‚|ãƒ‘ãƒ‘ã\u0081«è¦‹ã‚‰ã‚Œã\u0081ªã\u0081„ã\u0081§ã€‚"; break;
            case "Sneak_Invites_Michael|Bengali":
                translated = "à¦¸à¦¾à¦¬à¦§à¦¾à¦¨à§‡, à¦¬à¦¾à¦¬à¦¾ à¦†à¦¶à§‡à¦ªà¦¾à¦¶à§‡ à¦†à¦›à§‡à¥¤|Michael à¦¶à§\u0081à¦¨à§‡ à¦«à§‡à¦²à¦¤à§‡ à¦ªà¦¾à¦°à§‡à¥¤|à¦¬à¦¾à¦¬à¦¾à¦•à§‡ à¦¤à§‹à¦®à¦¾à¦•à§‡ à¦¦à§‡à¦–à¦¤à§‡ à¦¦à¦¿à¦“ à¦¨à¦¾à¥¤"; break;

            // â”€â”€Sneaking Dialogues
            case "Sneak_Dialogues|Chinese":
                translated = "å°\u008Få£°ç‚¹ã€‚|åˆ«å‡ºå£°ã€‚|å¿«ç‚¹ä¸Šæ\u009D¥ã€‚|æˆ‘æƒ³ä½\u00A0äº†ã€‚|é—¨æ²¡é”\u0081ã€‚"; break;
            // In French this group gives five entries, the most of any group here except Room_Ask.
            case "Sneak_Dialogues|French":
                translated = "Parle moins fort.|Ne fais pas de bruit.|Monte vite.|Tu m'as manquÃ©.|La porte est ouverte."; break;
            case "Sneak_Dialogues|Marathi":
                translated = "à¤¹à¤³à¥‚ à¤¬à¥‹à¤².|à¤†à¤µà¤¾à¤œ à¤•à¤°à¥‚ à¤¨à¤•à¥‹.|à¤²à¤µà¤•à¤° à¤µà¤° à¤¯à¥‡.|à¤®à¤²à¤¾ à¤¤à¥\u0081à¤\u009Dà¥€ à¤†à¤\u00A0à¤µà¤£ à¤†à¤²à¥€.|à¤¦à¤°à¤µà¤¾à¤œà¤¾ à¤‰à¤˜à¤¡à¤¾ à¤†à¤¹à¥‡."; break;
            case "Sneak_Dialogues|Indonesian":
                // The Indonesian dialogues give five entries too. For example,
                // "Pelan-pelan.|Jangan berisik.|Cepat naik.|Aku merindukanmu.|Pintunya tidak
                // terkunci." splits at its four '|' characters into five strings.
                translated = "Pelan-pelan.|Jangan berisik.|Cepat naik.|Aku merindukanmu.|Pintunya tidak terkunci."; break;
            case "Sneak_Dialogues|Japanese":
                translated = "é\u009D™ã\u0081‹ã\u0081«ã\u0081—ã\u0081¦ã€‚|éŸ³ã‚’ç«‹ã\u0081¦ã\u0081ªã\u0081„ã\u0081§ã€‚|æ—©ã\u0081\u008Fä¸Šã\u0081Œã\u0081£ã\u0081¦ã€‚|ä¼šã\u0081„ã\u0081Ÿã\u0081‹ã\u0081£ã\u0081Ÿã€‚|ãƒ‰ã‚¢ã\u0081¯é–‹ã\u0081„ã\u0081¦ã‚‹ã€‚"; break;
            case "Sneak_Dialogues|Bengali":
                translated = "à¦†à¦¸à§\u008Dà¦¤à§‡ à¦¬à¦²à§‹à¥¤|à¦¶à¦¬à§\u008Dà¦¦ à¦•à§‹à¦°à§‹ à¦¨à¦¾à¥¤|à¦¤à¦¾à¦¡à¦¼à¦¾à¦¤à¦¾à¦¡à¦¼à¦¿ à¦“à¦ªà¦°à§‡ à¦\u008Fà¦¸à§‹à¥¤|à¦¤à§‹à¦®à¦¾à¦•à§‡ à¦®à¦¿à¦¸ à¦•à¦°à§‡à¦›à¦¿à¥¤|à¦¦à¦°à¦œà¦¾ à¦–à§‹à¦²à¦¾ à¦†à¦›à§‡à¥¤"; break;

            // This is the second key with a "_Michael" suffix. It has its own cases and its own
            // fallback lookup under the suffixed name.
            case "Sneak_Dialogues_Michael|Chinese":
                translated = "çˆ¸çˆ¸åœ¨æ¥¼ä¸‹ã€‚|Michael è¿˜æ²¡ç\u009D¡ã€‚|å¦‚æžœä»–å\u0090¬è§\u0081æˆ‘ä»¬å°±å®Œäº†ã€‚"; break;
            case "Sneak_Dialogues_Michael|French":
                // The French Michael dialogues give three entries.
                translated = "Papa est en bas.|Michael n'est pas encore endormi.|S'il nous entend, c'est fini."; break;
            case "Sneak_Dialogues_Michael|Marathi":
                translated = "à¤¬à¤¾à¤¬à¤¾ à¤–à¤¾à¤²à¥€ à¤†à¤¹à¥‡à¤¤.|Michael à¤…à¤œà¥‚à¤¨ à¤\u009Dà¥‹à¤ªà¤²à¥‡à¤²à¤¾ à¤¨à¤¾à¤¹à¥€.|à¤¤à¥\u008Dà¤¯à¤¾à¤¨à¥‡ à¤\u0090à¤•à¤²à¤‚ à¤¤à¤° à¤†à¤ªà¤²à¤‚ à¤¸à¤‚à¤ªà¤²à¤‚."; break;
            case "Sneak_Dialogues_Michael|Indonesian":
                // The Indonesian Michael dialogues also give three entries. The key string does
                // not depend on how many entries a case holds.
                translated = "Ayah ada di bawah.|Michael belum tidur.|Kalau dia mendengar kita, tamat."; break;
            case "Sneak_Dialogues_Michael|Japanese":
                translated = "ãƒ‘ãƒ‘ã\u0081¯ä¸‹ã\u0081«ã\u0081„ã‚‹ã€‚|Michael ã\u0081¯ã\u0081¾ã\u0081\u00A0å¯\u009Dã\u0081¦ã\u0081ªã\u0081„ã€‚|è\u0081žã\u0081‹ã‚Œã\u0081Ÿã‚‰çµ‚ã‚\u008Fã‚Šã€‚"; break;
            case "Sneak_Dialogues_Michael|Bengali":
                translated = "à¦¬à¦¾à¦¬à¦¾ à¦¨à¦¿à¦šà§‡ à¦†à¦›à§‡à¥¤|Michael à¦\u008Fà¦–à¦¨à§‹ à¦˜à§\u0081à¦®à¦¾à¦¯à¦¼à¦¨à¦¿à¥¤|à¦¸à§‡ à¦¶à§\u0081à¦¨à§‡ à¦«à§‡à¦²à¦²à§‡ à¦¶à§‡à¦·à¥¤"; break;

            // â”€â”€Night Excuses
            case "Night_Excuses|Chinese":
                translated = "Michaelï¼Œä½\u00A0å–\u009Dé†‰äº†å\u0090—? å·²ç»\u008Få¾ˆæ™šäº†! åŽ»ç\u009D¡å\u0090§ã€‚|çŽ°åœ¨å¤ªæ™šäº†ï¼Œæ˜Žå¤©å†\u008Dè¯´ã€‚"; break;
            // Only '|' separates entries, so the '?' and '!' inside the first French entry do not
            // split it. That first entry stays one string of three short sentences, and the result
            // has two entries.
            case "Night_Excuses|French":
                translated = "Michael, tu es saoul ? Il est tard ! Va dormir.|Il est trop tard, on verra demain."; break;
            case "Night_Excuses|Marathi":
                translated = "Michael, à¤¤à¥‚ à¤¨à¤¶à¥‡à¤¤ à¤†à¤¹à¥‡à¤¸ à¤•à¤¾? à¤‰à¤¶à¥€à¤° à¤\u009Dà¤¾à¤²à¤¾à¤¯! à¤\u009Dà¥‹à¤ªà¤¾à¤¯à¤²à¤¾ à¤œà¤¾.|à¤†à¤¤à¤¾ à¤–à¥‚à¤ª à¤‰à¤¶à¥€à¤° à¤\u009Dà¤¾à¤²à¤¾à¤¯, à¤‰à¤¦à¥\u008Dà¤¯à¤¾ à¤¬à¤˜à¥‚."; break;
            case "Night_Excuses|Indonesian":
                // The Indonesian text has the same shape as the French: three sentences in the
                // first entry and one in the second, giving a two-entry list.
                translated = "Michael, kamu mabuk? Sudah larut! Tidurlah.|Sekarang terlalu malam, besok saja."; break;
            case "Night_Excuses|Japanese":
                translated = "Michaelã€\u0081é…”ã\u0081£ã\u0081¦ã‚‹ã\u0081®ï¼Ÿã‚‚ã\u0081†é\u0081…ã\u0081„ã‚ˆï¼\u0081å¯\u009Dã\u0081¦ã€‚|é\u0081…ã\u0081™ã\u0081Žã‚‹ã\u0081‹ã‚‰æ˜Žæ—¥ã\u0081«ã\u0081—ã‚ˆã\u0081†ã€‚"; break;
            case "Night_Excuses|Bengali":
                translated = "Michael, à¦¤à§\u0081à¦®à¦¿ à¦•à¦¿ à¦®à¦¾à¦¤à¦¾à¦²? à¦…à¦¨à§‡à¦• à¦°à¦¾à¦¤! à¦˜à§\u0081à¦®à¦¾à¦“à¥¤|à¦\u008Fà¦–à¦¨ à¦…à¦¨à§‡à¦• à¦°à¦¾à¦¤, à¦•à¦¾à¦² à¦¦à§‡à¦–à¦¾ à¦¯à¦¾à¦¬à§‡à¥¤"; break;

            // The Michael variant of the night excuses is matched only by its full suffixed key.
            case "Night_Excuses_Michael|Chinese":
                translated = "çˆ¸çˆ¸ä»Šæ™šåœ¨å®¶ï¼Œå¤ªå\u008D±é™©äº†ã€‚|Michael è¿˜é†’ç\u009D€ï¼Œä»Šæ™šä¸\u008Dè¡Œã€‚"; break;
            case "Night_Excuses_Michael|French":
                // The French variant gives two entries.
                translated = "Papa est Ã\u00A0 la maison ce soir, c'est trop risquÃ©.|Michael est encore rÃ©veillÃ©, pas ce soir."; break;
            case "Night_Excuses_Michael|Marathi":
                translated = "à¤¬à¤¾à¤¬à¤¾ à¤†à¤œ à¤˜à¤°à¥€ à¤†à¤¹à¥‡à¤¤, à¤–à¥‚à¤ª à¤§à¥‹à¤•à¤¾ à¤†à¤¹à¥‡.|Michael à¤…à¤œà¥‚à¤¨ à¤œà¤¾à¤—à¤¾ à¤†à¤¹à¥‡, à¤†à¤œ à¤¨à¤¾à¤¹à¥€."; break;
            case "Night_Excuses_Michael|Indonesian":
                // The Indonesian variant also gives two entries, each with a comma but just one
                // '|' between them.
                translated = "Ayah ada di rumah malam ini, terlalu berisiko.|Michael masih bangun, jangan malam ini."; break;
            case "Night_Excuses_Michael|Japanese":
                translated = "ä»Šå¤œã\u0081¯ãƒ‘ãƒ‘ã\u0081Œå®¶ã\u0081«ã\u0081„ã‚‹ã€\u0081å\u008D±é™ºã\u0081™ã\u0081Žã‚‹ã€‚|Michael ã\u0081Œã\u0081¾ã\u0081\u00A0èµ·ã\u0081\u008Dã\u0081¦ã‚‹ã€\u0081ä»Šå¤œã\u0081¯ç„¡ç\u0090†ã€‚"; break;
            case "Night_Excuses_Michael|Bengali":
                translated = "à¦¬à¦¾à¦¬à¦¾ à¦†à¦œ à¦°à¦¾à¦¤à§‡ à¦¬à¦¾à¦¡à¦¼à¦¿à¦¤à§‡, à¦–à§\u0081à¦¬ à¦\u009Dà§\u0081à¦\u0081à¦•à¦¿à¥¤|Michael à¦\u008Fà¦–à¦¨à§‹ à¦œà§‡à¦—à§‡ à¦†à¦›à§‡, à¦†à¦œ à¦°à¦¾à¦¤à§‡ à¦¨à¦¯à¦¼à¥¤"; break;

            // â”€â”€General Excuses
            case "General_Excuses|Chinese":
                translated = "çŽ°åœ¨ä¸\u008Dè¡Œï¼Œæˆ‘å¾ˆå¿™ã€‚|ä»Šå¤©ä¸\u008Dè¡Œï¼ŒæŠ±æ\u00AD‰ã€‚|ä¹Ÿè®¸æ™šç‚¹ã€‚"; break;
            // The French general excuses split into three entries.
            case "General_Excuses|French":
                translated = "Pas maintenant, je suis occupÃ©e.|Pas aujourd'hui, dÃ©solÃ©e.|Peut-Ãªtre plus tard."; break;
            case "General_Excuses|Marathi":
                translated = "à¤†à¤¤à¥\u008Dà¤¤à¤¾ à¤¨à¤¾à¤¹à¥€, à¤®à¥€ à¤µà¥\u008Dà¤¯à¤¸à¥\u008Dà¤¤ à¤†à¤¹à¥‡.|à¤†à¤œ à¤¨à¤¾à¤¹à¥€, à¤¸à¥‰à¤°à¥€.|à¤•à¤¦à¤¾à¤šà¤¿à¤¤ à¤¨à¤‚à¤¤à¤°."; break;
            case "General_Excuses|Indonesian":
                // The Indonesian general excuses also give three entries.
                translated = "Tidak sekarang, aku sibuk.|Tidak hari ini, maaf.|Mungkin nanti."; break;
            case "General_Excuses|Japanese":
                translated = "ä»Šã\u0081¯ç„¡ç\u0090†ã€\u0081å¿™ã\u0081—ã\u0081„ã€‚|ä»Šæ—¥ã\u0081¯ç„¡ç\u0090†ã€\u0081ã\u0081”ã‚\u0081ã‚“ã€‚|ã\u0081‚ã\u0081¨ã\u0081§ã\u0081‹ã‚‚ã€‚"; break;
            case "General_Excuses|Bengali":
                translated = "à¦\u008Fà¦–à¦¨ à¦¨à¦¯à¦¼, à¦†à¦®à¦¿ à¦¬à§\u008Dà¦¯à¦¸à§\u008Dà¦¤à¥¤|à¦†à¦œ à¦¨à¦¯à¦¼, à¦¦à§\u0081à¦ƒà¦–à¦¿à¦¤à¥¤|à¦¹à¦¯à¦¼à¦¤à§‹ à¦ªà¦°à§‡à¥¤"; break;

            // This variant has its own cases for all six languages, like the other "_Michael"
            // keys.
            case "General_Excuses_Michael|Chinese":
                translated = "çˆ¸çˆ¸åœ¨çœ‹ç\u009D€æˆ‘ã€‚|Michael åœ¨é™„è¿‘ï¼Œå¤ªå\u008D±é™©äº†ã€‚"; break;
            case "General_Excuses_Michael|French":
                // For French it splits into two entries, one fewer than the unsuffixed group, so a
                // caller cannot assume the two keys give lists of equal length.
                translated = "Papa me surveille.|Michael est dans le coin, trop risquÃ©."; break;
            case "General_Excuses_Michael|Marathi":
                translated = "à¤¬à¤¾à¤¬à¤¾ à¤®à¤¾à¤\u009Dà¥\u008Dà¤¯à¤¾à¤µà¤° à¤²à¤•à¥\u008Dà¤· à¤\u00A0à¥‡à¤µà¤¤ à¤†à¤¹à¥‡à¤¤.|Michael à¤œà¤µà¤³ à¤†à¤¹à¥‡, à¤–à¥‚à¤ª à¤§à¥‹à¤•à¤¾ à¤†à¤¹à¥‡."; break;
            case "General_Excuses_Michael|Indonesian":
                // The Indonesian variant also splits into two entries.
                translated = "Ayah mengawasiku.|Michael ada di sekitar, terlalu berisiko."; break;
            case "General_Excuses_Michael|Japanese":
                translated = "ãƒ‘ãƒ‘ã\u0081Œè¦‹å¼µã\u0081£ã\u0081¦ã‚‹ã€‚|Michael ã\u0081Œè¿‘ã\u0081\u008Fã\u0081«ã\u0081„ã‚‹ã€\u0081å\u008D±é™ºã\u0081™ã\u0081Žã‚‹ã€‚"; break;
            case "General_Excuses_Michael|Bengali":
                translated = "à¦¬à¦¾à¦¬à¦¾ à¦†à¦®à¦¾à¦•à§‡ à¦¨à¦œà¦° à¦°à¦¾à¦–à¦›à§‡à¥¤|Michael à¦†à¦¶à§‡à¦ªà¦¾à¦¶à§‡, à¦–à§\u0081à¦¬ à¦\u009Dà§\u0081à¦\u0081à¦•à¦¿à¥¤"; break;

            // â”€â”€Activity Accepts
            case "Activity_Accepts|Chinese":
                translated = "å¥½å•Šï¼Œèµ°å\u0090§ã€‚|å\u0090¬èµ·æ\u009D¥ä¸\u008Dé”™ã€‚|æˆ‘å‡†å¤‡å¥½äº†ã€‚"; break;
            // The French accepts give three entries.
            case "Activity_Accepts|French":
                translated = "Oui, allons-y.|Ã‡a me va.|Je suis prÃªte."; break;
            case "Activity_Accepts|Marathi":
                translated = "à¤¹à¥‹, à¤šà¤²à¤¾.|à¤›à¤¾à¤¨ à¤µà¤¾à¤Ÿà¤¤à¤‚à¤¯.|à¤®à¥€ à¤¤à¤¯à¤¾à¤° à¤†à¤¹à¥‡."; break;
            case "Activity_Accepts|Indonesian":
                // The Indonesian accepts split into three entries.
                translated = "Ya, ayo.|Kedengarannya bagus.|Aku siap."; break;
            case "Activity_Accepts|Japanese":
                translated = "ã\u0081†ã‚“ã€\u0081è¡Œã\u0081“ã\u0081†ã€‚|ã\u0081„ã\u0081„ã\u0081\u00ADã€‚|æº–å‚™ã\u0081§ã\u0081\u008Dã\u0081Ÿã€‚"; break;
            case "Activity_Accepts|Bengali":
                translated = "à¦¹à§\u008Dà¦¯à¦¾à¦\u0081, à¦šà¦²à§‹à¥¤|à¦\u00ADà¦¾à¦²à§‹ à¦²à¦¾à¦—à¦›à§‡à¥¤|à¦†à¦®à¦¿ à¦ªà§\u008Dà¦°à¦¸à§\u008Dà¦¤à§\u0081à¦¤à¥¤"; break;

            // â”€â”€Movie Reviews
            case "Movie_Reviews|Chinese":
                translated = "é‚£éƒ¨ç”µå½±ä¸\u008Dé”™ã€‚|ç»“å±€çœŸç–¯ç‹‚ã€‚|æˆ‘å–œæ¬¢é‚£åœºæˆ\u008Fã€‚"; break;
            // The French movie lines give three entries.
            case "Movie_Reviews|French":
                translated = "Ce film Ã©tait sympa.|La fin Ã©tait folle.|J'ai aimÃ© cette scÃ¨ne."; break;
            case "Movie_Reviews|Marathi":
                translated = "à¤¤à¥‹ à¤¸à¤¿à¤¨à¥‡à¤®à¤¾ à¤›à¤¾à¤¨ à¤¹à¥‹à¤¤à¤¾.|à¤¶à¥‡à¤µà¤Ÿ à¤\u00ADà¤¾à¤°à¥€ à¤¹à¥‹à¤¤à¤¾.|à¤®à¤²à¤¾ à¤¤à¥‹ à¤¸à¥€à¤¨ à¤†à¤µà¤¡à¤²à¤¾."; break;
            case "Movie_Reviews|Indonesian":
                // The Indonesian movie lines also give three entries.
                translated = "Filmnya bagus.|Akhirnya gila.|Aku suka adegan itu."; break;
            case "Movie_Reviews|Japanese":
                translated = "ã\u0081‚ã\u0081®æ˜\u00A0ç”»ã‚ˆã\u0081‹ã\u0081£ã\u0081Ÿã€‚|ãƒ©ã‚¹ãƒˆã\u0081Œã\u0081™ã\u0081”ã\u0081‹ã\u0081£ã\u0081Ÿã€‚|ã\u0081‚ã\u0081®ã‚·ãƒ¼ãƒ³å¥½ã\u0081\u008Dã€‚"; break;
            case "Movie_Reviews|Bengali":
                translated = "à¦®à§\u0081à¦\u00ADà¦¿à¦Ÿà¦¾ à¦\u00ADà¦¾à¦²à§‹ à¦›à¦¿à¦²à¥¤|à¦¶à§‡à¦·à¦Ÿà¦¾ à¦¦à¦¾à¦°à§\u0081à¦£ à¦›à¦¿à¦²à¥¤|à¦“à¦‡ à¦¦à§ƒà¦¶à§\u008Dà¦¯à¦Ÿà¦¾ à¦\u00ADà¦¾à¦²à§‹ à¦²à§‡à¦—à§‡à¦›à§‡à¥¤"; break;

            // â”€â”€Tired Messages
            case "Tired_Messages|Chinese":
                translated = "æˆ‘ç´¯äº†ï¼Œæˆ‘ä»¬å›žå®¶å\u0090§ã€‚|ä»Šå¤©å¤Ÿäº†ã€‚|æˆ‘æƒ³ä¼‘æ\u0081¯ã€‚"; break;
            // The French tired lines give three entries.
            case "Tired_Messages|French":
                translated = "Je suis fatiguÃ©e, rentrons.|Ã‡a suffit pour aujourd'hui.|Je veux me reposer."; break;
            case "Tired_Messages|Marathi":
                translated = "à¤®à¥€ à¤¥à¤•à¤²à¥‡à¤¯, à¤˜à¤°à¥€ à¤œà¤¾à¤Šà¤¯à¤¾.|à¤†à¤œ à¤ªà¥\u0081à¤°à¥‡.|à¤®à¤²à¤¾ à¤†à¤°à¤¾à¤® à¤•à¤°à¤¾à¤¯à¤šà¤¾ à¤†à¤¹à¥‡."; break;
            case "Tired_Messages|Indonesian":
                // The Indonesian tired lines split into three entries.
                translated = "Aku lelah, ayo pulang.|Cukup untuk hari ini.|Aku ingin istirahat."; break;
            case "Tired_Messages|Japanese":
                translated = "ç–²ã‚Œã\u0081Ÿã€\u0081å¸°ã‚\u008Dã\u0081†ã€‚|ä»Šæ—¥ã\u0081¯ã‚‚ã\u0081†å\u008D\u0081åˆ†ã€‚|ä¼‘ã\u0081¿ã\u0081Ÿã\u0081„ã€‚"; break;
            case "Tired_Messages|Bengali":
                translated = "à¦†à¦®à¦¿ à¦•à§\u008Dà¦²à¦¾à¦¨à§\u008Dà¦¤, à¦¬à¦¾à¦¡à¦¼à¦¿ à¦šà¦²à¥¤|à¦†à¦œà¦•à§‡à¦° à¦œà¦¨à§\u008Dà¦¯ à¦¯à¦¥à§‡à¦·à§\u008Dà¦Ÿà¥¤|à¦†à¦®à¦¿ à¦¬à¦¿à¦¶à§\u008Dà¦°à¦¾à¦® à¦šà¦¾à¦‡à¥¤"; break;

            // â”€â”€Room Ask
            case "Room_Ask|Chinese":
                translated = "æˆ‘èƒ½åŽ»ä½\u00A0æˆ¿é—´å\u0090—?|æˆ‘æ—\u00A0è\u0081Šäº†ï¼Œèƒ½å\u0081·å\u0081·è¿›æ\u009D¥å\u0090—?|æƒ³åœ¨ä½\u00A0æˆ¿é—´å¾…ä¼šå„¿å\u0090—?|å˜¿ï¼Œä½\u00A0æœ‰ç©ºå\u0090—? æˆ‘èƒ½ä¸Šæ\u009D¥å\u0090—?|æˆ‘ä»¬åœ¨ä½\u00A0æˆ¿é—´æ”¾æ\u009D¾å\u0090§ã€‚|å¼€é—¨ï¼Œæˆ‘æƒ³é™ªä½\u00A0å¾…ä¼šå„¿ã€‚|æˆ‘ä»¬èƒ½åœ¨ä½\u00A0æˆ¿é—´è°ˆè°ˆå\u0090—?|æˆ‘åœ¨ä½\u00A0é—¨å¤–ï¼Œè®©æˆ‘è¿›åŽ»ã€‚"; break;
            // In French this is the longest literal in the switch, with eight entries and seven
            // '|' separators. Two entries each hold two sentences, which stay joined because only
            // '|' splits.
            case "Room_Ask|French":
                translated = "Je peux venir dans ta chambre ?|Je m'ennuie. Je peux entrer en douce ?|Tu veux traÃ®ner dans ta chambre ?|HÃ©, tu es libre ? Je peux monter ?|DÃ©tendons-nous dans ta chambre.|Ouvre, je veux passer du temps avec toi.|On peut parler dans ta chambre ?|Je suis devant ta porte, laisse-moi entrer."; break;
            case "Room_Ask|Marathi":
                translated = "à¤®à¥€ à¤¤à¥\u0081à¤\u009Dà¥\u008Dà¤¯à¤¾ à¤°à¥‚à¤®à¤®à¤§à¥\u008Dà¤¯à¥‡ à¤¯à¥‡à¤Š à¤•à¤¾?|à¤®à¤²à¤¾ à¤•à¤‚à¤Ÿà¤¾à¤³à¤¾ à¤†à¤²à¤¾à¤¯. à¤šà¥‹à¤°à¥‚à¤¨ à¤¯à¥‡à¤Š à¤•à¤¾?|à¤¤à¥\u0081à¤\u009Dà¥\u008Dà¤¯à¤¾ à¤°à¥‚à¤®à¤®à¤§à¥\u008Dà¤¯à¥‡ à¤µà¥‡à¤³ à¤˜à¤¾à¤²à¤µà¥‚à¤¯à¤¾ à¤•à¤¾?|à¤…à¤—à¤‚, à¤¤à¥‚ à¤®à¥‹à¤•à¤³à¥€ à¤†à¤¹à¥‡à¤¸ à¤•à¤¾? à¤µà¤° à¤¯à¥‡à¤Š à¤•à¤¾?|à¤¤à¥\u0081à¤\u009Dà¥\u008Dà¤¯à¤¾ à¤°à¥‚à¤®à¤®à¤§à¥\u008Dà¤¯à¥‡ chill à¤•à¤°à¥‚à¤¯à¤¾.|à¤¦à¤¾à¤° à¤‰à¤˜à¤¡, à¤®à¤²à¤¾ à¤¥à¥‹à¤¡à¤¾ à¤µà¥‡à¤³ à¤˜à¤¾à¤²à¤µà¤¾à¤¯à¤šà¤¾ à¤†à¤¹à¥‡.|à¤†à¤ªà¤£ à¤¤à¥\u0081à¤\u009Dà¥\u008Dà¤¯à¤¾ à¤°à¥‚à¤®à¤®à¤§à¥\u008Dà¤¯à¥‡ à¤¬à¥‹à¤²à¥‚ à¤¶à¤•à¤¤à¥‹ à¤•à¤¾?|à¤®à¥€ à¤¤à¥\u0081à¤\u009Dà¥\u008Dà¤¯à¤¾ à¤¦à¤¾à¤°à¤¾à¤¬à¤¾à¤¹à¥‡à¤° à¤†à¤¹à¥‡, à¤®à¤²à¤¾ à¤†à¤¤ à¤¯à¥‡à¤Š à¤¦à¥‡."; break;
            case "Room_Ask|Indonesian":
                // The Indonesian Room_Ask also splits into eight entries. For example, "Hei, kamu
                // senggang? Boleh aku naik?" stays one entry, the fourth, at index 3.
                translated = "Boleh aku ke kamarmu?|Aku bosan. Boleh menyelinap masuk?|Mau nongkrong di kamarmu?|Hei, kamu senggang? Boleh aku naik?|Ayo santai di kamarmu.|Buka, aku ingin menemanimu.|Bisa kita bicara di kamarmu?|Aku di depan pintumu, izinkan aku masuk."; break;
            case "Room_Ask|Japanese":
                translated = "å\u0090›ã\u0081®éƒ¨å±‹ã\u0081«è¡Œã\u0081£ã\u0081¦ã‚‚ã\u0081„ã\u0081„ï¼Ÿ|é€€å±ˆã\u0081ªã‚“ã\u0081\u00A0ã€‚å¿\u008Dã\u0081³è¾¼ã‚“ã\u0081§ã\u0081„ã\u0081„ï¼Ÿ|å\u0090›ã\u0081®éƒ¨å±‹ã\u0081§é\u0081Žã\u0081”ã\u0081•ã\u0081ªã\u0081„ï¼Ÿ|ã\u0081\u00ADã\u0081ˆã€\u0081æš‡ï¼Ÿä¸Šã\u0081Œã\u0081£ã\u0081¦ã\u0081„ã\u0081„ï¼Ÿ|å\u0090›ã\u0081®éƒ¨å±‹ã\u0081§ã\u0081\u008Fã\u0081¤ã‚\u008Dã\u0081”ã\u0081†ã€‚|é–‹ã\u0081‘ã\u0081¦ã€\u0081ä¸€ç·’ã\u0081«ã\u0081„ã\u0081Ÿã\u0081„ã€‚|å\u0090›ã\u0081®éƒ¨å±‹ã\u0081§è©±ã\u0081›ã‚‹ï¼Ÿ|ãƒ‰ã‚¢ã\u0081®å¤–ã\u0081«ã\u0081„ã‚‹ã€\u0081å…¥ã‚Œã\u0081¦ã€‚"; break;
            case "Room_Ask|Bengali":
                translated = "à¦†à¦®à¦¿ à¦•à¦¿ à¦¤à§‹à¦®à¦¾à¦° à¦˜à¦°à§‡ à¦†à¦¸à¦¤à§‡ à¦ªà¦¾à¦°à¦¿?|à¦†à¦®à¦¾à¦° à¦¬à¦¿à¦°à¦•à§\u008Dà¦¤ à¦²à¦¾à¦—à¦›à§‡à¥¤ à¦šà§\u0081à¦ªà¦¿à¦šà§\u0081à¦ªà¦¿ à¦¢à§\u0081à¦•à¦¤à§‡ à¦ªà¦¾à¦°à¦¿?|à¦¤à§‹à¦®à¦¾à¦° à¦˜à¦°à§‡ à¦¸à¦®à¦¯à¦¼ à¦•à¦¾à¦Ÿà¦¾à¦¬?|à¦\u008Fà¦‡, à¦¤à§\u0081à¦®à¦¿ à¦«à§\u008Dà¦°à¦¿? à¦†à¦®à¦¿ à¦“à¦ªà¦°à§‡ à¦†à¦¸à¦¤à§‡ à¦ªà¦¾à¦°à¦¿?|à¦¤à§‹à¦®à¦¾à¦° à¦˜à¦°à§‡ chill à¦•à¦°à¦¿à¥¤|à¦¦à¦°à¦œà¦¾ à¦–à§‹à¦²à§‹, à¦†à¦®à¦¿ à¦¸à¦®à¦¯à¦¼ à¦•à¦¾à¦Ÿà¦¾à¦¤à§‡ à¦šà¦¾à¦‡à¥¤|à¦†à¦®à¦°à¦¾ à¦•à¦¿ à¦¤à§‹à¦®à¦¾à¦° à¦˜à¦°à§‡ à¦•à¦¥à¦¾ à¦¬à¦²à¦¤à§‡ à¦ªà¦¾à¦°à¦¿?|à¦†à¦®à¦¿ à¦¤à§‹à¦®à¦¾à¦° à¦¦à¦°à¦œà¦¾à¦° à¦¬à¦¾à¦‡à¦°à§‡, à¦†à¦®à¦¾à¦•à§‡ à¦¢à§\u0081à¦•à¦¤à§‡ à¦¦à¦¾à¦“à¥¤"; break;

            // â”€â”€Room Reasons
            case "Room_Reject_Rick|Chinese":
                // Under this heading there are three keys, Room_Reject_Rick, Room_Reject_Amanda
                // and Room_Reject_Michael, each with its own six cases. The caller chooses which
                // person's rejection lines to ask for.
                translated = "Rick åœ¨æ”¾å¾ˆå¤§å£°çš„éŸ³ä¹\u0090ï¼Œå¤ªå\u008D±é™©ã€‚|Rick åœ¨èµ°å»Šé‡Œæ™ƒã€‚"; break;
            case "Room_Reject_Rick|French":
                // For Rick, French gives two entries.
                translated = "Rick met la musique trop fort, c'est trop risquÃ©.|Rick traÃ®ne dans le couloir."; break;
            case "Room_Reject_Rick|Marathi":
                translated = "Rick à¤œà¥‹à¤°à¤¾à¤¤ à¤¸à¤‚à¤—à¥€à¤¤ à¤²à¤¾à¤µà¤¤à¥‹à¤¯, à¤–à¥‚à¤ª à¤§à¥‹à¤•à¤¾ à¤†à¤¹à¥‡.|Rick à¤¹à¥‰à¤²à¤µà¥‡à¤®à¤§à¥\u008Dà¤¯à¥‡ à¤«à¤¿à¤°à¤¤à¥‹à¤¯."; break;
            case "Room_Reject_Rick|Indonesian":
                // For Rick, Indonesian gives two entries.
                translated = "Rick memutar musik keras, terlalu berisiko.|Rick berkeliaran di lorong."; break;
            case "Room_Reject_Rick|Japanese":
                translated = "Rick ã\u0081Œå¤§éŸ³é‡\u008Fã\u0081§éŸ³æ¥½ã‚’ã\u0081‹ã\u0081‘ã\u0081¦ã‚‹ã€\u0081å\u008D±é™ºã\u0081™ã\u0081Žã‚‹ã€‚|Rick ã\u0081Œå»Šä¸‹ã‚’ã\u0081†ã‚\u008Dã\u0081¤ã\u0081„ã\u0081¦ã‚‹ã€‚"; break;
            case "Room_Reject_Rick|Bengali":
                translated = "Rick à¦œà§‹à¦°à§‡ à¦—à¦¾à¦¨ à¦¬à¦¾à¦œà¦¾à¦šà§\u008Dà¦›à§‡, à¦–à§\u0081à¦¬ à¦\u009Dà§\u0081à¦\u0081à¦•à¦¿à¥¤|Rick à¦•à¦°à¦¿à¦¡à¦°à§‡ à¦˜à§\u0081à¦°à¦›à§‡à¥¤"; break;
            // The Amanda cases follow the Rick ones with no gap, but each label still matches only
            // its own key and language.
            case "Room_Reject_Amanda|Chinese":
                translated = "å¦ˆå¦ˆåœ¨æ‰“æ‰«æˆ‘çš„æˆ¿é—´ã€‚|å¦ˆå¦ˆå°±åœ¨å¤–é\u009D¢ã€‚"; break;
            case "Room_Reject_Amanda|French":
                // For Amanda, French gives two entries.
                translated = "Maman nettoie ma chambre.|Maman est juste dehors."; break;
            case "Room_Reject_Amanda|Marathi":
                translated = "à¤†à¤ˆ à¤®à¤¾à¤\u009Dà¥€ à¤°à¥‚à¤® à¤¸à¤¾à¤« à¤•à¤°à¤¤à¥‡à¤¯.|à¤†à¤ˆ à¤…à¤—à¤¦à¥€ à¤¬à¤¾à¤¹à¥‡à¤° à¤†à¤¹à¥‡."; break;
            case "Room_Reject_Amanda|Indonesian":
                // For Amanda, Indonesian gives two entries.
                translated = "Ibu sedang membersihkan kamarku.|Ibu tepat di luar."; break;
            case "Room_Reject_Amanda|Japanese":
                translated = "ãƒžãƒžã\u0081Œç§\u0081ã\u0081®éƒ¨å±‹ã‚’æŽƒé™¤ã\u0081—ã\u0081¦ã‚‹ã€‚|ãƒžãƒžã\u0081Œã\u0081™ã\u0081\u0090å¤–ã\u0081«ã\u0081„ã‚‹ã€‚"; break;
            case "Room_Reject_Amanda|Bengali":
                translated = "à¦®à¦¾ à¦†à¦®à¦¾à¦° à¦˜à¦° à¦ªà¦°à¦¿à¦·à§\u008Dà¦•à¦¾à¦° à¦•à¦°à¦›à§‡à¥¤|à¦®à¦¾ à¦\u00A0à¦¿à¦• à¦¬à¦¾à¦‡à¦°à§‡ à¦†à¦›à§‡à¥¤"; break;
            // The Michael rejection group is matched by the exact key "Room_Reject_Michael".
            case "Room_Reject_Michael|Chinese":
                translated = "çˆ¸çˆ¸åœ¨å®¶ï¼Œè€Œä¸”å¾ˆç”Ÿæ°”ã€‚|çˆ¸çˆ¸åœ¨æ¥¼ä¸‹çœ‹ç”µè§†ï¼Œå¤ªå\u008D±é™©ã€‚"; break;
            case "Room_Reject_Michael|French":
                // For Michael, French gives two entries.
                translated = "Papa est Ã\u00A0 la maison et il est en colÃ¨re.|Papa regarde la tÃ©lÃ© en bas, trop risquÃ©."; break;
            case "Room_Reject_Michael|Marathi":
                translated = "à¤¬à¤¾à¤¬à¤¾ à¤˜à¤°à¥€ à¤†à¤¹à¥‡à¤¤ à¤†à¤£à¤¿ à¤°à¤¾à¤—à¤¾à¤¤ à¤†à¤¹à¥‡à¤¤.|à¤¬à¤¾à¤¬à¤¾ à¤–à¤¾à¤²à¥€ TV à¤ªà¤¾à¤¹à¤¤ à¤†à¤¹à¥‡à¤¤, à¤–à¥‚à¤ª à¤§à¥‹à¤•à¤¾ à¤†à¤¹à¥‡."; break;
            case "Room_Reject_Michael|Indonesian":
                // For Michael, Indonesian gives two entries.
                translated = "Ayah ada di rumah dan marah.|Ayah menonton TV di bawah, terlalu berisiko."; break;
            case "Room_Reject_Michael|Japanese":
                translated = "ãƒ‘ãƒ‘ã\u0081Œå®¶ã\u0081«ã\u0081„ã\u0081¦æ€’ã\u0081£ã\u0081¦ã‚‹ã€‚|ãƒ‘ãƒ‘ã\u0081Œä¸‹ã\u0081§ãƒ†ãƒ¬ãƒ“ã‚’è¦‹ã\u0081¦ã‚‹ã€\u0081å\u008D±é™ºã\u0081™ã\u0081Žã‚‹ã€‚"; break;
            case "Room_Reject_Michael|Bengali":
                translated = "à¦¬à¦¾à¦¬à¦¾ à¦¬à¦¾à¦¡à¦¼à¦¿à¦¤à§‡ à¦\u008Fà¦¬à¦‚ à¦°à¦¾à¦—à§‡ à¦†à¦›à§‡à¥¤|à¦¬à¦¾à¦¬à¦¾ à¦¨à¦¿à¦šà§‡ TV à¦¦à§‡à¦–à¦›à§‡, à¦–à§\u0081à¦¬ à¦\u009Dà§\u0081à¦\u0081à¦•à¦¿à¥¤"; break;

            // â”€â”€Room Scolds
            case "Room_Scold_LowRel|Chinese":
                // Two scold groups follow: Room_Scold_LowRel and Room_Scold_Spam. They are
                // separate keys, so the caller decides which applies.
                translated = "ä½\u00A0ç–¯äº†å\u0090—? æˆ‘ä»¬æ²¡é‚£ä¹ˆäº²è¿‘!|Michaelï¼Œåˆ«å¥‡æ€ªäº†ã€‚ä¸\u008Dè¡Œ!|ä»€ä¹ˆ? ä¸\u008Då\u008F¯èƒ½! åˆ«é—®æˆ‘è¿™ç§\u008Däº‹ã€‚"; break;
            case "Room_Scold_LowRel|French":
                // The French LowRel scolds give three entries, each with more than one sentence,
                // kept whole because only '|' splits.
                translated = "Tu es fou ? On n'est pas si proches !|Michael, arrÃªte d'Ãªtre bizarre. Non !|Quoi ? Jamais ! Ne me demande pas Ã§a."; break;
            case "Room_Scold_LowRel|Marathi":
                translated = "à¤¤à¥‚ à¤µà¥‡à¤¡à¤¾ à¤†à¤¹à¥‡à¤¸ à¤•à¤¾? à¤†à¤ªà¤£ à¤‡à¤¤à¤•à¥‡ à¤œà¤µà¤³à¤šà¥‡ à¤¨à¤¾à¤¹à¥€!|Michael, à¤µà¤¿à¤šà¤¿à¤¤à¥\u008Dà¤° à¤µà¤¾à¤—à¥‚ à¤¨à¤•à¥‹. à¤¨à¤¾à¤¹à¥€!|à¤•à¤¾à¤¯? à¤…à¤œà¤¿à¤¬à¤¾à¤¤ à¤¨à¤¾à¤¹à¥€! à¤®à¤²à¤¾ à¤¤à¥‡ à¤µà¤¿à¤šà¤¾à¤°à¥‚ à¤¨à¤•à¥‹."; break;
            case "Room_Scold_LowRel|Indonesian":
                // The Indonesian LowRel scolds split into three entries.
                translated = "Kamu gila? Kita tidak sedekat itu!|Michael, jangan aneh. Tidak!|Apa? Tidak mungkin! Jangan tanya itu."; break;
            case "Room_Scold_LowRel|Japanese":
                translated = "æ\u00AD£æ°—ï¼Ÿç§\u0081ã\u0081Ÿã\u0081¡ã\u0081¯ã\u0081\u009Dã\u0081“ã\u0081¾ã\u0081§è¿‘ã\u0081\u008Fã\u0081ªã\u0081„ï¼\u0081|Michaelã€\u0081å¤‰ã\u0081ªã\u0081“ã\u0081¨ã\u0081—ã\u0081ªã\u0081„ã\u0081§ã€‚ãƒ€ãƒ¡ï¼\u0081|ä½•ï¼Ÿçµ¶å¯¾ç„¡ç\u0090†ï¼\u0081ã\u0081\u009Dã‚“ã\u0081ªã\u0081“ã\u0081¨è\u0081žã\u0081‹ã\u0081ªã\u0081„ã\u0081§ã€‚"; break;
            case "Room_Scold_LowRel|Bengali":
                translated = "à¦¤à§\u0081à¦®à¦¿ à¦ªà¦¾à¦—à¦²? à¦†à¦®à¦°à¦¾ à¦\u008Fà¦¤à¦Ÿà¦¾ à¦•à¦¾à¦›à§‡à¦° à¦¨à¦‡!|Michael, à¦…à¦¦à§\u008Dà¦\u00ADà§\u0081à¦¤ à¦¹à¦¯à¦¼à§‹ à¦¨à¦¾à¥¤ à¦¨à¦¾!|à¦•à¦¿? à¦…à¦¸à¦®à§\u008Dà¦\u00ADà¦¬! à¦†à¦®à¦¾à¦•à§‡ à¦\u008Fà¦Ÿà¦¾ à¦œà¦¿à¦œà§\u008Dà¦žà§‡à¦¸ à¦•à§‹à¦°à§‹ à¦¨à¦¾à¥¤"; break;
            // This case starts the Room_Scold_Spam group, the last one before the switch closes.
            case "Room_Scold_Spam|Chinese":
                translated = "Michaelï¼Œåˆ«ä¸€ç›´é—®äº†! å¾ˆçƒ¦ã€‚|ä½\u00A0åˆšé—®è¿‡! ç»™æˆ‘ç‚¹ç©ºé—´ã€‚|åˆ«å†\u008Dæ\u009D¥äº†! åˆ«åˆ·æˆ‘ã€‚"; break;
            case "Room_Scold_Spam|French":
                // The French spam scolds give three entries.
                translated = "Michael, arrÃªte de demander sans arrÃªt ! C'est agaÃ§ant.|Tu viens de demander ! Laisse-moi respirer.|Pas encore ! ArrÃªte de me spammer."; break;
            case "Room_Scold_Spam|Marathi":
                translated = "Michael, à¤ªà¥\u0081à¤¨à¥\u008Dà¤¹à¤¾ à¤ªà¥\u0081à¤¨à¥\u008Dà¤¹à¤¾ à¤µà¤¿à¤šà¤¾à¤°à¤£à¤‚ à¤¥à¤¾à¤‚à¤¬à¤µ! à¤¤à¥\u008Dà¤°à¤¾à¤¸ à¤¹à¥‹à¤¤à¥‹à¤¯.|à¤¤à¥‚ à¤†à¤¤à¥\u008Dà¤¤à¤¾à¤š à¤µà¤¿à¤šà¤¾à¤°à¤²à¤‚! à¤®à¤²à¤¾ à¤¥à¥‹à¤¡à¥€ à¤œà¤¾à¤—à¤¾ à¤¦à¥‡.|à¤ªà¥\u0081à¤¨à¥\u008Dà¤¹à¤¾ à¤¨à¤¾à¤¹à¥€! spam à¤•à¤°à¥‚ à¤¨à¤•à¥‹."; break;
            case "Room_Scold_Spam|Indonesian":
                // The Indonesian spam scolds split into three entries.
                translated = "Michael, berhenti bertanya terus! Menyebalkan.|Kamu baru saja bertanya! Beri aku ruang.|Jangan lagi! Berhenti spam aku."; break;
            case "Room_Scold_Spam|Japanese":
                translated = "Michaelã€\u0081ä½•åº¦ã‚‚è\u0081žã\u0081‹ã\u0081ªã\u0081„ã\u0081§ï¼\u0081ã\u0081†ã\u0081–ã\u0081„ã€‚|ã\u0081•ã\u0081£ã\u0081\u008Dè\u0081žã\u0081„ã\u0081Ÿã\u0081§ã\u0081—ã‚‡ï¼\u0081å°‘ã\u0081—æ”¾ã\u0081£ã\u0081¦ã\u0081Šã\u0081„ã\u0081¦ã€‚|ã\u0081¾ã\u0081Ÿï¼Ÿã‚¹ãƒ‘ãƒ\u00A0ã\u0081—ã\u0081ªã\u0081„ã\u0081§ã€‚"; break;
            case "Room_Scold_Spam|Bengali":
                translated = "Michael, à¦¬à¦¾à¦°à¦¬à¦¾à¦° à¦œà¦¿à¦œà§\u008Dà¦žà§‡à¦¸ à¦•à¦°à¦¾ à¦¬à¦¨à§\u008Dà¦§ à¦•à¦°à§‹! à¦¬à¦¿à¦°à¦•à§\u008Dà¦¤à¦¿à¦•à¦°à¥¤|à¦¤à§\u0081à¦®à¦¿ à¦\u008Fà¦–à¦¨à¦‡ à¦œà¦¿à¦œà§\u008Dà¦žà§‡à¦¸ à¦•à¦°à§‡à¦›! à¦†à¦®à¦¾à¦•à§‡ à¦\u008Fà¦•à¦Ÿà§\u0081 à¦¸à¦®à¦¯à¦¼ à¦¦à¦¾à¦“à¥¤|à¦†à¦¬à¦¾à¦° à¦¨à¦¯à¦¼! à¦†à¦®à¦¾à¦•à§‡ à¦¸à§\u008Dà¦ªà§\u008Dà¦¯à¦¾à¦® à¦•à§‹à¦°à§‹ à¦¨à¦¾à¥¤"; break;
        }

        // Every case assigns a non-null literal, so a non-null value means some label matched, and
        // null means none did. Split('|') with no options keeps empty pieces, so "a||b" would give
        // three items, one of them empty. A string with no '|' gives a one-item list. ToList
        // copies the pieces into a new List<string>, so the caller can add to or remove from it
        // freely.
        if (translated != null) return translated.Split('|').ToList();

        // Fallback for any groups not listed above
        return AutoTranslateCommonList(key, english, lang);
    }
}
