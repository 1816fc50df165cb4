/*
 * Runs Amanda's night-time sneak-in visit as a per-tick state machine keyed on sneakStage, and
 * builds the room hangout menus reached from it. ProcessSneakMission is called repeatedly; each
 * call handles only the current stage and moves to the next one once a distance, key press or
 * timer condition is met. Reaching her room calls BeginRoomHangoutIntro, which sends the player
 * back out through SneakingOut. The menu methods share roomHangoutMenuActions, which maps each
 * UIMenuItem to an action string, and roomSetupMenuLocations, which maps setup items to locations.
 * Both maps are cleared each time their menu is rebuilt.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

using NativeUI;

public partial class PrologueOfDeSantaFamily : Script
{
    // ----------------------------
    private void ProcessSneakMission()
    {
        // Once Amanda is married and her home is configured, no new sneak can begin here. A sneak
        // already past None still runs to its end.
        if (marriedToAmanda && amandaHomeConfigured && sneakStage == SneakStage.None) return;
        Ped p = Game.Player.Character;
        int currentDay = Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);
        int hour = Function.Call<int>(Hash.GET_CLOCK_HOURS);

        // Integer average, so fractions are dropped: trust 45, fun 50, love 56 gives 151 / 3 = 50.
        int averageRelationship = (statTrust + statFun + statLove) / 3;

        // ACTIVATION CHECK: Only start new activity missions if other intro missions are done
        bool otherMissionsActive = (RickMissionState != 0 || amandaMissionState != 0 || michaelMissionState != 0);
        // While any of the three intro mission states is non-zero, nothing below runs, including
        // sneak stages already in progress.
        if (otherMissionsActive) return;

        // Each relationship tier holds the sneak back until its intro mission is completed. For
        // example, an average of 35 with Rick's mission not yet done returns here.
        if (!RickMissionCompleted && averageRelationship >= 30) return;
        if (!amandaMissionCompleted && averageRelationship >= 60) return;
        if (!michaelMissionCompleted && averageRelationship >= 90) return;

        // IDLE & AVAILABILITY CHECKS
        if (sneakStage == SneakStage.None && activityStage == ActivityStage.None && storyCompleted)
        {
            // Only hours 22 and 23 qualify, so invites can only arrive in the last two hours of
            // the day.
            if (averageRelationship >= 40 && hour >= 22)
            {
                // An average of 50 or more allows an invite every day, while 40 to 49 needs two
                // days between invites.
                int cooldown = averageRelationship >= 50 ? 1 : 2;
                // The second test covers the day-of-month wrapping into a new month. With
                // lastSneakDay 30 and currentDay 2, the difference is negative, but 2 < 30 lets
                // the invite through.
                if ((currentDay - lastSneakDay) >= cooldown || currentDay < lastSneakDay)
                {
                    string msg = GetRandomText("Sneak_Invites");
                    ShowAmandaMessageReceived(msg);
                    Screen.ShowSubtitle(GetText("Msg_PressYorN"), 5000);
                    Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");
                    sneakStage = SneakStage.WaitingForResponse;
                }
            }
            // The idle branch always returns, so an idle state never falls into the stage handlers
            // below.
            return;
        }

        // INTERACTION STAGES
        if (sneakStage == SneakStage.WaitingForResponse)
        {
            // Nothing happens until Y or N is pressed, so the invite stays pending across ticks.
            if (IsAcceptPressed())
            {
                ShowAmandaMessageReceived(GetText("Sneak_Accept"));
                if (activityBlip != null) activityBlip.Delete();
                activityBlip = World.CreateBlip(sneakStartCoord);
                activityBlip.Color = BlipColor.Yellow; // Yellow
                activityBlip.Name = "Amanda's House";
                activityBlip.ShowRoute = true;
                
                // Recording the day on accept as well as on reject means the cooldown above counts
                // from whichever answer was given.
                lastSneakDay = currentDay; // Prevent daily replay
                SaveINI();
                sneakStage = SneakStage.GoingToHouse;
            }
            else if (IsRejectPressed())
            {
                ShowAmandaMessageReceived(GetText("Sneak_Reject"));
                // A refusal costs 2 points on each of the three stats.
                statTrust -= 2; statFun -= 2; statLove -= 2;
                UpdateRelationshipLabels();
                SaveINI();
                lastSneakDay = currentDay; // Cooldown after reject
                sneakStage = SneakStage.None;
            }
        }
        else if (sneakStage == SneakStage.GoingToHouse)
        {
            // Player must be within 20m of the house
            if (activityBlip != null && activityBlip.Position.DistanceTo(sneakStartCoord) < 1f)
            {
                // The blip still sitting on sneakStartCoord marks the approach leg. Once it is
                // moved to the door, this branch stops matching and the door-distance branch below
                // takes over.
                if (p.Position.DistanceTo(sneakStartCoord) < 20f)
                {
                    if (p.IsInVehicle())
                    {
                        // A 100 ms subtitle re-shown every tick stays on screen only while the
                        // player remains in the vehicle.
                        Screen.ShowSubtitle(GetText("Sub_LeaveCar"), 100);
                    }
                    else
                    {
                        Screen.ShowSubtitle(GetText("Sub_SneakHouse"), 5000);
                        // Moving the blip off the start point is what switches the next ticks to
                        // the door check.
                        activityBlip.Position = sneakOutsideDoor; // Change to door
                        activityBlip.ShowRoute = false;
                    }
                }
            }
            else if (p.Position.DistanceTo(sneakOutsideDoor) < 1.5f)
            {
                if (p.IsInVehicle())
                {
                    Screen.ShowSubtitle(GetText("Sub_LeaveCar"), 100);
                }
                else
                {
                    // Teleport INSIDE with fade
                    if (activityBlip != null) activityBlip.Delete();
                    Screen.FadeOut(500);
                    // Script.Wait blocks this script while the screen is black. The 500 ms fade is
                    // finished before the player is moved, so the teleport is not seen.
                    Script.Wait(1000);
                    p.Position = sneakInsideDoor;
                    p.Rotation = new Vector3(0f, 0f, -68.4369f);
                    
                    // Stealth is forced only while Michael's mission is unfinished; the same
                    // condition turns the noise checks on in the sneaking stages.
                    if (!michaelMissionCompleted)
                    {
                        // Force stealth movement
                        Function.Call(Hash.SET_PED_STEALTH_MOVEMENT, p.Handle, true, 0);
                    }
                    
                    Screen.ShowSubtitle(GetText("Sub_SneakRoom"), 5000);
                    
                    // SPAWN AMANDA (same as hangout spawn)
                    SpawnAmandaForActivity(false); 
                    amanda.Position = amandaRoomSpawn;
                    amanda.Task.ClearAll();
                    Function.Call(Hash.SET_PED_RANDOM_COMPONENT_VARIATION, amanda.Handle, 0); // Random outfit
                    
                    // Resets the warning count for this visit. It is not reset again when the
                    // player leaves the room, so warnings from the way in and the way out add up.
                    noiseWarnings = 0;
                    Screen.FadeIn(500);
                    sneakStage = SneakStage.SneakingIn;
                }
            }
        }
        else if (sneakStage == SneakStage.SneakingIn)
        {
            bool isStealth = Function.Call<bool>(Hash.GET_PED_STEALTH_MOVEMENT, p.Handle);
            
            // Walking normally or shooting counts as noise, but only before Michael's mission is
            // completed.
            if (!michaelMissionCompleted && (!isStealth || p.IsShooting))
            {
                // sneakTimer spaces warnings 2000 ms apart. With continuous noise starting at time
                // t, warnings land at t, t+2000 and t+4000, and the third one triggers the catch.
                if (sneakTimer < Game.GameTime)
                {
                    noiseWarnings++;
                    Notification.PostTicker(GetText("Msg_StayStealth"), false, false);
                    sneakTimer = Game.GameTime + 2000; // cooldown for warnings
                    if (noiseWarnings >= 3)
                    {
                        TriggerMichaelCaught();
                        return;
                    }
                }
            }

            if (p.Position.DistanceTo(sneakTargetCoord) < 1.5f)
            {
                // Reaching the bedroom target hands over to BeginRoomHangoutIntro, which sets the
                // stage to SneakingOut.
                BeginRoomHangoutIntro();
            }
        }
        else if (sneakStage == SneakStage.Cutscene)
        {
            // Milliseconds since cutsceneStartTime. The swap below happens once this passes 1500.
            int elapsed = Game.GameTime - cutsceneStartTime;

            // A 1000 ms ragdoll renewed every tick keeps the replacement Amanda limp for as long
            // as the cutscene lasts.
            if (cutsceneSwapDone && amanda != null && amanda.Exists())
            {
                amanda.Ragdoll(1000, RagdollType.NarrowLegs);
            }

            // cutsceneSwapDone makes this block run once per cutscene.
            if (!cutsceneSwapDone && elapsed > 1500)
            {
                // FREEZE CATCHING MOMENT AND SWAP
                cutsceneSwapDone = true;
                
                if (amanda != null && amanda.Exists()) amanda.Delete();

                Model m = new Model(amandaModelName);
                // Request waits at most 500 ms. If the model is not loaded by then, no replacement
                // ped is created, and because the flag is already set the swap is not tried again.
                m.Request(500);
                if (m.IsLoaded)
                {
                    amanda = World.CreatePed(m, amandaBedCoord, 0f);
                    amanda.Rotation = new Vector3(-0.0007f, -0.0006f, -64.6745f);
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 11, 0, 0, 0);
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 4, 0, 0, 0);
                    amanda.CanRagdoll = true;
                    amanda.Ragdoll(-1, RagdollType.NarrowLegs);
                }

                Function.Call((Hash)0xD716F30D8C8980E2, 2, 0, 0);
                p.Position = michaelPostCoord;
                p.Rotation = new Vector3(-0.0007f, 0f, 13.5742f);
                Notification.PostTicker(GetRandomText("Sneak_Dialogues"), false, false);
            }

            // In this stage sneakTimer holds the time at which the cutscene ends and the walk out
            // begins.
            if (Game.GameTime > sneakTimer)
            {
                Screen.FadeIn(1000);
                Screen.ShowSubtitle(GetText("Sub_SneakOut"), 5000);
                
                // Waypoint back to door
                activityBlip = World.CreateBlip(sneakInsideDoor);
                activityBlip.Color = BlipColor.Yellow; // Yellow
                activityBlip.Name = "Exit";
                
                sneakStage = SneakStage.SneakingOut;
            }
        }
        else if (sneakStage == SneakStage.RoomHangoutMenu)
        {
            // The menu is reopened whenever it is closed or missing and no other menu, such as the
            // setup menu, is open, so this stage cannot be left through the menu alone. Only an
            // action changes the stage.
            KeepRoomHangoutControlLocked();
            // Checking the pool as well keeps this from reopening the room menu over the setup
            // menu or its submenus.
            if ((roomHangoutMenu == null || !roomHangoutMenu.Visible) && !_menuPool.IsAnyMenuOpen())
            {
                OpenRoomHangoutMenu();
            }
        }
        else if (sneakStage == SneakStage.RoomHangoutActivity)
        {
            ProcessRoomHangoutActivity();
        }
        else if (sneakStage == SneakStage.SneakingOut)
        {
            // Keep Amanda sleeping
            if (amanda != null && amanda.Exists())
            {
                amanda.Ragdoll(1000, RagdollType.NarrowLegs);
            }

            bool isStealth = Function.Call<bool>(Hash.GET_PED_STEALTH_MOVEMENT, p.Handle);
            if (!michaelMissionCompleted && (!isStealth || p.IsShooting))
            {
                if (sneakTimer < Game.GameTime)
                {
                    noiseWarnings++;
                    Notification.PostTicker(GetText("Msg_StayStealth"), false, false);
                    sneakTimer = Game.GameTime + 2000; // cooldown for warnings
                    if (noiseWarnings >= 3)
                    {
                        TriggerMichaelCaught();
                        return;
                    }
                }
            }

            // Within 1.5 m of the inside door, the player is moved outside and sent toward the
            // start point.
            if (p.Position.DistanceTo(sneakInsideDoor) < 1.5f)
            {
                // Go Outside with fade
                Screen.FadeOut(500);
                Script.Wait(1000);
                Script.Wait(1000);
                p.Position = sneakOutsideDoor;
                
                if (activityBlip != null) activityBlip.Delete();
                activityBlip = World.CreateBlip(sneakStartCoord);
                activityBlip.Color = BlipColor.Yellow;
                activityBlip.Name = "Escape";
                
                Screen.FadeIn(500);
                sneakStage = SneakStage.LeavingProperty;
            }
        }
        else if (sneakStage == SneakStage.LeavingProperty)
        {
            // Arriving within 3 m of the start point ends the visit successfully.
            if (p.Position.DistanceTo(sneakStartCoord) < 3f)
            {
                int ptsGained = 0;
                Random rnd = new Random();
                if (currentActivity == "Room Hangout")
                {
                    // Next excludes its upper bound, so a room hangout gives 2 to 4 points,
                    // replaced by 5 on a 20% roll. Any other activity gives 3 to 5 points.
                    ptsGained = rnd.Next(2, 5);
                    if (rnd.Next(0, 100) < 20) ptsGained = 5;
                }
                else
                {
                    ptsGained = rnd.Next(3, 6);
                }

                // Each stat is capped at 100. For example, 98 + 4 gives 100.
                statTrust = Math.Min(100, statTrust + ptsGained);
                // Game time in milliseconds, so this blocks further activities for 60 seconds of
                // game time.
                lastActivityCooldownEnd = Game.GameTime + 60000; // 1 minute cooldown
                statFun = Math.Min(100, statFun + ptsGained);
                statLove = Math.Min(100, statLove + ptsGained);
                UpdateRelationshipLabels();
                SaveINI();

                Notification.PostTicker(string.Format(GetText("Msg_SneakSuccess"), ptsGained), false, false);
                CleanupSneakMission();
            }
        }
        else if (sneakStage == SneakStage.Caught)
        {
            // Re-shown every tick for as long as the player is caught and has not reached the
            // door.
            Screen.ShowSubtitle(GetText("Sub_EscapeHouse"), 100);
            if (p.Position.DistanceTo(sneakInsideDoor) < 1.5f)
            {
                // Escape house with fade
                Screen.FadeOut(500);
                Script.Wait(1000);
                p.Position = sneakOutsideDoor;
                
                if (activityBlip != null) activityBlip.Delete();
                activityBlip = World.CreateBlip(sneakStartCoord);
                // A red blip marks the escape route after a catch, unlike the yellow one used on a
                // normal exit.
                activityBlip.Color = BlipColor.Red; // Red
                activityBlip.Name = "Escape";
                
                Screen.FadeIn(500);
                sneakStage = SneakStage.Escaping;
            }
        }
        else if (sneakStage == SneakStage.Escaping)
        {
            Screen.ShowSubtitle(GetText("Sub_LeaveHouse"), 100);
            if (p.Position.DistanceTo(sneakStartCoord) < 3f)
            {
                Notification.PostTicker(GetText("Msg_Escaped"), false, false);
                // Escaping after a catch ends the visit with the same 2-point loss as refusing the
                // invite.
                statTrust -= 2; statFun -= 2; statLove -= 2;
                UpdateRelationshipLabels();
                SaveINI();

                // MICHAEL RUN AWAY TASK
                if (michael != null && michael.Exists())
                {
                    // Michael is sent walking to michaelDisappearCoord and then released, so the
                    // game can remove him once he is no longer needed.
                    michael.Task.ClearAll();
                    michael.Task.FollowNavMeshTo(michaelDisappearCoord, null, -1, 0.25f, FollowNavMeshFlags.Default, 40000f);
                    michael.MarkAsNoLongerNeeded();
                }
                
                CleanupSneakMission();
            }
        }
    }
    
    // ========================================================================
    // STANDARD VERSION OF ROOM HANGOUT
    // ========================================================================
    private void BeginRoomHangoutIntro()
    {
        // Fades out, removes both actors and shows the edition notice, then starts the exit leg
        // exactly as the cutscene path does.
        Ped p = Game.Player.Character;
        Screen.FadeOut(1200);
        Script.Wait(1500);
        FreezeRoomHangoutActors(false);
        
        // With Amanda deleted, the SneakingOut stage's ragdoll check finds no ped and skips.
        if (amanda != null && amanda.Exists()) amanda.Delete();
        if (michael != null && michael.Exists()) michael.Delete();
        
        p.Position = michaelPostCoord;
        p.Rotation = new Vector3(0f, 0f, 13.5742f);
        Screen.FadeIn(1000);
        Notification.PostTicker("~p~Room Hangout Activities are available in Premium Edition.", false, false);
        Screen.ShowSubtitle("~y~You are using Standard version.", 5000);
        Screen.FadeOut(500);
        Script.Wait(1000);

        activityBlip = World.CreateBlip(sneakInsideDoor);
        activityBlip.Color = BlipColor.Yellow;
        activityBlip.Name = "Exit";
        Screen.FadeIn(500);
        Screen.ShowSubtitle(GetText("Sub_SneakOut"), 5000);
        sneakStage = SneakStage.SneakingOut;
    }

    // ========================================================================
    // PREMIUM EDITION ROOM HANGOUT ACTIVITY LOGIC
    // ========================================================================

    private void EnsureAmandaForRoomHangout()
    {
        // The second check is separate because spawning may not produce a ped.
        if (amanda == null || !amanda.Exists())
        {
            SpawnAmandaForActivity(false);
        }
        if (amanda != null && amanda.Exists())
        {
            // Persistent, invincible and with events blocked, she is not removed by the game or
            // disturbed by the world while the hangout runs.
            amanda.IsPersistent = true;
            amanda.BlockPermanentEvents = true;
            amanda.IsInvincible = true;
            amanda.Task.ClearAll();
        }
    }

    private void OpenRoomHangoutMenu()
    {
        // With no menu pool there is nothing to show, so the room menu is simply not opened.
        if (_menuPool == null) return;

        // Closing every open menu first keeps only one menu visible. Any exception from the close
        // is ignored.
        try { _menuPool.CloseAllMenus(); } catch { }
        // The menu is rebuilt on every open, so the old item-to-action entries are dropped first.
        roomHangoutMenuActions.Clear();
        roomHangoutMenu = new UIMenu(GetText("RoomHangoutTitle", TextCategory.Menu), "");
        _menuPool.Add(roomHangoutMenu);

        // True only when she is married to the player, her home is configured and she has moved
        // in.
        bool isHomeAmanda = (this.marriedToAmanda && this.amandaHomeConfigured && this.amandaMovedIntoHome);

        // Organize standard and home menus locally
        if (isHomeAmanda && sneakStage == SneakStage.None)
        {
            // She lives here and no sneak is running, so the menu only invites her or edits the spots.
            UIMenuItem invite = new UIMenuItem("Invite Amanda", "Send Amanda an invite to hang out in the room.");
            UIMenuItem edit = new UIMenuItem("Edit Locations", "Edit the room hangout positions.");
            roomHangoutMenu.AddItem(invite);
            roomHangoutMenu.AddItem(edit);
            roomHangoutMenuActions[invite] = "invite_amanda";
            roomHangoutMenuActions[edit] = "edit_locations";

            // Selections are routed through the action map rather than by index, so the item order
            // can change freely.
            roomHangoutMenu.OnItemSelect += (sender, item, index) =>
            {
                if (roomHangoutMenuActions.ContainsKey(item)) StartRoomHangoutMenuAction(roomHangoutMenuActions[item]);
            };
            try { roomHangoutMenu.RefreshIndex(); } catch { }
            roomHangoutMenu.Visible = true;
        }
        else
        {
            // In her bedroom: the full activity list, with the location setup first while it is missing.
            if (this.marriedToAmanda && this.amandaHomeConfigured && !this.roomHangoutLocationsConfigured)
            {
                AddRoomHangoutMenuItem("setup", "Setup Room Hangout Locations", "Set all home room hangout locations first.", true);
            }

            // When married with her home configured but the hangout spots not yet set, every
            // activity is hidden and only the setup item remains. Otherwise all activities show.
            bool show = !this.marriedToAmanda || !this.amandaHomeConfigured || this.roomHangoutLocationsConfigured;

            // The clothes item also disappears once roomClothesOptionHidden is set by too many
            // clothes requests.
            AddRoomHangoutMenuItem("clothes", GetText("RoomMenu_ChangeClothes", TextCategory.Menu), GetText("RoomMenu_ChangeClothesDesc", TextCategory.Menu), show && !roomClothesOptionHidden);

            bool isHomeMarried = (this.marriedToAmanda && this.amandaMovedIntoHome);
            AddRoomHangoutMenuItem("dance", isHomeMarried ? "Couple Dance" : GetText("RoomMenu_Dance", TextCategory.Menu), isHomeMarried ? "Enjoy a dance with your wife." : GetText("RoomMenu_DanceDesc", TextCategory.Menu), show);
            AddRoomHangoutMenuItem("workout", isHomeMarried ? "Home Fitness" : GetText("RoomMenu_Workout", TextCategory.Menu), isHomeMarried ? "Daily workout with Amanda." : GetText("RoomMenu_WorkoutDesc", TextCategory.Menu), show);
            AddRoomHangoutMenuItem("yoga", isHomeMarried ? "Marriage Yoga" : GetText("RoomMenu_Yoga", TextCategory.Menu), isHomeMarried ? "Relaxing yoga at home." : GetText("RoomMenu_YogaDesc", TextCategory.Menu), show);
            AddRoomHangoutMenuItem("private", GetText("RoomMenu_PrivateDance", TextCategory.Menu), GetText("RoomMenu_PrivateDanceDesc", TextCategory.Menu), show);
            AddRoomHangoutMenuItem("conversation", GetText("RoomMenu_Conversation", TextCategory.Menu), GetText("RoomMenu_ConversationDesc", TextCategory.Menu), show);

            // Only one of music or sleep is offered, depending on whether Amanda lives at home.
            if (isHomeAmanda) AddRoomHangoutMenuItem("music", GetText("RoomMenu_Music", TextCategory.Menu), GetText("RoomMenu_MusicDesc", TextCategory.Menu), show);
            else AddRoomHangoutMenuItem("sleep", GetText("RoomMenu_SleepTogether", TextCategory.Menu), GetText("RoomMenu_SleepTogetherDesc", TextCategory.Menu), show);

            roomHangoutMenu.OnItemSelect += (sender, item, index) =>
            {
                if (roomHangoutMenuActions.ContainsKey(item)) StartRoomHangoutMenuAction(roomHangoutMenuActions[item]);
            };
            try { roomHangoutMenu.RefreshIndex(); } catch { }
            roomHangoutMenu.Visible = true;
        }
    }

    /// <summary>
    /// Adds nothing when show is false, so hidden actions never enter the action map.
    /// </summary>
    private void AddRoomHangoutMenuItem(string action, string titleKey, string descKey, bool show)
    {
        if (!show) return;
        // A title starting with "RoomMenu_" is looked up as a text key, and any other text is used
        // as given. This lets callers pass either a key or finished text.
        string finalTitle = titleKey.StartsWith("RoomMenu_") ? GetText(titleKey, TextCategory.Menu) : titleKey;
        string finalDesc = descKey.StartsWith("RoomMenu_") ? GetText(descKey, TextCategory.Menu) : descKey;
        UIMenuItem item = new UIMenuItem(finalTitle, finalDesc);
        roomHangoutMenu.AddItem(item);
        roomHangoutMenuActions[item] = action;
    }

    /// <summary>
    /// Turns a selected menu action string into dialogue and an activity.
    /// </summary>
    private void StartRoomHangoutMenuAction(string action)
    {
        // The home actions are handled before the stage check, because the home menu is built
        // while sneakStage is None.
        if (action == "invite_amanda")
        {
            // The home menu's invite sends her a room hangout request.
            try { if (roomHangoutMenu != null) roomHangoutMenu.Visible = false; } catch { }
            StartPostHomeActivityRequest("Room Hangout", false); // false means she is outside
            return;
        }
        else if (action == "edit_locations")
        {
            try { if (roomHangoutMenu != null) roomHangoutMenu.Visible = false; } catch { }
            OpenRoomHangoutSetupMenu();
            return;
        }

        // Every activity action below needs the room hangout menu stage, so a stale menu selection
        // made in another stage is ignored.
        if (sneakStage != SneakStage.RoomHangoutMenu) return;

        try { if (roomHangoutMenu != null) roomHangoutMenu.Visible = false; } catch { }

        if (action == "clothes")
        {
            HandleRoomChangeClothesRequest();
        }
        else if (action == "setup")
        {
            OpenRoomHangoutSetupMenu();
        }
        else if (action == "dance")
        {
            // One coin flip picks the "_1" or "_2" variant for both lines, so each request is
            // answered by its matching accept line.
            bool useTwo = rng.Next(0, 2) == 1;
            string requestIndex = useTwo ? "_2" : "_1";
            string acceptIndex = useTwo ? "_2" : "_1";

            PlayDialogueSequence(new string[]
            {
                GetText("RoomDance_Request" + requestIndex, TextCategory.Dialogue),
                GetText("RoomDance_Accept" + acceptIndex, TextCategory.Dialogue)
            }, 2600);
            Script.Wait(2000);
            StartRoomHangoutActivity(RoomHangoutMode.Dance);
        }
        else if (action == "private")
        {
            bool useTwo = rng.Next(0, 2) == 1;
            string requestIndex = useTwo ? "_2" : "_1";
            string acceptIndex = useTwo ? "_2" : "_1";

            PlayDialogueSequence(new string[]
            {
                GetText("RoomPrivate_Request" + requestIndex, TextCategory.Dialogue)
            }, 2600);

            // Outside a home marriage, a private dance needs an overall relationship of at least
            // 60. Below that she refuses with the line matching the request, and the menu comes
            // back.
            if (!(this.marriedToAmanda && this.amandaMovedIntoHome) && GetOverallRelationship() < 60)
            {
                PlayDialogueSequence(new string[]
                {
                    GetText("RoomPrivate_Reject" + requestIndex, TextCategory.Dialogue)
                }, 2600);
                ReturnToRoomHangoutMenu();
                return;
            }

            PlayDialogueSequence(new string[]
            {
                GetText("RoomPrivate_Accept" + acceptIndex, TextCategory.Dialogue)
            }, 2600);
            Script.Wait(2000);
            StartRoomHangoutActivity(RoomHangoutMode.PrivateDance);
        }
        else if (action == "conversation")
        {
            bool useTwo = rng.Next(0, 2) == 1;
            string requestIndex = useTwo ? "_2" : "_1";

            PlayDialogueSequence(new string[]
            {
                GetText("RoomConversation_Request" + requestIndex, TextCategory.Dialogue)
            }, 2600);
            Script.Wait(1000);
            StartRoomHangoutActivity(RoomHangoutMode.Conversation);
        }
        else if (action == "workout")
        {
            bool useTwo = rng.Next(0, 2) == 1;
            string requestIndex = useTwo ? "_2" : "_1";
            string acceptIndex = useTwo ? "_2" : "_1";

            PlayDialogueSequence(new string[]
            {
                GetText("RoomWorkout_Request" + requestIndex, TextCategory.Dialogue),
                GetText("RoomWorkout_Accept" + acceptIndex, TextCategory.Dialogue)
            }, 2600);
            Script.Wait(2000);
            StartRoomHangoutActivity(RoomHangoutMode.Workout);
        }
        else if (action == "yoga")
        {
            bool useTwo = rng.Next(0, 2) == 1;
            string requestIndex = useTwo ? "_2" : "_1";
            string acceptIndex = useTwo ? "_2" : "_1";

            PlayDialogueSequence(new string[]
            {
                GetText("RoomYoga_Request" + requestIndex, TextCategory.Dialogue),
                GetText("RoomYoga_Accept" + acceptIndex, TextCategory.Dialogue)
            }, 2600);
            Script.Wait(2000);
            StartRoomHangoutActivity(RoomHangoutMode.Yoga);
        }
        else if (action == "sleep")
        {
            bool useTwo = rng.Next(0, 2) == 1;
            string requestIndex = useTwo ? "_2" : "_1";
            string acceptIndex = useTwo ? "_2" : "_1";

            PlayDialogueSequence(new string[]
            {
                GetText("RoomSleep_Request" + requestIndex, TextCategory.Dialogue)
            }, 2600);

            // Sleeping together uses the same rule with a threshold of 70.
            if (!(this.marriedToAmanda && this.amandaMovedIntoHome) && GetOverallRelationship() < 70)
            {
                PlayDialogueSequence(new string[]
                {
                    GetText("RoomSleep_Reject" + requestIndex, TextCategory.Dialogue)
                }, 2600);
                ReturnToRoomHangoutMenu();
                return;
            }

            PlayDialogueSequence(new string[]
            {
                GetText("RoomSleep_Accept" + acceptIndex, TextCategory.Dialogue)
            }, 2600);
            Script.Wait(2000);
            StartRoomHangoutActivity(RoomHangoutMode.SleepTogether);
        }
        else if (action == "music")
        {
            bool useTwo = rng.Next(0, 2) == 1;
            string requestIndex = useTwo ? "_2" : "_1";
            string acceptIndex = useTwo ? "_2" : "_1";

            PlayDialogueSequence(new string[]
            {
                GetText("RoomMusic_Request" + requestIndex, TextCategory.Dialogue),
                GetText("RoomMusic_Accept" + acceptIndex, TextCategory.Dialogue)
            }, 2600);
            Script.Wait(2000);
            StartRoomHangoutActivity(RoomHangoutMode.Music);
        }
    }

    /// <summary>
    /// Plays a request and a reply for changing Amanda's clothes, then re-dresses her behind a fade
    /// and returns to the menu.
    /// </summary>
    private void HandleRoomChangeClothesRequest()
    {
        bool useTwo = rng.Next(0, 2) == 1;
        string requestIndex = useTwo ? "_2" : "_1";
        string acceptIndex = useTwo ? "_2" : "_1";
        string angryIndex = useTwo ? "_2" : "_1";

        PlayDialogueSequence(new string[]
        {
            GetText("RoomClothes_Request" + requestIndex, TextCategory.Dialogue)
        }, 2400);

        // The first three requests are granted. The fourth and any later one gets the angry reply
        // and hides the option, and the menu drops it the next time it is rebuilt.
        roomClothesRequests++;
        if (roomClothesRequests > 3)
        {
            roomClothesOptionHidden = true;
            PlayDialogueSequence(new string[]
            {
                GetText("RoomClothes_Angry" + angryIndex, TextCategory.Dialogue)
            }, 3000);
            ReturnToRoomHangoutMenu();
            return;
        }

        PlayDialogueSequence(new string[]
        {
            GetText("RoomClothes_Accept" + acceptIndex, TextCategory.Dialogue)
        }, 2400);

        Screen.FadeOut(500);
        Script.Wait(900);
        if (amanda != null && amanda.Exists())
        {
            // Randomize outfit and assign random clothes
            Function.Call(Hash.SET_PED_RANDOM_COMPONENT_VARIATION, amanda.Handle, 0);
            RandomizeAmandaActivityClothes();
        }
        Screen.FadeIn(500);

        ReturnToRoomHangoutMenu();
    }

    /// <summary>
    /// Builds the setup menu, with one submenu for each pair of hangout spots and a confirm item.
    /// It clears its item-to-location map first, because the menu is rebuilt on every open.
    /// </summary>
    private void OpenRoomHangoutSetupMenu()
    {
        if (_menuPool == null) return;

        try { _menuPool.CloseAllMenus(); } catch { }
        roomSetupMenuLocations.Clear();
        roomSetupConfirmItem = null;
        UIMenu setupMenu = new UIMenu("ROOM HANGOUT SETUP", "Set custom room locations");
        _menuPool.Add(setupMenu);

        AddRoomSetupCategory(setupMenu, "Default Locations", RoomHangoutLocation.IntroMichael, "Michael Location", RoomHangoutLocation.IntroAmanda, "Amanda Location");
        AddRoomSetupCategory(setupMenu, "Dance Locations", RoomHangoutLocation.DanceMichael, "Michael Location", RoomHangoutLocation.DanceAmanda, "Amanda Location");
        AddRoomSetupCategory(setupMenu, "Private dance Locations", RoomHangoutLocation.PrivateMichael, "Michael Location", RoomHangoutLocation.PrivateAmanda, "Amanda Location");
        AddRoomSetupCategory(setupMenu, "Conversation Locations", RoomHangoutLocation.Conversation1, "Location 1", RoomHangoutLocation.Conversation2, "Location 2");
        AddRoomSetupCategory(setupMenu, "Workout Locations", RoomHangoutLocation.WorkoutMichael, "Michael Location", RoomHangoutLocation.WorkoutAmanda, "Amanda Location");
        AddRoomSetupCategory(setupMenu, "Yoga Locations", RoomHangoutLocation.Yoga1, "Location 1", RoomHangoutLocation.Yoga2, "Location 2");
        AddRoomSetupCategory(setupMenu, "Music Location", RoomHangoutLocation.Music1, "Location 1", RoomHangoutLocation.Music2, "Location 2");

        roomSetupConfirmItem = new UIMenuItem("~g~~h~Confirm all Locations", "");
        UpdateRoomSetupConfirmItem();
        setupMenu.AddItem(roomSetupConfirmItem);

        setupMenu.OnItemSelect += (sender, item, index) =>
        {
            RoomHangoutLocation location;
            // Items that map to a location store the spot for that location, so choosing them
            // never reaches the confirm check.
            if (roomSetupMenuLocations.TryGetValue(item, out location))
            {
                SetRoomHangoutLocation(location);
                return;
            }

            // Confirm has an effect only after every location is set. It then saves the flag and
            // reopens the room menu, which now lists the activities.
            if (item == roomSetupConfirmItem && AreAllRoomHangoutLocationsSet())
            {
                roomHangoutLocationsConfigured = true;
                SaveINI();
                Notification.PostTicker("Room hangout locations confirmed.", false, false);
                OpenRoomHangoutMenu();
            }
        };
        setupMenu.Visible = true;
    }

    /// <summary>
    /// Each category becomes a submenu holding its two location items with a separator between
    /// them.
    /// </summary>
    private void AddRoomSetupCategory(UIMenu parent, string title, RoomHangoutLocation first, string firstLabel, RoomHangoutLocation second, string secondLabel)
    {
        UIMenu sub = _menuPool.AddSubMenu(parent, title, "");
        AddRoomSetupLocationItem(sub, firstLabel, first);
        AddRoomSetupSeparator(sub);
        AddRoomSetupLocationItem(sub, secondLabel, second);
        // Submenu selections need their own handler, because the parent menu's handler does not
        // receive them.
        sub.OnItemSelect += (sender, item, index) =>
        {
            RoomHangoutLocation location;
            if (roomSetupMenuLocations.TryGetValue(item, out location))
            {
                SetRoomHangoutLocation(location);
            }
        };
    }
} // end class PrologueOfDeSantaFamily
