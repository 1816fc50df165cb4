/*
 * Runs a mod that is active only while the player is Michael, and drives it from OnTick each
 * frame. Each tick does one of three things: it captures a controller button for the menu binding,
 * reacts once to death or arrest, or shows pending Y/N confirmations. When none of those apply, it
 * runs the intro and later mission processors in a fixed order, returning early while a marriage
 * or home stage is active. The intro spawns Amanda in a panic pose beside a locked, undriveable
 * car, plays timed dialogue, and makes her a player-group companion who boards the player's
 * vehicle. Near the home blip she walks to a final point and is deleted. Fields such as
 * missionStarted, inCarWithAmanda, arrivedHome and convoState carry progress between ticks, and
 * Script.Wait calls block the whole tick while dialogue or walking runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using NativeUI;
using Control = GTA.Control;
using Screen = GTA.UI.Screen;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Polls the prop model up to 20 times at 50 ms, about one second in all, and returns silently
    /// if it never loads, if Amanda is gone, or if the prop could not be created.
    /// </summary>
    private void AttachIntroMapProp() {
        if (amanda == null || !amanda.Exists()) return;

        Model propModel = new Model("prop_tourist_map_01"); 
        propModel.Request(1000);
        int timeout = 0;
        while (!propModel.IsLoaded && timeout < 20) { 
            Script.Wait(50); 
            timeout++; 
        }
        if (!propModel.IsLoaded) return;

        introMapProp = World.CreateProp(propModel, amanda.Position, true, true);
        if (introMapProp == null || !introMapProp.Exists()) return;

        // The bone id, offsets and rotations here are fixed values, so changing any of them moves
        // where the prop sits on Amanda.
        int mapBoneIndex = Function.Call<int>(Hash.GET_PED_BONE_INDEX, amanda.Handle, 57005);

        Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY,
            introMapProp.Handle, amanda.Handle, mapBoneIndex,
            0.08f, 0.03f, -0.02f,
            85f, 10f, 0f,
            true, true, false, true, 2, true
        );
    }

    /// <summary>
    /// Detaches the prop and leaves it in the world as a loose object rather than deleting it;
    /// CleanupIntroRentAmanda is what deletes it later.
    /// </summary>
    private void DropIntroMapProp() {
        if (introMapProp == null || !introMapProp.Exists()) return;

        Function.Call(Hash.DETACH_ENTITY, introMapProp.Handle, true, true);
        // Collision and full opacity are restored before the prop is placed on the ground, so it
        // settles from where it was detached and stays visible.
        introMapProp.IsCollisionEnabled = true;
        introMapProp.Opacity = 255;
        Function.Call(Hash.PLACE_OBJECT_ON_GROUND_PROPERLY, introMapProp.Handle);
    }

    /// <summary>
    /// Plays the whole rent conversation synchronously, with each line shown as both a ticker and a
    /// subtitle. When Amanda exists the wait totals 2.5 + 2.5 + 1.5 + 8 × 3.5 = 34.5 seconds,
    /// during which nothing else in the tick runs.
    /// </summary>
    private void PlayIntroRentDialogue() {
        // The marker blip is removed before the dialogue; any Delete error is swallowed and the
        // field is nulled either way.
        if (amandaMarkerBlip != null) { try { amandaMarkerBlip.Delete(); } catch { } amandaMarkerBlip = null; }

        Notification.PostTicker(GetText("IntroRent_HelperCry", TextCategory.Dialogue), false, false);
        Screen.ShowSubtitle(GetText("IntroRent_HelperCry", TextCategory.Dialogue), 2500);
        Script.Wait(2500);

        Notification.PostTicker(GetText("IntroRent_MichaelExcuse", TextCategory.Dialogue), false, false);
        Screen.ShowSubtitle(GetText("IntroRent_MichaelExcuse", TextCategory.Dialogue), 2500);
        Script.Wait(2500);

        // Amanda is unfrozen and her tasks cleared so she can drop the map and turn to the player.
        // She is refrozen after the 1.5 s turn so she stays in place for the remaining lines.
        if (amanda != null && amanda.Exists()) {
            Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, false);
            Function.Call(Hash.CLEAR_PED_TASKS, amanda.Handle);
            
            DropIntroMapProp();

            Function.Call(Hash.TASK_TURN_PED_TO_FACE_ENTITY, amanda.Handle, Game.Player.Character.Handle, 1500);
            Script.Wait(1500);
            Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, true);
        }

        // The eight lines are fetched up front in spoken order, and each is then shown for 3.5
        // seconds.
        string[] lines = new string[] {
            GetText("IntroRent_AmandaHelp", TextCategory.Dialogue),
            GetText("IntroRent_MichaelRent", TextCategory.Dialogue),
            GetText("IntroRent_AmandaPaid", TextCategory.Dialogue),
            GetText("IntroRent_MichaelCrying", TextCategory.Dialogue),
            GetText("IntroRent_AmandaDadForce", TextCategory.Dialogue),
            GetText("IntroRent_AmandaRefused", TextCategory.Dialogue),
            GetText("IntroRent_MichaelForce", TextCategory.Dialogue),
            GetText("IntroRent_AmandaThanks", TextCategory.Dialogue)
        };

        foreach (string line in lines) {
            Notification.PostTicker(line, false, false);
            Screen.ShowSubtitle(line, 3500);
            Script.Wait(3500);
        }
    }

    /// <summary>
    /// Deletes the marker blip, the map prop and Amanda, swallowing exceptions and nulling each
    /// field so later Exists checks and re-spawning start fresh. Calling it twice is harmless
    /// because each step is guarded by a null check.
    /// </summary>
    private void CleanupIntroRentAmanda() {
        if (amandaMarkerBlip != null) { try { amandaMarkerBlip.Delete(); } catch { } amandaMarkerBlip = null; }
        if (introMapProp != null) { 
            try { 
                if (introMapProp.Exists()) introMapProp.Delete(); 
            } catch { } 
            introMapProp = null; 
        }
        if (amanda != null) { try { if (amanda.Exists()) amanda.Delete(); } catch { } amanda = null; }
    }

    /// <summary>
    /// The branch order sets priority: controller binding takes over all input first, then death or
    /// arrest, then pending confirmations, which pause all mission processing until they are
    /// answered.
    /// </summary>
    private void OnTick(object sender, EventArgs e)
    {
        if (Game.Player.Character == null || Game.Player.Character.Model.Hash != (int)PedHash.Michael) return;
        
        if (isBindingController)
        {
            // All control actions are disabled while a button is being captured, so the press does
            // not also trigger its normal game action.
            Function.Call(Hash.DISABLE_ALL_CONTROL_ACTIONS, 0);

            if (Game.IsKeyPressed(Keys.Escape))
            {
                isBindingController = false;
                if (bindingControllerItem != null) bindingControllerItem.SetRightLabel(controllerMenuButton.ToString());
                Notification.PostTicker(GetText("Msg_Cancelled", TextCategory.Message), false, false);
            }
            else
            {
                // Controls are scanned in reverse enum order and the first just-pressed one wins,
                // so if one physical press reports several controls, the one later in the enum is
                // stored.
                var allControls = Enum.GetValues(typeof(Control)).Cast<Control>().Reverse();
                foreach (Control c in allControls)
                {
                    if (Game.IsControlJustPressed(c))
                    {
                        Control boundControl = c;
                        // The weapon wheel controls are stored as their script bumper equivalents;
                        // for example, a press reported as WeaponWheelNext binds ScriptRB.
                        if (c == Control.WeaponWheelPrev) boundControl = Control.ScriptLB;
                        if (c == Control.WeaponWheelNext) boundControl = Control.ScriptRB;

                        controllerMenuButton = boundControl;
                        isBindingController = false;
                        if (bindingControllerItem != null) bindingControllerItem.SetRightLabel(controllerMenuButton.ToString());
                        
                        // The new binding is written to the INI at once, so it persists without
                        // the menu being closed.
                        Notification.PostTicker(GetText("Msg_Saved", TextCategory.Message).Replace("{VALUE}", boundControl.ToString()), false, false);
                        SaveINI();
                        break;
                    }
                }
            }
        }
        else
        {
            bool playerIsDead = Game.Player.Character.IsDead;
            bool playerIsArrested = Function.Call<bool>(Hash.IS_PLAYER_BEING_ARRESTED, Game.Player, true);

            if (playerIsDead || playerIsArrested)
            {
                // wasDeadOrBusted latches so HandleMissionFailure runs once per death or arrest
                // instead of every frame. The latch clears on the first tick the player is alive
                // and free again.
                if (!wasDeadOrBusted) 
                { 
                    HandleMissionFailure(); 
                    wasDeadOrBusted = true; 
                }
            }
            else
            {
                wasDeadOrBusted = false;
                
                // Menus are processed on every normal tick. The controller toggle only fires in
                // controller mode, and whenever CanOpenMainMenu is false an open main menu is
                // forced shut.
                _menuPool.ProcessMenus();

                if (CanOpenMainMenu())
                {
                    if (currentInputMethod == InputMethod.Controller)
                    {
                        if (Game.IsControlJustPressed(controllerMenuButton)) ToggleMainMenu();
                    }
                }
                else
                {
                    try { if (mainMenu != null && mainMenu.Visible) mainMenu.Visible = false; } catch { }
                }

                if (waitingForHomeLocationChangeConfirm)
                {
                    // The prompt is re-shown each tick for 100 ms, so it stays on screen only
                    // while this confirmation is pending.
                    Screen.ShowSubtitle("~y~Press Y to change or N to cancel", 100);
                    if (IsAcceptPressed())
                    {
                        waitingForHomeLocationChangeConfirm = false;
                        SetAmandaHomeLocation(pendingHomeLocationChange);
                    }
                    else if (IsRejectPressed())
                    {
                        waitingForHomeLocationChangeConfirm = false;
                        Notification.PostTicker("Cancelled.", false, false);
                    }
                }
                else if (waitingForResetConfirm) 
                { 
                    // The reset prompt names keys or D-pad buttons depending on the current input
                    // method, while IsAcceptPressed and IsRejectPressed decide what actually
                    // counts.
                    string resetMsg = (currentInputMethod == InputMethod.Keyboard) ? "~y~Press Y to Reset and N to Cancel" : "~y~Press D-Right to Reset and D-Left to Cancel";
                    Screen.ShowSubtitle(resetMsg, 100); 
                    if (IsAcceptPressed()) 
                    {
                        // Accepting clears the stats, every mission's state and completion flag,
                        // the marriage, home and hangout configuration, and both location lists.
                        // It then returns the intro to RentBlip with missionStarted and
                        // spawnedOnLoad false, so the intro can spawn again. The save happens
                        // before the confirmation flag clears.
                        statTrust = 0; 
                        statFun = 0; 
                        statLove = 0; 
                        storyCompleted = false;
                        RickMissionCompleted = false;
                        RickMissionState = 0;
                        amandaMissionCompleted = false;
                        amandaMissionState = 0;
                        michaelMissionCompleted = false;
                        michaelMissionState = 0;
                        
                        marriedToAmanda = false;
                        amandaHomeConfigured = false;
                        amandaMovedIntoHome = false;
                        amandaHomeLocations.Clear();
                        amandaHomeRotations.Clear();
                        roomHangoutLocationsConfigured = false;
                        roomHangoutLocations.Clear();
                        roomHangoutRotations.Clear();
                        amandaHomeStage = AmandaHomeStage.None;
                        
                        introMissionStage = IntroMissionStage.RentBlip; 
                        missionStarted = false; 
                        spawnedOnLoad = false; 
                        
                        UpdateRelationshipLabels(); 
                        SaveINI(); 
                        Notification.PostTicker(GetText("Msg_RelationshipReset", TextCategory.Message), false, false); 
                        waitingForResetConfirm = false; 
                    } 
                    else if (IsRejectPressed()) 
                    { 
                        waitingForResetConfirm = false; 
                    } 
                }
                else
                {
                    // The intro stage machine advances before the conversation check below, so a
                    // stage change made this tick is seen right away.
                    ProcessIntroMission();

                    // The intro conversation starts only once, when the player comes within 6 m of
                    // introHelpBlipPos; missionStarted is set first so later ticks skip this block
                    // while the Script.Wait calls below run.
                    if (!missionStarted && spawnedOnLoad && introMissionStage == IntroMissionStage.HelpBlip && !storyCompleted && amanda != null && amanda.Exists())
                    {
                        Ped p = Game.Player.Character;
                        if (p.Position.DistanceTo(introHelpBlipPos) < 6.0f)
                        {
                            missionStarted = true;
                            if (missionBlip != null) { try { missionBlip.Delete(); } catch { } missionBlip = null; }
                            
                            Notification.PostTicker(GetText("Intro_Amanda_1"), false, false);
                            Script.Wait(700);
                            Notification.PostTicker(GetText("Intro_Amanda_2"), false, false);
                            Script.Wait(1000);
                            Notification.PostTicker(GetText("Intro_Michael_1"), false, false);
                            Script.Wait(1000);
                            Notification.PostTicker(GetText("Intro_Amanda_3"), false, false);
                            Script.Wait(500);
                            Notification.PostTicker(GetText("Intro_Michael_2"), false, false);
                            Script.Wait(500);
                            Notification.PostTicker(GetText("Intro_Amanda_4"), false, false);
                            
                            amandaFollowing = true;
                            MakeAmandaCloseCompanion(true);
                            
                            // If the player is already in spawnedCar when the conversation ends,
                            // Amanda is warped into the passenger seat and the home blip, created
                            // hidden, is made fully visible.
                            if (p.IsInVehicle() && p.CurrentVehicle == spawnedCar) 
                            { 
                                amanda.Task.WarpIntoVehicle(spawnedCar, VehicleSeat.Passenger); 
                                inCarWithAmanda = true;
                                if (homeBlip != null) homeBlip.Alpha = 255;
                            }
                            convoState = 0;
                        }
                    }

                    // Amanda's persistence and event-blocking flags are reasserted every tick, so
                    // the game keeps her around and she ignores ambient events between tasks.
                    if (amanda != null && amanda.Exists()) 
                    { 
                        amanda.IsPersistent = true; 
                        amanda.BlockPermanentEvents = true; 
                        amanda.KeepTaskWhenMarkedAsNoLongerNeeded = true; 
                    }
                    
                    // Following and arrival checks run only after the intro conversation has
                    // started and the intro entities were spawned on load.
                    if (spawnedOnLoad && missionStarted) 
                    { 
                        HandleFollowBehavior(); 
                        MonitorArrivalToHome(); 
                    }

                    ProcessMarriageMission();
                    
                    // While a marriage stage is active the rest of the tick is skipped, so home
                    // routines and every later processor pause until it returns to None.
                    if (marriageStage != MarriageStage.None)
                    {
                        return;
                    }

                    ProcessAmandaHomeMoveIn();
                    ProcessAmandaHomeRoutine();
                    ProcessAmandaRoutineInteraction();

                    // Likewise, any active home stage stops activities, missions, invites,
                    // sneaking, ambient hiding and the character-switch check for this tick.
                    if (amandaHomeStage != AmandaHomeStage.None)
                    {
                        return;
                    }

                    ProcessActivity();
                    ProcessRickMission();
                    ProcessAmandaMomMission();
                    ProcessMichaelMission();
                    ProcessRandomInvites();
                    
                    ProcessSneakMission();
                    ProcessAmbientHiding();
                    DisableCharacterSwitchIfNeeded();
                }
            }
        }
    }

    /// <summary>
    /// Spawns the intro car only if none exists, polling the model up to 20 × 50 ms. The car is
    /// made persistent, locked, engine-off and undriveable.
    /// </summary>
    private void TryCreateVehicle() 
    { 
        if (spawnedCar != null && spawnedCar.Exists()) return; 
        Model m = new Model(VehicleHash.Sultan); 
        m.Request(500); 
        int timeout = 0;
        while (!m.IsLoaded && timeout < 20) { Script.Wait(50); timeout++; } 
        spawnedCar = World.CreateVehicle(m, carPos, carHeading); 
        if (spawnedCar != null) { 
            spawnedCar.IsPersistent = true; 
            spawnedCar.PlaceOnGround(); 
            spawnedCar.LockStatus = VehicleLockStatus.Locked; 
            spawnedCar.IsEngineRunning = false; 
            Function.Call(Hash.SET_VEHICLE_ENGINE_ON, spawnedCar.Handle, false, true, true); 
            Function.Call(Hash.SET_VEHICLE_UNDRIVEABLE, spawnedCar.Handle, true); 
        } 
    }

    /// <summary>
    /// Reapplies the same locked, engine-off and undriveable state that TryCreateVehicle sets, and
    /// does nothing when the car is gone.
    /// </summary>
    private void EnforceAmandaCarDisabled()
    {
        if (spawnedCar == null || !spawnedCar.Exists()) return;

        spawnedCar.LockStatus = VehicleLockStatus.Locked;
        spawnedCar.IsEngineRunning = false;
        Function.Call(Hash.SET_VEHICLE_ENGINE_ON, spawnedCar.Handle, false, true, true);
        Function.Call(Hash.SET_VEHICLE_UNDRIVEABLE, spawnedCar.Handle, true);
    }

    private void TryCreateAmanda() 
    { 
        if (amanda != null && amanda.Exists()) return; 
        
        // Falls back to the ig_amandatownley model when the configured model name is not in the
        // game's files.
        Model m = new Model(amandaModelName); 
        if (!m.IsInCdImage) { m = new Model("ig_amandatownley"); } 

        m.Request(1000);
        int timeout = 0; 
        while (!m.IsLoaded && timeout < 20) { Script.Wait(50); timeout++; } 
        
        try 
        { 
            // Before spawning, every other ped in the world sharing the chosen model, except the
            // player, is deleted so only one Amanda exists. Errors during that sweep are ignored.
            Ped[] allPeds = World.GetAllPeds(); 
            foreach (Ped p in allPeds) 
            { 
                if (p != null && p.Exists() && p.Model.Hash == m.Hash && p.Handle != Game.Player.Character.Handle) 
                { 
                    p.Delete(); 
                } 
            } 
        } 
        catch { }

        // She spawns at amandaSpawnPos with heading 0. She is made invincible, proofed through
        // every flag the proofs native takes, and untargettable, then dressed and set to a looping
        // panic animation.
        amanda = World.CreatePed(m, amandaSpawnPos, 0f); 
        if (amanda != null) { 
            amanda.IsPersistent = true; 
            amanda.BlockPermanentEvents = true; 
            amanda.KeepTaskWhenMarkedAsNoLongerNeeded = true; 
            amanda.IsInvincible = true; 
            
            Function.Call(Hash.SET_ENTITY_PROOFS, amanda.Handle, true, true, true, true, true, true, true, true); 
            Function.Call(Hash.SET_PED_CAN_BE_TARGETTED, amanda.Handle, false); 

            ApplyAmandaIntroClothes(amanda);

            PlayAmbientAnim(amanda, "random@escape_panic_female", "panic", 1.0f); 
        } 
    }

    /// <summary>
    /// The home blip is created once and hidden with alpha 0. It is shown when Amanda is in the
    /// player's car, and a nulled field lets it be created again.
    /// </summary>
    private void CreateHomeBlip() 
    { 
        if (homeBlip == null) { 
            homeBlip = World.CreateBlip(amandaHomeBlipPos); 
            homeBlip.IsShortRange = false; 
            homeBlip.Name = "Amanda House"; 
            homeBlip.Alpha = 0;
        } 
    }

    /// <summary>
    /// Requests the dictionary and waits up to about one second. It then plays the animation
    /// looping with no end time even if loading did not finish, swallowing any error.
    /// </summary>
    private void PlayAmbientAnim(Ped p, string dict, string anim, float speed = 1.0f) 
    { 
        if (p == null || !p.Exists()) return; 
        Function.Call(Hash.REQUEST_ANIM_DICT, dict); 
        int timeout = 0;
        while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict) && timeout < 20) { Script.Wait(50); timeout++; } 
        try { p.Task.PlayAnimation(dict, anim, speed, -1, AnimationFlags.Loop); } catch { }
    }

    /// <summary>
    /// Called each tick after the intro starts. When the player is in a vehicle and Amanda is
    /// neither inside nor entering, she is told to take the passenger seat, or any seat if that one
    /// is occupied.
    /// </summary>
    private void HandleFollowBehavior() 
    { 
        if (amanda == null || !amanda.Exists()) return; 
        Ped p = Game.Player.Character; 
        amanda.IsPersistent = true; 
        amanda.BlockPermanentEvents = true; 
        amanda.KeepTaskWhenMarkedAsNoLongerNeeded = true; 

        if (p.IsInVehicle() && p.CurrentVehicle != null) 
        { 
            if (!amanda.IsInVehicle() && !amanda.IsEnteringVehicle) 
            { 
                Vehicle v = p.CurrentVehicle; 
                if (v.IsSeatFree(VehicleSeat.Passenger)) 
                { 
                    amanda.Task.EnterVehicle(v, VehicleSeat.Passenger, -1, 1.0f, EnterVehicleFlags.None); 
                } 
                else 
                { 
                    amanda.Task.EnterVehicle(v, VehicleSeat.Any, -1, 1.0f, EnterVehicleFlags.None); 
                } 
            } 
            // inCarWithAmanda becomes true only once she sits in the player's current vehicle, and
            // it is cleared whenever the player is on foot; MonitorArrivalToHome depends on it.
            if (amanda.IsInVehicle() && amanda.CurrentVehicle == p.CurrentVehicle) 
            { 
                inCarWithAmanda = true;
                if (homeBlip != null) homeBlip.Alpha = 255;
            }
        } 
        else 
        { 
            inCarWithAmanda = false; 
        } 

        MaintainAmandaCloseFollow();
        
        // When she is not following and no conversation is running, Amanda keeps looking at the
        // player while they are within 6 m.
        if (!amandaFollowing && convoState == 0 && missionStarted) 
        {
            if (p.Position.DistanceTo(amanda.Position) < 6.0f) 
            {
                amanda.Task.LookAt(p, -1);
            }
        }
    }

    /// <summary>
    /// Puts Amanda in the player's group with fixed spacing and a follow-to-offset task. Passing
    /// clearTasks true drops her current task, and refreshes pass false. The time is recorded for
    /// MaintainAmandaCloseFollow's throttle.
    /// </summary>
    private void MakeAmandaCloseCompanion(bool clearTasks)
    {
        if (amanda == null || !amanda.Exists() || Game.Player == null || Game.Player.Character == null || !Game.Player.Character.Exists()) return;

        Ped player = Game.Player.Character;
        int groupId = Function.Call<int>(Hash.GET_PLAYER_GROUP, Game.Player);

        if (clearTasks) amanda.Task.ClearAll();

        Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, amanda.Handle, groupId);
        Function.Call(Hash.SET_PED_NEVER_LEAVES_GROUP, amanda.Handle, true);
        Function.Call(Hash.SET_GROUP_FORMATION_SPACING, groupId, AmandaCloseFollowStopRange, AmandaCloseFollowStopRange, AmandaCloseFollowStopRange);
        Function.Call(Hash.SET_GROUP_SEPARATION_RANGE, groupId, 0.8f);
        Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, amanda.Handle, player.Handle,
            0f, AmandaCloseFollowOffsetY, 0f, 2f, -1, AmandaCloseFollowStopRange, true);

        lastAmandaCloseFollowTaskTime = Game.GameTime;
    }

    /// <summary>
    /// Re-issues the follow setup at most once per AmandaCloseFollowRefreshMs, only when both are
    /// on foot, and only if she has drifted past AmandaCloseFollowRefreshDistance or left the
    /// group.
    /// </summary>
    private void MaintainAmandaCloseFollow()
    {
        if (!IsAmandaInCompanionFollowState()) return;
        if (amanda == null || !amanda.Exists()) return;

        Ped player = Game.Player.Character;
        if (player == null || !player.Exists()) return;

        if (player.IsInVehicle() || amanda.IsInVehicle() || amanda.IsEnteringVehicle) return;
        if (Game.GameTime - lastAmandaCloseFollowTaskTime < AmandaCloseFollowRefreshMs) return;

        if (player.Position.DistanceTo(amanda.Position) > AmandaCloseFollowRefreshDistance || !amanda.IsInGroup)
        {
            MakeAmandaCloseCompanion(false);
        }
    }

    /// <summary>
    /// Follow is wanted when amandaFollowing is set, when an activity is in one of five travel or
    /// on-site stages, or when a mission state is in its companion range: Rick 11–15, Amanda 8–12
    /// and Michael 8–12, all inclusive. For example, RickMissionState 16 returns false unless
    /// another condition holds.
    /// </summary>
    private bool IsAmandaInCompanionFollowState()
    {
        if (amandaFollowing) return true;

        if (activityStage == ActivityStage.Pickup ||
            activityStage == ActivityStage.GoingToLocation ||
            activityStage == ActivityStage.OnSite ||
            activityStage == ActivityStage.DoingDemand ||
            activityStage == ActivityStage.ReturnHome)
        {
            return true;
        }

        if (RickMissionState >= 11 && RickMissionState <= 15) return true;
        if (amandaMissionState >= 8 && amandaMissionState <= 12) return true;
        if (michaelMissionState >= 8 && michaelMissionState <= 12) return true;

        return false;
    }

    /// <summary>
    /// Fires once, when the player has Amanda in the car and comes within 20 m of the home blip;
    /// arrivedHome stops any repeat. It blocks through the dialogue and the final walk before
    /// starting the menu, marking the story complete and saving.
    /// </summary>
    private void MonitorArrivalToHome() 
    { 
        if (!missionStarted || !inCarWithAmanda || arrivedHome) return; 
        
        float dist = Game.Player.Character.Position.DistanceTo(amandaHomeBlipPos); 
        if (dist < 20.0f) 
        { 
            arrivedHome = true; 
            
            if (missionBlip != null) { try { missionBlip.Delete(); } catch { } missionBlip = null; }
            if (homeBlip != null) { try { homeBlip.Delete(); } catch { } homeBlip = null; }
            if (amandaMarkerBlip != null) { try { amandaMarkerBlip.Delete(); } catch { } amandaMarkerBlip = null; }
            
            amanda.Task.LeaveVehicle(); 
            Script.Wait(800); 
            
            Notification.PostTicker(GetText("Home_Amanda_1"), false, false); 
            Script.Wait(1000); 
            Notification.PostTicker(GetText("Home_Michael_1"), false, false); 
            Script.Wait(1000); 
            Notification.PostTicker(GetText("Home_Amanda_2"), false, false); 
            
            // The final walk finishes first and resets arrivedHome, but by then storyCompleted
            // follows and is saved, so the intro does not restart.
            HandleFinalWalkAndVanish(); 
            StartMenuNow(); 
            storyCompleted = true; 
            SaveINI(); 
        } 
    }

    /// <summary>
    /// Sends Amanda to amandaFinalWalkPos and polls every 200 ms until she is within 2.5 m. After
    /// 90 seconds of game time the loop also ends once she is off screen.
    /// </summary>
    private void HandleFinalWalkAndVanish() 
    { 
        if (amanda == null || !amanda.Exists()) return; 
        
        Function.Call(Hash.CLEAR_PED_TASKS, amanda.Handle); 
        Function.Call(Hash.TASK_GO_TO_COORD_ANY_MEANS, amanda.Handle, amandaFinalWalkPos.X, amandaFinalWalkPos.Y, amandaFinalWalkPos.Z, 1.0f, -1, 0.0f, 0, 0.0f); 
        
        int timeout = Game.GameTime + 90000; 
        
        while (amanda != null && amanda.Exists() && amanda.Position.DistanceTo(amandaFinalWalkPos) > 2.5f) 
        { 
            Script.Wait(200); 
            if (Game.GameTime > timeout && !IsEntityOnScreen(amanda)) 
            {
                break; 
            }
        } 
        
        if (amanda != null && amanda.Exists()) 
        { 
            // The current activity name and a 60-second cooldown are recorded before Amanda is
            // deleted.
            lastFinishedActivityName = currentActivity;
            lastActivityCooldownEnd = Game.GameTime + 60000;
            amanda.Delete(); 
            amanda = null; 
            Notification.PostTicker(GetText("Home_Amanda_Left"), false, false); 
        } 
        
        // The blips and intro flags are cleared even if Amanda was already gone, so the follow and
        // arrival checks stop on later ticks.
        if (missionBlip != null) { try { missionBlip.Delete(); } catch { } missionBlip = null; }
        if (homeBlip != null) { try { homeBlip.Delete(); } catch { } homeBlip = null; }
        missionStarted = false;
        inCarWithAmanda = false;
        amandaFollowing = false;
        arrivedHome = false;
        convoState = 0;
    }
}
