/*
 * Runs a rescue mission as a numbered state machine: SpawnAmandaDadAndCar places an armed,
 * invincible driver in a locked car, and ProcessMichaelMission advances michaelMissionState by at
 * most one state per call. The states run from 1 to 12: a chase to michaelCrashPos, a ground fight
 * with guards from SpawnMichaelGroundGuards, a boss fight, reviving Amanda from
 * SpawnMichaelAmandaRagdoll, a hospital stop and a drop-off at her home. The states share the
 * activityBlip field, which each state replaces as the objective moves. OnAborted deletes every
 * tracked ped, vehicle and blip, including those of other missions in the partial class.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Each entity is checked for null and Exists before deletion, so handles already removed by
    /// the game or by an earlier cleanup are skipped. The outer empty catch keeps an abort from
    /// ever throwing, at the cost of silently stopping the remaining deletions after the first
    /// failure.
    /// </summary>
    private void OnAborted(object sender, EventArgs e)
    {
        try
        {
            if (amanda != null && amanda.Exists()) amanda.Delete();
            if (spawnedCar != null && spawnedCar.Exists()) spawnedCar.Delete();
            // Each blip deletion has its own try/catch, so one failing blip does not prevent the
            // later entities from being removed.
            if (missionBlip != null) { try { missionBlip.Delete(); } catch { } }
            if (homeBlip != null) { try { homeBlip.Delete(); } catch { } }
            if (amandaMarkerBlip != null) { try { amandaMarkerBlip.Delete(); } catch { } }
            if (activityBlip != null) { try { activityBlip.Delete(); } catch { } }

            if (michael != null && michael.Exists()) michael.Delete();
            if (Rick != null && Rick.Exists()) Rick.Delete();
            if (RickCar != null && RickCar.Exists()) RickCar.Delete();
            if (RickBlip != null) { try { RickBlip.Delete(); } catch { } }

            if (RickGuards != null)
            {
                // The guard lists are cleared after their peds are deleted, so a later pass over
                // them finds nothing stale.
                foreach (var g in RickGuards) if (g != null && g.Exists()) g.Delete();
                RickGuards.Clear();
            }
            if (wave2Guards != null)
            {
                foreach (var g in wave2Guards) if (g != null && g.Exists()) g.Delete();
                wave2Guards.Clear();
            }
            if (amandaGuards != null)
            {
                foreach (var g in amandaGuards) if (g != null && g.Exists()) g.Delete();
                amandaGuards.Clear();
            }

            if (beverly != null && beverly.Exists()) beverly.Delete();
            if (amandaCar != null && amandaCar.Exists()) amandaCar.Delete();

            if (amandaDadBoss != null && amandaDadBoss.Exists()) amandaDadBoss.Delete();
            if (michaelCar != null && michaelCar.Exists()) michaelCar.Delete();
            if (michaelGuards != null)
            {
                foreach (var g in michaelGuards) if (g != null && g.Exists()) g.Delete();
                michaelGuards.Clear();
            }
        }
        catch { }
    }

    /// <summary>
    /// Both models are requested with a 500 ms wait. If either has not loaded in that time, nothing
    /// is spawned and the two fields keep whatever they held before.
    /// </summary>
    private void SpawnAmandaDadAndCar()
    {
        // Clean up previous if somehow exists
        if (amandaDadBoss != null && amandaDadBoss.Exists()) amandaDadBoss.Delete();
        if (michaelCar != null && michaelCar.Exists()) michaelCar.Delete();

        Model dadModel = new Model("a_m_y_hippy_01");
        Model carModel = new Model(-227741703);
        dadModel.Request(500);
        carModel.Request(500);

        if (dadModel.IsLoaded && carModel.IsLoaded)
        {
            michaelCar = World.CreateVehicle(carModel, RickCarPos, 0f);
            amandaDadBoss = World.CreatePed(dadModel, RickSpawnPos, 0f);
            if (amandaDadBoss != null && michaelCar != null)
            {
                // The ped is warped into the driver seat rather than tasked to walk there, so he
                // is already driving when state 1 checks his distance.
                amandaDadBoss.Task.WarpIntoVehicle(michaelCar, VehicleSeat.Driver);
                amandaDadBoss.BlockPermanentEvents = true;
                amandaDadBoss.IsPersistent = true;
                amandaDadBoss.IsInvincible = true;
                michaelCar.IsPersistent = true;
                michaelCar.IsInvincible = true;
                // Locking the car and making both entities invincible keeps the player from
                // stealing or wrecking the car before the scripted crash.
                michaelCar.LockStatus = VehicleLockStatus.Locked;
                amandaDadBoss.Weapons.Give(WeaponHash.MicroSMG, 999, true, true);
                Function.Call(Hash.SET_PED_COMBAT_ATTRIBUTES, amandaDadBoss.Handle, 2, true);
                Function.Call((Hash)0xB195FFA8042FC5C3, amandaDadBoss.Handle, 1f);
                Function.Call((Hash)0xA731F608CA104E3C, amandaDadBoss.Handle, 1f);

                // A named group gives this ped alone the hostility set up below. Value 5 is the
                // hate level in the game's relationship scale, and it is applied in both
                // directions so neither side ignores the other.
                RelationshipGroup dadGroup = World.AddRelationshipGroup("BOSS_AMANDA_DAD");
                amandaDadBoss.RelationshipGroup = dadGroup;
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, dadGroup.Hash, Game.Player.Character.RelationshipGroup.Hash);
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, Game.Player.Character.RelationshipGroup.Hash, dadGroup.Hash);
            }
        }
    }

    private void ProcessMichaelMission()
    {
        // State 0 means idle. The completed flag stops the mission from restarting once state 12
        // has reset the state to 0.
        if (michaelMissionCompleted || michaelMissionState == 0) return;

        Ped p = Game.Player.Character;

        // Nothing happens until the player comes within 30 m of the driver. On that call he starts
        // driving to michaelCrashPos at speed 50, with a stop range of 20, and both he and the car
        // are made proof against every damage type.
        if (michaelMissionState == 1) 
        {
            if (amandaDadBoss != null && amandaDadBoss.Exists())
            {
                if (p.Position.DistanceTo(amandaDadBoss.Position) < 30f)
                {
                    michaelCar.IsEngineRunning = true;
                    Function.Call(Hash.SET_ENTITY_PROOFS, amandaDadBoss.Handle, true, true, true, true, true, true, true, true);
                    Function.Call(Hash.SET_ENTITY_PROOFS, michaelCar.Handle, true, true, true, true, true, true, true, true);
                    amandaDadBoss.Task.DriveTo(michaelCar, michaelCrashPos, 50f, VehicleDrivingFlags.StopForPeds | VehicleDrivingFlags.SwerveAroundAllVehicles, 20f);
                    Screen.ShowSubtitle(GetText("Sub_FollowAttackMichael"), 10000);
                    if (activityBlip != null) activityBlip.Delete();
                    activityBlip = amandaDadBoss.AddBlip();
                    activityBlip.Color = BlipColor.Red;
                    activityBlip.Name = "Amanda's Dad";
                    // The first chase line is scheduled 2 seconds after the chase starts.
                    michaelDialogueTimer = Game.GameTime + 2000;
                    michaelDialogueStage = 0;
                    michaelMissionState = 2;
                }
            }
        }
        else if (michaelMissionState == 2)
        {
            if (amandaDadBoss != null && amandaDadBoss.Exists())
            {
                // michaelDialogueStage indexes the five chase lines, and each posted line pushes
                // the next one 4 seconds later. With the chase starting at time T, lines appear at
                // about T+2000, T+6000 and so on, until the stage reaches 5.
                if (Game.GameTime > michaelDialogueTimer && michaelDialogueStage < 5)
                {
                    string[] chaseLines = new string[] {
                        GetText("Michael_Chase_1"), GetText("Michael_Chase_2"), GetText("Michael_Chase_3"), GetText("Michael_Chase_4"), GetText("Michael_Chase_5")
                    };
                    Notification.PostTicker(chaseLines[michaelDialogueStage], false, false);
                    michaelDialogueStage++;
                    michaelDialogueTimer = Game.GameTime + 4000;
                }
                // Crash logic
                if (amandaDadBoss.Position.DistanceTo(michaelCrashPos) < 15f)
                {
                    Notification.PostTicker(GetText("Michael_Crash"), false, false);
                    // The car is disabled after he is told to leave: engine health 0 and two burst
                    // tyres keep it from being driven on.
                    amandaDadBoss.Task.LeaveVehicle(LeaveVehicleFlags.None);
                    
                    michaelCar.IsEngineRunning = false;
                    michaelCar.EngineHealth = 0f;
                    Function.Call(Hash.SET_VEHICLE_TYRE_BURST, michaelCar.Handle, 0, true, 1000f);
                    Function.Call(Hash.SET_VEHICLE_TYRE_BURST, michaelCar.Handle, 1, true, 1000f);

                    Screen.ShowSubtitle(GetText("Sub_LeaveCar"), 5000);
                    michaelMissionState = 3;
                }
            }
        }
        else if (michaelMissionState == 3)
        {
            if (amandaDadBoss != null && amandaDadBoss.Exists())
            {
                if (!amandaDadBoss.IsInVehicle())
                {
                    // The flee task is reissued on every call while he is on foot.
                    amandaDadBoss.Task.FleeFrom(p); 
                    if (activityBlip != null) activityBlip.Color = BlipColor.Blue; 
                }
            }

            // This check does not wait for him to get out. The guards spawn once the player is on
            // foot, and moving to state 4 makes sure they spawn only once.
            if (!p.IsInVehicle())
            {
                SpawnMichaelGroundGuards();
                Screen.ShowSubtitle(GetText("Sub_KillGuards"), 5000);
                michaelMissionState = 4;
            }
        }
        else if (michaelMissionState == 4)
        {
            // Blips of dead guards are removed as they die. guardsAlive stays false for an empty
            // list, so if no guard could spawn, the fight goes straight to the boss.
            bool guardsAlive = false;
            foreach (var g in michaelGuards)
            {
                if (g != null && g.Exists()) 
                {
                    if (g.IsDead) 
                    {
                        if (g.AttachedBlip != null) g.AttachedBlip.Delete();
                    }
                    else 
                    {
                        guardsAlive = true;
                    }
                }
            }

            if (!guardsAlive)
            {
                if (amandaDadBoss != null && amandaDadBoss.Exists()) 
                {
                    amandaDadBoss.Task.ClearAll();
                    // The proofs from state 1 are cleared here, so from now on he can be hurt.
                    // 1500 health, no critical hits and no ragdoll make him a tough boss, and the
                    // CombatMG replaces his MicroSMG as the active weapon.
                    amandaDadBoss.IsInvincible = false;
                    Function.Call(Hash.SET_ENTITY_PROOFS, amandaDadBoss.Handle, false, false, false, false, false, false, false, false);
                    amandaDadBoss.MaxHealth = 1500;
                    amandaDadBoss.Health = 1500;
                    Function.Call(Hash.SET_PED_SUFFERS_CRITICAL_HITS, amandaDadBoss.Handle, false);
                    amandaDadBoss.CanRagdoll = false;
                    amandaDadBoss.Weapons.Give(WeaponHash.CombatMG, 999, true, true);
                    amandaDadBoss.Task.Combat(p, TaskCombatFlags.None, TaskThreatResponseFlags.ChoseTargetOnThreatEvent);
                    if (activityBlip != null) activityBlip.Color = BlipColor.Red;
                }
                
                Screen.ShowSubtitle(GetText("Sub_KillMichael"), 10000);
                michaelMissionState = 5;
            }
        }
        else if (michaelMissionState == 5)
        {
            if (amandaDadBoss != null && amandaDadBoss.Exists())
            {
                // The mission moves on only once he dies.
                if (amandaDadBoss.IsDead)
                {
                    Screen.ShowSubtitle(GetText("Sub_MichaelDead"), 5000);
                    if (activityBlip != null) activityBlip.Delete();
                    // Holds the script so the line is seen before the next subtitle replaces it.
                    Script.Wait(2000);
                    Screen.ShowSubtitle(GetText("Sub_GoToAmanda"), 10000);
                    activityBlip = World.CreateBlip(amandaRescueBlipPosMichael);
                    activityBlip.Color = BlipColor.Pink;
                    activityBlip.Name = "Amanda";
                    activityBlip.ShowRoute = true;
                    michaelMissionState = 6;
                }
            }
        }
        else if (michaelMissionState == 6)
        {
            // The route blip leads to amandaRescueBlipPosMichael, but the walk target later is the
            // separate amandaRescuePosMichael.
            if (p.Position.DistanceTo(amandaRescueBlipPosMichael) < 15f)
            {
                Screen.ShowSubtitle(GetText("Sub_LeaveVehicle"), 5000);
                michaelMissionState = 7;
            }
        }
        else if (michaelMissionState == 7)
        {
            if (!p.IsInVehicle())
            {
                // The spawn runs once after a success, because she then exists. If her model fails
                // to load, it is retried on each call and the fallback blip is rebuilt each time.
                if (amanda == null || !amanda.Exists())
                {
                    SpawnMichaelAmandaRagdoll();
                    if (activityBlip != null) activityBlip.Delete();
                    // Falls back to a blip at her spot when her ped could not be spawned.
                    if (amanda != null && amanda.Exists()) activityBlip = amanda.AddBlip();
                    else activityBlip = World.CreateBlip(amandaRescuePosMichael);
                    activityBlip.Color = BlipColor.Pink;
                    activityBlip.Name = "Amanda";
                }

                if (p.Position.DistanceTo(amandaRescuePosMichael) < 3f)
                {
                    // The screen is faded for 500 ms and the script waits 1000 ms, so the revival
                    // below happens fully off screen.
                    Screen.FadeOut(500);
                    Script.Wait(1000);

                    if (amanda != null && amanda.Exists())
                    {
                        amanda.CancelRagdoll();
                        // She was spawned invincible and kept in an endless ragdoll. Cancelling
                        // the ragdoll and resurrecting her stands her up with 200 health.
                        amanda.Resurrect();
                        amanda.Health = 200;
                        // The clipset is requested and waited for before it is applied, so she
                        // walks with an injured gait.
                        Function.Call(Hash.REQUEST_ANIM_SET, "move_m@drunk@verydrunk");
                        // The wait is capped at 30 tries of 50 ms, about 1.5 seconds. The clipset
                        // is applied even if it has not loaded by then.
                        int attempts = 0; while (!Function.Call<bool>(Hash.HAS_ANIM_SET_LOADED, "move_m@drunk@verydrunk") && attempts < 30) { Script.Wait(50); attempts++; }
                        Function.Call(Hash.SET_PED_MOVEMENT_CLIPSET, amanda.Handle, "move_m@drunk@verydrunk", 1f);
                        Function.Call(Hash.APPLY_PED_DAMAGE_PACK, amanda.Handle, "BigHitByVehicle", 0f, 1f);
                        Function.Call(Hash.APPLY_PED_BLOOD, amanda.Handle, 3, 0f, 0f, 0f, "wound_sheet");
                        // Wounds are reapplied after the resurrection, so she stays visibly hurt
                        // while following the player.
                        MakeAmandaCloseCompanion(true);
                    }

                    Screen.FadeIn(500);
                    
                    michaelDialogueTimer = Game.GameTime + 1000;
                    michaelDialogueStage = 0;
                    michaelMissionState = 8;
                }
            }
        }
        else if (michaelMissionState == 8)
        {
            // IsEnteringVehicle keeps the enter task from being reissued on every call, which
            // would restart her approach. She takes the front passenger seat if it is free and any
            // seat otherwise.
            if (p.IsInVehicle() && amanda != null && amanda.Exists() && !amanda.IsInVehicle())
            {
                if (!amanda.IsEnteringVehicle)
                {
                    Vehicle v = p.CurrentVehicle;
                    if (v.IsSeatFree(VehicleSeat.Passenger))
                        amanda.Task.EnterVehicle(v, VehicleSeat.Passenger);
                    else
                        amanda.Task.EnterVehicle(v, VehicleSeat.Any);
                }
            }

            // The four rescue lines start 1 second after the fade-in and come 4 seconds apart.
            // Lines not yet shown when both are in the car are dropped, because state 9 posts
            // none.
            if (Game.GameTime > michaelDialogueTimer && michaelDialogueStage < 4)
            {
                string[] rescDialogues = new string[] {
                    GetText("Michael_Rescue_1"), GetText("Michael_Rescue_2"), GetText("Michael_Rescue_3"), GetText("Michael_Rescue_4")
                };
                Notification.PostTicker(rescDialogues[michaelDialogueStage], false, false);
                michaelDialogueStage++;
                michaelDialogueTimer = Game.GameTime + 4000;
            }

            // The mission advances only when she sits in the player's current vehicle, not in some
            // other car.
            if (p.IsInVehicle() && amanda != null && amanda.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == p.CurrentVehicle)
            {
                Screen.ShowSubtitle(GetText("Sub_BringHospital"), 5000);
                if (activityBlip != null) activityBlip.Delete();
                activityBlip = World.CreateBlip(hospitalDrivePos);
                activityBlip.Color = BlipColor.Yellow;
                activityBlip.Name = "Hospital";
                activityBlip.ShowRoute = true;
                michaelMissionState = 9;
            }
        }
        else if (michaelMissionState == 9)
        {
            // Reaching 10 m of the hospital only asks the player to park. The walk-in target is
            // set up in state 10.
            if (p.Position.DistanceTo(hospitalDrivePos) < 10f)
            {
                Screen.ShowSubtitle(GetText("Sub_ParkVehicle"), 5000);
                michaelMissionState = 10;
            }
        }
        else if (michaelMissionState == 10)
        {
            if (!p.IsInVehicle())
            {
                // Comparing the blip position means the entrance blip is created once, not again
                // on every call while the player is on foot.
                if (activityBlip == null || activityBlip.Position != hospitalWalkPos)
                {
                    if (activityBlip != null) activityBlip.Delete();
                    activityBlip = World.CreateBlip(hospitalWalkPos);
                    activityBlip.Color = BlipColor.Yellow;
                    activityBlip.Name = "Entrance";
                    activityBlip.ShowRoute = true;
                }

                if (p.Position.DistanceTo(hospitalWalkPos) < 3f)
                {
                    Screen.FadeOut(500);
                    Script.Wait(1000);

                    // Remove Amanda's injured walk and wounds
                    if (amanda != null && amanda.Exists())
                    {
                        Function.Call(Hash.RESET_PED_MOVEMENT_CLIPSET, amanda.Handle, 0.0f);
                        Function.Call(Hash.CLEAR_PED_BLOOD_DAMAGE, amanda.Handle);
                        Function.Call(Hash.RESET_PED_VISIBLE_DAMAGE, amanda.Handle);
                    }

                    // Hospital bill
                    Game.Player.Money = Math.Max(0, Game.Player.Money - 100);
                    
                    Notification.PostTicker(GetText("Msg_HospitalBill"), false, false);

                    Screen.FadeIn(500);

                    Screen.ShowSubtitle(GetText("Sub_TakeAmandaHome"), 5000);
                    if (activityBlip != null) activityBlip.Delete();
                    activityBlip = World.CreateBlip(amandaHomeBlipPos);
                    activityBlip.Color = BlipColor.Yellow;
                    activityBlip.Name = "Amanda House";
                    activityBlip.ShowRoute = true;
                    
                    michaelMissionState = 11;
                }
            }
        }
        else if (michaelMissionState == 11)
        {
            if (p.Position.DistanceTo(amandaHomeBlipPos) < 15f)
            {
                if (activityBlip != null) activityBlip.Delete();
                Notification.PostTicker(GetText("Michael_Home_1"), false, false);
                // These waits block the script: 2 s for the line to be read, then 1 s for her to
                // climb out before her tasks are cleared.
                Script.Wait(2000);
                
                if (amanda != null && amanda.Exists())
                {
                    amanda.Task.LeaveVehicle(LeaveVehicleFlags.None);
                    Script.Wait(1000);

                    Function.Call(Hash.CLEAR_PED_TASKS, amanda.Handle);
                    // She is sent on a navmesh walk at speed 1.0 to amandaFinalWalkPos, with a
                    // timeout of -1.
                    Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, amanda.Handle, amandaFinalWalkPos.X, amandaFinalWalkPos.Y, amandaFinalWalkPos.Z, 1.0f, -1, 0f, 0, 0f);
                }
                // State 12 follows even if she no longer exists, so the drop-off runs once.
                michaelMissionState = 12;
            }
        }
        else if (michaelMissionState == 12)
        {
            // Without her ped there is no walk to wait for, so the mission completes at once.
            if (amanda == null || !amanda.Exists() || amanda.Position.DistanceTo(amandaFinalWalkPos) < 2.5f)
            {
                if (amanda != null && amanda.Exists()) amanda.Delete();
                amanda = null;
                // The completed flag is set before SaveINI, so the saved state records the finish,
                // and the state returns to 0 so that the check at the top of ProcessMichaelMission
                // ends all further processing.
                michaelMissionCompleted = true;
                SaveINI();
                michaelMissionState = 0;
                
                if (activityBlip != null) activityBlip.Delete();
                if (amandaDadBoss != null) amandaDadBoss.Delete();
                if (michaelCar != null) michaelCar.Delete();
            }
        }
    }

    /// <summary>
    /// Random.Next has an exclusive upper bound, so 6 to 10 guards are attempted. Each stands at a
    /// random x and y offset within ±10 m of the crash point, at the same height. A guard that
    /// fails to spawn is skipped without being replaced.
    /// </summary>
    private void SpawnMichaelGroundGuards()
    {
        Model guardModel = new Model("s_m_m_security_01");
        guardModel.Request(500);
        if (guardModel.IsLoaded)
        {
            RelationshipGroup guardGroup = World.AddRelationshipGroup("MICHAEL_GROUND_GUARDS");
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, guardGroup.Hash, Game.Player.Character.RelationshipGroup.Hash);
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, Game.Player.Character.RelationshipGroup.Hash, guardGroup.Hash);
            // Level 0 within their own group stops the guards from fighting each other, while
            // level 5 in both directions makes them hostile to the player.
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 0, guardGroup.Hash, guardGroup.Hash); 

            Random rnd = new Random();
            int guardCount = rnd.Next(6, 11); // 6 to 10 guards
            
            for (int i = 0; i < guardCount; i++)
            {
                Vector3 offset = new Vector3((float)(rnd.NextDouble() * 20 - 10), (float)(rnd.NextDouble() * 20 - 10), 0f);
                Ped g = World.CreatePed(guardModel, michaelCrashPos + offset, 0f);
                if (g != null)
                {
                    g.Weapons.Give(WeaponHash.CarbineRifle, 500, true, true);
                    g.RelationshipGroup = guardGroup;
                    g.BlockPermanentEvents = true;
                    g.AddBlip().Color = BlipColor.Red;
                    g.Task.Combat(Game.Player.Character, TaskCombatFlags.None, TaskThreatResponseFlags.ChoseTargetOnThreatEvent);
                    // Guards are added to michaelGuards, which state 4 polls and OnAborted
                    // empties, so the list must already exist before this call.
                    michaelGuards.Add(g);
                }
            }
        }
    }

    /// <summary>
    /// Any existing Amanda is deleted first, so only one copy exists. If her model fails to load,
    /// the field still holds the deleted ped, which the Exists checks in state 7 treat as missing.
    /// </summary>
    private void SpawnMichaelAmandaRagdoll()
    {
        if (amanda != null && amanda.Exists()) amanda.Delete();
        Model amandaModel = new Model(amandaModelName);
        amandaModel.Request(500);
        if (amandaModel.IsLoaded)
        {
            amanda = World.CreatePed(amandaModel, amandaRescuePosMichael, 0f);
            amanda.IsPersistent = true;
            amanda.BlockPermanentEvents = true;
            amanda.IsInvincible = true;
            Function.Call((Hash)0xC8A9481A01E63C28, amanda.Handle, 0);
            amanda.CanRagdoll = true;
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, amanda.Handle, "BigHitByVehicle", 0f, 1f);
            Function.Call(Hash.APPLY_PED_BLOOD, amanda.Handle, 3, 0f, 0f, 0f, "wound_sheet");
            // A duration of -1 leaves her ragdolled until state 7 calls CancelRagdoll, and
            // invincibility keeps her alive until then.
            amanda.Ragdoll(-1, RagdollType.Ragdoll);
        }
    }
}
