/*
 * Builds the mod's NativeUI main menu from the current story state and turns menu selections into
 * activity, marriage and settings actions. UpdateMenuForState clears the main menu and rebuilds
 * every submenu. Each rebuild reassigns the shared stat items (itemTrust, itemFun, itemLove,
 * itemOverall) so that UpdateRelationshipLabels always writes to the items on screen. Activity
 * selections go to StartActivityRequest. It checks cooldowns and stat thresholds in a fixed order
 * before it sends an invite. Once Amanda is married and her home is set up, it hands off to
 * StartPostHomeActivityRequest, which adds busy, time-of-day and distance checks and moves
 * activityStage to Pickup or GoingToHouse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using NativeUI;
using Screen = GTA.UI.Screen;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Rebuilds the whole menu tree. It runs each time the story state changes, so every submenu
    /// and its selection handler is created again on new objects instead of being edited in place.
    /// </summary>
    private void UpdateMenuForState()
    {
        try
        {
            // Clearing first keeps submenus from being added twice when this runs more than once.
            mainMenu.MenuItems.Clear(); 
        
        // Before the menu is activated, only a disabled "locked" entry is shown, followed by the
        // Settings and Upgrade submenus added below.
        if (!menuActive)
        {
            UIMenuItem storyItem = new UIMenuItem(MenuText("StoryNotStarted", "Story not Started Yet!"), MenuText("StoryNotStartedDesc", "Complete the initial rescue mission to unlock this menu."));
            // Setting Enabled is wrapped in its own try, so a failure there still lets the label
            // and the item be added.
            try { storyItem.Enabled = false; } catch { }
            storyItem.SetRightLabel(MenuText("Locked", "Locked"));
            mainMenu.AddItem(storyItem);
        }
        else
        {
            // A married player whose home is not configured yet sees only the home menu.
            // Activities and Relation appear only after amandaHomeConfigured is set.
            if (marriedToAmanda)
            {
                if (amandaHomeConfigured)
                {
                    // Passing false leaves the Marriage entry out, since the player is already
                    // married.
                    AddActivitiesAndRelationshipMenus(false);
                }

                AddAmandaHomeMenu();
            }
            else
            {
            // Activities
            var actMenu = _menuPool.AddSubMenu(mainMenu, MenuText("Activities", "Activities"), MenuText("ActivitiesDesc", "Hang out with Amanda."));

            UIMenuItem beachItem = new UIMenuItem(MenuText("Beach", "Beach"), MenuText("BeachDesc", "Go to the beach with Amanda."));
            UIMenuItem longDriveItem = new UIMenuItem(MenuText("LongDrive", "Long Drive"), MenuText("LongDriveDesc", "Go for a long drive with Amanda."));
            UIMenuItem cinemaItem = new UIMenuItem(MenuText("Cinema", "Cinema"), MenuText("CinemaDesc", "Watch a movie with Amanda."));
            UIMenuItem roomItem = new UIMenuItem(MenuText("RoomHangout", "Room Hangout"), MenuText("RoomHangoutDesc", "Sneak into Amanda's room to hang out."));
            UIMenuItem premiumItem = new UIMenuItem("~p~More Activities", "~h~~p~Upgrade to PREMIUM EDITION for More Activities.");

            actMenu.AddItem(beachItem);
            actMenu.AddItem(longDriveItem);
            actMenu.AddItem(cinemaItem);
            actMenu.AddItem(roomItem);
            actMenu.AddItem(premiumItem);

            // Relation
            var relMenu = _menuPool.AddSubMenu(mainMenu, MenuText("RelationLevel", "Relation Level"), marriedToAmanda ? "Track your marriage progression." : MenuText("RelationLevelDesc", "Check your current relationship status with Amanda."));
            // These fields are overwritten on every rebuild. Their labels are filled by
            // UpdateRelationshipLabels and not by their constructors.
            itemTrust = new UIMenuItem(MenuText("Trust", "Trust"), "");
            itemFun = new UIMenuItem(MenuText("Fun", "Fun"), "");
            itemLove = new UIMenuItem(MenuText("Love", "Love"), "");
            itemOverall = new UIMenuItem(MenuText("Overall", "Overall"), "");
            // The stat rows are disabled so they only display values and do nothing when selected.
            itemTrust.Enabled = false;
            itemFun.Enabled = false;
            itemLove.Enabled = false;
            itemOverall.Enabled = false;

            UIMenuItem itemReset = new UIMenuItem($"~r~{MenuText("ResetRelationship", "Reset Relationship")}", MenuText("ResetRelationshipDesc", "Reset all progress and story."));
            UIMenuItem itemMarriage = new UIMenuItem($"~p~{MenuText("Marriage", "Marriage")}", "Premium Edition is Required for This Feature.");

            relMenu.AddItem(itemTrust);
            relMenu.AddItem(itemFun);
            relMenu.AddItem(itemLove);
            relMenu.AddItem(itemOverall);
            relMenu.AddItem(itemMarriage);
            relMenu.AddItem(itemReset);

            // Called after the stat items are assigned, because it does nothing while any of them
            // is null.
            UpdateRelationshipLabels();

            relMenu.OnItemSelect += (sender, item, index) =>
            {
                if (item == itemReset)
                {
                    // Menus close before the flag is set, so the reset confirmation is handled
                    // with no menu open.
                    _menuPool.CloseAllMenus();
                    waitingForResetConfirm = true;
                }
                else if (item == itemMarriage)
                {
                    StartMarriageRequest();
                }
            };

            // Items are matched by reference to the locals captured here, so each handler only
            // reacts to items from its own rebuild. The "More Activities" item has no branch and
            // does nothing when selected.
            actMenu.OnItemSelect += (sender, item, index) =>
            {
                if (item == beachItem) StartActivityRequest("Beach");
                else if (item == longDriveItem) StartActivityRequest("Long Drive");
                else if (item == cinemaItem) StartActivityRequest("Cinema");
                else if (item == roomItem) StartActivityRequest("Room Hangout");
            };
            }
        }

        // Settings Menu (Always available)
        var setMenu = _menuPool.AddSubMenu(mainMenu, MenuText("Settings", "Settings"), MenuText("SettingsDesc", "Configure mod settings."));
        
        // The right label shows the binding for whichever input method is active: the keyboard key
        // or the controller button.
        UIMenuItem itemHotkey = new UIMenuItem(MenuText("MenuOpenButton", "Menu Open Button"), MenuText("MenuOpenButtonDesc", "Change the menu open button. Press to bind."));
        
        if (currentInputMethod == InputMethod.Keyboard)
            itemHotkey.SetRightLabel(configuredKey.ToString());
        else
            itemHotkey.SetRightLabel(controllerMenuButton.ToString());

            setMenu.AddItem(itemHotkey);

        // The list order must match the InputMethod enum values. The current value is cast to an
        // index to choose the start entry, and the chosen index is cast back in OnListChange.
        List<dynamic> inputItems = new List<dynamic> { "Keyboard", "Controller" };
        var itemInputMethod = new UIMenuListItem(MenuText("InputMethod", "Input Method"), inputItems, (int)currentInputMethod, MenuText("InputMethodDesc", "Choose input method."));
        setMenu.AddItem(itemInputMethod);

        UIMenuItem itemLanguage = new UIMenuItem(MenuText("Language", "Language"), "~h~~p~Upgrade to PREMIUM EDITION to change language.");
        setMenu.AddItem(itemLanguage);

        // A disabled row that only divides the settings from the links below.
        UIMenuItem itemSep1 = new UIMenuItem("--------------------------------", "");
        itemSep1.Enabled = false;
        setMenu.AddItem(itemSep1);

        UIMenuItem itemOrderMod = new UIMenuItem($"~h~~p~{MenuText("OrderYourMod", "ORDER YOUR MOD")}", MenuText("OrderYourModDesc", "Order your custom mod."));
        setMenu.AddItem(itemOrderMod);

        UIMenuItem itemContactDev = new UIMenuItem($"~h~~p~{MenuText("ContactDeveloper", "CONTACT DEVELOPER")}", MenuText("ContactDeveloperDesc", "Contact Developer of Mod."));
        setMenu.AddItem(itemContactDev);

        setMenu.OnItemSelect += (sender, item, index) =>
        {
            if (item == itemHotkey)
            {
                if (currentInputMethod == InputMethod.Keyboard)
                {
                    // This only sets binding mode, records which item to relabel and prompts the
                    // player. No key is read inside this handler.
                    isBindingKey = true;
                    bindingItem = itemHotkey;
                    itemHotkey.SetRightLabel(MenuText("PressKey", "Press Key..."));
                    Notification.PostTicker(GetText("Msg_PressAnyKeyHotkey", TextCategory.Instruction), false, false);
                }
                else
                {
                    // The controller path works like the keyboard path but uses its own flag and
                    // item field.
                    isBindingController = true;
                    bindingControllerItem = itemHotkey;
                    itemHotkey.SetRightLabel(MenuText("PressButton", "Press Button..."));
                    Notification.PostTicker(GetText("Msg_PressControllerHotkey", TextCategory.Instruction), false, false);
                }
            }
            else if (item == itemLanguage)
            {
                // Plays the frontend error sound and shows a ticker and a subtitle instead of
                // changing the language.
                Audio.PlaySoundFrontendAndForget("ERROR", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                Notification.PostTicker("~p~Upgrade to Premium Edition for this Feature", false, false);
                Screen.ShowSubtitle("~y~You are using Standard version.", 5000);
            }

            else if (item == itemOrderMod)
            {
                // Opens the link with the system's default handler for the URL.
                System.Diagnostics.Process.Start("https://modstudio.example/order.html");
            }
            else if (item == itemContactDev)
            {
                System.Diagnostics.Process.Start("https://modstudio.example/contact.html");
            }
        };

        setMenu.OnListChange += (sender, item, index) =>
        {
            if (item == itemInputMethod)
            {
                // The index of "Keyboard" maps to that enum value and the index of "Controller" to
                // the next one.
                currentInputMethod = (InputMethod)index;
                // Prompts are refreshed before saving, so the on-screen hints match the new method
                // right away.
                UpdatePromptsForInputMethod();
                if (currentInputMethod == InputMethod.Keyboard)
                    itemHotkey.SetRightLabel(configuredKey.ToString());
                else
                    itemHotkey.SetRightLabel(controllerMenuButton.ToString());
                // Saved right away, so the choice persists without a separate save step.
                SaveINI();
            }
        };

        // Upgrade To Premium (always last).
        var upgradeMenu = _menuPool.AddSubMenu(mainMenu, "~h~~y~Upgrade to Premium", "View premium edition options.");
        // A disabled row that only shows which edition is running.
        UIMenuItem editionItem = new UIMenuItem("~h~~b~Edition", "You are using the standard edition of the mod.");
        editionItem.SetRightLabel("~g~Standard");
        editionItem.Enabled = false;
        upgradeMenu.AddItem(editionItem);

        UIMenuItem upgradePremiumItem = new UIMenuItem("~h~~y~Upgrade to Premium", "Open the premium upgrade website.");
        upgradeMenu.AddItem(upgradePremiumItem);

        upgradeMenu.OnItemSelect += (sender, item, index) =>
        {
            if (item == upgradePremiumItem)
            {
                // PremiumUpgradeUrl is passed to the system's default URL handler.
                System.Diagnostics.Process.Start(PremiumUpgradeUrl);
            }
        };

            // RefreshIndex resets the selection after the item list changes. Its own try keeps a
            // failure here from skipping the rest of the method.
            try { mainMenu.RefreshIndex(); } catch { }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Fills in the right-hand labels of the four stat rows. Overall uses integer division. For
    /// example, trust 50, fun 40 and love 35 give 125 / 3 = 41, shown as "41%".
    /// </summary>
    private void UpdateRelationshipLabels()
    {
        // This check skips the update before the relation submenu has been built.
        if (itemTrust != null && itemFun != null && itemLove != null && itemOverall != null)
        {
            int overall = (statTrust + statFun + statLove) / 3;
            // After marriage with a configured home, the values are shown in purple with a leading
            // "+". For example, a trust of 70 reads "~p~+70%".
            if (marriedToAmanda && amandaHomeConfigured)
            {
                itemTrust.SetRightLabel($"~p~+{statTrust}%");
                itemFun.SetRightLabel($"~p~+{statFun}%");
                itemLove.SetRightLabel($"~p~+{statLove}%");
                itemOverall.SetRightLabel($"~p~+{overall}%");
            }
            else
            {
                itemTrust.SetRightLabel($"{statTrust}%");
                itemFun.SetRightLabel($"{statFun}%");
                itemLove.SetRightLabel($"{statLove}%");
                itemOverall.SetRightLabel($"{overall}%");
            }
        }
    }

    /// <summary>
    /// Builds the Activities and Relation submenus in the same way as the unmarried branch of
    /// UpdateMenuForState. The Marriage entry is added only when includeMarriage is true.
    /// </summary>
    private void AddActivitiesAndRelationshipMenus(bool includeMarriage)
    {
        var actMenu = _menuPool.AddSubMenu(mainMenu, MenuText("Activities", "Activities"), MenuText("ActivitiesDesc", "Hang out with Amanda."));

        UIMenuItem beachItem = new UIMenuItem(MenuText("Beach", "Beach"), MenuText("BeachDesc", "Go to the beach with Amanda."));
        UIMenuItem longDriveItem = new UIMenuItem(MenuText("LongDrive", "Long Drive"), MenuText("LongDriveDesc", "Go for a long drive with Amanda."));
        UIMenuItem cinemaItem = new UIMenuItem(MenuText("Cinema", "Cinema"), MenuText("CinemaDesc", "Watch a movie with Amanda."));
        UIMenuItem roomItem = new UIMenuItem(MenuText("RoomHangout", "Room Hangout"), MenuText("RoomHangoutDesc", "Hang out with Amanda at home."));
        UIMenuItem premiumItem = new UIMenuItem("~p~More Activities", "~h~~p~Upgrade to PREMIUM EDITION for More Activities.");

        actMenu.AddItem(beachItem);
        actMenu.AddItem(longDriveItem);
        actMenu.AddItem(cinemaItem);
        actMenu.AddItem(roomItem);
        actMenu.AddItem(premiumItem);

        var relMenu = _menuPool.AddSubMenu(mainMenu, MenuText("RelationLevel", "Relation Level"), MenuText("RelationLevelDesc", "Check your current relationship status with Amanda."));
        itemTrust = new UIMenuItem(MenuText("Trust", "Trust"), "");
        itemFun = new UIMenuItem(MenuText("Fun", "Fun"), "");
        itemLove = new UIMenuItem(MenuText("Love", "Love"), "");
        itemOverall = new UIMenuItem(MenuText("Overall", "Overall"), "");
        itemTrust.Enabled = false;
        itemFun.Enabled = false;
        itemLove.Enabled = false;
        itemOverall.Enabled = false;

        UIMenuItem itemReset = new UIMenuItem($"~r~{MenuText("ResetRelationship", "Reset Relationship")}", MenuText("ResetRelationshipDesc", "Reset all progress and story."));
        // Stays null when marriage is excluded. The select handler checks for null before
        // comparing.
        UIMenuItem itemMarriage = null;

        if (includeMarriage)
        {
            itemMarriage = new UIMenuItem($"~p~{MenuText("Marriage", "Marriage")}", "Premium Edition is Required for This Feature.");
        }

        relMenu.AddItem(itemTrust);
        relMenu.AddItem(itemFun);
        relMenu.AddItem(itemLove);
        relMenu.AddItem(itemOverall);
        if (itemMarriage != null) relMenu.AddItem(itemMarriage);
        relMenu.AddItem(itemReset);

        // Called again here because the stat fields now point at newly created items.
        UpdateRelationshipLabels();

        relMenu.OnItemSelect += (sender, item, index) =>
        {
            if (item == itemReset)
            {
                _menuPool.CloseAllMenus();
                waitingForResetConfirm = true;
            }
            else if (itemMarriage != null && item == itemMarriage)
            {
                StartMarriageRequest();
            }
        };

        actMenu.OnItemSelect += (sender, item, index) =>
        {
            if (item == beachItem) StartActivityRequest("Beach");
            else if (item == longDriveItem) StartActivityRequest("Long Drive");
            else if (item == cinemaItem) StartActivityRequest("Cinema");
            else if (item == roomItem) StartActivityRequest("Room Hangout");
        };
    }

    /// <summary>
    /// The menu may open only while it is enabled and no bring-home sequence is running.
    /// </summary>
    private bool CanOpenMainMenu()
    {
        return menuEnabled && amandaHomeStage == AmandaHomeStage.None;
    }

    /// <summary>
    /// When opening is not allowed, the menu is forced hidden instead of toggled. A reason is shown
    /// only for a running home sequence, so a disabled menu closes without a message.
    /// </summary>
    private void ToggleMainMenu()
    {
        if (!CanOpenMainMenu())
        {
            try
            {
                if (mainMenu != null) mainMenu.Visible = false;
            }
            catch
            {
            }
            if (amandaHomeStage != AmandaHomeStage.None) GTA.UI.Notification.PostTicker("Finish bringing Amanda home first.");
            return;
        }

        // Toggles visibility, so the same hotkey both opens and closes the menu.
        mainMenu.Visible = !mainMenu.Visible;
    }

    /// <summary>
    /// Activates the menu once. Later calls do nothing because menuActive is already true.
    /// </summary>
    private void StartMenuNow()
    {
        if (!menuActive)
        {
            menuActive = true;
            // Rebuilt right after the flag is set, so the locked placeholder is swapped for the
            // real submenus.
            UpdateMenuForState();

            try
            {
                // The {KEY} placeholder is filled with the binding for the active input method. If
                // anything in this step throws, the message without a key name is posted instead.
                string keyName = (currentInputMethod == InputMethod.Keyboard) ? configuredKey.ToString() : controllerMenuButton.ToString();
                GTA.UI.Notification.PostTicker(GetText("Msg_MenuStartedPress", TextCategory.Message).Replace("{KEY}", keyName));
            }
            catch
            {
                GTA.UI.Notification.PostTicker(GetText("Msg_MenuStarted", TextCategory.Message));
            }
        }
    }

    /// <summary>
    /// Handles a selected activity. The checks run in order, and the first one that applies ends
    /// the request. Married players with a configured home take a separate route first.
    /// </summary>
    private void StartActivityRequest(string activityName)
    {
        if (marriedToAmanda && amandaHomeConfigured)
        {
            // Room Hangout opens its own menu directly and skips the invite flow.
            if (activityName == "Room Hangout")
            {
                _menuPool.CloseAllMenus();
                OpenRoomHangoutMenu();
            }
            else
            {
                StartPostHomeActivityRequest(activityName);
            }
            return;
        }

        // Cooldown logic
        if (Game.GameTime < lastActivityCooldownEnd)
        {
            ShowAmandaMessageReceived(GetRandomText("Activity_Cooldown_Refusal").Replace("{ACT}", lastFinishedActivityName));
            _menuPool.CloseAllMenus();
            return;
        }

        // 1 Minute Rejection Cooldown
        if (Game.GameTime < lastActivityRejectCooldownEnd)
        {
            ShowAmandaMessageReceived(GetRandomText("Activity_Rejected_Cooldown"));
            _menuPool.CloseAllMenus();
            return;
        }

        // Check Rick Prerequisite
        int averageStat = (statTrust + statFun + statLove) / 3;
        // The story thresholds are checked from lowest to highest, and each mission must be
        // completed before the next can fire. For example, an average of 95 with Rick's mission
        // unfinished shows the not-replying notice, not the later mission texts. The state only
        // moves from 0 to 1, so asking again does not restart a mission that is already underway.
        if (!RickMissionCompleted && averageStat >= 30)
        {
            Notification.PostTicker(GetText("Msg_AmandaNotReplying"));
            if (RickMissionState == 0) RickMissionState = 1;
        }
        else if (!amandaMissionCompleted && averageStat >= 60)
        {
            ShowAmandaMessageReceived(GetText("Amanda_Msg_1"));
            // Script.Wait pauses this script between messages, so the three texts arrive about 2
            // and then 3 seconds apart.
            Script.Wait(2000);
            ShowAmandaMessageReceived(GetText("Amanda_Msg_2"));
            Script.Wait(3000);
            ShowAmandaMessageReceived(GetText("Amanda_Msg_3"));

            if (amandaMissionState == 0)
            {
                amandaMissionState = 1;
                // Any existing activity blip is deleted first, so only one route marker is active.
                if (activityBlip != null) activityBlip.Delete();
                activityBlip = World.CreateBlip(amandaTriggerPos);
                activityBlip.Color = BlipColor.Red;
                activityBlip.Name = "Amanda's Threat";
                activityBlip.ShowRoute = true;
            }
        }
        else if (!michaelMissionCompleted && averageStat >= 90)
        {
            ShowAmandaMessageReceived(GetText("Michael_Msg_1"));
            Script.Wait(2000);
            ShowAmandaMessageReceived(GetText("Michael_Msg_2"));
            Script.Wait(3000);
            ShowAmandaMessageReceived(GetText("Michael_Msg_3"));
            if (michaelMissionState == 0)
            {
                michaelMissionState = 1;

                // Set Blip First
                if (activityBlip != null) activityBlip.Delete();
                // The dad's blip and spawn use RickSpawnPos, which means this mission's target
                // shares that spawn point.
                activityBlip = World.CreateBlip(RickSpawnPos);
                activityBlip.Color = BlipColor.Red;
                activityBlip.Name = "Amanda's Dad";
                activityBlip.ShowRoute = true;

                // Spawn Michael once when the mission starts so the player can interact immediately
                SpawnAmandaDadAndCar();
            }
        }
        else if (sneakStage != SneakStage.None)
        {
            Notification.PostTicker(GetText("Msg_Busy"));
        }
        else if (activityStage != ActivityStage.None)
        {
            Notification.PostTicker(GetText("Msg_ActivePlan"));
        }
        else
        {
            // Amanda invites
            currentActivity = activityName;
            activityStage = ActivityStage.WaitingForReply;
            demandsCompletedCount = 0;
            // Random.Next excludes its upper bound, so the reply arrives 5000 to 9999 ms from now.
            activityTimer = Game.GameTime + new System.Random().Next(5000, 10000);

            string msg = "";
            if (activityName == "Room Hangout")
            {
                msg = GetRandomText("Room_Ask");
            }
            else
            {
                msg = GetRandomText("Activity_Invites").Replace("{ACT}", activityName);
            }
            // The invite is shown as sent by the player, and Amanda's answer is handled later
            // through activityTimer and the WaitingForReply stage.
            ShowAmandaMessageSent(msg);

            _menuPool.CloseAllMenus();
        }
    }

    /// <summary>
    /// Starts a 60000 ms block, which StartActivityRequest checks before accepting a new request.
    /// </summary>
    private void StartActivityRejectCooldown()
    {
        lastActivityRejectCooldownEnd = Game.GameTime + (60 * 1000); // 1 minute
    }

    /// <summary>
    /// Handles activity requests after marriage. fromInvite skips the near-or-visible test, so
    /// Amanda joins in person even when she is far away.
    /// </summary>
    private void StartPostHomeActivityRequest(string activityName, bool fromInvite = false)
    {
        // Refuses the request if any activity, sneak or home sequence is running, so only one flow
        // drives Amanda at a time.
        if (activityStage != ActivityStage.None || sneakStage != SneakStage.None || amandaHomeStage != AmandaHomeStage.None)
        {
            Notification.PostTicker(GetText("Msg_Busy", TextCategory.Message));
            return;
        }

        if (Game.GameTime < lastActivityCooldownEnd)
        {
            ShowAmandaMessageReceived(GetRandomText("PostHome_Cooldown_Refusal", TextCategory.Message).Replace("{ACT}", lastFinishedActivityName));
            return;
        }

        // Room Hangout needs its locations configured first. Otherwise the setup menu opens and no
        // request is made.
        if (activityName == "Room Hangout" && !roomHangoutLocationsConfigured)
        {
            OpenRoomHangoutSetupMenu();
            return;
        }

        currentActivity = activityName;
        demandsCompletedCount = 0;
        // Both pickup flags are cleared for every request, and only the text-message branch below
        // sets one of them again.
        postHomeActivityPickupAtEntrance = false;
        postHomeRoomHangoutPickupAtDefault = false;

        int hour = Function.Call<int>(Hash.GET_CLOCK_HOURS);
        int slot = GetAmandaRoutineSlot();
        // Outside activities are refused from 22:00 up to 05:59. For example, hour 23 or hour 5 is
        // rejected and hour 6 is allowed. Room Hangout is exempt from this check.
        if (activityName != "Room Hangout" && (hour >= 22 || hour < 6))
        {
            ShowAmandaMessageSent(GetRandomText("PostHome_Invites", TextCategory.Message).Replace("{ACT}", activityName));
            Script.Wait(1200);
            ShowAmandaMessageReceived(GetText("PostHome_Night_Reject", TextCategory.Message));
            return;
        }

        // Routine slot 0 refuses only Room Hangout.
        if (activityName == "Room Hangout" && slot == 0)
        {
            ShowAmandaMessageSent(GetRandomText("PostHome_Invites", TextCategory.Message).Replace("{ACT}", activityName));
            Script.Wait(1200);
            ShowAmandaMessageReceived(GetText("PostHome_Sleep_Reject", TextCategory.Message));
            return;
        }

        bool nearOrVisible = IsAmandaNearOrVisible();
        // When she is close or on screen, the exchange appears as tickers instead of phone
        // messages, and the activity starts at once.
        if (nearOrVisible || fromInvite)
        {
            string invite = GetRandomText("PostHome_Invites", TextCategory.Message).Replace("{ACT}", activityName);
            GTA.UI.Notification.PostTicker("Michael: " + invite);
            Script.Wait(1000);
            GTA.UI.Notification.PostTicker("Amanda: Okay. Give me a second.");
            if (activityName == "Room Hangout")
            {
                StartPostHomeRoomHangout();
                return;
            }
            if (amanda != null && amanda.Exists())
            {
                // A dead Amanda is resurrected before she is made a companion, so the pickup
                // always starts with a living ped.
                if (amanda.IsDead) Function.Call(Hash.RESURRECT_PED, amanda.Handle);
                MakeAmandaCloseCompanion(true);
            }
            // Goes straight to Pickup, because no travel to her is needed.
            activityStage = ActivityStage.Pickup;
        }
        else
        {
            string invite = GetRandomText("PostHome_Invites", TextCategory.Message).Replace("{ACT}", activityName);
            ShowAmandaMessageSent(invite);
            Script.Wait(1200);
            string replyText = activityName == "Room Hangout" ? "Amanda: Come to me first." : "Amanda: Meet me at the entrance.";
            ShowAmandaMessageReceived(replyText);
            if (activityBlip != null) activityBlip.Delete();
            // Room Hangout routes to Amanda's intro spot. Other activities route to the configured
            // home entrance, or to amandaHomeBlipPos if no entrance was saved.
            Vector3 target = activityName == "Room Hangout"
                ? GetRoomHangoutPosition(RoomHangoutLocation.IntroAmanda, roomIntroAmandaCoord)
                : (amandaHomeLocations.ContainsKey(AmandaHomeLocation.Entrance) ? amandaHomeLocations[AmandaHomeLocation.Entrance] : amandaHomeBlipPos);
            activityBlip = World.CreateBlip(target);
            activityBlip.Color = BlipColor.Yellow2;
            activityBlip.Name = activityName == "Room Hangout" ? "Amanda" : "Home Entrance";
            activityBlip.ShowRoute = true;
            // Exactly one flag is set, telling the GoingToHouse stage where the pickup takes
            // place.
            postHomeActivityPickupAtEntrance = activityName != "Room Hangout";
            postHomeRoomHangoutPickupAtDefault = activityName == "Room Hangout";
            // The pickup window starts now and lasts ActivityPickupTimeoutMs.
            activityTimer = Game.GameTime + ActivityPickupTimeoutMs;
            activityStage = ActivityStage.GoingToHouse;
        }

        // Wrapped in a try, so a failure while closing menus cannot undo a request that has
        // already started.
        try { _menuPool.CloseAllMenus(); } catch { }
    }

    private bool IsAmandaNearOrVisible()
    {
        Ped player = Game.Player.Character;
        if (player == null || !player.Exists() || amanda == null || amanda.Exists() == false) return false;
        // The distance test is strict: 6 metres away counts as not near, so she must then be on
        // screen.
        return player.Position.DistanceTo(amanda.Position) < 6f || IsEntityOnScreen(amanda);
    }

    /// <summary>
    /// A configured location takes priority, and the hard-coded fallback is used only when that
    /// location was never saved.
    /// </summary>
    private Vector3 GetRoomHangoutPosition(RoomHangoutLocation loc, Vector3 fallback)
    {
        Vector3 value;
        if (roomHangoutLocations.TryGetValue(loc, out value)) return value;
        return fallback;
    }

    private void StartPostHomeRoomHangout()
    {
        // The 1000 ms wait is longer than the 700 ms fade, so the actors are moved while the
        // screen is fully black.
        Screen.FadeOut(700);
        Script.Wait(1000);
        EnsureAmandaForRoomHangout();
        Ped player = Game.Player.Character;
        SetRoomPose(player, RoomHangoutLocation.IntroMichael, roomIntroMichaelCoord, roomIntroMichaelRotation);
        SetRoomPose(amanda, RoomHangoutLocation.IntroAmanda, roomIntroAmandaCoord, roomIntroAmandaRotation);
        // The actors are frozen after they are posed, so they keep their spots and rotations
        // during the menu.
        FreezeRoomHangoutActors(true);
        LookActorsAtEachOther();
        Screen.FadeIn(700);
        // The stage is set before the menu opens, so the rest of the script treats the room
        // hangout as active.
        sneakStage = SneakStage.RoomHangoutMenu;
        OpenRoomHangoutMenu();
    }

    /// <summary>
    /// After closing the menus, gives the same error sound, ticker and subtitle as the language
    /// setting instead of starting a marriage.
    /// </summary>
    private void StartMarriageRequest()
    {
        _menuPool.CloseAllMenus();
        Audio.PlaySoundFrontendAndForget("ERROR", "HUD_FRONTEND_DEFAULT_SOUNDSET");
        Notification.PostTicker("~p~Upgrade to Premium Edition for this Feature", false, false);
        Screen.ShowSubtitle("~y~You are using Standard version.", 5000);
    }

}
