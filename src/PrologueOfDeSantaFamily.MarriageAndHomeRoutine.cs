/*
 * Runs three per-tick flows around Amanda: a staged marriage mission that takes the player from
 * choosing an outfit and a car through pickup, a drive, an observatory ceremony and the drive
 * home; a move-in chain started by StartAmandaMoveIn; and a time-of-day home routine that poses,
 * dresses and animates her, with a proximity prompt to join it. The mission and the move-in are
 * stage enums advanced by checks made each tick, with subtitles redrawn every tick and deadlines
 * compared against Game.GameTime. They share the amanda ped, marriageCar, the blip fields and the
 * save file. The mission sets marriedToAmanda and the move-in sets amandaMovedIntoHome, and the
 * routine and its interaction run only once both are set and the other stage enums are None.
 * Script.Wait calls inside stages pause the whole script, so fades and dialogue finish before the
 * next step runs.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

public partial class PrologueOfDeSantaFamily : Script
{
    // =========================================================
    // Marriage and wedding system
    // =========================================================
    private void ProcessMarriageMission()
    {
        // The success post-effect started at the end of the mission is stopped here on a later
        // tick, once its 5000 ms window has passed. Zero means no effect is pending. The check
        // sits before the stage test, so it still runs after the mission has been cleaned up.
        if (
            marriageSuccessEffectEndTime > 0
            && Game.GameTime > marriageSuccessEffectEndTime
        )
        {
            Function.Call(
                Hash.ANIMPOSTFX_STOP,
                "SuccessMichael"
            );
            marriageSuccessEffectEndTime = 0;
        }

        // With no active stage, the rest of the method is skipped, so the effect timer above is
        // the only work done between missions.
        if (marriageStage == MarriageStage.None)
            return;

        Ped player = Game.Player.Character;

        if (player == null || !player.Exists())
            return;

        // Persistence is re-marked on every tick of every stage, so the game does not clean up the
        // chosen car while later stages still refer to it.
        if (marriageCar != null && marriageCar.Exists())
        {
            marriageCar.IsPersistent = true;
        }

        // -------------------------
        // Marriage scripted stages
        // -------------------------
        if (marriageStage == MarriageStage.ChooseOutfit)
        {
            // Subtitles last 100 ms and are redrawn each tick, so a prompt stays visible only
            // while its stage is current. Accept moves on to the car stage, and reject ends the
            // whole mission through CancelMarriageMission.
            Screen.ShowSubtitle(
                GetText("Sub_MarriageChooseOutfit", TextCategory.Instruction),
                100
            );

            if (IsAcceptPressed())
            {
                marriageStage = MarriageStage.ChooseCar;

                Audio.PlaySoundFrontendAndForget(
                    "SELECT",
                    "HUD_FRONTEND_DEFAULT_SOUNDSET",
                    true
                );
            }
            else if (IsRejectPressed())
                CancelMarriageMission();
        }
        else if (marriageStage == MarriageStage.ChooseCar)
        {
            Screen.ShowSubtitle(
                GetText("Sub_MarriageChooseCar", TextCategory.Instruction),
                100
            );

            // Track the car the player is currently sitting in before
            // expecting them to make a selection.
            if (player.IsInVehicle())
            {
                // A car sat in before is released, so only the one sat in now stays persistent.
                if (marriageCar != null && marriageCar.Exists() && marriageCar != player.CurrentVehicle) marriageCar.IsPersistent = false;
                // marriageCar follows whatever vehicle the player sits in during this stage. The
                // car occupied when accept is pressed becomes the wedding car.
                marriageCar = player.CurrentVehicle;

                if (marriageCar != null && marriageCar.Exists())
                {
                    marriageCar.IsPersistent = true;

                    // The car is left unlocked so Amanda can board it during the Pickup and
                    // ReturnToCar stages.
                    marriageCar.LockStatus = VehicleLockStatus.Unlocked;
                }
            }

            // Accept only counts while the player is seated. Pressing it on foot does nothing, and
            // the prompt stays up.
            if (IsAcceptPressed() && player.IsInVehicle())
            {
                marriageCar = player.CurrentVehicle;
                marriageCar.IsPersistent = true;

                marriageStage = MarriageStage.ConfirmCall;

                Audio.PlaySoundFrontendAndForget(
                    "SELECT",
                    "HUD_FRONTEND_DEFAULT_SOUNDSET",
                    true
                );
            }
            else if (IsRejectPressed())
                CancelMarriageMission();
        }
        else if (marriageStage == MarriageStage.ConfirmCall)
        {
            KeepMarriageCarBlipIfNeeded();

            // From here on, each driving stage holds progress while the player is outside
            // marriageCar and shows the return prompt instead. IsPlayerInMarriageCar compares
            // against the stored car, so sitting in any other vehicle does not count.
            if (!IsPlayerInMarriageCar(player))
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_MarriageReturnCar",
                        TextCategory.Instruction
                    ),
                    100
                );
            }
            else
            {
                Screen.ShowSubtitle(
                    GetText("Sub_MarriageCallAmanda", TextCategory.Instruction),
                    100
                );

                if (IsAcceptPressed())
                {
                    int hour = Function.Call<int>(
                        Hash.GET_CLOCK_HOURS
                    );

                    // Calls between 20:00 and 05:59 are refused. For example, hour 22 or hour 3
                    // gives a night rejection line and cancels the mission, while hours 6 through
                    // 19 send the call.
                    if (hour >= 20 || hour < 6)
                    {
                        ShowAmandaMessageReceived(
                            GetRandomMarriageLine("Marriage_NightReject")
                        );

                        Audio.PlaySoundFrontendAndForget(
                            "SMS_RECEIVED_OS",
                            "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET",
                            true
                        );

                        CancelMarriageMission();
                    }
                    else
                    {
                        ShowAmandaMessageSent(
                            GetText(
                                "Marriage_Call_Michael",
                                TextCategory.Message
                            )
                        );

                        // The reply is due 3000 ms of game time later, and WaitingForReply polls
                        // this deadline on every tick.
                        marriageTimer = Game.GameTime + 3000;

                        marriageStage = MarriageStage.WaitingForReply;
                    }
                }
                else if (IsRejectPressed())
                    CancelMarriageMission();
            }
        }
        else if (marriageStage == MarriageStage.WaitingForReply)
        {
            Screen.ShowSubtitle(
                GetText("Sub_Wait", TextCategory.Instruction),
                100
            );

            // The >= test fires the reply on the first tick at or past the deadline. The house
            // blip set here uses the same amandaHomeBlipPos that the next stage measures distance
            // against.
            if (Game.GameTime >= marriageTimer)
            {
                ShowAmandaMessageReceived(
                    GetRandomMarriageLine("Marriage_Call_AmandaReply")
                );

                Audio.PlaySoundFrontendAndForget(
                    "SMS_RECEIVED_OS",
                    "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET",
                    true
                );

                SetMarriageBlip(
                    amandaHomeBlipPos,
                    "Amanda House",
                    true,
                    (BlipColor)8
                );

                marriageStage = MarriageStage.GoingToPickup;
            }
        }
        else if (marriageStage == MarriageStage.GoingToPickup)
        {
            KeepMarriageCarBlipIfNeeded();

            if (!IsPlayerInMarriageCar(player))
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_MarriageReturnCar",
                        TextCategory.Instruction
                    ),
                    100
                );
            }
            else if (player.Position.DistanceTo(amandaHomeBlipPos) < 20.0f)
            {
                // Within 20 m, and only while in the wedding car, the screen fades out. The 800 ms
                // wait pauses the script so the 500 ms fade completes before Amanda is spawned.
                ClearMarriageBlip();

                Screen.FadeOut(500);
                Script.Wait(800);

                // Amanda is created while the screen is black, then the fade-in reveals her
                // already in place.
                SpawnAmandaForActivity(true);

                Screen.FadeIn(500);

                marriageStage = MarriageStage.Pickup;
            }
        }
        else if (marriageStage == MarriageStage.Pickup)
        {
            KeepMarriageCarBlipIfNeeded();

            if (!IsPlayerInMarriageCar(player))
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_MarriageReturnCar",
                        TextCategory.Instruction
                    ),
                    100
                );
            }
            else
            {
                // The enter task is issued only when she is neither in a vehicle nor already
                // entering one, so it is not restarted on every tick while she walks to the car.
                if (
                    amanda != null
                    && amanda.Exists()
                    && !amanda.IsInVehicle()
                    && !amanda.IsEnteringVehicle
                )
                {
                    // The front passenger seat is preferred. If it is occupied, she is sent to any
                    // free seat instead.
                    if (marriageCar.IsSeatFree(VehicleSeat.Passenger))
                        amanda.Task.EnterVehicle(
                            marriageCar,
                            VehicleSeat.Passenger,
                            -1,
                            1.0f,
                            EnterVehicleFlags.None
                        );
                    else
                        amanda.Task.EnterVehicle(
                            marriageCar,
                            VehicleSeat.Any,
                            -1,
                            1.0f,
                            EnterVehicleFlags.None
                        );
                }

                // Progress needs her inside this exact car, not merely any vehicle. Until then,
                // this stage repeats each tick and keeps re-checking her boarding.
                if (
                    amanda != null
                    && amanda.Exists()
                    && amanda.IsInVehicle()
                    && amanda.CurrentVehicle == marriageCar
                )
                {
                    // The 700 ms wait lets her settle in the seat before the dialogue starts. The
                    // next stage begins only after the dialogue call returns.
                    Script.Wait(700);

                    PlayDialogueSequence(
                        GetMarriageDialogueSet("Marriage_DriveQuestion"),
                        2600
                    );

                    SetMarriageBlip(
                        marriageDriveDestination,
                        "Amazing Place",
                        true,
                        BlipColor.Yellow
                    );

                    marriageStage = MarriageStage.GoingToDestination;
                }
            }
        }
        else if (marriageStage == MarriageStage.GoingToDestination)
        {
            KeepMarriageCarBlipIfNeeded();
            if (!IsPlayerInMarriageCar(player))
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_MarriageReturnCar",
                        TextCategory.Instruction
                    ),
                    100
                );
            }
            else if (
                player.Position.DistanceTo(marriageDriveDestination) < 25.0f
            )
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_ParkVehicle",
                        TextCategory.Instruction
                    ),
                    100
                );

                // Parking is detected by a speed under 1.5 within 25 m of the destination. The
                // blip is cleared only at that point, so it stays visible while the player is
                // still approaching.
                if (marriageCar.Speed < 1.5f)
                {
                    marriageStage = MarriageStage.ParkAtDestination;
                    ClearMarriageBlip();
                }
            }
        }
        else if (marriageStage == MarriageStage.ParkAtDestination)
        {
            // This stage tests for any vehicle, not the wedding car specifically, so the player
            // must be on foot for the walk to begin.
            if (player.IsInVehicle())
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_LeaveVehicle",
                        TextCategory.Instruction
                    ),
                    100
                );
            }
            else
            {
                // Amanda is made to exit only if she is still in a vehicle. She is then set to
                // stay close as a companion for the walk to the observatory.
                if (
                    amanda != null
                    && amanda.Exists()
                    && amanda.IsInVehicle()
                )
                    MakeAmandaLeaveVehicleForDropoff();

                if (amanda != null && amanda.Exists())
                {
                    MakeAmandaCloseCompanion(true);
                }
                Script.Wait(700);

                PlayDialogueSequence(
                    GetMarriageDialogueSet("Marriage_ArrivalSurprise"),
                    2600
                );

                // Start scripted observatory route
                SetMarriageBlip(
                    marriageObservatoryCoord,
                    "Observatory",
                    true,
                    BlipColor.Yellow
                );

                marriageStage = MarriageStage.WalkToObservatory;
            }
        }
        else if (marriageStage == MarriageStage.WalkToObservatory)
        {
            Screen.ShowSubtitle(
                GetText(
                    "Sub_MarriageGoObservatory",
                    TextCategory.Instruction
                ),
                100
            );

            // The ceremony triggers within 3 m of the observatory point.
            // RunMarriageProposalAndCeremony runs to completion before the stage changes.
            if (player.Position.DistanceTo(marriageObservatoryCoord) < 3.0f)
            {
                ClearMarriageBlip();

                RunMarriageProposalAndCeremony();

                marriageStage = MarriageStage.ReturnToCar;
                // The blip points at the car's current position if the car still exists. Otherwise
                // it falls back to the drive destination, where the car was parked.
                SetMarriageBlip(
                    (marriageCar != null && marriageCar.Exists()) ? marriageCar.Position : marriageDriveDestination,
                    "Wedding Car",
                    true,
                    BlipColor.Yellow
                );
            }
        }
        else if (marriageStage == MarriageStage.ReturnToCar)
        {
            KeepMarriageCarBlipIfNeeded();

            Screen.ShowSubtitle(
                GetText(
                    "Sub_MarriageReturnCar",
                    TextCategory.Instruction
                ),
                100
            );

            // The boarding logic here repeats the Pickup stage. Both the seat preference and the
            // exact-car check apply again before the route home is set.
            if (IsPlayerInMarriageCar(player))
            {
                if (
                    amanda != null
                    && amanda.Exists()
                    && !amanda.IsInVehicle()
                    && !amanda.IsEnteringVehicle
                )
                {
                    if (marriageCar.IsSeatFree(VehicleSeat.Passenger))
                        amanda.Task.EnterVehicle(
                            marriageCar,
                            VehicleSeat.Passenger,
                            -1,
                            1.0f,
                            EnterVehicleFlags.None
                        );
                    else
                        amanda.Task.EnterVehicle(
                            marriageCar,
                            VehicleSeat.Any,
                            -1,
                            1.0f,
                            EnterVehicleFlags.None
                        );
                }

                if (
                    amanda != null
                    && amanda.Exists()
                    && amanda.IsInVehicle()
                    && amanda.CurrentVehicle == marriageCar
                )
                {
                    SetMarriageBlip(
                        amandaHomeBlipPos,
                        "Amanda House",
                        true,
                        BlipColor.Yellow
                    );

                    marriageStage = MarriageStage.ReturnHome;
                }
            }
        }
        else if (marriageStage == MarriageStage.ReturnHome)
        {
            // In this stage the car blip helper is called only while the player is outside the
            // car, unlike the earlier stages, which call it every tick.
            if (!IsPlayerInMarriageCar(player))
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_MarriageReturnCar",
                        TextCategory.Instruction
                    ),
                    100
                );
                KeepMarriageCarBlipIfNeeded();
            }
            else if (player.Position.DistanceTo(amandaHomeBlipPos) < 15.0f)
            {
                // Within 15 m of her house, in the car, the whole ending runs in one tick:
                // drop-off, dialogue, final walk, rewards, saving and cleanup.
                ClearMarriageBlip();

                // Here the drop-off call is made whenever she exists, without the in-vehicle check
                // used at the destination.
                if (amanda != null && amanda.Exists())
                    MakeAmandaLeaveVehicleForDropoff();

                PlayDialogueSequence(
                    GetMarriageDialogueSet("Marriage_DropHome"),
                    2600
                );

                HandleFinalWalkAndVanish();

                // Play success sound
                Audio.PlaySoundFrontendAndForget(
                    "PROPERTY_PURCHASE",
                    "HUD_AWARDS",
                    true
                );

                // Display ticker and screen messages
                Notification.PostTicker(
                    GetText("Msg_MarriageSuccess", TextCategory.Message),
                    false,
                    false
                );
                Screen.ShowSubtitle(
                    GetText("Sub_MarriageSuccess", TextCategory.Instruction),
                    5000
                );

                // Native success flash effect
                Function.Call(
                    Hash.ANIMPOSTFX_PLAY,
                    "SuccessMichael",
                    5000,
                    false
                );
                // Records when the post-effect should end. The check at the top of this method
                // stops it once 5000 ms have passed.
                marriageSuccessEffectEndTime = Game.GameTime + 5000;

                // marriedToAmanda is set before RebuildMenuPool and SaveINI, so both the rebuilt
                // menus and the saved file reflect the marriage.
                marriedToAmanda = true;
                RebuildMenuPool();

                SaveINI();

                // Cleanup comes last, after the married flag has been saved. It returns the
                // mission stage to None, which lets the home routine gates pass.
                CleanupMarriageMission(false);
            }
        }
    }

    /// <summary>
    /// Returns false when the player or the car is null or gone. A destroyed wedding car therefore
    /// counts the same as being on foot, and the current stage keeps showing the return prompt.
    /// </summary>
    private bool IsPlayerInMarriageCar(Ped player)
    {
        return player != null
            && player.Exists()
            && player.IsInVehicle()
            && marriageCar != null
            && marriageCar.Exists()
            && player.CurrentVehicle == marriageCar;
    }


    /// <summary>
    /// Starts the move-in chain: it closes the menus, sends the message and sets a 3000 ms reply
    /// deadline. ProcessAmandaHomeMoveIn then advances the chain on each tick.
    /// </summary>
    private void StartAmandaMoveIn()
    {
        _menuPool.CloseAllMenus();

        ShowAmandaMessageSent(
            "Michael: It is time to bring you home."
        );

        amandaHomeTimer = Game.GameTime + 3000;
        amandaHomeStage = AmandaHomeStage.WaitingForReply;
    }

    /// <summary>
    /// The move-in state machine. Unlike the marriage mission, it accepts whatever vehicle the
    /// player is in and keeps no stored car.
    /// </summary>
    private void ProcessAmandaHomeMoveIn()
    {
        if (amandaHomeStage == AmandaHomeStage.None)
            return;

        Ped player = Game.Player.Character;

        if (player == null || !player.Exists())
            return;

        if (amandaHomeStage == AmandaHomeStage.WaitingForReply)
        {
            Screen.ShowSubtitle(
                "~y~Wait for Amanda's reply",
                100
            );

            if (Game.GameTime >= amandaHomeTimer)
            {
                ShowAmandaMessageReceived(
                    "Amanda: I am ready. Come pick me up."
                );

                Audio.PlaySoundFrontendAndForget(
                    "SMS_RECEIVED_OS",
                    "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET",
                    true
                );

                SetAmandaHomeMoveBlip(
                    amandaHomeBlipPos,
                    "Amanda House",
                    true
                );

                amandaHomeStage =
                    AmandaHomeStage.GoingToPickup;
            }
        }
        else if (amandaHomeStage == AmandaHomeStage.GoingToPickup)
        {
            // Pickup triggers on distance alone, whether the player is in a vehicle or not. The
            // get-in-vehicle prompt appears only while the player is outside 20 m and on foot.
            if (player.Position.DistanceTo(amandaHomeBlipPos) < 20.0f)
            {
                ClearAmandaHomeMoveBlip();

                Screen.FadeOut(500);
                Script.Wait(800);

                SpawnAmandaForActivity(true);

                Screen.FadeIn(500);

                amandaHomeStage = AmandaHomeStage.Pickup;
            }
            else if (!player.IsInVehicle())
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_GetInVehicle",
                        TextCategory.Instruction
                    ),
                    100
                );
            }
        }
        else if (amandaHomeStage == AmandaHomeStage.Pickup)
        {
            // playerVeh is re-read on every tick, so switching vehicles mid-stage sends Amanda to
            // the new one. On foot, the stage only prompts and returns.
            Vehicle playerVeh = player.CurrentVehicle;

            if (playerVeh == null || !playerVeh.Exists())
            {
                Screen.ShowSubtitle(
                    GetText(
                        "Sub_GetInVehicle",
                        TextCategory.Instruction
                    ),
                    100
                );
                return;
            }

            if (
                amanda != null
                && amanda.Exists()
                && !amanda.IsInVehicle()
                && !amanda.IsEnteringVehicle
            )
            {
                if (
                    playerVeh.IsSeatFree(
                        VehicleSeat.Passenger
                    )
                )
                    amanda.Task.EnterVehicle(
                        playerVeh,
                        VehicleSeat.Passenger,
                        -1,
                        1.0f,
                        EnterVehicleFlags.None
                    );
                else
                    amanda.Task.EnterVehicle(
                        playerVeh,
                        VehicleSeat.Any,
                        -1,
                        1.0f,
                        EnterVehicleFlags.None
                    );
            }

            // Once she is seated in the player's current vehicle, the dialogue plays and the route
            // switches to the configured home entrance.
            if (
                amanda != null
                && amanda.Exists()
                && amanda.IsInVehicle()
                && amanda.CurrentVehicle == playerVeh
            )
            {
                PlayDialogueSequence(
                    new string[]
                    {
                        "Amanda: I still cannot believe I am moving in.",
                        "Michael: Believe it. I want you there with me.",
                        "Amanda: Then drive carefully, husband."
                    },
                    2600
                );

                SetAmandaHomeMoveBlip(
                    amandaHomeLocations[
                        AmandaHomeLocation.Entrance
                    ],
                    "Home Entrance",
                    true
                );

                amandaHomeStage = AmandaHomeStage.GoingHome;
            }
        }
        else if (amandaHomeStage == AmandaHomeStage.GoingHome)
        {
            // Within 18 m of the entrance the player must leave the vehicle. Amanda is then
            // unloaded and kept close on each tick, and the stage advances once the player is
            // within 3 m of the entrance.
            if (
                player.Position.DistanceTo(
                    amandaHomeLocations[
                        AmandaHomeLocation.Entrance
                    ]
                ) < 18.0f
            )
            {
                if (player.IsInVehicle())
                {
                    Screen.ShowSubtitle(
                        GetText(
                            "Sub_LeaveVehicle",
                            TextCategory.Instruction
                        ),
                        100
                    );
                }
                else
                {
                    Screen.ShowSubtitle(
                        "~y~Go to the entrance with Amanda",
                        100
                    );

                    if (
                        amanda != null
                        && amanda.Exists()
                        && amanda.IsInVehicle()
                    )
                        MakeAmandaLeaveVehicleForDropoff();

                    if (
                        amanda != null
                        && amanda.Exists()
                    )
                        MakeAmandaCloseCompanion(true);

                    if (
                        player.Position.DistanceTo(
                            amandaHomeLocations[
                                AmandaHomeLocation.Entrance
                            ]
                        ) < 3.0f
                    )
                    {
                        amandaHomeStage =
                            AmandaHomeStage.EnteringHome;
                    }
                }
            }
        }
        else if (amandaHomeStage == AmandaHomeStage.EnteringHome)
        {
            // EnteringHome completes in a single tick: dialogue, fade out, state updates, saving,
            // first routine placement and fade in.
            ClearAmandaHomeMoveBlip();

            PlayDialogueSequence(
                new string[]
                {
                    "Amanda: This is really our home now?",
                    "Michael: Our home. Your place in it is already set.",
                    "Amanda: Okay. Show me where everything is."
                },
                2600
            );

            Screen.FadeOut(800);
            Script.Wait(1000);

            // Setting this flag, together with marriedToAmanda, opens the ProcessAmandaHomeRoutine
            // and interaction gates from the next tick on.
            amandaMovedIntoHome = true;

            Notification.PostTicker(
                "~g~New Chapter: Marriage Progression Started!",
                false,
                false
            );

            amandaHomeStage =
                AmandaHomeStage.None;

            // The value -1 matches no slot, so the routine treats itself as not yet placed and the
            // next evaluation positions her.
            lastAmandaRoutineSlot = -1;

            // The three relationship stats start again from zero for the new chapter. They are
            // saved along with the moved-in flag in the SaveINI call below.
            statTrust = 0;
            statFun = 0;
            statLove = 0;

            SaveINI();
            RebuildMenuPool();

            // Passing force as true skips the visibility check, so she is placed for the current
            // hour while the screen is still black.
            ApplyAmandaHomeRoutine(true);

            Screen.FadeIn(800);
        }
    }

    /// <summary>
    /// Only one move-in blip exists at a time; the previous one is deleted before a new yellow blip
    /// is created.
    /// </summary>
    private void SetAmandaHomeMoveBlip(
        Vector3 pos,
        string name,
        bool route
    )
    {
        ClearAmandaHomeMoveBlip();

        amandaHomeMoveBlip = World.CreateBlip(pos);
        amandaHomeMoveBlip.Color = BlipColor.Yellow;
        amandaHomeMoveBlip.Name = name;
        amandaHomeMoveBlip.ShowRoute = route;
    }

    private void ClearAmandaHomeMoveBlip()
    {
        if (amandaHomeMoveBlip != null)
        {
            // Errors from deleting the blip are swallowed, so the field is always reset to null.
            try
            {
                amandaHomeMoveBlip.Delete();
            }
            catch
            {
            }

            amandaHomeMoveBlip = null;
        }
    }

    /// <summary>
    /// Per-tick gate for the home routine. It requires the married, configured and moved-in flags,
    /// every location set, and every other stage enum at None.
    /// </summary>
    private void ProcessAmandaHomeRoutine()
    {
        if (
            !marriedToAmanda
            || !amandaHomeConfigured
            || !amandaMovedIntoHome
            || !AreAllAmandaHomeLocationsSet()
        )
            return;

        if (amandaHomeStage != AmandaHomeStage.None)
            return;

        if (marriageStage != MarriageStage.None)
            return;
        if (activityStage != ActivityStage.None)
            return;

        if (sneakStage != SneakStage.None)
            return;

        // nextAmandaRoutineCheckAt throttles the routine to one evaluation every 5000 ms of game
        // time.
        if (Game.GameTime < nextAmandaRoutineCheckAt)
            return;

        // The next check is set 5000 ms ahead before applying, so a postponed move is retried
        // after 5000 ms rather than on every tick.
        nextAmandaRoutineCheckAt = Game.GameTime + 5000;

        ApplyAmandaHomeRoutine(false);
    }

    /// <summary>
    /// Places Amanda for the current time slot. When the slot is unchanged and force is false, it
    /// only advances the dance. On a slot change it resets timers, the prop and tasks, then sets
    /// her pose, clothes and animation.
    /// </summary>
    private void ApplyAmandaHomeRoutine(bool force)
    {
        EnsureAmandaForHomeRoutine();

        if (amanda == null || !amanda.Exists())
            return;

        int slot = GetAmandaRoutineSlot();

        // An unchanged slot keeps her current animation untouched, apart from the dance rotation
        // during slot 5.
        if (!force && slot == lastAmandaRoutineSlot)
        {
            ProcessAmandaDanceRoutine(
                slot
            );

            return;
        }

        AmandaHomeLocation location =
            GetRoutineLocation(
                slot
            );

        // If the slot's location is not configured, nothing changes. lastAmandaRoutineSlot stays
        // as it was, so a later check retries.
        if (!amandaHomeLocations.ContainsKey(location))
            return;

        Vector3 target =
            amandaHomeLocations[
                location
            ];

        // While she or the target spot is in view, the move is postponed so the teleport is never
        // seen. The slot is not recorded, so the next 5-second check tries again.
        if (!force && !CanMoveAmandaForRoutine(target))
            return;

        // The old slot is kept to detect the sleep-to-yoga transition further down.
        int oldSlot = lastAmandaRoutineSlot;

        lastAmandaRoutineSlot = slot;

        amandaRoutineSlotStartedAt = Game.GameTime;

        // Clears any dance deadline left from an earlier slot. Slot 5 sets a fresh deadline when
        // its first dance starts.
        nextAmandaDanceChangeAt = 0;

        ClearAmandaRoutineProp();

        // Only a waking slot revives her. If she is dead when the sleep slot is applied, she is
        // left as is.
        if (slot != 0 && amanda.IsDead)
        {
            Function.Call(
                Hash.RESURRECT_PED,
                amanda.Handle
            );

            amanda.Health = 200;
        }

        // Tasks are cleared immediately so the pose and animation below are not overridden by an
        // earlier task.
        Function.Call(
            Hash.CLEAR_PED_TASKS_IMMEDIATELY,
            amanda.Handle
        );

        Function.Call(
            (Hash)0xED74007FFB146BC2,
            amanda.Handle
        );

        Vector3 routineRotation;

        // A location with no stored rotation is posed with a zero rotation.
        if (
            !amandaHomeRotations.TryGetValue(
                location,
                out routineRotation
            )
        )
            routineRotation = Vector3.Zero;

        SetEntityPose(
            amanda,
            target,
            routineRotation
        );

        amanda.IsPersistent = true;
        amanda.BlockPermanentEvents = true;

        ApplyAmandaRoutineClothes(
            slot
        );

        // Moving from sleep to yoga holds the script for 3000 ms after posing and before the yoga
        // animation. This blocks every other flow for that time.
        if (oldSlot == 0 && slot == 1)
        {
            Script.Wait(
                3000
            );
        }

        PlayAmandaRoutineAnimation(
            slot
        );
    }

    /// <summary>
    /// Spawns Amanda if she is missing, then marks her persistent and blocks her permanent events.
    /// EnforceAmandaCarDisabled runs on every call, whether or not she exists.
    /// </summary>
    private void EnsureAmandaForHomeRoutine()
    {
        if (amanda == null || !amanda.Exists())
        {
            SpawnAmandaForActivity(
                false
            );
        }

        if (amanda != null && amanda.Exists())
        {
            amanda.IsPersistent = true;
            amanda.BlockPermanentEvents = true;
            amanda.KeepTaskWhenMarkedAsNoLongerNeeded = true;
        }

        EnforceAmandaCarDisabled();
    }

    /// <summary>
    /// Maps the game hour to a slot: 21 to 4 gives 0, 5 to 6 gives 1, 7 gives 2, 8 to 11 gives 3,
    /// 12 to 14 gives 4, 15 to 17 gives 5, and 18 to 20 gives 6. For example, hour 13 fails each
    /// earlier test and returns 4 at the under-15 check.
    /// </summary>
    private int GetAmandaRoutineSlot()
    {
        int hour =
            Function.Call<int>(
                Hash.GET_CLOCK_HOURS
            );

        if (hour >= 21 || hour < 5)
            return 0;

        if (hour < 7)
            return 1;

        if (hour < 8)
            return 2;

        if (hour < 12)
            return 3;

        if (hour < 15)
            return 4;

        if (hour < 18)
            return 5;

        return 6;
    }

    /// <summary>
    /// Any slot outside 0 to 5 returns Sunbath, which is the location for slot 6.
    /// </summary>
    private AmandaHomeLocation GetRoutineLocation(
        int slot
    )
    {
        if (slot == 0)
            return AmandaHomeLocation.Sleep;

        if (slot == 1)
            return AmandaHomeLocation.Yoga;

        if (slot == 2)
            return AmandaHomeLocation.Kitchen;

        if (slot == 3)
            return AmandaHomeLocation.TV;

        if (slot == 4)
            return AmandaHomeLocation.PhoneCall;

        if (slot == 5)
            return AmandaHomeLocation.DancePractice;

        return AmandaHomeLocation.Sunbath;
    }

    /// <summary>
    /// Returns true when the player or Amanda is missing, so the move is not held up. Otherwise it
    /// returns true only when Amanda is off screen and the target lies outside the gameplay view.
    /// </summary>
    private bool CanMoveAmandaForRoutine(
        Vector3 targetPosition
    )
    {
        Ped player = Game.Player.Character;

        if (
            player == null
            || !player.Exists()
            || amanda == null
            || !amanda.Exists()
        )
            return true;

        return
            !IsEntityOnScreen(amanda)
            && !IsPositionInGameplayView(
                targetPosition
            );
    }

    /// <summary>
    /// Each slot sets IsInvincible to true before its animation. Sleep also restores health to 200.
    /// </summary>
    private void PlayAmandaRoutineAnimation(
        int slot
    )
    {
        if (amanda == null || !amanda.Exists())
            return;

        if (slot == 0)
        {
            amanda.IsInvincible = true;
            amanda.Health = 200;
            PlayRoomAnim(
                amanda,
                "timetable@tracy@sleep@",
                "idle_c"
            );
            amanda.IsInvincible = true;
            amanda.Health = 200;
            PlayRoomAnim(
                amanda,
                "timetable@tracy@sleep@",
                "idle_c"
            );
        }
        else if (slot == 1)
        {
            amanda.IsInvincible = true;
            PlayRoomAnim(
                amanda,
                "amb@world_human_yoga@female@base",
                "base_a"
            );
        }
        else if (slot == 2)
        {
            amanda.IsInvincible = true;
            // The kitchen slot splits by minute: the first half hour eats with a donut prop, and
            // the second drinks coffee. The choice is made when the slot is applied and is not
            // revisited until the slot changes or is forced.
            int minute = Function.Call<int>(Hash.GET_CLOCK_MINUTES);
            if (minute < 30)
            {
                // The prop is attached before the animation starts. ClearAmandaRoutineProp removes
                // it on the next slot change.
                AttachAmandaRoutineProp(
                    "prop_amb_donut",
                    new Vector3(0.09f, 0.02f, -0.01f),
                    new Vector3(90f, 0f, 0f)
                );
                PlayRoomAnim(
                    amanda,
                    "mp_player_inteat@burger",
                    "mp_player_int_eat_burger"
                );
            }
            else
                PlayRoomAnim(
                    amanda,
                    "amb@world_human_drinking@coffee@female@idle_a",
                    "idle_a"
                );
        }
        else if (slot == 3)
        {
            amanda.IsInvincible = true;
            PlayRoomAnim(
                amanda,
                "amb@world_human_cheering@female_c",
                "base"
            );
        }
        else if (slot == 4)
        {
            amanda.IsInvincible = true;
            AttachAmandaRoutineProp(
                "prop_npc_phone_02",
                new Vector3(0.08f, 0.02f, -0.01f),
                new Vector3(100f, 10f, 0f)
            );
            PlayRoomAnim(
                amanda,
                "cellphone@",
                "cellphone_call_listen_base"
            );
        }
        else if (slot == 5)
        {
            amanda.IsInvincible = true;
            PlayNextAmandaDanceAnimation();
        }
        else
        {
            amanda.IsInvincible = true;
            PlayRoomAnim(
                amanda,
                "amb@world_human_sunbathe@female@back@base",
                "base"
            );
        }
    }

    /// <summary>
    /// Called on each 5-second check while the slot is unchanged. Dances change only in slot 5,
    /// once the 10000 ms deadline has passed. With 5000 ms checks, that is roughly every 10 to 15
    /// seconds.
    /// </summary>
    private void ProcessAmandaDanceRoutine(
        int slot
    )
    {
        if (slot != 5 || amanda == null || !amanda.Exists())
            return;

        if (Game.GameTime < nextAmandaDanceChangeAt)
            return;

        PlayNextAmandaDanceAnimation();
    }

    private void PlayNextAmandaDanceAnimation()
    {
        if (amanda == null || !amanda.Exists())
            return;

        // A negative lastAmandaDanceAnim means nothing has played yet, so any pick is accepted.
        int next = rng.Next(0, 4);

        if (lastAmandaDanceAnim >= 0)
        {
            int safety = 0;

            // Up to 8 rerolls avoid repeating the previous dance. If all of them match, the same
            // dance plays again.
            while (next == lastAmandaDanceAnim && safety < 8)
            {
                next = rng.Next(0, 4);
                safety++;
            }
        }

        lastAmandaDanceAnim = next;

        // The deadline is set on every change, including the first dance when the slot is applied.
        nextAmandaDanceChangeAt =
            Game.GameTime + 10000;

        if (next == 0)
            PlayRoomAnim(
                amanda,
                "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity",
                "hi_dance_facedj_09_v2_female^1"
            );
        else if (next == 1)
            PlayRoomAnim(
                amanda,
                "misschinese2_crystalmazemcs1_cs",
                "dance_loop_tao"
            );
        else if (next == 2)
            PlayRoomAnim(
                amanda,
                "anim@mp_player_intcelebrationfemale@uncle_disco",
                "uncle_disco"
            );
        else
            PlayRoomAnim(
                amanda,
                "anim@mp_player_intcelebrationfemale@cats_cradle",
                "cats_cradle"
            );
    }

    /// <summary>
    /// Sets outfit components from the slot. Component 2 is always 0.
    /// </summary>
    private void ApplyAmandaRoutineClothes(
        int slot
    )
    {
        if (amanda == null || !amanda.Exists())
            return;
            int torso = 1;
            int lower = 1;
            int feet = -1;
            // The default torso 1, lower 1 and feet -1 apply to slots 1, 2 and 5. Slots 3 and 4
            // use 2, 2 and 0, while slots 0 and 6 use 3, 3 and -1. For example, slot 4 sets torso
            // 2, lower 2 and feet 0.
            if (slot == 3 || slot == 4)
            {
                torso = 2;
                lower = 2;
                feet = 0;
            }
            else if (slot == 6)
            {
                torso = 3;
                lower = 3;
                feet = -1;
            }
            else if (slot == 0)
            {
                torso = 3;
                lower = 3;
                feet = -1;
            }
        // Components 2, 3, 4 and 6 are written in this order on every slot change.
        SetPedComponentSafe(amanda, 2, 0, 0);
        SetPedComponentSafe(amanda, 3, torso, 0);
        SetPedComponentSafe(amanda, 4, lower, 0);
        SetPedComponentSafe(amanda, 6, feet, 0);
    }

    // =========================================================
    // Amanda routine interaction
    // =========================================================
    private void ProcessAmandaRoutineInteraction()
    {
        // Shares the routine's gates, except the location check. It also returns when Amanda is
        // absent, so nothing spawns here.
        if (
            !marriedToAmanda
            || !amandaHomeConfigured
            || !amandaMovedIntoHome
            || amanda == null
            || !amanda.Exists()
        )
            return;

        if (amandaHomeStage != AmandaHomeStage.None)
            return;

        if (marriageStage != MarriageStage.None)
            return;

        if (activityStage != ActivityStage.None)
            return;

        if (sneakStage != SneakStage.None)
            return;

        Ped player = Game.Player.Character;

        if (
            player == null
            || !player.Exists()
        )
            return;

        int slot = GetAmandaRoutineSlot();

        // While joined, only cancellation is handled: N or a slot change stops it. On a slot
        // change the routine is reapplied with force, so she moves to the new slot's spot at once,
        // even if in view.
        if (playerJoinedAmandaRoutine)
        {
            Screen.ShowSubtitle(
                "~y~Press N to cancel",
                100
            );

            if (
                IsRejectPressed()
                || slot != playerJoinedRoutineSlot
            )
            {
                StopJoiningAmandaRoutine(true);

                if (slot != playerJoinedRoutineSlot)
                    ApplyAmandaHomeRoutine(true);
            }

            return;
        }

        float distance =
            player.Position.DistanceTo(
                amanda.Position
            );

        // The interaction radius is 3 m. Stepping out resets wasNearAmandaRoutine, so the ticker
        // fires again on the next approach.
        if (distance >= 3.0f)
        {
            wasNearAmandaRoutine = false;
            return;
        }

        // The ticker fires when entering range, then every 20000 ms while the player stays near.
        if (
            !wasNearAmandaRoutine
            || Game.GameTime > nextAmandaTaskNotifyAt
        )
        {
            Notification.PostTicker(
                GetAmandaRoutineTaskText(slot),
                false,
                false
            );

            nextAmandaTaskNotifyAt =
                Game.GameTime + 20000;
            
            wasNearAmandaRoutine = true;
        }

        // Only joinable slots show the join prompt. In the others, the ticker is the only
        // feedback.
        if (
            !CanJoinAmandaRoutine(slot)
        )
            return;

        Screen.ShowSubtitle(
            "~y~Press Y to join Amanda or N to cancel",
            100
        );

        if (IsAcceptPressed())
        {
            StartJoiningAmandaRoutine(
                slot
            );
        }
    }

    /// <summary>
    /// Yoga, dance practice and sunbathing are the joinable slots.
    /// </summary>
    private bool CanJoinAmandaRoutine(
        int slot
    )
    {
        return
            slot == 1
            || slot == 5
            || slot == 6;
    }

    /// <summary>
    /// Any slot outside 0 to 5 gets the sunbathing text, matching slot 6.
    /// </summary>
    private string GetAmandaRoutineTaskText(
        int slot
    )
    {
        if (slot == 0)
            return (
                "Amanda is Sleeping"
            );

        if (slot == 1)
            return (
                "Amanda is Doing Yoga"
            );

        if (slot == 2)
            return (
                "Amanda is in the Kitchen"
            );

        if (slot == 3)
            return (
                "Amanda is Watching TV"
            );

        if (slot == 4)
            return (
                "Amanda is on a Phone Call"
            );

        if (slot == 5)
            return (
                "Amanda is Practicing Dance"
            );

        return (
            "Amanda is Sunbathing"
        );
    }
}
