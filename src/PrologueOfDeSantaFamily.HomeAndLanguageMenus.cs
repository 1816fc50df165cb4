/*
 * Provides the home-setup and language menus, the text lookup that localizes menu labels, and the
 * helpers that write and parse saved coordinates. Saved poses are written as comma-separated
 * numbers in invariant culture, so TryParseHomePose and TryParseVector3 can read them back
 * whatever the system locale is. In the Home menu, each "set" button is tied to a home slot
 * through amandaHomeMenuLocations. Setting a slot stores the player's position and rotation,
 * saves, and re-checks whether the confirm item can be unlocked. Menu labels are built once from
 * MenuText, so a change of menuLanguage only shows up after RebuildMenuPool throws away the pool
 * and builds it again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using NativeUI;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Builds one save line per room hangout slot that has a stored position, in enum declaration
    /// order, and returns an empty string when no slot is set.
    /// </summary>
    private string GetRoomHangoutLocationSaveLines()
    {
        string content = "";
        foreach (RoomHangoutLocation loc in Enum.GetValues(typeof(RoomHangoutLocation)))
        {
            Vector3 pos;
            // Slots with no position are skipped completely, so the save file only holds locations
            // that were actually captured.
            if (roomHangoutLocations.TryGetValue(loc, out pos))
            {
                Vector3 rot;
                // A position saved without a rotation still gets six fields; the rotation is
                // written as zeros so the line can always be read back as a full pose.
                if (!roomHangoutRotations.TryGetValue(loc, out rot)) rot = Vector3.Zero;
                // InvariantCulture keeps '.' as the decimal mark, so the ',' field separator stays
                // unambiguous. For example, position (1.5, -2, 30) with no rotation becomes
                // "RoomLoc_<name>=1.5,-2,30,0,0,0" plus a newline.
                content += "RoomLoc_" + loc.ToString() + "=" +
                           pos.X.ToString(CultureInfo.InvariantCulture) + "," +
                           pos.Y.ToString(CultureInfo.InvariantCulture) + "," +
                           pos.Z.ToString(CultureInfo.InvariantCulture) + "," +
                           rot.X.ToString(CultureInfo.InvariantCulture) + "," +
                           rot.Y.ToString(CultureInfo.InvariantCulture) + "," +
                           rot.Z.ToString(CultureInfo.InvariantCulture) + "\n";
            }
        }
        return content;
    }
    /// <summary>
    /// Reads a saved pose of either three fields (position only) or six fields (position then
    /// pitch, roll, heading). With three fields the rotation stays Vector3.Zero, so "1.5,-2,30"
    /// gives that position with no rotation.
    /// </summary>
    private bool TryParseHomePose(string raw, out Vector3 position, out Vector3 rotation)
    {
        // Both outputs are reset first, so a caller that ignores the return value gets zeros
        // rather than stale data whenever parsing stops at the count check or at the first three
        // fields.
        position = Vector3.Zero;
        rotation = Vector3.Zero;
        string[] values = raw.Split(',');
        // Any other field count is rejected before parsing. "1,2,3,4" returns false, and so does a
        // value with thousands separators, because those add extra commas.
        if (values.Length != 3 && values.Length != 6) return false;
        float x, y, z;
        // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding
        // whitespace, so " 1.5" and "1e2" parse. It does not allow group separators.
        if (!float.TryParse(values[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)) return false;
        if (!float.TryParse(values[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y)) return false;
        if (!float.TryParse(values[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out z)) return false;
        // The position is assigned before the rotation fields are checked. If a later rotation
        // field fails, the method returns false but position already holds the parsed value.
        position = new Vector3(x, y, z);
        if (values.Length == 6)
        {
            float pitch, roll, heading;
            if (!float.TryParse(values[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out pitch)) return false;
            if (!float.TryParse(values[4], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out roll)) return false;
            if (!float.TryParse(values[5], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out heading)) return false;
            rotation = new Vector3(pitch, roll, heading);
        }
        return true;
    }
    /// <summary>
    /// A stricter reader for position-only values: exactly three fields are required, so a
    /// six-field pose line written by GetRoomHangoutLocationSaveLines fails here. Use
    /// TryParseHomePose for those lines.
    /// </summary>
    private bool TryParseVector3(string raw, out Vector3 position)
    {
        // Reset to zero so a failed parse never leaves an unassigned or partial vector in the out
        // parameter.
        position = Vector3.Zero;
        string[] values = raw.Split(',');
        if (values.Length != 3) return false;
        float x, y, z;
        if (!float.TryParse(values[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)) return false;
        if (!float.TryParse(values[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y)) return false;
        if (!float.TryParse(values[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out z)) return false;
        position = new Vector3(x, y, z);
        return true;
    }
    /// <summary>
    /// Sets the order in which CreateLanguagePicker lists languages. It returns a new list on each
    /// call, and any Language value left out of it cannot be chosen from the picker.
    /// </summary>
    private List<Language> GetLanguageMenuOrder()
    {
        return new List<Language>
        {
            Language.English,
            Language.UrduHindi,
            Language.Punjabi,
            Language.Marathi,
            Language.Bengali,
            Language.Italian,
            Language.Russian,
            Language.Portuguese,
            Language.Tamil,
            Language.Spanish,
            Language.Polish,
            Language.Persian,
            Language.Arabic,
            Language.Chinese,
            Language.French,
            Language.Indonesian,
            Language.Japanese
        };
    }
    /// <summary>
    /// Maps each language to the label shown in the picker. English has no case of its own and
    /// comes from the default branch, so any value not listed here also shows as "English".
    /// </summary>
    private string GetLanguageDisplayName(Language language)
    {
        switch (language)
        {
            case Language.UrduHindi: return "UrduHindi";
            case Language.Punjabi: return "Punjabi";
            case Language.Marathi: return "Marathi";
            case Language.Bengali: return "Bengali";
            case Language.Italian: return "Italian";
            case Language.Russian: return "Russian";
            case Language.Portuguese: return "Portuguese";
            case Language.Tamil: return "Tamil";
            case Language.Spanish: return "Spanish";
            case Language.Polish: return "Polish";
            case Language.Persian: return "Persian";
            case Language.Arabic: return "Arabic";
            case Language.Chinese: return "Chinese";
            case Language.French: return "French";
            case Language.Indonesian: return "Indonesian";
            case Language.Japanese: return "Japanese";
            default: return "English";
        }
    }
    /// <summary>
    /// Builds the Home submenu and its Setup Home page. The page has one disabled caption, one set
    /// button and one separator per home slot, and ends with a confirm item.
    /// </summary>
    private void AddAmandaHomeMenu()
    {
        // The map and the confirm reference are cleared first because a menu rebuild calls this
        // again with new item objects. Old items left as keys would still be updated and matched
        // by later lookups.
        amandaHomeMenuLocations.Clear();
        amandaHomeConfirmItem = null;
        UIMenu homeMenu = _menuPool.AddSubMenu(mainMenu, "Home", "Manage Amanda's home.");
        UIMenu setupMenu = _menuPool.AddSubMenu(homeMenu, "Setup Home", "Setup Home for Amanda");
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.Entrance, "Entrance Location:");
        AddHomeSeparator(setupMenu);
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.Kitchen, "Kitchen Location:");
        AddHomeSeparator(setupMenu);
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.TV, "TV Location:");
        AddHomeSeparator(setupMenu);
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.PhoneCall, "Phone Call Location:");
        AddHomeSeparator(setupMenu);
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.Yoga, "Yoga Location:");
        AddHomeSeparator(setupMenu);
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.DancePractice, "Dance Practice Location:");
        AddHomeSeparator(setupMenu);
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.Sunbath, "Sunbath Location:");
        AddHomeSeparator(setupMenu);
        AddHomeLocationMenuItems(setupMenu, AmandaHomeLocation.Sleep, "Sleep Location:");
        AddHomeSeparator(setupMenu);
        // The confirm item has to exist before UpdateAmandaHomeConfirmItem runs. Otherwise that
        // method returns early and the item keeps its default enabled state.
        amandaHomeConfirmItem = new UIMenuItem("~g~~h~Confirm Your Home for Amanda", "");
        UpdateAmandaHomeConfirmItem();
        setupMenu.AddItem(amandaHomeConfirmItem);
        // One handler serves the whole page. Set buttons are found through the item-to-slot map,
        // and the confirm item is matched by reference. Captions and separators are disabled and
        // match neither.
        setupMenu.OnItemSelect += delegate(UIMenu sender, UIMenuItem item, int index)
        {
            AmandaHomeLocation loc;
            if (TryGetHomeLocationFromItem(item, out loc))
            {
                HandleHomeLocationItem(loc);
            }
            else if (item == amandaHomeConfirmItem)
            {
                ConfirmAmandaHome();
            }
        };
    }
    /// <summary>
    /// Adds a caption and a set button for one slot, and records the button so that selecting it
    /// later can be traced back to the slot.
    /// </summary>
    private void AddHomeLocationMenuItems(UIMenu menu, AmandaHomeLocation loc, string label)
    {
        UIMenuItem labelItem = new UIMenuItem(label, "");
        labelItem.Enabled = false;
        menu.AddItem(labelItem);
        // The first text of the button reflects whether the slot was already loaded as set. After
        // that, UpdateAmandaHomeLocationMenuItems changes it when a slot is captured.
        string buttonText = amandaHomeLocations.ContainsKey(loc) ? "~g~Location Set!" : "~c~Set to Current Location";
        UIMenuItem buttonItem = new UIMenuItem(buttonText, "");
        menu.AddItem(buttonItem);
        amandaHomeMenuLocations[buttonItem] = loc;
    }
    /// <summary>
    /// A disabled row used only as a visual break between slots, so selecting it does nothing.
    /// </summary>
    private void AddHomeSeparator(UIMenu menu)
    {
        UIMenuItem separator = new UIMenuItem("-----------------", "");
        separator.Enabled = false;
        menu.AddItem(separator);
    }
    /// <summary>
    /// Turns a selected menu item back into its home slot. When the result is false, loc holds
    /// Entrance only as a placeholder value and must not be used.
    /// </summary>
    private bool TryGetHomeLocationFromItem(UIMenuItem item, out AmandaHomeLocation loc)
    {
        loc = AmandaHomeLocation.Entrance;
        // Dictionary.TryGetValue throws on a null key, so a null item is rejected here first.
        if (item == null) return false;
        return amandaHomeMenuLocations.TryGetValue(item, out loc);
    }
    private void HandleHomeLocationItem(AmandaHomeLocation loc)
    {
        SetAmandaHomeLocation(loc);
    }
    /// <summary>
    /// Captures the player's current position and rotation for one slot. Nothing is stored if the
    /// player ped is missing.
    /// </summary>
    private void SetAmandaHomeLocation(AmandaHomeLocation loc)
    {
        Ped player = Game.Player.Character;
        if (player == null || !player.Exists()) return;
        amandaHomeLocations[loc] = player.Position;
        amandaHomeRotations[loc] = GetEntityRotation(player);
        // Each slot is saved to disk as soon as it is set, before confirmation, so partly finished
        // setups survive a reload.
        SaveINI();
        GTA.UI.Notification.PostTicker("Location Set!", false, false);
        // The button label and the confirm lock are refreshed after saving, so the menu always
        // reflects the stored data.
        UpdateAmandaHomeLocationMenuItems(loc);
        UpdateAmandaHomeConfirmItem();
    }
    /// <summary>
    /// Scans every mapped button instead of keeping one reference per slot, and relabels each one
    /// tied to this slot.
    /// </summary>
    private void UpdateAmandaHomeLocationMenuItems(AmandaHomeLocation loc)
    {
        foreach (System.Collections.Generic.KeyValuePair<UIMenuItem, AmandaHomeLocation> kv in amandaHomeMenuLocations)
        {
            if (kv.Value == loc && kv.Key != null)
            {
                kv.Key.Text = "~g~Location Set!";
            }
        }
    }
    /// <summary>
    /// Unlocks the confirm item only when every slot has a stored position. Otherwise it shows a
    /// red Locked label and a hint. It does nothing if the Home menu has not been built yet.
    /// </summary>
    private void UpdateAmandaHomeConfirmItem()
    {
        if (amandaHomeConfirmItem == null) return;
        bool allSet = AreAllAmandaHomeLocationsSet();
        amandaHomeConfirmItem.Enabled = allSet;
        amandaHomeConfirmItem.SetRightLabel(allSet ? "" : "~r~Locked");
        amandaHomeConfirmItem.Description = allSet ? "Start bringing Amanda to this home." : "Set every Amanda home location first.";
    }
    /// <summary>
    /// Checks completeness again even though the confirm item is disabled while incomplete, so this
    /// method cannot run on a partial setup.
    /// </summary>
    private void ConfirmAmandaHome()
    {
        if (!AreAllAmandaHomeLocationsSet())
        {
            GTA.UI.Notification.PostTicker("Set every Amanda home location first.", false, false);
            return;
        }
        // The configured flag is set and saved before the move-in branch. A later re-confirm
        // therefore only reports an update once amandaMovedIntoHome is true.
        amandaHomeConfigured = true;
        SaveINI();
        if (amandaMovedIntoHome)
        {
            GTA.UI.Notification.PostTicker("Amanda's home locations updated.", false, false);
            return;
        }
        StartAmandaMoveIn();
    }
    /// <summary>
    /// Counts a slot as set when it has a position. Rotations are not checked, because
    /// SetAmandaHomeLocation always writes both together.
    /// </summary>
    private bool AreAllAmandaHomeLocationsSet()
    {
        foreach (AmandaHomeLocation loc in Enum.GetValues(typeof(AmandaHomeLocation)))
        {
            if (!amandaHomeLocations.ContainsKey(loc)) return false;
        }
        return true;
    }
    /// <summary>
    /// Builds a language submenu that reads and writes one language setting through getter and
    /// setter. This lets the same code serve several settings, such as the dialogue, message,
    /// instruction and menu language.
    /// </summary>
    private void CreateLanguagePicker(
        UIMenu parentMenu,
        string title,
        Func<Language> getter,
        Action<Language> setter)
    {
        UIMenu sub = _menuPool.AddSubMenu(parentMenu, title, MenuText("ChooseLanguageDesc", "Choose a language."));
        // This item-to-language map is captured by the select handler below and belongs only to
        // this submenu.
        var items = new Dictionary<UIMenuItem, Language>();
        foreach (Language language in GetLanguageMenuOrder())
        {
            UIMenuItem item = new UIMenuItem(GetLanguageDisplayName(language), "");
            // The getter is called once per item while building, and only the current language
            // gets a tick.
            item.SetRightBadge(language == getter() ? UIMenuItem.BadgeStyle.Tick : UIMenuItem.BadgeStyle.None);
            sub.AddItem(item);
            items[item] = language;
        }
        sub.OnItemSelect += delegate(UIMenu sender, UIMenuItem item, int index)
        {
            if (!items.ContainsKey(item)) return;
            Language selectedLanguage = items[item];
            // menuLanguage is recorded before calling the setter. If this picker controls the menu
            // language, the comparison below can then detect the change.
            Language oldMenuLanguage = menuLanguage;
            setter(selectedLanguage);
            // Ticks are moved by hand because the submenu is not rebuilt for settings that leave
            // the menu language unchanged.
            foreach (var kv in items)
            {
                kv.Key.SetRightBadge(kv.Value == selectedLanguage ? UIMenuItem.BadgeStyle.Tick : UIMenuItem.BadgeStyle.None);
            }
            SaveINI();
            GTA.UI.Notification.PostTicker(MenuText("LanguageSaved", "Language saved."), false, false);
            // Menu labels are fixed strings taken from MenuText at build time, so only a change of
            // the menu language forces a full rebuild. The main menu is then reopened so the
            // player stays in the menu.
            if (oldMenuLanguage != menuLanguage)
            {
                RebuildMenuPool();
                try { mainMenu.Visible = true; } catch { }
            }
        };
    }
    /// <summary>
    /// Picks the translation for the current menu language from positional arguments. Their order
    /// is this parameter list (for example marathi comes after french), not the order used in the
    /// picker, so MenuText calls must follow it exactly.
    /// </summary>
    private string PickMenuText(string english, string urduHindi = null, string punjabi = null, string italian = null, string russian = null, string portuguese = null, string tamil = null, string spanish = null, string polish = null, string persian = null, string arabic = null, string chinese = null, string french = null, string marathi = null, string indonesian = null, string japanese = null, string bengali = null)
    {
        string value = null;
        // English has no case, so value stays null and the English text is returned.
        switch (menuLanguage)
        {
            case Language.UrduHindi: value = urduHindi; break;
            case Language.Punjabi: value = punjabi; break;
            case Language.Italian: value = italian; break;
            case Language.Russian: value = russian; break;
            case Language.Portuguese: value = portuguese; break;
            case Language.Tamil: value = tamil; break;
            case Language.Spanish: value = spanish; break;
            case Language.Polish: value = polish; break;
            case Language.Persian: value = persian; break;
            case Language.Arabic: value = arabic; break;
            case Language.Chinese: value = chinese; break;
            case Language.French: value = french; break;
            case Language.Marathi: value = marathi; break;
            case Language.Indonesian: value = indonesian; break;
            case Language.Japanese: value = japanese; break;
            case Language.Bengali: value = bengali; break;
        }
        // A missing or empty translation falls back to English. Callers can pass null for any
        // language they have not translated.
        return string.IsNullOrEmpty(value) ? english : value;
    }
    /// <summary>
    /// Returns the menu label for a key in the current menu language. An unknown key returns the
    /// English text given by the caller, so new keys work in English before any translation is
    /// added.
    /// </summary>
    private string MenuText(string key, string english)
    {
        // English returns at once and skips the key switch altogether.
        if (menuLanguage == Language.English) return english;
        switch (key)
        {
            case "StoryNotStarted": return PickMenuText(english, "Story abhi start nahi hui!", "Story ajje start nahi hoi!", "Storia non ancora iniziata!", "Istoriya eshche ne nachata!", "Historia ainda nao comecou!", "Story innum start agala!", "Historia aun no iniciada!", "Historia jeszcze nie zaczeta!", "Story hanooz shoroo nashode!", "El story lesa mabdaetsh!", "Story not started!", "Histoire pas encore commencee!", "Story ajun suru zali nahi!", "Cerita belum dimulai!", "Story wa mada hajimatte imasen!", "Story ekhono shuru hoyni!");
            case "Locked": return PickMenuText(english, "Locked", "Locked", "Bloccato", "Zakryto", "Bloqueado", "Locked", "Bloqueado", "Zablokowane", "Ghofl", "Moqfal", "Locked", "Verrouille", "Locked", "Terkunci", "Locked", "Locked");
            case "Activities": return PickMenuText(english, "Activities", "Activities", "Attivita", "Aktivnosti", "Atividades", "Activities", "Actividades", "Aktywnosci", "Faaliyat", "Nashatat", "Activities", "Activites", "Activities", "Aktivitas", "Activities", "Activities");
            case "Beach": return PickMenuText(english, "Beach", "Beach", "Spiaggia", "Plyazh", "Praia", "Beach", "Playa", "Plaza", "Sahel", "Shati", "Beach", "Plage", "Beach", "Pantai", "Beach", "Beach");
            case "LongDrive": return PickMenuText(english, "Long Drive", "Long Drive", "Giro lungo", "Dolgaya poezdka", "Passeio longo", "Long Drive", "Paseo largo", "Dluga jazda", "Drive toolani", "Mashwar tawil", "Long Drive", "Long trajet", "Long Drive", "Jalan jauh", "Long Drive", "Long Drive");
            case "Cinema": return PickMenuText(english, "Cinema", "Cinema", "Cinema", "Kino", "Cinema", "Cinema", "Cine", "Kino", "Cinema", "Cinema", "Cinema", "Cinema", "Cinema", "Bioskop", "Cinema", "Cinema");
            case "RoomHangout": return PickMenuText(english, "Room Hangout", "Room Hangout", "Stanza", "Komnata", "Quarto", "Room Hangout", "Habitacion", "Pokoj", "Otagh", "Oda", "Room Hangout", "Chambre", "Room Hangout", "Kamar", "Room Hangout", "Room Hangout");
            case "RelationLevel": return PickMenuText(english, "Relation Level", "Relation Level", "Livello relazione", "Uroven otnosheniy", "Nivel de relacao", "Relation Level", "Nivel de relacion", "Poziom relacji", "Sathe rabete", "Mostawa el elaqa", "Relation Level", "Niveau relation", "Relation Level", "Level relasi", "Relation Level", "Relation Level");
            case "Trust": return PickMenuText(english, "Trust", "Trust", "Fiducia", "Doverie", "Confianca", "Trust", "Confianza", "Zaufanie", "Etemad", "Thiqa", "Trust", "Confiance", "Trust", "Kepercayaan", "Trust", "Trust");
            case "Fun": return PickMenuText(english, "Fun", "Fun", "Divertimento", "Veselye", "Diversao", "Fun", "Diversion", "Zabawa", "Tafrih", "Marah", "Fun", "Amusement", "Fun", "Kesenangan", "Fun", "Fun");
            case "Love": return PickMenuText(english, "Love", "Love", "Amore", "Lyubov", "Amor", "Love", "Amor", "Milosc", "Eshq", "Hob", "Love", "Amour", "Love", "Cinta", "Love", "Love");
            case "Overall": return PickMenuText(english, "Overall", "Overall", "Totale", "Obshiy", "Geral", "Overall", "Total", "Ogolem", "Koli", "Kolli", "Overall", "Total", "Overall", "Total", "Overall", "Overall");
            case "ResetRelationship": return PickMenuText(english, "Relationship Reset", "Relationship Reset", "Reset relazione", "Sbros otnosheniy", "Resetar relacao", "Relationship Reset", "Reiniciar relacion", "Reset relacji", "Reset rabete", "Reset el elaqa", "Reset Relationship", "Reset relation", "Relationship Reset", "Reset relasi", "Reset Relationship", "Reset Relationship");
            case "Marriage": return PickMenuText(english, "Marriage", "Marriage", "Matrimonio", "Brak", "Casamento", "Marriage", "Matrimonio", "Malzenstwo", "Ezdevaj", "Zawaj", "Marriage", "Mariage", "Marriage", "Pernikahan", "Marriage", "Marriage");
            case "Settings": return PickMenuText(english, "Settings", "Settings", "Impostazioni", "Nastroyki", "Configuracoes", "Settings", "Ajustes", "Ustawienia", "Tanzimat", "Eedadaat", "Settings", "Parametres", "Settings", "Pengaturan", "Settings", "Settings");
            case "MenuOpenButton": return PickMenuText(english, "Menu Open Button", "Menu Open Button", "Tasto menu", "Knopka menu", "Botao do menu", "Menu Open Button", "Boton del menu", "Przycisk menu", "Dokme menu", "Zer el menu", "Menu Open Button", "Bouton menu", "Menu Open Button", "Tombol menu", "Menu Open Button", "Menu Open Button");
            case "InputMethod": return PickMenuText(english, "Input Method", "Input Method", "Metodo input", "Metod vvoda", "Metodo de entrada", "Input Method", "Metodo de entrada", "Metoda wejscia", "Raveshe input", "Tariqat el input", "Input Method", "Methode entree", "Input Method", "Metode input", "Input Method", "Input Method");
            case "Language": return PickMenuText(english, "Language", "Language", "Lingua", "Yazyk", "Idioma", "Language", "Idioma", "Jezyk", "Zaban", "Lugha", "Language", "Langue", "Language", "Bahasa", "Language", "Language");
            case "DialogueLanguage": return PickMenuText(english, "Dialogue Language", "Dialogue Language", "Lingua dialoghi", "Yazyk dialogov", "Idioma dos dialogos", "Dialogue Language", "Idioma de dialogos", "Jezyk dialogow", "Zabane dialogue", "Lughat el hiwar", "Dialogue Language", "Langue des dialogues", "Dialogue Language", "Bahasa dialog", "Dialogue Language", "Dialogue Language");
            case "MessagesLanguage": return PickMenuText(english, "Messages Language", "Messages Language", "Lingua messaggi", "Yazyk soobshcheniy", "Idioma das mensagens", "Messages Language", "Idioma de mensajes", "Jezyk wiadomosci", "Zabane payamha", "Lughat el rasayel", "Messages Language", "Langue des messages", "Messages Language", "Bahasa pesan", "Messages Language", "Messages Language");
            case "InstructionsLanguage": return PickMenuText(english, "Instructions Language", "Instructions Language", "Lingua istruzioni", "Yazyk instruktsiy", "Idioma das instrucoes", "Instructions Language", "Idioma de instrucciones", "Jezyk instrukcji", "Zabane dastoorat", "Lughat el taaleemat", "Instructions Language", "Langue des instructions", "Instructions Language", "Bahasa instruksi", "Instructions Language", "Instructions Language");
            case "MenuLanguage": return PickMenuText(english, "Menu Language", "Menu Language", "Lingua menu", "Yazyk menu", "Idioma do menu", "Menu Language", "Idioma del menu", "Jezyk menu", "Zabane menu", "Lughat el menu", "Menu Language", "Langue du menu", "Menu Language", "Bahasa menu", "Menu Language", "Menu Language");
            case "ChooseLanguageDesc": return PickMenuText(english, "Language choose karo.", "Language choose kar.", "Scegli una lingua.", "Vyberite yazyk.", "Escolha um idioma.", "Language choose pannunga.", "Elige un idioma.", "Wybierz jezyk.", "Zaban ra entekhab kon.", "Ekhtar lugha.", "Choose a language.", "Choisis une langue.", "Language choose kara.", "Pilih bahasa.", "Choose a language.", "Choose a language.");
            case "LanguageSaved": return PickMenuText(english, "Language save ho gayi.", "Language save ho gayi.", "Lingua salvata.", "Yazyk sokhranen.", "Idioma salvo.", "Language save achu.", "Idioma guardado.", "Jezyk zapisany.", "Zaban save shod.", "El lugha etsaveet.", "Language saved.", "Langue enregistree.", "Language save zali.", "Bahasa disimpan.", "Language saved.", "Language saved.");
            case "OrderYourMod": return PickMenuText(english, "ORDER YOUR MOD", "ORDER YOUR MOD", "ORDINA IL TUO MOD", "ZAKAZHI MOD", "ENCOMENDE SEU MOD", "ORDER YOUR MOD", "PIDE TU MOD", "ZAMOW MOD", "MOD SEFARESH DEH", "OTLOB MOD", "ORDER YOUR MOD", "COMMANDE TON MOD", "ORDER YOUR MOD", "PESAN MOD", "ORDER YOUR MOD", "ORDER YOUR MOD");
            case "ContactDeveloper": return PickMenuText(english, "CONTACT DEVELOPER", "CONTACT DEVELOPER", "CONTATTA DEVELOPER", "SVYAZ S RAZRABOTCHIKOM", "CONTATAR DESENVOLVEDOR", "CONTACT DEVELOPER", "CONTACTAR DESARROLLADOR", "KONTAKT Z DEVELOPEREM", "TAMAS BA DEVELOPER", "TAWASEL MA DEVELOPER", "CONTACT DEVELOPER", "CONTACT DEVELOPER", "CONTACT DEVELOPER", "HUBUNGI DEVELOPER", "CONTACT DEVELOPER", "CONTACT DEVELOPER");
            case "PressKey": return PickMenuText(english, "Key dabao...", "Key daba...", "Premi tasto...", "Nazhmite klavishu...", "Pressione tecla...", "Key press pannunga...", "Pulsa tecla...", "Nacisnij klawisz...", "Key bezan...", "Dos zer...", "Press key...", "Appuie touche...", "Key daba...", "Tekan tombol...", "Press key...", "Press key...");
            case "PressButton": return PickMenuText(english, "Button dabao...", "Button daba...", "Premi pulsante...", "Nazhmite knopku...", "Pressione botao...", "Button press pannunga...", "Pulsa boton...", "Nacisnij przycisk...", "Button bezan...", "Dos button...", "Press button...", "Appuie bouton...", "Button daba...", "Tekan tombol...", "Press button...", "Press button...");
            case "PremiumUnlocked": return PickMenuText(english, "Premium Unlocked!", "Premium Unlocked!", "Premium sbloccato!", "Premium otkryt!", "Premium desbloqueado!", "Premium Unlocked!", "Premium desbloqueado!", "Premium odblokowane!", "Premium baz shod!", "Premium etfatah!", "Premium Unlocked!", "Premium debloque!", "Premium Unlocked!", "Premium terbuka!", "Premium Unlocked!", "Premium Unlocked!");
            case "Edition": return PickMenuText(english, "Edition", "Edition", "Edizione", "Izdanie", "Edicao", "Edition", "Edicion", "Edycja", "Noskhe", "Noskha", "Edition", "Edition", "Edition", "Edisi", "Edition", "Edition");
            case "Premium": return PickMenuText(english, "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium", "Premium");
        }
        return english;
    }
    /// <summary>
    /// Throws away the menu pool and main menu and creates new ones, so every label is read again
    /// from MenuText. Item maps such as amandaHomeMenuLocations must be rebuilt by the builders
    /// called afterwards.
    /// </summary>
    private void RebuildMenuPool()
    {
        bool wasVisible = false;
        // The visibility check and the close are wrapped in try blocks, so a failure in the old
        // menus cannot stop the rebuild.
        try { wasVisible = mainMenu != null && mainMenu.Visible; } catch { }
        try { if (_menuPool != null) _menuPool.CloseAllMenus(); } catch { }
        _menuPool = new MenuPool();
        mainMenu = new UIMenu("AMANDA", "Michael & Amanda Story");
        _menuPool.Add(mainMenu);
        UpdateMenuForState();
        // Visibility is restored only after the new menu has been filled, so an open menu
        // reappears with its new contents.
        mainMenu.Visible = wasVisible;
    }
}
