/*
 * Runs a multi-step rescue mission as a numbered state machine kept in amandaMissionState, and
 * also hides copies of certain ambient characters while missions run. On each call
 * ProcessAmandaMomMission checks only the current state, and when that state's condition is met it
 * does the one-shot work and moves to the next number. The spawn helpers fill the shared fields
 * amanda, beverly, amandaGuards and amandaClothes, which later states read. activityBlip is reused
 * for every waypoint, so each step deletes the old blip before creating the next one. Several
 * states call Wait, which blocks the whole script during fades and dialogue.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Each call handles at most one state transition, so one-shot spawns and messages are not
    /// repeated on later calls. States run in order: trigger, leave car, first guard wave, reach
    /// Amanda, second wave, boss, revive, pick up, hospital, home, and a final walk.
    /// </summary>
    private void ProcessAmandaMomMission()
    {
        // Only a nonzero state on an unfinished mission does any work, so state 0 is the idle
        // state.
        if (amandaMissionCompleted || amandaMissionState == 0) return;

        Ped player = Game.Player.Character;

        if (amandaMissionState == 1)
        {
            // The 20 m trigger radius starts the mission without the player needing to stand on an
            // exact spot.
            if (player.Position.DistanceTo(amandaTriggerPos) < 20f)
            {
                if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                
                Model carModel = new Model(VehicleHash.Sentinel2);
                // Request(500) waits up to 500 ms for the model. If the model does not load, no
                // car is spawned, but the state still moves to 2 so the mission can go on without
                // the car.
                carModel.Request(500);
                if (carModel.IsLoaded)
                {
                    amandaCar = World.CreateVehicle(carModel, amandaCarPos, 0f);
                    if (amandaCar != null && amandaCar.Exists())
                    {
                        // The car is created with heading 0 and then turned to a yaw of 135
                        // degrees.
                        amandaCar.Rotation = new Vector3(0f, 0f, 135f);
                        amandaCar.Doors[VehicleDoorIndex.FrontLeftDoor].Open();
                        amandaCar.Doors[VehicleDoorIndex.FrontRightDoor].Open();
                    }
                }
                Screen.ShowSubtitle(GetText("Sub_LeaveVehicle"), 5000);
                amandaMissionState = 2;
            }
        }
        else if (amandaMissionState == 2)
        {
            // The guards appear only once the player is on foot, not while driving up.
            if (!player.IsInVehicle())
            {
                Screen.ShowSubtitle(GetText("Sub_KillGuards"), 5000);
                SpawnAmandaGuardsPhase1();
                amandaMissionState = 3;
            }
        }
        else if (amandaMissionState == 3)
        {
            // A guard that is null or no longer exists counts as not alive. If no guards were
            // spawned, for example because the model failed to load, anyAlive stays false and the
            // wave counts as cleared at once.
            bool anyAlive = false;
            foreach (Ped g in amandaGuards)
            {
                if (g != null && g.Exists())
                {
                    if (g.IsDead)
                    {
                        // Dead guards have their red blips removed here, but they stay in
                        // amandaGuards until the final cleanup.
                        if (g.AttachedBlip != null) g.AttachedBlip.Delete();
                    }
                    else
                    {
                        anyAlive = true;
                    }
                }
            }

            if (!anyAlive)
            {
                // Amanda is only spawned after the first wave is cleared, so she cannot be found
                // or hurt earlier.
                SpawnAmandaMissionRagdoll();
                if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                // If Amanda failed to spawn, the blip falls back to her fixed position so the
                // player still has a target.
                if (amanda != null && amanda.Exists()) activityBlip = amanda.AddBlip();
                else activityBlip = World.CreateBlip(amandaMissionAmandaPos);
                
                if (activityBlip != null)
                {
                    activityBlip.Color = BlipColor.Pink;
                    activityBlip.Name = "Amanda";
                }
                amandaMissionState = 4;
            }
        }
        else if (amandaMissionState == 4)
        {
            if (amanda != null && amanda.Exists())
            {
                // Ragdoll(-1) is applied again on every call so she stays on the ground while the
                // player approaches.
                amanda.Ragdoll(-1, RagdollType.NarrowLegs);
            }
            // Coming within 8 m of Amanda triggers the second wave, and the fight blocks the way
            // to her.
            if (player.Position.DistanceTo(amandaMissionAmandaPos) < 8f)
            {
                Screen.ShowSubtitle(GetText("Sub_KillGuards"), 5000);
                SpawnAmandaGuardsPhase2();
                amandaMissionState = 5;
            }
        }
        else if (amandaMissionState == 5)
        {
            if (amanda != null && amanda.Exists())
            {
                amanda.Ragdoll(-1, RagdollType.NarrowLegs);
            }
            // The dead guards from the first wave are still in the list and do not count. Only the
            // new wave's living guards keep this state active.
            bool anyAlive = false;
            foreach (Ped g in amandaGuards)
            {
                if (g != null && g.Exists())
                {
                    if (g.IsDead)
                    {
                        if (g.AttachedBlip != null) g.AttachedBlip.Delete();
                    }
                    else
                    {
                        anyAlive = true;
                    }
                }
            }

            if (!anyAlive)
            {
                // The boss spawns only after the second wave is fully dead.
                SpawnBossBeverly();
                Screen.ShowSubtitle(GetText("Sub_KillAmanda"), 10000);
                Notification.PostTicker(GetText("Amanda_Fight_Start"), false, false);
                amandaMissionState = 6;
            }
        }
        else if (amandaMissionState == 6)
        {
            // If the boss is missing, for example because her model failed to load, the else
            // branch skips straight to state 7 so the mission cannot stall.
            if (beverly != null && beverly.Exists())
            {
                if (beverly.IsDead)
                {
                    Screen.ShowSubtitle(GetText("Sub_AmandaDead"), 5000);
                    if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                    if (amanda != null && amanda.Exists()) activityBlip = amanda.AddBlip();
                    else activityBlip = World.CreateBlip(amandaMissionAmandaPos);
                    
                    if (activityBlip != null)
                    {
                        activityBlip.Color = BlipColor.Pink;
                        activityBlip.Name = "Amanda";
                    }
                    amandaMissionState = 7;
                }
            }
            else
            {
                Screen.ShowSubtitle(GetText("Sub_AmandaDead"), 5000);
                amandaMissionState = 7;
            }
        }
        else if (amandaMissionState == 7)
        {
            if (amanda != null && amanda.Exists())
            {
                amanda.Ragdoll(-1, RagdollType.NarrowLegs);
            }
            // The revive only starts within 3 m of Amanda.
            if (player.Position.DistanceTo(amandaMissionAmandaPos) < 3f)
            {
                Screen.FadeOut(500);
                // The one-second Wait happens while the screen is black, so the resurrect,
                // clothing reset and injury effects are not seen being applied.
                Wait(1000);
                if (amanda != null && amanda.Exists())
                {
                    amanda.CancelRagdoll();
                    // Resurrect is followed by setting Health to 200, giving her a fixed health
                    // value after the revive.
                    amanda.Resurrect();
                    amanda.Health = 200;
                    Function.Call(Hash.CLEAR_PED_BLOOD_DAMAGE, amanda.Handle);
                    // The three component slots are set back to the drawables recorded in
                    // SpawnAmandaMissionRagdoll, because the revive steps could otherwise leave
                    // her looking different.
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 11, amandaClothes[0], 0, 0);
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 4, amandaClothes[1], 0, 0);
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 6, amandaClothes[2], 0, 0);
                    Function.Call(Hash.REQUEST_ANIM_SET, "move_m@drunk@verydrunk");
                    // The anim set is polled up to 30 times with 50 ms waits, about 1.5 s in
                    // total. The clipset is applied whether or not it finished loading.
                    int attempts = 0; while (!Function.Call<bool>(Hash.HAS_ANIM_SET_LOADED, "move_m@drunk@verydrunk") && attempts < 30) { Wait(50); attempts++; }
                    Function.Call(Hash.SET_PED_MOVEMENT_CLIPSET, amanda.Handle, "move_m@drunk@verydrunk", 1f);
                    Function.Call(Hash.APPLY_PED_DAMAGE_PACK, amanda.Handle, "BigHitByVehicle", 0f, 1f);
                    Function.Call(Hash.APPLY_PED_BLOOD, amanda.Handle, 3, 0f, 0f, 0f, "wound_sheet");
                    MakeAmandaCloseCompanion(true);
                }
                Screen.FadeIn(500);
                // The first rescue line is posted one second after the fade-in.
                dialogueTimer = Game.GameTime + 1000;
                dialogueStage = 0;
                amandaMissionState = 8;
            }
        }
        else if (amandaMissionState == 8)
        {
            // Force Amanda to enter the car
            if (player.IsInVehicle() && amanda != null && amanda.Exists() && !amanda.IsInVehicle())
            {
                // The enter task is only issued while she is not already entering, so it is not
                // restarted on every call.
                if (!amanda.IsEnteringVehicle)
                {
                    Vehicle playerCar = player.CurrentVehicle;
                    // She takes the front passenger seat if it is free, and otherwise any seat.
                    if (playerCar.IsSeatFree(VehicleSeat.Passenger))
                        amanda.Task.EnterVehicle(playerCar, VehicleSeat.Passenger, -1, 1f, EnterVehicleFlags.None);
                    else
                        amanda.Task.EnterVehicle(playerCar, VehicleSeat.Any, -1, 1f, EnterVehicleFlags.None);
                }
            }

            // The four rescue lines are posted 4 s apart. For example, with the timer set at time
            // T, the lines post at about T+1 s, T+5 s, T+9 s and T+13 s, and dialogueStage then
            // stops at 4.
            if (Game.GameTime > dialogueTimer && dialogueStage < 4)
            {
                string[] lines = new string[] {
                    GetText("Amanda_Rescue_1"),
                    GetText("Amanda_Rescue_2"),
                    GetText("Amanda_Rescue_3"),
                    GetText("Amanda_Rescue_4")
                };
                
                if (dialogueStage < lines.Length)
                {
                    Notification.PostTicker(lines[dialogueStage], false, false);
                }
                dialogueStage++;
                dialogueTimer = Game.GameTime + 4000;
            }

            // This check does not wait for the dialogue. Once both are in the same vehicle the
            // state leaves 8, and any lines not yet posted are dropped.
            if (player.IsInVehicle() && amanda != null && amanda.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == player.CurrentVehicle)
            {
                Screen.ShowSubtitle(GetText("Sub_BringHospital"), 5000);
                if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                // ShowRoute draws the GPS path to the hospital drive-up point.
                activityBlip = World.CreateBlip(hospitalDrivePos);
                activityBlip.Color = BlipColor.Yellow;
                activityBlip.Name = "Hospital";
                activityBlip.ShowRoute = true;
                amandaMissionState = 9;
            }
        }
        else if (amandaMissionState == 9)
        {
            // Arriving within 10 m of the drive-up point only prompts the player to park. The walk
            // to the entrance starts in state 10.
            if (player.Position.DistanceTo(hospitalDrivePos) < 10f)
            {
                Screen.ShowSubtitle(GetText("Sub_ParkVehicle"), 5000);
                amandaMissionState = 10;
            }
        }
        else if (amandaMissionState == 10)
        {
            if (!player.IsInVehicle()) // Player exited the car near hospital
            {
                // The blip is created only when it is not already at the entrance, so it is made
                // once and not on every call.
                if (activityBlip == null || activityBlip.Position != hospitalWalkPos)
                {
                    if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                    activityBlip = World.CreateBlip(hospitalWalkPos);
                    activityBlip.Color = BlipColor.Yellow;
                    activityBlip.Name = "Entrance";
                    activityBlip.ShowRoute = true;
                }
                
                // Reaching within 3 m of the entrance on foot completes the hospital visit behind
                // a fade.
                if (player.Position.DistanceTo(hospitalWalkPos) < 3f)
                {
                    Screen.FadeOut(500);
                    Wait(1000);
                    if (amanda != null && amanda.Exists())
                    {
                        Function.Call(Hash.RESET_PED_MOVEMENT_CLIPSET, amanda.Handle, 0f);
                        Function.Call(Hash.CLEAR_PED_BLOOD_DAMAGE, amanda.Handle);
                        Function.Call(Hash.RESET_PED_VISIBLE_DAMAGE, amanda.Handle);
                    }
                    // Math.Max keeps money from going negative. For example, a balance of 60
                    // becomes 0, not -40.
                    Game.Player.Money = Math.Max(0, Game.Player.Money - 100);
                    Notification.PostTicker(GetText("Msg_HospitalBill"), false, false);
                    Screen.FadeIn(500);
                    
                    Screen.ShowSubtitle(GetText("Sub_TakeAmandaHome"), 5000);
                    if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                    activityBlip = World.CreateBlip(amandaHomeBlipPos);
                    activityBlip.Color = BlipColor.Yellow;
                    activityBlip.Name = "Amanda House";
                    activityBlip.ShowRoute = true;
                    amandaMissionState = 11;
                }
            }
        }
        else if (amandaMissionState == 11)
        {
            // Reaching within 15 m of the house plays the two home lines, with the script blocked
            // for 2 s after each one.
            if (player.Position.DistanceTo(amandaHomeBlipPos) < 15f)
            {
                if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                Notification.PostTicker(GetText("Amanda_Home_1"), false, false);
                Wait(2000);
                Notification.PostTicker(GetText("Amanda_Home_2"), false, false);
                Wait(2000);
                
                if (amanda != null && amanda.Exists())
                {
                    // After she leaves the vehicle and a 1 s wait, her tasks are cleared so the
                    // navmesh walk to amandaFinalWalkPos is not queued behind another task. The
                    // walk uses speed 1.0 and timeout -1.
                    amanda.Task.LeaveVehicle(LeaveVehicleFlags.None);
                    Wait(1000);
                    Function.Call(Hash.CLEAR_PED_TASKS, amanda.Handle);
                    Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, amanda.Handle, amandaFinalWalkPos.X, amandaFinalWalkPos.Y, amandaFinalWalkPos.Z, 1.0f, -1, 0f, 0, 0f);
                }
                // State 12 follows even if she no longer exists, so the two tickers post once.
                amandaMissionState = 12;
            }
        }
        else if (amandaMissionState == 12)
        {
            // Without her ped there is no walk to wait for, so the mission completes at once.
            if (amanda == null || !amanda.Exists() || amanda.Position.DistanceTo(amandaFinalWalkPos) < 2.5f)
            {
                // Amanda is deleted when she reaches within 2.5 m of the final walk point.
                // Completion is then saved through SaveINI before the leftover entities are
                // removed.
                if (amanda != null && amanda.Exists()) amanda.Delete();
                amanda = null;
                amandaMissionCompleted = true;
                SaveINI();
                amandaMissionState = 0; // Return to None state

                // Cleanup mission trace
                if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
                if (amandaCar != null && amandaCar.Exists()) { amandaCar.Delete(); amandaCar = null; }
                if (beverly != null && beverly.Exists()) { beverly.Delete(); beverly = null; }
                // Every guard from both waves is deleted and the list is cleared, so a later run
                // starts with an empty list.
                foreach (Ped g in amandaGuards)
                {
                    if (g != null && g.Exists()) g.Delete();
                }
                amandaGuards.Clear();
            }
        }
    }

    /// <summary>
    /// Spawns the first wave: one guard at each of the two fixed points, plus six more scattered
    /// around amandaGuardPos1, for up to eight in total. A guard whose spawn fails is simply
    /// skipped. If the model does not load within 500 ms, no guards are spawned at all.
    /// </summary>
    private void SpawnAmandaGuardsPhase1()
    {
        Model guardModel = new Model("s_m_m_bouncer_01");
        guardModel.Request(500);
        if (guardModel.IsLoaded)
        {
            // Guards and the player's group are set to relationship 5 toward each other in both
            // directions, so the hostility holds whichever side is checked.
            RelationshipGroup relGroup = World.AddRelationshipGroup("AMANDA_GUARDS");
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, relGroup.Hash, Game.Player.Character.RelationshipGroup.Hash);
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, Game.Player.Character.RelationshipGroup.Hash, relGroup.Hash);

            Vector3[] spawnPoints = new Vector3[] { amandaGuardPos1, amandaGuardPos2 };

            foreach (var pos in spawnPoints)
            {
                Ped guard = World.CreatePed(guardModel, pos);
                if (guard != null && guard.Exists())
                {
                    guard.Weapons.Give(WeaponHash.AssaultRifle, 500, true, true);
                    guard.RelationshipGroup = relGroup;
                    // BlockPermanentEvents keeps ambient events from pulling the guards off their
                    // combat task against the player.
                    guard.BlockPermanentEvents = true;
                    guard.AddBlip().Color = BlipColor.Red;
                    guard.Task.Combat(Game.Player.Character, TaskCombatFlags.None, TaskThreatResponseFlags.CanFightArmedPedsWhenNotArmed);
                    amandaGuards.Add(guard);
                }
            }
            Random rnd = new Random();
            for (int i = 0; i < 6; i++)
            {
                // Each offset falls between -3 and +3 m on X and Y, with Z unchanged. For example,
                // NextDouble values of 0.5 and 0.0 give an offset of (0, -3, 0).
                Vector3 offset = new Vector3((float)(rnd.NextDouble() * 6 - 3), (float)(rnd.NextDouble() * 6 - 3), 0f);
                Ped g = World.CreatePed(guardModel, amandaGuardPos1 + offset);
                if (g != null && g.Exists())
                {
                    g.Weapons.Give(WeaponHash.AssaultRifle, 500, true, true);
                    g.RelationshipGroup = relGroup;
                    g.BlockPermanentEvents = true;
                    g.AddBlip().Color = BlipColor.Red;
                    g.Task.Combat(Game.Player.Character, TaskCombatFlags.None, TaskThreatResponseFlags.CanFightArmedPedsWhenNotArmed);
                    amandaGuards.Add(g);
                }
            }
        }
    }

    /// <summary>
    /// Replaces any existing Amanda ped with a new persistent, invincible one at the mission
    /// position. Her components are randomized and the drawables for slots 11, 4 and 6 are saved to
    /// amandaClothes, so state 7 can put the same outfit back after the revive.
    /// </summary>
    private void SpawnAmandaMissionRagdoll()
    {
        if (amanda != null && amanda.Exists())
        {
            amanda.Delete();
            amanda = null;
        }

        Model amandaModel = new Model(amandaModelName);
        amandaModel.Request(500);
        if (amandaModel.IsLoaded)
        {
            amanda = World.CreatePed(amandaModel, amandaMissionAmandaPos);
            if (amanda != null && amanda.Exists())
            {
                amanda.IsPersistent = true;
                amanda.BlockPermanentEvents = true;
                // Invincibility keeps her alive during the fights around her. The mission "death"
                // in state 6 is only a message and a ragdoll.
                amanda.IsInvincible = true;

                Function.Call(Hash.SET_PED_RANDOM_COMPONENT_VARIATION, amanda.Handle, 0);
                amandaClothes[0] = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, amanda.Handle, 11);
                amandaClothes[1] = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, amanda.Handle, 4);
                amandaClothes[2] = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, amanda.Handle, 6);

                amanda.CanRagdoll = true;
                amanda.Ragdoll(-1, RagdollType.NarrowLegs);
            }
        }
    }

    /// <summary>
    /// Spawns the second wave of eight guards around a point 10 m behind the player, each within 5
    /// m of it on X and Y. For example, a player at the origin facing +Y gives a center of (0, -10,
    /// 0). This method does not set relationships itself.
    /// </summary>
    private void SpawnAmandaGuardsPhase2()
    {
        Model guardModel = new Model("s_m_m_bouncer_01");
        guardModel.Request(500);
        if (guardModel.IsLoaded)
        {
            RelationshipGroup relGroup = World.AddRelationshipGroup("AMANDA_GUARDS");
            
            Vector3 playerPos = Game.Player.Character.Position;
            Vector3 waveCenter = playerPos - (Game.Player.Character.ForwardVector * 10f);
            
            Random rnd = new Random();
            for (int i = 0; i < 8; i++)
            {
                Vector3 offset = new Vector3((float)(rnd.NextDouble() * 10 - 5), (float)(rnd.NextDouble() * 10 - 5), 0f);
                Ped guard = World.CreatePed(guardModel, waveCenter + offset);
                if (guard != null && guard.Exists())
                {
                    guard.Weapons.Give(WeaponHash.AssaultRifle, 500, true, true);
                    guard.RelationshipGroup = relGroup;
                    guard.BlockPermanentEvents = true;
                    guard.AddBlip().Color = BlipColor.Red;
                    guard.Task.Combat(Game.Player.Character, TaskCombatFlags.None, TaskThreatResponseFlags.CanFightArmedPedsWhenNotArmed);
                    amandaGuards.Add(guard);
                }
            }
        }
    }

    /// <summary>
    /// Replaces any existing boss with a new one 15 m behind the player. She has 1000 health, no
    /// critical hits, no ragdoll, a combat MG, and her own group set hostile to the player's group
    /// in both directions.
    /// </summary>
    private void SpawnBossBeverly()
    {
        if (beverly != null && beverly.Exists())
        {
            beverly.Delete();
            beverly = null;
        }

        Model bossModel = new Model("a_f_y_bevhills_04");
        bossModel.Request(500);
        if (bossModel.IsLoaded)
        {
            Vector3 playerPos = Game.Player.Character.Position;
            Vector3 spawnPos = playerPos - (Game.Player.Character.ForwardVector * 15f);
            
            beverly = World.CreatePed(bossModel, spawnPos);
            if (beverly != null && beverly.Exists())
            {
                beverly.MaxHealth = 1000;
                beverly.Health = 1000;
                beverly.BlockPermanentEvents = true;
                Function.Call(Hash.SET_PED_SUFFERS_CRITICAL_HITS, beverly.Handle, false);
                beverly.CanRagdoll = false;
                beverly.IsPersistent = true;
                beverly.Weapons.Give(WeaponHash.CombatMG, 999, true, true);
                RelationshipGroup relGroup = World.AddRelationshipGroup("BOSS_BEVERLY");
                beverly.RelationshipGroup = relGroup;
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, relGroup.Hash, Game.Player.Character.RelationshipGroup.Hash);
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, Game.Player.Character.RelationshipGroup.Hash, relGroup.Hash);
                beverly.Task.Combat(Game.Player.Character, TaskCombatFlags.None, TaskThreatResponseFlags.CanFightArmedPedsWhenNotArmed);
            }
        }
    }

    /// <summary>
    /// Disables the two control actions 19 and 20 on control group 0 while any mission, activity,
    /// sneak stage or mission state is active. The disable applies only to the current frame, so
    /// the method must be called every frame to keep them off.
    /// </summary>
    private void DisableCharacterSwitchIfNeeded()
    {
        bool mustDisable = (missionStarted || activityStage != ActivityStage.None || sneakStage != SneakStage.None || RickMissionState != 0 || amandaMissionState != 0 || michaelMissionState != 0);
        if (mustDisable)
        {
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 19, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 20, true);
        }
    }

    private void ProcessAmbientHiding()
    {
        if (Game.GameTime < hideAmbientTimer) return;
        // The GameTime check limits the full ped scan to at most once per second.
        hideAmbientTimer = Game.GameTime + 1000; // Throttle to once per second

        try
        {
            // Any exception during the scan is swallowed by the empty catch, so a failed pass is
            // skipped and retried a second later.
            Ped[] allPeds = World.GetAllPeds();
            int amandaHash = new Model(amandaModelName).Hash;
            int rickHash = new Model("a_m_y_vinewood_02").Hash;
            int amandaIgHash = new Model("ig_amandatownley").Hash;
            int amandaCsHash = new Model("cs_amandatownley").Hash;
            int tracyHash = new Model("ig_tracydisanto").Hash;
            int tracyCsHash = new Model("cs_tracydisanto").Hash;
            int jimmyHash = new Model("ig_jimmydisanto").Hash;
            int jimmyCsHash = new Model("cs_jimmydisanto").Hash;
            int migrantHash = new Model("s_f_y_migrant_01").Hash;

            foreach (Ped ped in allPeds)
            {
                // Peds that are gone and the player's own ped are never hidden.
                if (ped == null || !ped.Exists() || ped == Game.Player.Character)
                {
                    continue;
                }

                bool shouldHide = false;

                // Any ped using one of these models is hidden unless it is the mission's own
                // Amanda ped, compared by handle.
                if (ped.Model.Hash == amandaHash || ped.Model.Hash == amandaIgHash || ped.Model.Hash == amandaCsHash || ped.Model.Hash == tracyHash || ped.Model.Hash == tracyCsHash || ped.Model.Hash == jimmyHash || ped.Model.Hash == jimmyCsHash)
                {
                    // Hide every copy of these models except the mission's own Amanda
                    shouldHide = (amanda == null || ped.Handle != amanda.Handle);
                }
                else if (ped.Model.Hash == rickHash)
                {
                    // Hide only once Rick's mission is triggered or completed
                    if (RickMissionCompleted || RickMissionState > 0)
                    {
                        // Rick's own mission ped is excluded by handle, so only duplicates of his
                        // model are hidden.
                        if (Rick == null || ped.Handle != Rick.Handle)
                        {
                            shouldHide = true;
                        }
                    }
                }
                else if (ped.Model.Hash == migrantHash)
                {
                    // Hide only while sneaking and near Amanda's house
                    if (sneakStage != SneakStage.None && ped.Position.DistanceTo(amandaHomeBlipPos) < 60f)
                    {
                        shouldHide = true;
                    }
                }

                if (shouldHide)
                {
                    HideAmbientEntityAndConnections(ped);
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// Makes an ambient ped disappear without deleting it. The ped is made invisible, frozen in
    /// place, untargetable and immune to all eight proof types. Its current vehicle and any
    /// attached props within 6 m are hidden as well.
    /// </summary>
    private void HideAmbientEntityAndConnections(Ped ped)
    {
        if (ped == null || !ped.Exists()) return;
        
        // Hide ped
        HideEntity(ped);
        
        // Freeze ambient NPC position
        ped.IsPositionFrozen = true;
        Function.Call(Hash.SET_PED_CAN_BE_TARGETTED, ped.Handle, false);
        Function.Call(Hash.SET_ENTITY_PROOFS, ped.Handle, true, true, true, true, true, true, true, true);

        // If in a vehicle, hide the vehicle
        if (ped.IsInVehicle())
        {
            Vehicle veh = ped.CurrentVehicle;
            if (veh != null && veh.Exists())
            {
                HideEntity(veh);
            }
        }

        // Hide props attached to the ped
        Prop[] nearbyProps = World.GetNearbyProps(ped.Position, 6f);
        foreach (Prop prop in nearbyProps)
        {
            if (prop != null && prop.Exists() && prop.IsAttachedTo(ped))
            {
                HideEntity(prop);
            }
        }
    }

    /// <summary>
    /// Sets both the wrapper properties and the native alpha and collision calls to zero or off,
    /// making the entity invisible and letting others pass through it.
    /// </summary>
    private void HideEntity(Entity entity)
    {
        if (entity == null || !entity.Exists()) return;
        entity.Opacity = 0;
        entity.IsCollisionEnabled = false;
        Function.Call(Hash.SET_ENTITY_ALPHA, entity.Handle, 0, false);
        Function.Call(Hash.SET_ENTITY_COLLISION, entity.Handle, false, false);
    }
}
