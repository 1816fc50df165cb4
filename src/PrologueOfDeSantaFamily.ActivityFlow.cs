/*
 * Runs Amanda's date activities as a stage machine on activityStage. Each ProcessActivity call
 * handles only the current stage and may move it on, so one date plays out over many calls: answer
 * the invite, wait for her reply, drive to her house, pick her up, drive to the venue, act on
 * site, do demands, then return home. The stages share one route blip (activityBlip), the amanda
 * ped, the three relationship stats and the currentActivity string. The helpers below get her out
 * of a vehicle step by step, test whether something is in view, and cancel a pickup that runs
 * late.
 */
using System;
using System.Collections.Generic;
using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;
using System.Windows.Forms;
using NativeUI;
using System.Drawing;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Advances the activity by at most one stage per call. Several branches block inside the call
    /// with Script.Wait during fades and scripted message sequences. Branches that set
    /// activityStage to None hand control to another flow: the post-home request, sneakStage, or
    /// the room hangout.
    /// </summary>
    private void ProcessActivity()
    {
        // With no activity running, nothing below runs, including the death check.
        if (activityStage == ActivityStage.None) return;

        Ped player = Game.Player.Character;

        // Abort if Amanda dies during any active stage (including DoingDemand)
        if (amanda != null && amanda.Exists() && amanda.IsDead)
        {
            // A dead Amanda ends the date at any stage. Only the reference is dropped here; the
            // ped is not deleted, unlike in CancelActivityForLatePickup.
            GTA.UI.Notification.PostTicker(GetText("Msg_AmandaInjured"), false, false);
            if (activityBlip != null) activityBlip.Delete();
            if (amandaMarkerBlip != null) amandaMarkerBlip.Delete();
            amanda = null;
            activityStage = ActivityStage.None;
            return;
        }

        // With neither key pressed, the stage stays InviteReceived and the same check repeats on
        // the next call.
        if (activityStage == ActivityStage.InviteReceived)
        {
            if (IsAcceptPressed())
            {
                ShowAmandaMessageSent(GetText("Activity_Accept"));
                // Marks the invite as accepted by making the pending invite the current activity.
                currentActivity = pendingInviteActivity;
                // As in StartActivityRequest, an accepted invite never carries over demand counts
                // from an earlier activity.
                demandsCompletedCount = 0;
                // When married with a configured home, this machine stops (stage None) and
                // StartPostHomeActivityRequest takes over. It is told whether Amanda is near or
                // visible.
                if (marriedToAmanda && amandaHomeConfigured)
                {
                    activityStage = ActivityStage.None;
                    // Stores only the day of the month as the invite cooldown stamp.
                    lastActivityInviteDay = Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);

                    // Saves before the handoff so the cooldown day is persisted even if the
                    // post-home flow fails.
                    SaveINI();
                    StartPostHomeActivityRequest(currentActivity, IsAmandaNearOrVisible());
                }
                else
                {
                    // Only one route blip exists at a time, so any older blip is deleted before
                    // its replacement is made.
                    if (activityBlip != null) activityBlip.Delete();
                    activityBlip = World.CreateBlip(amandaHomeBlipPos);
                    activityBlip.Color = (BlipColor)66;
                    activityBlip.Name = "Amanda House";
                    activityBlip.ShowRoute = true;

                    // Start 24h cooldown for being asked
                    lastActivityInviteDay = Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);

                    SaveINI();
                    // Pickup deadline in game-time milliseconds; the GoingToHouse branch cancels
                    // the date once GameTime passes it.
                    activityTimer = Game.GameTime + ActivityPickupTimeoutMs;
                    activityStage = ActivityStage.GoingToHouse;
                }
            }
            else if (IsRejectPressed())
            {
                // Rejecting still starts the cooldown, the same as accepting.
                ShowAmandaMessageSent(GetText("Activity_Reject"));

                // Start 24h cooldown for being asked
                lastActivityInviteDay = Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);

                SaveINI();

                activityStage = ActivityStage.None;
            }
        }
        else if (activityStage == ActivityStage.WaitingForReply)
        {
            // activityTimer is the delay before Amanda's reply arrives; until it passes, this
            // stage does nothing.
            if (Game.GameTime > activityTimer)
            {
                // Room Hangout is decided from relationship stats and a daily invite count. Every
                // other activity is decided by the hour of day and a flat roll.
                if (currentActivity == "Room Hangout")
                {
                    // Integer average of the three stats. For example, 50, 40 and 31 sum to 121,
                    // and 121 / 3 = 40, so the low-relationship branch is not taken.
                    int currentOverallGauge = (statTrust + statFun + statLove) / 3;

                    if (currentOverallGauge < 40)
                    {
                        string scoldMsg = GetRandomText("Room_Scold_LowRel");
                        ShowAmandaMessageReceived(scoldMsg);
                        Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");

                        // A low relationship costs 5 from each stat and ends the request with the
                        // reject cooldown.
                        statTrust -= 5; statFun -= 5; statLove -= 5;
                        UpdateRelationshipLabels();
                        SaveINI();

                        GTA.UI.Notification.PostTicker(GetText("Msg_RelationshipDecreased5", TextCategory.Message), false, false);
                        GTA.UI.Screen.ShowSubtitle(GetText("Sub_RelationshipMoreThan40", TextCategory.Instruction), 5000);

                        StartActivityRejectCooldown();
                        activityStage = ActivityStage.None;
                    }
                    else
                    {
                        // The daily hangout counter resets whenever the clock's day of month
                        // differs from the stored day.
                        int currentDay = Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);
                        if (currentDay != lastRoomHangoutDay)
                        {
                            dailyRoomHangoutCount = 0;
                            lastRoomHangoutDay = currentDay;
                        }

                        bool isOverInvited = false;
                        // Daily caps by gauge: 40–49 allows 2 invites, 50–59 allows 4, 60–79
                        // allows 5, and 80 or more has no cap. For example, a gauge of 45 with 2
                        // invites already counted is over-invited.
                        if (currentOverallGauge >= 40 && currentOverallGauge < 50 && dailyRoomHangoutCount >= 2) isOverInvited = true;
                        else if (currentOverallGauge >= 50 && currentOverallGauge < 60 && dailyRoomHangoutCount >= 4) isOverInvited = true;
                        else if (currentOverallGauge >= 60 && currentOverallGauge < 80 && dailyRoomHangoutCount >= 5) isOverInvited = true;

                        if (isOverInvited)
                        {
                            string scoldMsg = GetRandomText("Room_Scold_Spam");
                            ShowAmandaMessageReceived(scoldMsg);
                            Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");

                            // Spamming invites costs 2 from each stat, less than the
                            // low-relationship penalty.
                            statTrust -= 2; statFun -= 2; statLove -= 2;
                            UpdateRelationshipLabels();
                            SaveINI();

                            GTA.UI.Notification.PostTicker(GetText("Msg_RelationshipDecreased2", TextCategory.Message), false, false);
                            GTA.UI.Screen.ShowSubtitle(GetText("Sub_AngryManyInvites", TextCategory.Instruction), 5000);

                            StartActivityRejectCooldown();
                            activityStage = ActivityStage.None;
                        }
                        else
                        {
                            // The count rises once the spam check passes, whether she then accepts
                            // or refuses.
                            dailyRoomHangoutCount++;

                            // Base 40% plus a tenth of the summed stats. For example, 60+60+60 =
                            // 180 adds 18 for 58. rng.Next(0, 100) gives 0–99, so a chance of 58
                            // accepts on 58 of 100 values.
                            int acceptChance = 40 + ((statTrust + statFun + statLove) / 10);
                            if (rng.Next(0, 100) < acceptChance)
                            {
                                string accMsg = GetRandomText("Room_Accept");
                                ShowAmandaMessageReceived(accMsg);
                                Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");

                                // An accepted hangout leaves this machine and runs through
                                // sneakStage. Its route blip points to sneakStartCoord, not the
                                // house blip position.
                                activityStage = ActivityStage.None;

                                sneakStage = SneakStage.GoingToHouse;
                                if (activityBlip != null) activityBlip.Delete();
                                activityBlip = World.CreateBlip(sneakStartCoord);
                                activityBlip.Color = (BlipColor)66;
                                activityBlip.Name = "Amanda's House";
                                activityBlip.ShowRoute = true;

                                // Records the sneak day and saves it with the rest of the state.
                                lastSneakDay = Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);
                                SaveINI();
                            }
                            else
                            {
                                // Builds the refusal pool from general lines. Each
                                // mission-specific excuse set is added only while its mission is
                                // not completed.
                                List<string> eligiblePool = new List<string>();
                                eligiblePool.AddRange(GetTextList("Room_Reject_Gen"));

                                if (!RickMissionCompleted) eligiblePool.AddRange(GetTextList("Room_Reject_Rick"));
                                if (!amandaMissionCompleted) eligiblePool.AddRange(GetTextList("Room_Reject_Amanda"));
                                if (!michaelMissionCompleted) eligiblePool.AddRange(GetTextList("Room_Reject_Michael"));

                                // Fallback text, used only if every pool list is empty.
                                string rejectMsg = "Busy.";
                                if (eligiblePool.Count > 0)
                                    rejectMsg = eligiblePool[rng.Next(eligiblePool.Count)];

                                ShowAmandaMessageReceived(rejectMsg);
                                Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");

                                StartActivityRejectCooldown();
                                activityStage = ActivityStage.None;
                            }
                        }
                    }
                }
                else
                {
                    // Hours 22 through 5 always get a night excuse; the roll below is skipped.
                    int currentHour = Function.Call<int>(Hash.GET_CLOCK_HOURS);
                    if (currentHour >= 22 || currentHour < 6)
                    {
                        string nightMsg = GetRandomText("Night_Excuses");
                        ShowAmandaMessageReceived(nightMsg);
                        Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");
                        StartActivityRejectCooldown();
                        activityStage = ActivityStage.None;
                    }
                    else
                    {
                        // Values 0–29 refuse, so daytime requests are accepted 70% of the time.
                        int roll = new Random().Next(0, 100);
                        if (roll < 30)
                        {
                            string rejectMsg = GetRandomText("General_Excuses");
                            ShowAmandaMessageReceived(rejectMsg);
                            Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");
                            StartActivityRejectCooldown();
                            activityStage = ActivityStage.None;
                        }
                        else
                        {
                            string acceptMsg = GetRandomText("Activity_Accepts");
                            ShowAmandaMessageReceived(acceptMsg);
                            Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");

                            if (activityBlip != null) activityBlip.Delete();
                            activityBlip = World.CreateBlip(amandaHomeBlipPos);
                            activityBlip.Color = (BlipColor)66;
                            activityBlip.Name = "Amanda House";
                            activityBlip.ShowRoute = true;

                            // Starts the same pickup deadline as an accepted invite.
                            activityTimer = Game.GameTime + ActivityPickupTimeoutMs;
                            activityStage = ActivityStage.GoingToHouse;
                        }
                    }
                }
            }
        }
        else if (activityStage == ActivityStage.GoingToHouse)
        {
            // If the deadline passes, the date is cancelled with a stat penalty before any spawn
            // check.
            if (Game.GameTime > activityTimer)
            {
                CancelActivityForLatePickup();
                return;
            }

            // Proximity spawn check — status can stay GoingToHouse indefinitely while the
            // player drives; Amanda only spawns when the player actually gets close.
            Vector3 blipPosForSpawn = amandaHomeBlipPos;
            // Spawn trigger: normally 20 m from the house blip. A room-hangout pickup uses the
            // intro point at 3 m. An entrance pickup uses the Entrance location, but only if that
            // key exists.
            float spawnProximity = 20.0f;
            if (postHomeRoomHangoutPickupAtDefault)
            {
                blipPosForSpawn = GetRoomHangoutPosition(RoomHangoutLocation.IntroAmanda, roomIntroAmandaCoord);
                spawnProximity = 3.0f;
            }
            else if (postHomeActivityPickupAtEntrance && amandaHomeLocations.ContainsKey(AmandaHomeLocation.Entrance))
                blipPosForSpawn = amandaHomeLocations[AmandaHomeLocation.Entrance];

            // Amanda is spawned only once the player is this close, so the stage can wait here
            // until the deadline.
            if (player.Position.DistanceTo(blipPosForSpawn) < spawnProximity)
            {
                if (activityBlip != null)
                {
                    activityBlip.Delete();
                    activityBlip = null;
                }

                // Fading out and waiting hides the ped appearing.
                GTA.UI.Screen.FadeOut(500);
                GTA.Script.Wait(1000);

                // If the entrance flag is set but the Entrance key is missing, SpawnAmandaAt still
                // runs, at the plain house blip position.
                if (postHomeRoomHangoutPickupAtDefault)
                    SpawnAmandaAt(blipPosForSpawn, false);
                else if (postHomeActivityPickupAtEntrance)
                    SpawnAmandaAt(blipPosForSpawn, false);
                else
                    SpawnAmandaForActivity(true);

                // Room Hangout hands off directly. This branch does not fade the screen back in.
                if (currentActivity == "Room Hangout")
                {
                    activityStage = ActivityStage.None;

                    StartPostHomeRoomHangout();
                }
                else
                {
                    GTA.UI.Screen.FadeIn(500);
                    activityStage = ActivityStage.Pickup;
                }
            }
        }
        else if (activityStage == ActivityStage.Pickup)
        {
            // If Amanda is missing, the stage stays Pickup with nothing to do.
            if (amanda != null && amanda.Exists())
            {
                // Puts her in the player's group if she has fallen out of it.
                if (!amanda.IsInGroup)
                {
                    MakeAmandaCloseCompanion(true);
                }

                // She boards only the passenger seat. If that seat is taken, she never gets the
                // task and the stage does not advance.
                if (player.IsInVehicle() && !amanda.IsInVehicle())
                {
                    if (player.CurrentVehicle.IsSeatFree(VehicleSeat.Passenger))
                    {
                        // Skips re-issuing the enter task while she is already boarding, so the
                        // animation is not restarted on every call.
                        if (!amanda.IsEnteringVehicle)
                        {
                            amanda.Task.EnterVehicle(player.CurrentVehicle, VehicleSeat.Passenger, -1, 1.0f, EnterVehicleFlags.None);
                        }
                    }
                }

                // Pickup completes only when she sits in the player's current vehicle.
                if (amanda.IsInVehicle() && amanda.CurrentVehicle == player.CurrentVehicle)
                {
                    if (activityBlip != null)
                    {
                        activityBlip.Delete();
                        activityBlip = null;
                    }

                    // Each activity sets its own destination blip. Beach also refills the demand
                    // pool, which is drawn from on site.
                    if (currentActivity == "Beach")
                    {
                        activityBlip = World.CreateBlip(beachCoord);
                        activityBlip.Name = "Beach";
                        activityBlip.Color = (BlipColor)66;
                        activityBlip.ShowRoute = true;
                        availableDemands.Clear();
                        availableDemands.Add("FerrisWheel");
                        availableDemands.Add("RollerCoaster");
                        availableDemands.Add("JetSki");
                        availableDemands.Add("Walk");
                    }
                    else if (currentActivity == "Cinema")
                    {
                        activityBlip = World.CreateBlip(cinemaDriveCoord);
                        activityBlip.Name = "Cinema";
                        activityBlip.Color = (BlipColor)66;
                        activityBlip.ShowRoute = true;
                    }
                    else if (currentActivity == "Long Drive")
                    {
                        // Long Drive has no venue. It goes straight to DoingDemand, and the return
                        // skips the GoingToLocation assignment below.
                        availableDemands.Clear(); currentDemand = "LongDrive"; demandEndTime = 0; demandSetupDone = true;
                        activityStage = ActivityStage.DoingDemand; return;
                    }
                    else if (currentActivity == "Bicycle Ride")
                    {
                        activityBlip = World.CreateBlip(bicycleRideCoord);
                        activityBlip.Name = "Bicycle Spot";
                        activityBlip.Color = (BlipColor)66;
                        activityBlip.ShowRoute = true;
                    }
                    else if (currentActivity == "Boat Ride")
                    {
                        activityBlip = World.CreateBlip(boatRideCoord);
                        activityBlip.Name = "Boat Spot";
                        activityBlip.Color = (BlipColor)66;
                        activityBlip.ShowRoute = true;
                    }
                    else if (currentActivity == "Workout")
                    {
                        activityBlip = World.CreateBlip(workoutDriveBlip);
                        activityBlip.Name = "Gym Parking";
                        activityBlip.Color = (BlipColor)66;
                        activityBlip.ShowRoute = true;
                    }
                    else if (currentActivity == "Yoga")
                    {
                        activityBlip = World.CreateBlip(beachPartyDriveBlip);
                        activityBlip.Name = "Beach Parking";
                        activityBlip.Color = (BlipColor)66;
                        activityBlip.ShowRoute = true;
                    }
                    else if (currentActivity == "Beach Party")
                    {
                        activityBlip = World.CreateBlip(beachPartyDriveBlip);
                        activityBlip.Name = "Beach Party Parking";
                        activityBlip.Color = (BlipColor)66;
                        activityBlip.ShowRoute = true;
                    }
                    // Activities without a matching branch also reach GoingToLocation, with no
                    // blip; their target then falls back to amandaHomeBlipPos.
                    activityStage = ActivityStage.GoingToLocation;
                }
            }
        }
        else if (activityStage == ActivityStage.GoingToLocation)
        {
            // These targets must match the blips set at pickup, or the player would follow a route
            // to one place while arrival is tested at another.
            Vector3 targetForDist = amandaHomeBlipPos;
            if (currentActivity == "Beach") targetForDist = beachCoord;
            else if (currentActivity == "Cinema") targetForDist = cinemaDriveCoord;
            else if (currentActivity == "Bicycle Ride") targetForDist = bicycleRideCoord;
            else if (currentActivity == "Boat Ride") targetForDist = boatRideCoord;
            else if (currentActivity == "Workout") targetForDist = workoutDriveBlip;
            else if (currentActivity == "Yoga") targetForDist = beachPartyDriveBlip;
            else if (currentActivity == "Beach Party") targetForDist = beachPartyDriveBlip;

            // The outdoor spots use a wider 30 m arrival radius instead of 20 m.
            float targetProximity = 20.0f;
            if (currentActivity == "Bicycle Ride" || currentActivity == "Boat Ride" || currentActivity == "Workout" || currentActivity == "Yoga" || currentActivity == "Beach Party") targetProximity = 30.0f;

            if (player.Position.DistanceTo(targetForDist) < targetProximity)
            {
                // Arrived at specific spot. Remove route blip and start the specific demand.
                if (activityBlip != null)
                {
                    activityBlip.Delete();
                    activityBlip = null;
                }
                // Only these four sites are prepared on arrival. Beach, Cinema and Boat Ride need
                // no setup here.
                if (currentActivity == "Bicycle Ride") SetupBicycleRideSite();
                else if (currentActivity == "Workout") SetupWorkoutSite();
                else if (currentActivity == "Yoga") SetupYogaSite();
                else if (currentActivity == "Beach Party") SetupBeachPartySite();
                activityStage = ActivityStage.OnSite;
            }
        }
        else if (activityStage == ActivityStage.OnSite)
        {
            // Cinema creates its entrance blip the first time this branch runs, because the
            // arrival step cleared activityBlip.
            if (currentActivity == "Cinema")
            {
                if (activityBlip == null)
                {
                    activityBlip = World.CreateBlip(cinemaEnterCoord);
                    activityBlip.Name = "Cinema Entrance";
                    activityBlip.Color = (BlipColor)66;
                    activityBlip.ShowRoute = true;
                }

                if (player.IsInVehicle())
                {
                    // The 100 ms subtitle is shown again on each call while the player stays in a
                    // vehicle.
                    GTA.UI.Screen.ShowSubtitle(GetText("Sub_LeaveVehicle"), 100);
                }
                else if (player.Position.DistanceTo(cinemaEnterCoord) < 2.0f)
                {
                    // The fade and waits block for about three seconds. A review ticker then
                    // stands in for the movie before the trip home.
                    GTA.UI.Screen.FadeOut(500);
                    Script.Wait(1000);
                    Script.Wait(2000);
                    GTA.UI.Screen.FadeIn(500);
                    GTA.UI.Notification.PostTicker(GetRandomText("Movie_Reviews", TextCategory.Dialogue), false, false);
                    StartReturnHome();
                }
            }
            else if (currentActivity == "Bicycle Ride")
            {
                // Setup is re-run on every call while bicycleRideActive is false.
                if (!bicycleRideActive)
                {
                    SetupBicycleRideSite();
                }

                // Any vehicle other than the two ride bikes counts as still being in the car.
                if (player.IsInVehicle() && player.CurrentVehicle != bicycleRideBike1 && player.CurrentVehicle != bicycleRideBike2)
                {
                    GTA.UI.Screen.ShowSubtitle("~y~Leave your car and get on the bicycle", 100);
                }
                else
                {
                    // Amanda takes bike 1 as driver; the player is expected to take bike 2.
                    if (amanda != null && amanda.Exists() && bicycleRideBike1 != null && bicycleRideBike1.Exists() && !amanda.IsInVehicle() && !amanda.IsEnteringVehicle)
                    {
                        amanda.Task.EnterVehicle(bicycleRideBike1, VehicleSeat.Driver, -1, 1.0f, EnterVehicleFlags.None);
                    }

                    if (!player.IsInVehicle())
                    {
                        GTA.UI.Screen.ShowSubtitle("~y~Get on the second bicycle", 100);
                    }

                    // The ride starts only when both riders are on their own bikes.
                    if (player.IsInVehicle() && player.CurrentVehicle == bicycleRideBike2 && amanda != null && amanda.Exists() && amanda.IsInVehicle() && amanda.CurrentVehicle == bicycleRideBike1)
                    {
                        StartBicycleRide();
                    }
                }
            }
            else if (currentActivity == "Workout")
            {
                // The marker is drawn again on each call while the player stands on site.
                GTA.World.DrawMarker(GTA.MarkerType.VerticalCylinder, workoutBlipPos, GTA.Math.Vector3.Zero, GTA.Math.Vector3.Zero, new GTA.Math.Vector3(1.5f, 1.5f, 1.0f), System.Drawing.Color.Yellow);
                if (player.IsInVehicle())
                {
                    GTA.UI.Screen.ShowSubtitle("~y~Leave your car and walk to the Gym", 100);
                }
                else if (player.Position.DistanceTo(workoutBlipPos) < 2.0f)
                {
                    // Starts only on foot within 2 m, because the vehicle check comes first.
                    StartWorkoutActivity();
                }
            }
            else if (currentActivity == "Yoga")
            {
                GTA.World.DrawMarker(GTA.MarkerType.VerticalCylinder, yogaBlipPos, GTA.Math.Vector3.Zero, GTA.Math.Vector3.Zero, new GTA.Math.Vector3(1.5f, 1.5f, 1.0f), System.Drawing.Color.Yellow);
                if (player.IsInVehicle())
                {
                    GTA.UI.Screen.ShowSubtitle("~y~Leave your car and walk to the Beach", 100);
                }
                else if (player.Position.DistanceTo(yogaBlipPos) < 2.0f)
                {
                    // Same on-foot, 2 m rule as the gym.
                    StartYogaActivity();
                }
            }
            else if (currentActivity == "Beach Party")
            {
                GTA.World.DrawMarker(GTA.MarkerType.VerticalCylinder, beachPartyWalkBlip, GTA.Math.Vector3.Zero, GTA.Math.Vector3.Zero, new GTA.Math.Vector3(1.5f, 1.5f, 1.0f), System.Drawing.Color.Yellow);
                if (player.IsInVehicle())
                {
                    GTA.UI.Screen.ShowSubtitle("~y~Leave your car and walk to the Beach", 100);
                }
                else if (player.Position.DistanceTo(beachPartyWalkBlip) < 2.0f)
                {
                    // The walk target here is beachPartyWalkBlip, not the parking blip used for
                    // driving.
                    StartBeachPartyActivity();
                }
            }
            else if (currentActivity == "Boat Ride")
            {
                if (player.IsInVehicle())
                {
                    GTA.UI.Screen.ShowSubtitle(GetText("Sub_ParkVehicle"), 100);
                }
                else if (!boatRideActive)
                {
                    // Boat Ride has no walk target; once on foot with no ride active, it starts at
                    // once.
                    StartBoatRide();
                }
            }
            else
            {
                if (player.IsInVehicle())
                {
                    GTA.UI.Screen.ShowSubtitle(GetText("Sub_ParkVehicle"), 100);
                }
                else
                {
                    // Picks a random remaining demand and removes it so it does not repeat. For
                    // example, Beach seeds four, and reaching this point with none left returns
                    // home instead.
                    if (availableDemands.Count > 0)
                    {
                        int index = new Random().Next(availableDemands.Count);
                        currentDemand = availableDemands[index];
                        availableDemands.RemoveAt(index);

                        SetupDemand(currentDemand);
                        activityStage = ActivityStage.DoingDemand;
                    }
                    else
                    {
                        StartReturnHome();
                    }
                }
            }
        }
        else if (activityStage == ActivityStage.DoingDemand)
        {
            // ProcessCurrentDemand handles all demand logic, including Long Drive.
            ProcessCurrentDemand();
        }
        else if (activityStage == ActivityStage.ReturnHome)
        {
            // Married players return to the Entrance location if it exists; otherwise to the house
            // blip, within 15 m.
            Vector3 targetForDist = (marriedToAmanda && amandaHomeLocations.ContainsKey(AmandaHomeLocation.Entrance)) ? amandaHomeLocations[AmandaHomeLocation.Entrance] : amandaHomeBlipPos;
            if (player.Position.DistanceTo(targetForDist) < 15.0f)
            {
                if (activityBlip != null)
                {
                    activityBlip.Delete();
                    activityBlip = null;
                }

                // Without Amanda there is no reward, but the pickup flags and stage are still
                // reset below.
                if (amanda != null && amanda.Exists())
                {
                    // Exit and three timed tickers block for about 5.8 seconds in total.
                    amanda.Task.LeaveVehicle(LeaveVehicleFlags.None);
                    Script.Wait(800);

                    GTA.UI.Notification.PostTicker(GetText("Date_End_1"), false, false);
                    Script.Wait(2000);
                    GTA.UI.Notification.PostTicker(GetText("Date_End_2"), false, false);
                    Script.Wait(2000);
                    GTA.UI.Notification.PostTicker(GetText("Date_End_3"), false, false);
                    Script.Wait(1000);

                    // Reward is 2 plus completed demands, capped at 5. For example, 1 demand gives
                    // 3, and 4 demands give 5. Each stat is then capped at 100.
                    int rewardAmount = 2 + demandsCompletedCount;
                    if (rewardAmount > 5) rewardAmount = 5;

                    statTrust = Math.Min(100, statTrust + rewardAmount);
                    statFun = Math.Min(100, statFun + rewardAmount);
                    statLove = Math.Min(100, statLove + rewardAmount);
                    UpdateRelationshipLabels();
                    // Fills the {LEFT} and {VALUE} placeholders in the gain message.
                    GTA.UI.Notification.PostTicker(GetText("Msg_RelationshipGain", TextCategory.Message).Replace("{LEFT}", GetText("Home_Amanda_Left", TextCategory.Dialogue)).Replace("{VALUE}", rewardAmount.ToString()), false, false);

                    SaveINI();

                    // The married home flow releases her from the group behind a fade before the
                    // home routine. Otherwise she walks off and vanishes.
                    if (marriedToAmanda && amandaHomeConfigured)
                    {
                        GTA.UI.Screen.FadeOut(500);
                        Script.Wait(800);
                        Function.Call(Hash.REMOVE_PED_FROM_GROUP, amanda.Handle);
                        ApplyAmandaHomeRoutine(true);
                        GTA.UI.Screen.FadeIn(500);
                    }
                    else
                    {
                        HandleFinalWalkAndVanish();
                    }
                }

                // Clears the pickup-location flags so the next activity spawns at the default
                // point.
                postHomeActivityPickupAtEntrance = false;
                postHomeRoomHangoutPickupAtDefault = false;
                activityStage = ActivityStage.None;
            }
        }
    }

    /// <summary>
    /// Gets Amanda out of her vehicle by escalating attempts: the normal leave task, waiting up to
    /// 5 s, warping out, a native leave call, and finally teleporting her beside the house blip.
    /// Each attempt runs only if she is still inside. Native failures are swallowed so later steps
    /// still run. The method blocks the script while it works.
    /// </summary>
    private void MakeAmandaLeaveVehicleForDropoff()
    {
        if (amanda == null || !amanda.Exists()) return;

        // She is released from the group and set to keep her task first, so group following does
        // not pull her back into the vehicle.
        try { Function.Call(Hash.REMOVE_PED_FROM_GROUP, amanda.Handle); } catch {}
        try { Function.Call(Hash.SET_PED_KEEP_TASK, amanda.Handle, true); } catch {}
        try { Function.Call(Hash.SET_PED_NEVER_LEAVES_GROUP, amanda.Handle, false); } catch {}

        if (amanda.IsInVehicle())
        {
            Vehicle vehicle = null;
            // The vehicle is read before the exit starts, so later attempts can still refer to it.
            try { vehicle = amanda.CurrentVehicle; } catch {}

            try
            {
                if (vehicle != null && vehicle.Exists()) amanda.Task.LeaveVehicle(vehicle, LeaveVehicleFlags.None);
                else amanda.Task.LeaveVehicle(LeaveVehicleFlags.None);
            }
            catch
            {
                try { amanda.Task.LeaveVehicle(LeaveVehicleFlags.None); } catch {}
            }

            // Polls every 100 ms until she is out, the ped is gone, or 5 s pass.
            int exitTimeout = Game.GameTime + 5000;
            while (amanda != null && amanda.Exists() && amanda.IsInVehicle() && Game.GameTime < exitTimeout)
            {
                Script.Wait(100);
            }

            if (amanda != null && amanda.Exists() && amanda.IsInVehicle())
            {
                try { if (vehicle != null && vehicle.Exists()) amanda.Task.WarpOutOfVehicle(vehicle); } catch {}
                Script.Wait(250);
            }

            if (amanda != null && amanda.Exists() && amanda.IsInVehicle())
            {
                if (vehicle != null && vehicle.Exists())
                {
                    // Native leave call on the same vehicle with an explicit flag value, used only
                    // if the warp did not work.
                    Function.Call(Hash.TASK_LEAVE_VEHICLE, amanda.Handle, vehicle.Handle, 4160);
                    Script.Wait(1000);
                }
            }

            if (amanda != null && amanda.Exists() && amanda.IsInVehicle())
            {
                // Last resort: places her at a fixed offset from the house blip.
                Vector3 safeExit = amandaHomeBlipPos + new Vector3(2.0f, 1.2f, 0.0f);
                Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, amanda.Handle, safeExit.X, safeExit.Y, safeExit.Z, false, false, false);
                Script.Wait(250);
            }
        }

        if (amanda != null && amanda.Exists())
        {
            // Clears any leftover exit task and sets a fixed heading once she is out.
            Function.Call(Hash.CLEAR_PED_TASKS, amanda.Handle);
            Function.Call(Hash.SET_ENTITY_HEADING, amanda.Handle, 125.0f);
        }

        Script.Wait(500);
    }

    /// <summary>
    /// Returns false for a null or missing entity, or if the native call throws.
    /// </summary>
    private bool IsEntityOnScreen(Entity entity)
    {
        if (entity == null || !entity.Exists()) return false;
        try { return Function.Call<bool>(Hash.IS_ENTITY_ON_SCREEN, entity.Handle); }
        catch { return false; }
    }

    /// <summary>
    /// Returns true when the point lies within a cone around the gameplay camera's forward
    /// direction. A dot product above 0.86 means within about 30.7° of straight ahead. Walls and
    /// other occlusion are not checked.
    /// </summary>
    private bool IsPositionInGameplayView(Vector3 position)
    {
        try
        {
            Vector3 camPos = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_COORD);
            // Rotation order 2 is passed to the native.
            Vector3 camRot = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT, 2);

            Vector3 diff = position - camPos;
            float dist = (float)Math.Sqrt(diff.X * diff.X + diff.Y * diff.Y + diff.Z * diff.Z);
            // A point almost at the camera counts as in view; this also avoids dividing by a
            // near-zero length.
            if (dist < 0.01f) return true;
            diff = new Vector3(diff.X / dist, diff.Y / dist, diff.Z / dist);

            Vector3 camDir = RotationToDirection(camRot);
            float dotProduct = camDir.X * diff.X + camDir.Y * diff.Y + camDir.Z * diff.Z;
            return dotProduct > 0.86f;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Turns degree rotations into a unit forward vector from pitch (X) and yaw (Z); roll is
    /// ignored. For example, (0,0,0) gives (0,1,0), and yaw 90 gives (-1,0,0).
    /// </summary>
    private Vector3 RotationToDirection(Vector3 rotation)
    {
        float z = rotation.Z * (float)Math.PI / 180.0f;
        float x = rotation.X * (float)Math.PI / 180.0f;
        float cosPitch = (float)Math.Cos(x);
        return new Vector3(-(float)Math.Sin(z) * cosPitch, (float)Math.Cos(z) * cosPitch, (float)Math.Sin(x));
    }

    /// <summary>
    /// Ends a late pickup. It deletes the blips and the ped, takes 2 from each stat, clears all
    /// activity and demand state, then texts Amanda's complaint and saves.
    /// </summary>
    private void CancelActivityForLatePickup()
    {
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
        if (amandaMarkerBlip != null) { amandaMarkerBlip.Delete(); amandaMarkerBlip = null; }
        if (amanda != null && amanda.Exists()) { amanda.Delete(); amanda = null; }

        statTrust -= 2; statFun -= 2; statLove -= 2;
        UpdateRelationshipLabels();

        // Clearing pendingInviteActivity as well stops the cancelled invite from being accepted
        // again.
        currentActivity = "";
        pendingInviteActivity = "";
        demandEndTime = 0;
        demandSetupDone = false;
        demandsCompletedCount = 0;
        availableDemands.Clear();
        activityStage = ActivityStage.None;

        ShowAmandaMessageReceived(GetText("Activity_PickupLate", TextCategory.Message));
        Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");
        GTA.UI.Notification.PostTicker(GetText("Msg_RelationshipDecreased2", TextCategory.Message), false, false);
        SaveINI();
    }
}
