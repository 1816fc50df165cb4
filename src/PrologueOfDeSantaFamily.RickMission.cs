/*
 * Runs a rescue mission as a state machine keyed on RickMissionState, where each call runs at most
 * one state's branch and moves to the next state once that branch's distance, death or boarding
 * check passes. Rick drives the player to a guarded site and vanishes. The guards turn hostile,
 * and a second wave guards a ragdolled Amanda. A boss Rick copies the player's weapons, and Amanda
 * is then revived, driven to a hospital and walked home. The helper methods below create and arm
 * the guards, Amanda and the boss. RickBlip is one shared marker, deleted and rebuilt at each
 * waypoint. A few states block the script with Script.Wait during fades and speech.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

public partial class PrologueOfDeSantaFamily : Script
{
    private void ProcessRickMission()
    {
        // Once the mission is completed the method returns at once; state 0, set at the very end,
        // also matches no branch below.
        if (RickMissionCompleted) return;
        Ped player = Game.Player.Character;

        if (RickMissionState == 1)
        {
            // State 1 waits until Rick can appear unseen: always when the player is more than 50 m
            // away, between 15 m and 50 m only when the player faces away, and never within 15 m.
            float distToPlayer = player.Position.DistanceTo(RickSpawnPos);
            bool shouldSpawn = false;

            if (distToPlayer > 50f)
            {
                shouldSpawn = true;
            }
            else if (distToPlayer > 15f)
            {
                Vector3 toSpawn = (RickSpawnPos - player.Position).Normalized;
                // The dot product of the forward vector and the unit direction to the spawn is
                // negative when the spawn lies more than 90 degrees from the player's facing; a
                // spawn straight behind gives -1.
                float dot = Vector3.Dot(player.ForwardVector, toSpawn);
                if (dot < 0f) shouldSpawn = true; // Spawn behind the player
            }

            if (shouldSpawn)
            {
                Model pedModel = new Model("a_m_y_vinewood_02");
                Model vehModel = new Model(VehicleHash.Dominator);
                // Each Request waits up to 500 ms; if either model is still not loaded, nothing is
                // created and the state stays 1, so a later call tries again.
                pedModel.Request(500);
                vehModel.Request(500);
                if (pedModel.IsLoaded && vehModel.IsLoaded)
                {
                    // Spawn car
                    RickCar = World.CreateVehicle(vehModel, RickCarPos, 0f);

                    // Spawn ped at center marker
                    Rick = World.CreatePed(pedModel, RickSpawnPos);

                    // The state advances only when both the ped and the car were created.
                    if (Rick != null && RickCar != null)
                    {
                        // Seat Ped in Vehicle
                        Rick.Task.WarpIntoVehicle(RickCar, VehicleSeat.Driver);
                        // Blocking permanent events keeps Rick from reacting to the world and
                        // dropping his tasks, and persistence keeps the game from cleaning up Rick
                        // and his car.
                        Rick.BlockPermanentEvents = true;
                        Rick.IsPersistent = true;
                        RickCar.IsPersistent = true;

                        // This blip is the first use of RickBlip; every later waypoint deletes the
                        // current blip before assigning a new one.
                        RickBlip = Rick.AddBlip();
                        RickBlip.Color = BlipColor.Red;
                        RickBlip.Name = "Rick";
                        // Each run places its own guards, also one asked for again after a failure.
                        guardsSpawned = false;
                        // State 2 waits for the player to come within 15 m of Rick.
                        RickMissionState = 2;
                    }
                }
            }
        }
        else if (RickMissionState == 2)
        {
            if (Rick != null && Rick.Exists() && player.Position.DistanceTo(Rick.Position) < 15f)
            {
                // Trigger Rick's Dialogue when meeting the player
                Notification.PostTicker(GetRandomText("Rick_Taunts"), false, false);
                // Subtitle durations here and below are in milliseconds.
                Screen.ShowSubtitle(GetText("Sub_FollowRick"), 6000);

                // Makes the car and driver immortal as soon as mission begins
                Rick.IsInvincible = true;
                RickCar.IsInvincible = true;
                // All proof flags are set on both the driver and the car, so they are covered
                // beyond the IsInvincible flag during the drive.
                Function.Call(Hash.SET_ENTITY_PROOFS, Rick, true, true, true, true, true, true, true, true);
                Function.Call(Hash.SET_ENTITY_PROOFS, RickCar, true, true, true, true, true, true, true, true);

                // Drives to Rick's Destination inside area
                Rick.Task.DriveTo(RickCar, RickDestPos, 50f, VehicleDrivingFlags.YieldToPeds | VehicleDrivingFlags.AvoidVehicles, 20f);
                // State 3 watches two things: the player nearing the trigger point and Rick
                // reaching his destination.
                RickMissionState = 3;
            }
        }
        else if (RickMissionState == 3)
        {
            // Spawns guards BEFORE leaving the car
            if (!guardsSpawned && player.Position.DistanceTo(RickTriggerPos) < 20f)
            {
                // guardsSpawned lets only the first of the two spawn points below run, so one run
                // creates its guards once.
                Screen.ShowSubtitle(GetText("Sub_LeaveCar"), 5000);
                SpawnRickGuards();
                guardsSpawned = true;
            }

            if (Rick != null && Rick.Exists())
            {
                if (Rick.Position.DistanceTo(RickDestPos) < 10f)
                {
                    // If Rick arrives before the player comes within 20 m of the trigger point,
                    // the guards are still created here, before he leaves the car.
                    if (!guardsSpawned)
                    {
                        SpawnRickGuards();
                        guardsSpawned = true;
                    }

                    // Unfreeze all props in the surrounding area
                    Prop[] nearbyProps = World.GetNearbyProps(Rick.Position, 50f);
                    // Every existing prop within 50 m of Rick is unfrozen, so the props at the
                    // site can be moved.
                    foreach (Prop prop in nearbyProps)
                    {
                        if (prop != null && prop.Exists())
                        {
                            prop.IsPositionFrozen = false;
                        }
                    }

                    // LeaveVehicle is issued only once; the walk is started in state 4 after Rick
                    // is out of the car.
                    Rick.Task.LeaveVehicle();
                    RickMissionState = 4;
                    // RickWalking is cleared so that state 4 gives the walking task exactly once.
                    RickWalking = false;
                }
            }
        }
        else if (RickMissionState == 4)
        {
            if (!player.IsInVehicle())
            {
                // A 100 ms subtitle shown again on each call stays on screen for as long as the
                // player is on foot in this state.
                Screen.ShowSubtitle(GetText("Sub_Wait"), 100);
            }

            if (Rick != null && Rick.Exists())
            {
                // The walk waits until Rick is out of the car, because the leave task takes time
                // to finish.
                if (!RickWalking && !Rick.IsInVehicle())
                {
                    Rick.Task.FollowNavMeshTo(RickVanishPos);
                    RickWalking = true;
                }

                // Within 2 m of the vanish point, Rick, his car and the blip are removed and the
                // first guards get their combat task.
                if (Rick.Position.DistanceTo(RickVanishPos) < 2f)
                {
                    if (RickBlip != null) RickBlip.Delete();
                    Rick.Delete();
                    if (RickCar != null) RickCar.Delete();
                    
                    Screen.ShowSubtitle(GetText("Sub_KillGuards"), 5000);
                    MakeGuardsHostile();
                    RickMissionState = 5;
                }
            }
        }
        else if (RickMissionState == 5)
        {
            // A guard counts as down when it is null, no longer exists or is dead; an empty list
            // counts as all down, so if no guards were created this state passes on its first
            // call.
            bool allDead = true;
            foreach (Ped guard in RickGuards)
            {
                if (guard != null && guard.Exists() && !guard.IsDead)
                {
                    allDead = false;
                    break;
                }
            }

            if (allDead)
            {
                // Amanda and the second wave appear together around amandaRescuePos; the wave
                // stays passive until the player reaches the breach point in state 6.
                SpawnAmandaRagdoll();
                SpawnWave2Guards();
                
                if (RickBlip != null) RickBlip.Delete();
                
                RickBlip = World.CreateBlip(infiltrationPos);
                RickBlip.Color = BlipColor.Yellow;
                RickBlip.Name = "Breach";
                RickBlip.ShowRoute = true;
                
                Screen.ShowSubtitle(GetText("Sub_Breach"), 5000);
                RickMissionState = 6;
            }
        }
        else if (RickMissionState == 6)
        {
            // Continuously keep Amanda ragdolled
            if (amanda != null && amanda.Exists()) amanda.Ragdoll(-1, RagdollType.NarrowLegs);

            // The breach triggers within 4 m of infiltrationPos and only then makes the second
            // wave fight.
            if (player.Position.DistanceTo(infiltrationPos) < 4f)
            {
                if (RickBlip != null) RickBlip.Delete();
                MakeWave2Hostile();

                Screen.ShowSubtitle(GetText("Sub_KillGuards"), 5000);
                RickMissionState = 7;
            }
        }
        else if (RickMissionState == 7)
        {
            // Amanda is ragdolled again on every call from states 6 through 10 so she stays down.
            if (amanda != null && amanda.Exists()) amanda.Ragdoll(-1, RagdollType.NarrowLegs);

            // This uses the same rule as state 5: null, missing and dead guards all count as down.
            bool allWave2Dead = true;
            foreach (Ped g in wave2Guards)
            {
                if (g != null && g.Exists() && !g.IsDead)
                {
                    allWave2Dead = false;
                    break;
                }
            }

            if (allWave2Dead)
            {
                // Forcing the player to unarmed means the boss, who starts with a bat, first meets
                // a player without a ranged weapon.
                player.Weapons.Select(WeaponHash.Unarmed);
                
                if (RickBlip != null) RickBlip.Delete();
                
                // Track Amanda's ragdolled ped so the circle follows and stops at her exactly
                if (amanda != null && amanda.Exists()) RickBlip = amanda.AddBlip();
                else RickBlip = World.CreateBlip(amandaRescuePos);

                // Both branches above assign RickBlip, so it is set before its color and name are
                // changed.
                RickBlip.Color = BlipColor.Pink;
                RickBlip.Name = "Amanda";
                RickBlip.ShowRoute = true;
                RickMissionState = 8;
            }
        }
        else if (RickMissionState == 8)
        {
            // Continuously keep Amanda ragdolled
            if (amanda != null && amanda.Exists()) amanda.Ragdoll(-1, RagdollType.NarrowLegs);

            // The boss fight starts within 5 m of the rescue point, a wider radius than the 3 m
            // that state 10 needs for the revive.
            if (player.Position.DistanceTo(amandaRescuePos) < 5f)
            {
                // The boss appears 3 m behind the player, and the subtitle stays for 10 seconds.
                SpawnBossRick();
                Screen.ShowSubtitle(GetText("Sub_KillRick"), 10000);
                RickMissionState = 9;
            }
        }
        else if (RickMissionState == 9)
        {
            // Continuously keep Amanda ragdolled
            if (amanda != null && amanda.Exists()) amanda.Ragdoll(-1, RagdollType.NarrowLegs);

            // Progress here needs Rick to exist; while he does, each call either ends the fight on
            // his death or runs the weapon-matching step.
            if (Rick != null && Rick.Exists())
            {
                if (Rick.IsDead)
                {
                    Screen.ShowSubtitle(GetText("Sub_RickDead"), 5000);
                    
                    if (RickBlip != null) RickBlip.Delete();
                    // Keep the marker placed on Amanda
                    if (amanda != null && amanda.Exists()) RickBlip = amanda.AddBlip();
                    else RickBlip = World.CreateBlip(amandaRescuePos);
                    RickBlip.Color = BlipColor.Pink;
                    RickBlip.Name = "Amanda";
                    RickMissionState = 10;
                }
                else
                {
                    // This runs on every call while Rick is alive, so his weapon follows each
                    // change the player makes.
                    ManageBossRickBehavior();
                }
            }
        }
        else if (RickMissionState == 10)
        {
            // Continuously keep Amanda ragdolled until player reaches her
            if (amanda != null && amanda.Exists()) amanda.Ragdoll(-1, RagdollType.NarrowLegs);

            // Player walks to center of Amanda's ragdoll spot
            if (player.Position.DistanceTo(amandaRescuePos) < 3f)
            {
                // The fade and the one-second wait block the script, so the revive and clipset
                // loading happen while the screen is black.
                Screen.FadeOut(500);
                Script.Wait(1000);
                
                if (amanda != null && amanda.Exists())
                {
                    // The ragdoll is cancelled before the resurrect, and her health is set to 200
                    // afterward.
                    amanda.CancelRagdoll();
                    amanda.Resurrect();
                    amanda.Health = 200;
                    // Clear the blood damage
                    Function.Call(Hash.CLEAR_PED_BLOOD_DAMAGE, amanda);
                    Function.Call(Hash.REQUEST_ANIM_SET, "move_m@drunk@verydrunk");
                    // The anim set is polled up to 30 times at 50 ms intervals, for at most about
                    // 1.5 seconds; the clipset is applied next whether or not it loaded.
                    int attempts = 0; while (!Function.Call<bool>(Hash.HAS_ANIM_SET_LOADED, "move_m@drunk@verydrunk") && attempts < 30) { Script.Wait(50); attempts++; }
                    Function.Call(Hash.SET_PED_MOVEMENT_CLIPSET, amanda, "move_m@drunk@verydrunk", 1.0f);

                    MakeAmandaCloseCompanion(true);
                }
                
                Screen.FadeIn(500);

                // The first rescue line follows one second later, and dialogueStage counts through
                // the seven lines in state 11.
                dialogueTimer = Game.GameTime + 1000;
                dialogueStage = 0;
                RickMissionState = 11;
            }
        }
        else if (RickMissionState == 11)
        {
            // Amanda is told to board only while she is not already entering, so the task is not
            // issued again on every call; she takes the passenger seat if it is free, and any seat
            // otherwise.
            if (player.IsInVehicle() && amanda != null && amanda.Exists() && !amanda.IsInVehicle())
            {
                if (!amanda.IsEnteringVehicle)
                {
                    Vehicle playerVeh = player.CurrentVehicle;
                    if (playerVeh.IsSeatFree(VehicleSeat.Passenger))
                    {
                        amanda.Task.EnterVehicle(playerVeh, VehicleSeat.Passenger);
                    }
                    else
                    {
                        amanda.Task.EnterVehicle(playerVeh, VehicleSeat.Any);
                    }
                }
            }

            // Chain the dialogue
            if (Game.GameTime > dialogueTimer && dialogueStage < 7)
            {
                // The seven lines are read each time the timer fires, 4 seconds apart, so the last
                // appears about 25 seconds after the fade-in (1 + 6 × 4).
                string[] dlgs = new string[] {
                    GetText("Rick_Rescue_1"),
                    GetText("Rick_Rescue_2"),
                    GetText("Rick_Rescue_3"),
                    GetText("Rick_Rescue_4"),
                    GetText("Rick_Rescue_5"),
                    GetText("Rick_Rescue_6"),
                    GetText("Rick_Rescue_7")
                };

                if (dialogueStage < dlgs.Length)
                {
                    Notification.PostTicker(dlgs[dialogueStage], false, false);
                }
                dialogueStage++;
                dialogueTimer = Game.GameTime + 4000;
            }

            // Once both share a vehicle the state moves on, and the dialogue stops at its current
            // stage because only state 11 posts it.
            if (player.IsInVehicle() && amanda != null && amanda.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == player.CurrentVehicle)
            {
                Screen.ShowSubtitle(GetText("Sub_BringHospital"), 5000);
                if (RickBlip != null) RickBlip.Delete();
                
                RickBlip = World.CreateBlip(hospitalDrivePos);
                RickBlip.Color = BlipColor.Yellow;
                RickBlip.Name = "Hospital";
                RickBlip.ShowRoute = true;
                RickMissionState = 12;
            }
        }
        else if (RickMissionState == 12)
        {
            // Arriving within 10 m of the drive point only asks the player to park; the walk-in
            // waits for state 13.
            if (player.Position.DistanceTo(hospitalDrivePos) < 10f)
            {
                Screen.ShowSubtitle(GetText("Sub_ParkVehicle"), 5000);
                RickMissionState = 13;
            }
        }
        else if (RickMissionState == 13)
        {
            if (!player.IsInVehicle())
            {
                // The blip is rebuilt only when it is missing or not at the entrance, so the route
                // is set once rather than on every call; the hospital blip from state 11 fails
                // this test and is replaced on the first call on foot.
                if (RickBlip == null || RickBlip.Position != hospitalWalkPos)
                {
                    if (RickBlip != null) RickBlip.Delete();
                    RickBlip = World.CreateBlip(hospitalWalkPos);
                    RickBlip.Color = BlipColor.Yellow;
                    RickBlip.Name = "Entrance";
                    RickBlip.ShowRoute = true;
                }

                if (player.Position.DistanceTo(hospitalWalkPos) < 3f)
                {
                    // The fade and wait block the script for a second while Amanda's movement
                    // style and visible damage are reset.
                    Screen.FadeOut(500);
                    Script.Wait(1000);
                    
                    if (amanda != null && amanda.Exists())
                    {
                        Function.Call(Hash.RESET_PED_MOVEMENT_CLIPSET, amanda, 0f);
                        Function.Call(Hash.CLEAR_PED_BLOOD_DAMAGE, amanda);
                        Function.Call(Hash.RESET_PED_VISIBLE_DAMAGE, amanda);
                    }
                    
                    // The bill is 100, floored at zero: 250 becomes 150, and 60 becomes 0.
                    Game.Player.Money = Math.Max(0, Game.Player.Money - 100);
                    Notification.PostTicker(GetText("Msg_HospitalBill"), false, false);

                    Screen.FadeIn(500);

                    Screen.ShowSubtitle(GetText("Sub_TakeAmandaHome"), 5000);
                    if (RickBlip != null) RickBlip.Delete();
                    
                    RickBlip = World.CreateBlip(amandaHomeBlipPos);
                    RickBlip.Color = BlipColor.Yellow;
                    RickBlip.Name = "Amanda House";
                    RickBlip.ShowRoute = true;
                    RickMissionState = 14;
                }
            }
        }
        else if (RickMissionState == 14)
        {
            // Player arrives at Amanda's House
            if (player.Position.DistanceTo(amandaHomeBlipPos) < 15f)
            {
                if (RickBlip != null) RickBlip.Delete();
                
                // Start Speech
                Notification.PostTicker(GetText("Rick_Home_1"), false, false);
                // The two lines, the waits between them and the one-second wait after LeaveVehicle
                // block the script for about five seconds in total.
                Script.Wait(2000);

                Notification.PostTicker(GetText("Rick_Home_2"), false, false);
                Script.Wait(2000);

                // Ped exits vehicle in-game
                if (amanda != null && amanda.Exists())
                {
                    amanda.Task.LeaveVehicle();
                    Script.Wait(1000);
                    
                    // Her current tasks are cleared before she is sent on foot to
                    // amandaFinalWalkPos.
                    Function.Call(Hash.CLEAR_PED_TASKS, amanda);
                    Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, amanda, amandaFinalWalkPos.X, amandaFinalWalkPos.Y, amandaFinalWalkPos.Z, 1.0f, -1, 0.0f, 0, 0.0f);
                }
                // State 15 follows even if she no longer exists, so the speech runs once.
                RickMissionState = 15;
            }
        }
        else if (RickMissionState == 15)
        {
            // Amanda walks a little forward and is deleted. Amanda counts as arrived within 2.5 m
            // of the final walk point, or at once when her ped no longer exists.
            if (amanda == null || !amanda.Exists() || amanda.Position.DistanceTo(amandaFinalWalkPos) < 2.5f)
            {
                // Delete after reaching position
                if (amanda != null && amanda.Exists()) amanda.Delete();
                // The reference is cleared, so the Amanda checks elsewhere treat her as gone.
                amanda = null;
                RickMissionCompleted = true;
                // SaveINI is called after the completion flag is set.
                SaveINI();
                // State 0 matches no branch, so the flow stops here.
                RickMissionState = 0;

                if (RickBlip != null) RickBlip.Delete();
            }
        }
    }

    /// <summary>
    /// Creates one rifle-armed bouncer at each entry of guardPositions, puts them all in one group
    /// whose relationship with the player's group is set in both directions, holds each near its
    /// spawn, and appends them to RickGuards; if the model does not load within 500 ms, no guards
    /// are created.
    /// </summary>
    private void SpawnRickGuards()
    {
        Model pedModel = new Model("s_m_m_bouncer_01");
        pedModel.Request(500);
        if (pedModel.IsLoaded)
        {
            RelationshipGroup rg = World.AddRelationshipGroup("Rick_GUARDS");
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, rg.Hash, Game.Player.Character.RelationshipGroup.Hash);
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, Game.Player.Character.RelationshipGroup.Hash, rg.Hash);

            foreach (Vector3 pos in guardPositions)
            {
                Ped ped = World.CreatePed(pedModel, pos);
                if (ped != null)
                {
                    ped.Weapons.Give(WeaponHash.AssaultRifle, 500, true, true);
                    ped.RelationshipGroup = rg;
                    ped.BlockPermanentEvents = true;
                    // Guard the current position
                    Function.Call(Hash.TASK_GUARD_CURRENT_POSITION, ped.Handle, 15f, 10f, 1);
                    // Guards are appended, so the list keeps any earlier entries.
                    RickGuards.Add(ped);
                }
            }
        }
    }

    /// <summary>
    /// Gives a combat task against the player to each guard that still exists and is alive.
    /// </summary>
    private void MakeGuardsHostile()
    {
        Ped player = Game.Player.Character;
        foreach (Ped guard in RickGuards)
        {
            if (guard != null && guard.Exists() && !guard.IsDead)
            {
                guard.Task.Combat(player, TaskCombatFlags.Default, TaskThreatResponseFlags.RespondToThreats);
            }
        }
    }

    /// <summary>
    /// Deletes any existing Amanda first, so only one exists at a time, then creates her invincible
    /// at the rescue point with vehicle-hit damage and blood applied, and ragdolls her.
    /// </summary>
    private void SpawnAmandaRagdoll()
    {
        if (amanda != null && amanda.Exists()) amanda.Delete();
        Model pedModel = new Model(amandaModelName);
        pedModel.Request(500);
        if (pedModel.IsLoaded)
        {
            amanda = World.CreatePed(pedModel, amandaRescuePos);
            amanda.IsPersistent = true;
            amanda.BlockPermanentEvents = true;
            amanda.IsInvincible = true; // Make unkillable while rescuing
            Function.Call((Hash)0xC8A9481A01E63C28, amanda.Handle, 0);
            amanda.CanRagdoll = true;
            
            // Apply the vehicle hit damage pack
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, amanda.Handle, "BigHitByVehicle", 0.0f, 1.0f);

            Function.Call(Hash.APPLY_PED_BLOOD, amanda.Handle, 3, 0f, 0f, 0f, "wound_sheet");
            amanda.Ragdoll(-1, RagdollType.NarrowLegs);
        }
    }

    /// <summary>
    /// Creates between 4 and 7 pistol-armed bouncers, since Random.Next(4, 8) excludes 8, each
    /// scattered up to 2 m along X and Y around amandaRescuePos, and adds them to wave2Guards
    /// without any combat task.
    /// </summary>
    private void SpawnWave2Guards()
    {
        Model pedModel = new Model("s_m_m_bouncer_01");
        pedModel.Request(500);
        if (pedModel.IsLoaded)
        {
            // Infiltration surrounding guards (4-7 "bouncer" guys)
            Random random = new Random();
            int count = random.Next(4, 8);
            for (int i = 0; i < count; i++)
            {
                // Each offset is NextDouble × 4 − 2, giving values in [-2, 2); a draw of 0.25
                // gives −1 m.
                Vector3 offset = new Vector3((float)(random.NextDouble() * 4 - 2), (float)(random.NextDouble() * 4 - 2), 0f);
                Ped ped = World.CreatePed(pedModel, amandaRescuePos + offset);
                if (ped != null)
                {
                    ped.Weapons.Give(WeaponHash.Pistol, 500, true, true);
                    ped.BlockPermanentEvents = true;
                    wave2Guards.Add(ped);
                }
            }
        }
    }

    /// <summary>
    /// Gives a combat task against the player to each second-wave guard that still exists.
    /// </summary>
    private void MakeWave2Hostile()
    {
        Ped player = Game.Player.Character;
        foreach (Ped guard in wave2Guards)
        {
            if (guard != null && guard.Exists())
            {
                guard.Task.Combat(player, TaskCombatFlags.Default, TaskThreatResponseFlags.RespondToThreats);
            }
        }
    }

    /// <summary>
    /// Deletes any existing Rick, then creates the boss 3 m behind the player with 2000 health, no
    /// critical hits and a bat, puts him in his own group set against the player's group in both
    /// directions, and sends him into combat.
    /// </summary>
    private void SpawnBossRick()
    {
        if (Rick != null && Rick.Exists()) Rick.Delete();
        Model pedModel = new Model("a_m_y_vinewood_02");
        pedModel.Request(500);
        if (pedModel.IsLoaded)
        {
            Vector3 spawnPos = Game.Player.Character.Position - Game.Player.Character.ForwardVector * 3f;
            Rick = World.CreatePed(pedModel, spawnPos);
            Rick.MaxHealth = 2000;
            Rick.Health = 2000;
            Rick.BlockPermanentEvents = true;
            Function.Call(Hash.SET_PED_SUFFERS_CRITICAL_HITS, Rick.Handle, false);
            Rick.IsPersistent = true;
            Rick.Weapons.Give(WeaponHash.Bat, 1, true, true);
            RelationshipGroup bossRg = World.AddRelationshipGroup("BOSS_Rick");
            Rick.RelationshipGroup = bossRg;
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, bossRg.Hash, Game.Player.Character.RelationshipGroup.Hash);
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, Game.Player.Character.RelationshipGroup.Hash, bossRg.Hash);
            Rick.Task.Combat(Game.Player.Character, TaskCombatFlags.Default, TaskThreatResponseFlags.RespondToThreats);
        }
    }

    /// <summary>
    /// Matches the boss to the player's weapon: a ranged weapon is copied with 999 ammo whenever
    /// his current one differs. An unarmed or melee player makes him hold a melee weapon, and every
    /// second hit he lands swaps it at random.
    /// </summary>
    private void ManageBossRickBehavior()
    {
        Ped player = Game.Player.Character;
        Weapon playerWeapon = player.Weapons.Current;

        if (playerWeapon.Hash != WeaponHash.Unarmed && playerWeapon.Group != WeaponGroup.Melee)
        {
            // Copy player ranged weapon
            if (Rick.Weapons.Current.Hash != playerWeapon.Hash)
            {
                Rick.Weapons.Give(playerWeapon.Hash, 999, true, true);
            }
        }
        else
        {
            // Player is unarmed or has melee weapon: switch Rick to Melee
            if (Rick.Weapons.Current.Group != WeaponGroup.Melee)
            {
                Rick.Weapons.Give(WeaponHash.Bat, 1, true, true);
            }

            // Clearing the last damage entity lets one hit be counted once; hits landed while the
            // player holds a ranged weapon are never counted, since this check is only in the
            // melee branch.
            if (Function.Call<bool>(Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY, player.Handle, Rick.Handle, 1))
            {
                Function.Call(Hash.CLEAR_ENTITY_LAST_DAMAGE_ENTITY, player.Handle);
                RickHitCounter++;
                // The counter goes 0 to 1 on the first hit and reaches 2 on the second, then
                // resets and picks an index from 0 to 3 among the four melee weapons.
                if (RickHitCounter >= 2)
                {
                    RickHitCounter = 0;
                    WeaponHash[] meleeWeapons = new WeaponHash[] { WeaponHash.Bat, WeaponHash.Knife, WeaponHash.Crowbar, WeaponHash.GolfClub };
                    WeaponHash chosen = meleeWeapons[new Random().Next(meleeWeapons.Length)];
                    Rick.Weapons.Give(chosen, 1, true, true);
                }
            }
        }
    }
}
