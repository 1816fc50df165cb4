/*
 * Spawns and dresses Amanda for outings, places the blips for each outing, and polls the state of
 * the running activity or demand until it ends. ProcessCurrentDemand shows each subtitle for only
 * 100 ms, so it is called again and again; on each call it branches on currentActivity first and
 * falls back to currentDemand. The methods share the amanda ped, activityBlip, demandEndTime,
 * demandSetupDone, timedActivityEndTime and activityStage. The usual order is a SetupDemand or
 * Setup*Site call that places a blip, then repeated ProcessCurrentDemand calls, then a Finish*
 * method that clears the timers. The Finish* method either sends the stage back to OnSite or calls
 * StartReturnHome.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;

public partial class PrologueOfDeSantaFamily : Script
{
    private void SpawnAmandaForActivity(bool makeCompanion = true)
    {
        // Any earlier Amanda is deleted first, so that only the ped spawned here is tracked by the
        // amanda field and its blip.
        if (amanda != null && amanda.Exists()) amanda.Delete();
        
        Model model = new Model(amandaModelName);
        // If the configured model name is not in the game archives, the built-in
        // "ig_amandatownley" model is used instead.
        if (!model.IsInCdImage)
        {
            model = new Model("ig_amandatownley");
        }
        
        model.Request(1000);
        int waitCount = 0;
        // The model gets at most 20 waits of 50 ms, about one second. If it is still not loaded,
        // no ped is spawned, and the Exists checks in callers then skip Amanda.
        while (!model.IsLoaded && waitCount < 20) { Script.Wait(50); waitCount++; }
        if (model.IsLoaded)
        {
            // She is spawned at amandaHomeBlipPos with heading 0. Callers such as SpawnAmandaAt
            // and the site setups move her afterwards.
            amanda = World.CreatePed(model, amandaHomeBlipPos, 0f);
            amanda.IsPersistent = true;
            amanda.BlockPermanentEvents = true;
            amanda.IsInvincible = true;
            // Invincibility, all proof flags and being untargetable keep Amanda alive through the
            // activities.
            Function.Call(Hash.SET_ENTITY_PROOFS, amanda.Handle, true, true, true, true, true, true, true, true);
            Function.Call(Hash.SET_PED_CAN_BE_TARGETTED, amanda.Handle, false);
            // A random full variation is applied first, and then RandomizeAmandaActivityClothes
            // overrides three of the component slots.
            Function.Call(Hash.SET_PED_RANDOM_COMPONENT_VARIATION, amanda.Handle, 0);
            RandomizeAmandaActivityClothes();
            if (makeCompanion) 
            {
                MakeAmandaCloseCompanion(true);
            }
            else
            {
                // When she is not a companion, she leaves the player's group and her tasks are
                // cleared. She then stays where the site setup code warps her.
                Function.Call(Hash.REMOVE_PED_FROM_GROUP, amanda.Handle);
                Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
            }
            amandaMarkerBlip = amanda.AddBlip();
            amandaMarkerBlip.Color = BlipColor.Pink;
            amandaMarkerBlip.Name = "Amanda";
        }
    }

    private void SpawnAmandaAt(Vector3 position, bool makeCompanion)
    {
        SpawnAmandaForActivity(makeCompanion);
        if (amanda != null && amanda.Exists())
        {
            // The pose always uses the entrance rotation, if one is stored, whatever position is
            // passed in; otherwise it uses Vector3.Zero.
            Vector3 rotation = amandaHomeRotations.ContainsKey(AmandaHomeLocation.Entrance) ? amandaHomeRotations[AmandaHomeLocation.Entrance] : Vector3.Zero;
            SetEntityPose(amanda, position, rotation);
            // The routine outfit replaces the random activity clothes only when the player is
            // married to Amanda and her home has been configured.
            if (marriedToAmanda && amandaHomeConfigured)
            {
                ApplyAmandaRoutineClothes(GetAmandaRoutineSlot());
            }
            // MakeAmandaCloseCompanion runs a second time here, after the pose change, even though
            // SpawnAmandaForActivity already ran it.
            if (makeCompanion) MakeAmandaCloseCompanion(true);
        }
    }

    private void RandomizeAmandaActivityClothes()
    {
        if (amanda == null || !amanda.Exists()) return;
        RandomizePedComponent(amanda, 3);
        RandomizePedComponent(amanda, 4);
        RandomizePedComponent(amanda, 11);
    }

    private void RandomizePedComponent(Ped ped, int componentId)
    {
        // The drawable is chosen uniformly from 0 to count-1; for example, 5 drawables give 0 to
        // 4. A slot that reports no drawables is left unchanged.
        int drawableCount = Function.Call<int>(Hash.GET_NUMBER_OF_PED_DRAWABLE_VARIATIONS, ped.Handle, componentId);
        if (drawableCount <= 0) return;
        int drawable = rng.Next(drawableCount);
        int textureCount = Function.Call<int>(Hash.GET_NUMBER_OF_PED_TEXTURE_VARIATIONS, ped.Handle, componentId, drawable);
        // The texture range depends on the chosen drawable. When the count is zero, texture 0 is
        // used.
        int texture = textureCount > 0 ? rng.Next(textureCount) : 0;
        Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped.Handle, componentId, drawable, texture, 0);
    }

    private void SetupDemand(string demand)
    {
        demandSetupDone = false; // Reset flag
        // A demand name other than these four leaves targetPos at Vector3.Zero, so the blip is
        // placed at the world origin.
        Vector3 targetPos = Vector3.Zero;
        if (demand == "FerrisWheel") targetPos = ferrisWheelCoord;
        else if (demand == "RollerCoaster") targetPos = rollerCoasterCoord;
        else if (demand == "JetSki") targetPos = jetSkiCoord;
        else if (demand == "Walk") targetPos = walkCoord;

        if (activityBlip != null) activityBlip.Delete();
        activityBlip = World.CreateBlip(targetPos);
        activityBlip.Color = BlipColor.Yellow3;
        activityBlip.Name = demand;
        activityBlip.ShowRoute = true;
        
        // The {DEMAND} placeholder is filled with the raw demand key, such as "JetSki", not with
        // translated text.
        Notification.PostTicker(GetText("Demand_Request").Replace("{DEMAND}", demand), false, false);
    }

    private void ProcessCurrentDemand()
    {
        Ped player = Game.Player.Character;

        if (currentActivity == "Bicycle Ride")
        {
            // Until both bikes exist the branch does nothing. This is also what happens when the
            // bike model failed to load in SetupBicycleRideSite.
            if (bicycleRideBike2 == null || !bicycleRideBike2.Exists() || bicycleRideBike1 == null || !bicycleRideBike1.Exists()) return;

            // Player must be on a bicycle
            if (player.IsInVehicle() && player.CurrentVehicle != bicycleRideBike1 && player.CurrentVehicle != bicycleRideBike2)
            {
                Screen.ShowSubtitle("~y~Leave your car and get on the bicycle", 100);
                return;
            }

            if (amanda != null && amanda.Exists() && bicycleRideBike1 != null && bicycleRideBike1.Exists() && !amanda.IsInVehicle() && !amanda.IsEnteringVehicle)
            {
                // Amanda is warped back onto bike 1 on any call where she is off it and not
                // already entering a vehicle.
                amanda.Task.WarpIntoVehicle(bicycleRideBike1, VehicleSeat.Driver);
            }

            if (!player.IsInVehicle())
            {
                Screen.ShowSubtitle("~y~Get on your bicycle!", 100);
            }
            else
            {
                // StartBicycleRide runs only once both riders are seated. It sets demandSetupDone,
                // so it is not called again.
                if (player.IsInVehicle() && player.CurrentVehicle == bicycleRideBike2 && amanda != null && amanda.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == bicycleRideBike1)
                {
                    if (!demandSetupDone)
                    {
                        StartBicycleRide();
                    }
                }
                
                if (demandSetupDone)
                {
                    // In this branch demandEndTime is the time of the next drive-task refresh, not
                    // the end of the ride. StartBicycleRide sets it to 0, which forces a refresh
                    // right away, and after that Amanda's drive to the pier is reissued every 5
                    // seconds.
                    if (demandEndTime == 0 || Game.GameTime > demandEndTime)
                    {
                        if (amanda != null && amanda.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == bicycleRideBike1)
                        {
                            Function.Call(Hash.SET_DRIVE_TASK_DRIVING_STYLE, amanda.Handle, 786603);
                            Function.Call(Hash.TASK_VEHICLE_DRIVE_TO_COORD, amanda.Handle, bicycleRideBike1.Handle, bicycleRideTarget.X, bicycleRideTarget.Y, bicycleRideTarget.Z, 12.0f, 1, bicycleRideBike1.Model.Hash, 786603, 2.0f, -1.0f);
                        }
                        demandEndTime = Game.GameTime + 5000;
                    }
                    
                    float playerDist = player.Position.DistanceTo(bicycleRideTarget);
                    // 999 m stands in for a missing Amanda, so the finish check below cannot pass
                    // without her.
                    float amandaDist = (amanda != null && amanda.Exists()) ? amanda.Position.DistanceTo(bicycleRideTarget) : 999f;
                    Screen.ShowSubtitle("~y~Ride to the pier!  " + (int)playerDist + "m remaining", 100);
                    
                    // The ride ends only when the player is within 12 m of the pier target and
                    // Amanda is within 20 m.
                    if (playerDist < 12f && amandaDist < 20f)
                    {
                        FinishBicycleRide();
                    }
                }
            }
        }
        else if (currentActivity == "Workout")
        {
            if (!workoutActivityActive) return;
            // DISABLE_CONTROL_ACTION lasts only one frame, so these four controls on pad 0 are
            // disabled again on every call while the workout runs.
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 30, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 31, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 24, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 25, true);

            // The remaining time is rounded up: 1500 ms left shows as 2 s. After the end time, the
            // negative value is clamped to 0.
            int remainingSeconds = (int)Math.Ceiling((timedActivityEndTime - Game.GameTime) / 1000f);
            if (remainingSeconds < 0) remainingSeconds = 0;
            Screen.ShowSubtitle("~y~Workout in progress: " + remainingSeconds + "s remaining | Press E to skip", 100);
            // The workout ends early when the skip input is pressed, or when the 60-second timer
            // set in StartWorkoutActivity runs out.
            if (IsRoomSkipPressed() || Game.GameTime >= timedActivityEndTime)
            {
                FinishWorkoutActivity();
            }
        }
        else if (currentActivity == "Yoga")
        {
            if (!yogaActivityActive) return;
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 30, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 31, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 24, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 25, true);

            int remainingSeconds = (int)Math.Ceiling((timedActivityEndTime - Game.GameTime) / 1000f);
            if (remainingSeconds < 0) remainingSeconds = 0;
            Screen.ShowSubtitle("~y~Yoga in progress: " + remainingSeconds + "s remaining | Press E to skip", 100);
            if (IsRoomSkipPressed() || Game.GameTime >= timedActivityEndTime)
            {
                FinishYogaActivity();
            }
        }
        else if (currentActivity == "Beach Party")
        {
            // Same pattern as Workout and Yoga: controls are disabled each call, a countdown is
            // shown, and the party ends on skip or at timedActivityEndTime.
            if (!beachPartyActive) return;
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 30, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 31, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 24, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 25, true);

            int remainingSeconds = (int)Math.Ceiling((timedActivityEndTime - Game.GameTime) / 1000f);
            if (remainingSeconds < 0) remainingSeconds = 0;
            Screen.ShowSubtitle("~y~Beach Party: " + remainingSeconds + "s remaining | Press E to skip", 100);
            if (IsRoomSkipPressed() || Game.GameTime >= timedActivityEndTime)
            {
                FinishBeachPartyActivity();
            }
        }
        else if (currentActivity == "Boat Ride")
        {
            if (!boatRideActive) return;
            int remaining = (int)Math.Ceiling((boatRideEndTime - Game.GameTime) / 1000f);
            if (remaining < 0) remaining = 0;
            Screen.ShowSubtitle("Boat ride remaining: " + remaining + "s", 100);
            // An end time of 0 never finishes the ride, so FinishBoatRide needs boatRideEndTime to
            // have been set elsewhere.
            if (boatRideEndTime > 0 && Game.GameTime > boatRideEndTime)
            {
                FinishBoatRide();
            }
        }
        else if (currentDemand == "LongDrive")
        {
            if (!player.IsInVehicle())
            {
                Screen.ShowSubtitle(GetText("Sub_GetInVehicle"), 100);
            }
            else
            {
                // The timer starts the first time the player is in a vehicle. Random.Next excludes
                // the upper bound, so the duration is 60 to just under 180 seconds.
                if (demandEndTime == 0)
                {
                    int durationMs = new Random().Next(60000, 180000);
                    demandEndTime = Game.GameTime + durationMs;
                    Notification.PostTicker(GetText("LongDrive_Start"), false, false);
                }
                
                int remaining = (int)Math.Ceiling((demandEndTime - Game.GameTime) / 1000f);
                Screen.ShowSubtitle(GetText("Sub_LongDriveRemaining", TextCategory.Instruction).Replace("{SECONDS}", remaining.ToString()), 100);
            }
            
            // The check sits outside the vehicle branch, so leaving the vehicle does not pause a
            // timer that has already started.
            if (demandEndTime > 0 && Game.GameTime > demandEndTime)
            {
                FinishDemand();
            }
        }
        else
        {
            // Generic demands (FerrisWheel, RollerCoaster, JetSki, Walk) are tracked through their
            // blip. Without a blip, nothing happens.
            if (activityBlip == null || !activityBlip.Exists()) return;

            Vector3 blipPos = activityBlip.Position;

            if (!demandSetupDone)
            {
                // State 1: Navigating to the location
                if (player.Position.DistanceTo(blipPos) < 10f)
                {
                    // Arrived! Fade out, wait, then set up scene.
                    Screen.FadeOut(500);
                    Script.Wait(1000);
                    
                    // The rides have no gameplay. After a fade of 1 s plus 2 s, the demand
                    // completes at once.
                    if (currentDemand == "FerrisWheel" || currentDemand == "RollerCoaster")
                    {
                        Script.Wait(2000);
                        Screen.FadeIn(500);
                        Notification.PostTicker(GetText("Ride_After"), false, false);
                        Notification.PostTicker(GetText("Ride_Fun"), false, false);
                        FinishDemand();
                    }
                    else if (currentDemand == "JetSki" || currentDemand == "Walk")
                    {
                        // JetSki and Walk fade back in and set demandSetupDone, so later calls run
                        // the scene branch below instead of the arrival check.
                        Screen.FadeIn(500);
                        
                        if (currentDemand == "JetSki") Screen.ShowSubtitle(GetText("Sub_SitJetSki"), 5000);
                        else Screen.ShowSubtitle(GetText("Sub_GoWalk"), 5000);
                        demandSetupDone = true;
                    }
                }
            }
            else
            {
                // State 2: Executing the scene (JetSki or Walk)
                if (currentDemand == "JetSki")
                {
                    // Wait for player to get on a jet ski
                    if (player.IsInVehicle() && player.CurrentVehicle.Model.IsJetSki)
                    {
                        // Any jet ski counts; the vehicle the player boards becomes the one Amanda
                        // must join.
                        Vehicle jetSki = player.CurrentVehicle;
                        
                        // Check if Amanda got in too
                        bool amandaIsOnBoard = (amanda != null && amanda.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == jetSki);
                        
                        if (!amandaIsOnBoard)
                        {
                            if (amanda != null && amanda.Exists())
                            {
                                // The enter task is issued only when Amanda is neither seated nor
                                // entering. This keeps repeated calls from restarting her entry.
                                if (!amanda.IsInVehicle() && !amanda.IsEnteringVehicle && jetSki.IsSeatFree(VehicleSeat.Passenger)) 
                                {
                                    amanda.Task.EnterVehicle(jetSki, VehicleSeat.Passenger);
                                }
                            }
                            
                            Screen.ShowSubtitle(GetText("Sub_WaitAmandaJetSki", TextCategory.Instruction), 100);
                            return; // Don't start timer yet, let them enter!
                        }

                        // Only countdown once both are on board!
                        if (demandEndTime == 0)
                        {
                            // A jet ski ride lasts 60 to just under 80 seconds. It starts only
                            // once both are aboard.
                            int durationMs = new Random().Next(60000, 80000);
                            demandEndTime = Game.GameTime + durationMs;
                            Notification.PostTicker(GetText("JetSki_Start"), false, false);
                        }
                        else
                        {
                            int remaining = (int)Math.Ceiling((demandEndTime - Game.GameTime) / 1000f);
                            Screen.ShowSubtitle(GetText("Sub_JetSkiRemaining", TextCategory.Instruction).Replace("{SECONDS}", remaining.ToString()), 100);
                        }
                    }
                }
                else if (currentDemand == "Walk")
                {
                    if (demandEndTime == 0)
                    {
                        // The walk lasts a fixed 60 seconds from the first scene call. It has no
                        // position or vehicle condition.
                        int durationMs = 60000;
                        demandEndTime = Game.GameTime + durationMs;
                    }
                    else
                    {
                        int remaining = (int)Math.Ceiling((demandEndTime - Game.GameTime) / 1000f);
                        Screen.ShowSubtitle(GetText("Sub_WalkRemaining", TextCategory.Instruction).Replace("{SECONDS}", remaining.ToString()), 100);
                    }
                }
                
                // This check is outside the jet ski block, so a running jet ski timer still
                // completes the demand if the player later dismounts.
                if (demandEndTime > 0 && Game.GameTime > demandEndTime)
                {
                    FinishDemand();
                }
            }
        }
    }
    

    private void FinishDemand()
    {
        if (activityBlip != null) activityBlip.Delete();
        
        demandEndTime = 0;
        // The counter goes up on every completion, including the ride demands that end right after
        // the fade.
        demandsCompletedCount++;
        demandSetupDone = false; // Reset for future demands
        
        // 50% chance to do another demand at the same location
        if (availableDemands.Count > 0 && new Random().Next(0, 100) < 50)
        {
            activityStage = ActivityStage.OnSite;
        }
        else
        {
            StartReturnHome();
        }
    }


    private Vector3 GetAmandaHomeEntrancePosition()
    {
        // If no entrance position has been recorded, the home blip position is used instead.
        if (amandaHomeLocations.ContainsKey(AmandaHomeLocation.Entrance)) return amandaHomeLocations[AmandaHomeLocation.Entrance];
        return amandaHomeBlipPos;
    }

    private void StartReturnHome()
    {
        Notification.PostTicker(GetRandomText("Tired_Messages", TextCategory.Dialogue), false, false);
        activityStage = ActivityStage.ReturnHome;
        if (activityBlip != null) activityBlip.Delete();
        Vector3 returnPos;
        // The configured entrance is used only when Amanda is married or moved in, and the home is
        // configured; otherwise the old home blip is used.
        if ((marriedToAmanda || amandaMovedIntoHome) && amandaHomeConfigured)
        {
            returnPos = GetAmandaHomeEntrancePosition();
        }
        else
        {
            returnPos = amandaHomeBlipPos;
        }
        // activityBlip is reused as the route home, replacing any activity blip deleted above.
        activityBlip = World.CreateBlip(returnPos);
        activityBlip.Color = BlipColor.Yellow3;
        activityBlip.Name = "Home";
        activityBlip.ShowRoute = true;
    }

    private void SetupBicycleRideSite()
    {
        // The flag is set before the model load, so it stays true even if the bikes fail to spawn.
        bicycleRideActive = true;
        if (bicycleRideBike1 != null && bicycleRideBike1.Exists()) bicycleRideBike1.Delete();
        if (bicycleRideBike2 != null && bicycleRideBike2.Exists()) bicycleRideBike2.Delete();

        Model bikeModel = new Model("tribike");
        bikeModel.Request(2000);
        int waitCount = 0;
        // The model gets up to 40 waits of 50 ms, about two seconds.
        while (!bikeModel.IsLoaded && waitCount < 40) { Script.Wait(50); waitCount++; }

        if (!bikeModel.IsLoaded)
        {
            Notification.PostTicker("Bike model load fail, retrying...", false, false);
        }
        else
        {
            // Only the Z component of each stored rotation is used, as the heading.
            bicycleRideBike1 = World.CreateVehicle(bikeModel, bicycleRideSpawn1, bicycleRideSpawn1Rot.Z);
            bicycleRideBike2 = World.CreateVehicle(bikeModel, bicycleRideSpawn2, bicycleRideSpawn2Rot.Z);
            
            Vehicle[] bikes = new Vehicle[] { bicycleRideBike1, bicycleRideBike2 };
            foreach (var bike in bikes)
            {
                if (bike != null && bike.Exists())
                {
                    bike.IsPersistent = true;
                    // Make the bikes indestructible
                    Function.Call(Hash.SET_ENTITY_PROOFS, bike.Handle, true, true, true, true, true, true, true, true);
                    bike.CanTiresBurst = false;
                    bike.IsEngineRunning = true;
                    Function.Call(Hash.SET_VEHICLE_ENGINE_ON, bike.Handle, true, true, false);
                    // Door lock status 1 is passed for each bike.
                    Function.Call(Hash.SET_VEHICLE_DOORS_LOCKED, bike.Handle, 1); // Unlock bikes
                }
            }

            Ped player = Game.Player.Character;
            if (player != null && player.Exists())
            {
                Screen.FadeOut(500);
                Script.Wait(800);
                
                // Player at bike 2
                Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, player.Handle, bicycleRideSpawn2.X, bicycleRideSpawn2.Y, bicycleRideSpawn2.Z, false, false, false);
                Function.Call(Hash.SET_ENTITY_HEADING, player.Handle, bicycleRideSpawn2Rot.Z);

                // Amanda is spawned without companion status, so group following does not pull her
                // off the bike.
                if (amanda == null || !amanda.Exists()) SpawnAmandaForActivity(false);

                // Amanda warped onto bike 1
                if (amanda != null && amanda.Exists())
                {
                    Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, amanda.Handle, bicycleRideSpawn1.X, bicycleRideSpawn1.Y, bicycleRideSpawn1.Z, false, false, false);
                    Function.Call(Hash.SET_ENTITY_HEADING, amanda.Handle, bicycleRideSpawn1Rot.Z);
                    amanda.Task.WarpIntoVehicle(bicycleRideBike1, VehicleSeat.Driver);
                }

                Screen.FadeIn(500);
            }
            Notification.PostTicker("Get on your bicycle! Amanda is already on hers.", false, false);
        }
    }

    private void StartBicycleRide()
    {
        // The guard keeps the bike ride from taking over demand state while another activity is
        // current.
        if (currentActivity != "Bicycle Ride") return;
        activityStage = ActivityStage.DoingDemand;
        // demandEndTime 0 makes the first ProcessCurrentDemand pass reissue the drive task at
        // once.
        demandEndTime = 0;
        demandSetupDone = true;
        Notification.PostTicker("Amanda: Let's ride to the pier!", false, false);

        if (amanda != null && amanda.Exists() && bicycleRideBike1 != null && bicycleRideBike1.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == bicycleRideBike1)
        {
            Function.Call(Hash.SET_DRIVE_TASK_DRIVING_STYLE, amanda.Handle, 786603);
            Function.Call(Hash.SET_DRIVER_AGGRESSIVENESS, amanda.Handle, 1.0f);
            Function.Call(Hash.SET_DRIVER_ABILITY, amanda.Handle, 1.0f);
            // The drive uses speed 12, the same driving style as SET_DRIVE_TASK_DRIVING_STYLE, and
            // a stop range of 2 m around bicycleRideTarget.
            Function.Call(Hash.TASK_VEHICLE_DRIVE_TO_COORD, amanda.Handle, bicycleRideBike1.Handle, bicycleRideTarget.X, bicycleRideTarget.Y, bicycleRideTarget.Z, 12.0f, 1, bicycleRideBike1.Model.Hash, 786603, 2.0f, -1.0f);
        }
    }

    private void SetupWorkoutSite()
    {
        // While this flag is false, the Workout branch of ProcessCurrentDemand returns early,
        // until StartWorkoutActivity sets it.
        workoutActivityActive = false;
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
        activityBlip = World.CreateBlip(workoutBlipPos);
        activityBlip.Name = "Go to Gym";
        activityBlip.Color = BlipColor.Yellow3;
        activityBlip.ShowRoute = true;
        Notification.PostTicker("Go to Gym", false, false);
    }

    private void StartWorkoutActivity()
    {
        Ped player = Game.Player.Character;
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }

        Screen.FadeOut(700);
        Script.Wait(1000);

        // A coin flip gives the player one gym spot and Amanda the other, so the two never share a
        // position.
        bool playerAtFirstSpot = rng.Next(0, 2) == 0;
        Vector3 playerGymPos = playerAtFirstSpot ? workoutGymPos1 : workoutGymPos2;
        Vector3 playerGymRot = playerAtFirstSpot ? workoutGymRot1 : workoutGymRot2;
        Vector3 amandaGymPos = playerAtFirstSpot ? workoutGymPos2 : workoutGymPos1;
        Vector3 amandaGymRot = playerAtFirstSpot ? workoutGymRot2 : workoutGymRot1;

        if (amanda == null || !amanda.Exists()) SpawnAmandaForActivity(false);
        
        SetEntityPose(player, playerGymPos, playerGymRot);
        if (amanda != null && amanda.Exists()) SetEntityPose(amanda, amandaGymPos, amandaGymRot);

        string[] maleAnims = new string[] {
            "amb@world_human_push_ups@male@base|base",
            "amb@world_human_sit_ups@male@base|base",
            "amb@world_human_muscle_flex@arms_at_side@base|base",
            "amb@world_human_jog_standing@male@base|base"
        };
        string[] femaleAnims = new string[] {
            "amb@world_human_push_ups@female@base|base",
            "amb@world_human_sit_ups@female@base|base",
            "amb@world_human_muscle_flex@arms_at_side@base|base",
            "amb@world_human_jog_standing@female@base|base"
        };

        // Amanda's index is drawn again until it differs from the player's, so the two always play
        // different exercises. Each entry is "dictionary|clip", split below.
        int pIdx = rng.Next(maleAnims.Length);
        int aIdx = rng.Next(femaleAnims.Length);
        while (aIdx == pIdx) aIdx = rng.Next(femaleAnims.Length);

        string[] pAnim = maleAnims[pIdx].Split('|');
        string[] aAnim = femaleAnims[aIdx].Split('|');

        // Both peds are unfrozen before the animations start.
        Function.Call(Hash.FREEZE_ENTITY_POSITION, player.Handle, false);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, false);

        PlayRoomAnim(player, pAnim[0], pAnim[1]);
        if (amanda != null && amanda.Exists()) PlayRoomAnim(amanda, aAnim[0], aAnim[1]);

        // The workout timer is 60 seconds, and ProcessCurrentDemand checks it.
        timedActivityEndTime = Game.GameTime + 60000;
        workoutActivityActive = true;
        activityStage = ActivityStage.DoingDemand;
        Screen.FadeIn(700);
    }

    private void FinishWorkoutActivity()
    {
        Screen.FadeOut(700);
        Script.Wait(1000);
        Ped player = Game.Player.Character;
        // Clearing tasks immediately stops the looping exercise animations before the peds are
        // moved.
        Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
        if (amanda != null && amanda.Exists())
        {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
        }
        
        SetEntityPose(player, workoutBlipPos, new Vector3(0f, 0f, 0f));
        // Amanda is placed 1 m along X from the player so the two do not overlap at the gym blip
        // position.
        if (amanda != null && amanda.Exists()) SetEntityPose(amanda, workoutBlipPos + new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 0f));
        
        workoutActivityActive = false;
        // The stage is reset here, and then StartReturnHome sets it to ReturnHome and creates the
        // home blip.
        activityStage = ActivityStage.None;
        currentActivity = "Workout";
        
        Screen.FadeIn(700);
        StartReturnHome();
    }

    private void SetupYogaSite()
    {
        // Yoga follows the workout pattern. The inactive flag keeps the Yoga branch of
        // ProcessCurrentDemand idle while the player travels to the beach blip.
        yogaActivityActive = false;
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
        activityBlip = World.CreateBlip(yogaBlipPos);
        activityBlip.Name = "Go to Beach for Yoga";
        activityBlip.Color = BlipColor.Yellow3;
        activityBlip.ShowRoute = true;
        Notification.PostTicker("Go to Beach for Yoga", false, false);
    }
}
