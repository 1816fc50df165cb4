/*
 * Runs the bedroom hangout between the player and Amanda. A setup menu records the player's
 * current position and rotation as the pose for each RoomHangoutLocation and saves them with
 * SaveINI. StartRoomHangoutActivity fades out, places both peds at their saved poses or at fixed
 * fallback coordinates, and starts looping animations for the chosen mode.
 * ProcessRoomHangoutActivity keeps both peds frozen, advances the private dance, shows a countdown
 * and ends the activity on skip or timeout. FinishRoomHangoutActivity then either hands off to the
 * married home routine or starts the sneak-out phase. The methods share sneakStage,
 * roomHangoutMode, the activity timers and the pose dictionaries.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

using NativeUI;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Adds a disabled heading row, then a selectable row whose text shows whether loc already has
    /// a saved position. The selectable row is recorded in roomSetupMenuLocations so it can be
    /// mapped back to its location later.
    /// </summary>
    private void AddRoomSetupLocationItem(UIMenu menu, string label, RoomHangoutLocation loc)
    {
        UIMenuItem titleItem = new UIMenuItem(label + ":", "");
        titleItem.Enabled = false;
        menu.AddItem(titleItem);

        UIMenuItem setItem = new UIMenuItem(roomHangoutLocations.ContainsKey(loc) ? "~g~Location Set!" : "~c~Set to Current Location", "");
        menu.AddItem(setItem);

        // Uses the indexer rather than Add, so recording the same item again replaces the entry
        // instead of throwing.
        roomSetupMenuLocations[setItem] = loc;
    }

    /// <summary>
    /// Disabled so the dashed row shows in the menu but cannot be selected.
    /// </summary>
    private void AddRoomSetupSeparator(UIMenu menu)
    {
        UIMenuItem sep = new UIMenuItem("--------------------", "");
        sep.Enabled = false;
        menu.AddItem(sep);
    }

    /// <summary>
    /// Overwrites any earlier pose for loc with the player's current position and rotation and
    /// saves it at once. Nothing is saved if the player ped is missing.
    /// </summary>
    private void SetRoomHangoutLocation(RoomHangoutLocation loc)
    {
        Ped playerPed = Game.Player.Character;
        if (playerPed == null || !playerPed.Exists()) return;

        roomHangoutLocations[loc] = playerPed.Position;
        roomHangoutRotations[loc] = GetEntityRotation(playerPed);
        SaveINI();

        // Relabels every menu item bound to loc, because more than one item can map to the same
        // location.
        foreach (var kvp in roomSetupMenuLocations)
        {
            if (kvp.Value == loc && kvp.Key != null)
            {
                kvp.Key.Text = "~g~Location Set!";
            }
        }

        // Saving this location may complete the set, which unlocks the confirm item.
        UpdateRoomSetupConfirmItem();
        GTA.UI.Notification.PostTicker("Location Set!", false, false);
    }

    /// <summary>
    /// Only positions are checked. A location with a saved position but no saved rotation still
    /// counts as set.
    /// </summary>
    private bool AreAllRoomHangoutLocationsSet()
    {
        foreach (RoomHangoutLocation loc in Enum.GetValues(typeof(RoomHangoutLocation)))
        {
            if (!roomHangoutLocations.ContainsKey(loc)) return false;
        }
        return true;
    }

    /// <summary>
    /// Does nothing until the confirm item exists. After that it keeps the item disabled and
    /// labelled Locked until every location is set, then clears the label.
    /// </summary>
    private void UpdateRoomSetupConfirmItem()
    {
        if (roomSetupConfirmItem == null) return;

        bool allSet = AreAllRoomHangoutLocationsSet();
        roomSetupConfirmItem.Enabled = allSet;

        roomSetupConfirmItem.SetRightLabel(allSet ? "" : "~r~Locked");
    }

    /// <summary>
    /// Ignored when no sneak sequence is running. Puts both peds back at their intro poses, freezes
    /// them and turns them to face each other before the menu reopens.
    /// </summary>
    private void ReturnToRoomHangoutMenu()
    {
        if (sneakStage == SneakStage.None) return;

        SetRoomPose(Game.Player.Character, RoomHangoutLocation.IntroMichael, roomIntroMichaelCoord, roomIntroMichaelRotation);

        if (amanda != null && amanda.Exists())
            SetRoomPose(amanda, RoomHangoutLocation.IntroAmanda, roomIntroAmandaCoord, roomIntroAmandaRotation);

        FreezeRoomHangoutActors(true);
        LookActorsAtEachOther();
        sneakStage = SneakStage.RoomHangoutMenu;
        OpenRoomHangoutMenu();
    }

    /// <summary>
    /// Position and rotation fall back independently. A location with a saved position but no saved
    /// rotation gets the fallback rotation. A null or missing entity is ignored by SetEntityPose.
    /// </summary>
    private void SetRoomPose(Entity entity, RoomHangoutLocation loc, Vector3 fallbackPos, Vector3 fallbackRot)
    {
        Vector3 pos;
        if (!roomHangoutLocations.TryGetValue(loc, out pos)) pos = fallbackPos;

        Vector3 rot;
        if (!roomHangoutRotations.TryGetValue(loc, out rot)) rot = fallbackRot;

        SetEntityPose(entity, pos, rot);
    }

    /// <summary>
    /// Each ped gets its own coin flip, so the two can end up with different instruments.
    /// </summary>
    private void PlayMusicAnim(Ped ped)
    {
        if (ped == null || !ped.Exists()) return;
        if (rng.Next(0, 2) == 0)
            PlayRoomAnim(ped, "amb@world_human_musician@guitar@male@base", "base");
        else
            PlayRoomAnim(ped, "amb@world_human_musician@bongos@male@base", "base");
    }

    /// <summary>
    /// Resets the activity state and sets a 120000 ms (two minute) deadline before the fade and the
    /// pose setup. Any animation loading time therefore counts against the two minutes, since each
    /// PlayRoomAnim call can wait up to about 1.5 s.
    /// </summary>
    private void StartRoomHangoutActivity(RoomHangoutMode mode)
    {
        Ped playerPed = Game.Player.Character;
        roomHangoutMode = mode;
        roomHangoutActivityEndTime = Game.GameTime + 120000;
        roomHangoutNextAnimTime = 0;
        roomHangoutPrivateAnimIndex = 0;
        roomHangoutPrivateAnimOrder.Clear();

        GTA.UI.Screen.FadeOut(700);
        // The 1200 ms wait outlasts the 700 ms fade-out, so the teleports below happen on a black
        // screen.
        Wait(1200);
        // Amanda must exist before she is posed. Freezing first stops both peds drifting between
        // the teleport and the animation.
        EnsureAmandaForRoomHangout();
        FreezeRoomHangoutActors(true);

        if (mode == RoomHangoutMode.Dance)
        {
            // When no dance pose was saved, Dance falls back to the intro coordinates.
            SetRoomPose(playerPed, RoomHangoutLocation.DanceMichael, roomIntroMichaelCoord, roomIntroMichaelRotation);
            SetRoomPose(amanda, RoomHangoutLocation.DanceAmanda, roomIntroAmandaCoord, roomIntroAmandaRotation);
            StartRandomDancePair();
        }
        else if (mode == RoomHangoutMode.PrivateDance)
        {
            SetRoomPose(playerPed, RoomHangoutLocation.PrivateMichael, privateDanceMichaelCoord, privateDanceMichaelRotation);
            SetRoomPose(amanda, RoomHangoutLocation.PrivateAmanda, privateDanceAmandaCoord, privateDanceAmandaRotation);

            // Michael holds one celebration loop while Amanda starts the first shuffled dance.
            // ProcessRoomHangoutActivity plays the next one every 5 s.
            ShufflePrivateDanceOrder();
            PlayRoomAnim(playerPed, "anim@mp_player_intcelebrationmale@yeah", "yeah");
            PlayNextPrivateDanceAnim();
        }
        else if (mode == RoomHangoutMode.Conversation)
        {
            // A coin flip decides which ped takes spot A with the leaning animation and which
            // takes spot B with arms crossed.
            bool amandaFirst = rng.Next(0, 2) == 0;
            Ped speaker = amandaFirst ? amanda : playerPed;
            Ped listener = amandaFirst ? playerPed : amanda;

            SetRoomPose(speaker, RoomHangoutLocation.Conversation1, roomConversationCoordA, roomConversationRotationA);
            SetRoomPose(listener, RoomHangoutLocation.Conversation2, roomConversationCoordB, roomConversationRotationB);

            PlayRoomAnim(speaker, "amb@world_human_leaning@female@wall@back@holding_elbow@base", "base");
            PlayRoomAnim(listener, "amb@world_human_hang_out_street@female_arms_crossed@base", "base");
        }
        else if (mode == RoomHangoutMode.Workout)
        {
            SetRoomPose(playerPed, RoomHangoutLocation.WorkoutMichael, roomWorkoutMichaelCoord, roomWorkoutMichaelRotation);
            SetRoomPose(amanda, RoomHangoutLocation.WorkoutAmanda, roomWorkoutAmandaCoord, roomWorkoutAmandaRotation);
            PlayRoomAnim(amanda, "amb@world_human_push_ups@female@base", "base");
            PlayRoomAnim(playerPed, "amb@world_human_push_ups@male@base", "base");
        }
        else if (mode == RoomHangoutMode.Yoga)
        {
            // Yoga falls back to the workout positions but uses its own fallback headings.
            SetRoomPose(playerPed, RoomHangoutLocation.Yoga1, roomWorkoutMichaelCoord, new Vector3(0f, 0f, -164.9635f));
            SetRoomPose(amanda, RoomHangoutLocation.Yoga2, roomWorkoutAmandaCoord, new Vector3(0f, 0f, 22.0402f));
            PlayRoomAnim(amanda, "amb@world_human_yoga@female@base", "base_a");
            PlayRoomAnim(playerPed, "amb@world_human_yoga@male@base", "base_a");
        }
        else if (mode == RoomHangoutMode.SleepTogether)
        {
            // Sleep poses cannot be configured. Both peds always go to the fixed sleep
            // coordinates.
            SetEntityPose(amanda, sleepTogetherAmandaCoord, sleepTogetherAmandaRotation);
            SetEntityPose(playerPed, sleepTogetherMichaelCoord, sleepTogetherMichaelRotation);
            PlayRoomAnim(amanda, "timetable@tracy@sleep@", "idle_c");
            PlayRoomAnim(playerPed, "timetable@tracy@sleep@", "idle_c");
        }
        else if (mode == RoomHangoutMode.Music)
        {
            // The coin flip only swaps the two spots. PlayMusicAnim then picks each ped's
            // instrument separately.
            bool amandaFirst = rng.Next(0, 2) == 0;
            SetRoomPose(amandaFirst ? amanda : playerPed, RoomHangoutLocation.Music1, sleepTogetherAmandaCoord, new Vector3(0f, 0f, 26.9494f));
            SetRoomPose(amandaFirst ? playerPed : amanda, RoomHangoutLocation.Music2, sleepTogetherMichaelCoord, new Vector3(0f, 0f, 26.9494f));
            PlayMusicAnim(amanda);
            PlayMusicAnim(playerPed);
        }

        GTA.UI.Screen.FadeIn(700);
        // The stage is switched last, after the fade-in has been started.
        sneakStage = SneakStage.RoomHangoutActivity;
    }

    /// <summary>
    /// On each call it reapplies the freeze and input blocks, advances the private dance once its 5
    /// s slot has passed, refreshes the countdown subtitle and ends the activity on skip or
    /// deadline.
    /// </summary>
    private void ProcessRoomHangoutActivity()
    {
        KeepRoomHangoutControlLocked();

        if (roomHangoutMode == RoomHangoutMode.PrivateDance && Game.GameTime > roomHangoutNextAnimTime)
        {
            PlayNextPrivateDanceAnim();
        }

        // Rounds up and clamps at zero. Example: 119001 ms left gives 119.001 s, which rounds up
        // to 120 and shows 02:00. Once the deadline has passed, the negative value is clamped to
        // 0.
        int remainingSeconds = Math.Max(0, (int)Math.Ceiling((roomHangoutActivityEndTime - Game.GameTime) / 1000f));
        string label = GetRoomHangoutTimerLabel();
        // The subtitle lasts only 100 ms, so it stays on screen only while this method keeps being
        // called.
        GTA.UI.Screen.ShowSubtitle(label + ": " + FormatRoomTimer(remainingSeconds) + " ; " + GetText("RoomTimerSkip", TextCategory.Instruction), 100);

        if (IsRoomSkipPressed() || Game.GameTime >= roomHangoutActivityEndTime)
        {
            FinishRoomHangoutActivity();
        }
    }

    /// <summary>
    /// Works behind a fade. If married with the home configured, it hands both peds back to the
    /// home routine. Otherwise it starts sneaking out.
    /// </summary>
    private void FinishRoomHangoutActivity()
    {
        GTA.UI.Screen.FadeOut(700);
        Wait(1200);

        if (marriedToAmanda && amandaHomeConfigured)
        {
            // Unfreezes before clearing tasks so the home routine can move both peds again.
            FreezeRoomHangoutActors(false);
            if (Game.Player.Character != null && Game.Player.Character.Exists())
                Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, Game.Player.Character.Handle);

            if (amanda != null && amanda.Exists())
            {
                Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
                Function.Call(Hash.REMOVE_PED_FROM_GROUP, amanda.Handle);
            }

            roomHangoutMode = RoomHangoutMode.None;
            // Both the mode and the stage are reset, so neither activity processing nor sneak
            // handling continues. ApplyAmandaHomeRoutine takes over from here.
            sneakStage = SneakStage.None;
            ApplyAmandaHomeRoutine(true);
        }
        else
        {
            BeginSneakOutAfterRoomHangout();
        }

        GTA.UI.Screen.FadeIn(700);
    }

    /// <summary>
    /// Releases both peds, resets the noise warnings and starts sneakTimer 2500 ms ahead. Stealth
    /// movement is forced only while Michael's mission is not completed. The stage becomes
    /// SneakingOut with a yellow Exit blip at sneakInsideDoor.
    /// </summary>
    private void BeginSneakOutAfterRoomHangout()
    {
        FreezeRoomHangoutActors(false);
        Game.Player.Character.Task.ClearAll();
        if (amanda != null && amanda.Exists())
        {
            amanda.Task.ClearAll();
            Function.Call(Hash.REMOVE_PED_FROM_GROUP, amanda.Handle);
        }

        noiseWarnings = 0;
        sneakTimer = Game.GameTime + 2500;
        if (!michaelMissionCompleted)
            Function.Call(Hash.SET_PED_STEALTH_MOVEMENT, Game.Player.Character.Handle, true, 0);
        // The old blip is deleted first so only one activity blip exists at a time.
        if (activityBlip != null) activityBlip.Delete();
        activityBlip = World.CreateBlip(sneakInsideDoor);
        activityBlip.Color = BlipColor.Yellow;
        activityBlip.Name = "Exit";
        roomHangoutMode = RoomHangoutMode.None;
        GTA.UI.Screen.ShowSubtitle(GetText("Sub_SneakOut"), 5000);
        sneakStage = SneakStage.SneakingOut;
    }

    /// <summary>
    /// DISABLE_CONTROL_ACTION lasts only for the current frame, so these blocks and the freezes are
    /// reapplied on every call rather than once.
    /// </summary>
    private void KeepRoomHangoutControlLocked()
    {
        Ped playerPed = Game.Player.Character;
        if (playerPed != null && playerPed.Exists())
        {
            Function.Call(Hash.FREEZE_ENTITY_POSITION, playerPed.Handle, true);
        }
        if (amanda != null && amanda.Exists())
        {
            Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, true);
        }
        Function.Call(Hash.DISABLE_PLAYER_FIRING, Game.Player, true);
        Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 24, true);
        Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 25, true);
        Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 22, true);
        Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 23, true);
    }

    /// <summary>
    /// Freezes or unfreezes both actors and skips any that are missing.
    /// </summary>
    private void FreezeRoomHangoutActors(bool freeze)
    {
        Ped playerPed = Game.Player.Character;
        if (playerPed != null && playerPed.Exists()) Function.Call(Hash.FREEZE_ENTITY_POSITION, playerPed.Handle, freeze);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, freeze);
    }

    /// <summary>
    /// Teleports without an offset, then applies the full rotation. It also sets the heading from
    /// rotation.Z, so Z is treated as the yaw in degrees.
    /// </summary>
    private void SetEntityPose(Entity entity, Vector3 position, Vector3 rotation)
    {
        if (entity == null || !entity.Exists()) return;
        Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, entity.Handle, position.X, position.Y, position.Z, false, false, false);
        Function.Call(Hash.SET_ENTITY_ROTATION, entity.Handle, rotation.X, rotation.Y, rotation.Z, 2, true);
        Function.Call(Hash.SET_ENTITY_HEADING, entity.Handle, rotation.Z);
    }

    /// <summary>
    /// Falls back to a rotation built from the heading alone if the native call throws. Returns
    /// Zero if the entity is missing or both attempts fail. The result is what
    /// SetRoomHangoutLocation stores and SetEntityPose later restores.
    /// </summary>
    private Vector3 GetEntityRotation(Entity entity)
    {
        if (entity == null || !entity.Exists()) return Vector3.Zero;
        try { return Function.Call<Vector3>(Hash.GET_ENTITY_ROTATION, entity.Handle, 2); }
        catch
        {
            try { return new Vector3(0f, 0f, entity.Heading); }
            catch { return Vector3.Zero; }
        }
    }

    /// <summary>
    /// Runs only when both peds exist. The turns last 1500 ms, while the look-at tasks use -1 so
    /// they last indefinitely.
    /// </summary>
    private void LookActorsAtEachOther()
    {
        Ped playerPed = Game.Player.Character;
        if (playerPed != null && playerPed.Exists() && amanda != null && amanda.Exists())
        {
            Function.Call(Hash.TASK_TURN_PED_TO_FACE_ENTITY, playerPed.Handle, amanda.Handle, 1500);
            Function.Call(Hash.TASK_TURN_PED_TO_FACE_ENTITY, amanda.Handle, playerPed.Handle, 1500);
            Function.Call(Hash.TASK_LOOK_AT_ENTITY, playerPed.Handle, amanda.Handle, -1, 2048, 3);
            Function.Call(Hash.TASK_LOOK_AT_ENTITY, amanda.Handle, playerPed.Handle, -1, 2048, 3);
        }
    }

    /// <summary>
    /// Blocks the script for lines.Length times displayMs. Example: two lines at 4000 ms block for
    /// about 8 s. Each line is shown both as a ticker and as a subtitle.
    /// </summary>
    private void PlayDialogueSequence(string[] lines, int displayMs)
    {
        foreach (string line in lines)
        {
            GTA.UI.Notification.PostTicker(line, false, false);
            GTA.UI.Screen.ShowSubtitle(line, displayMs);
            Wait(displayMs);
        }
    }

    /// <summary>
    /// Builds text keys from the prefix, a relationship state and a variant from 1 to 3, since the
    /// upper bound of Next is exclusive. Example: married, variant 2 and RoomIntro give
    /// RoomIntro_Married_2_F and RoomIntro_Married_2_T. RoomConversation maps to the RoomConv_
    /// keys. Any other prefix returns a single "..." line.
    /// </summary>
    private string[] GetRandomRoomDialogueSet(string prefix)
    {
        int variantNumber = rng.Next(1, 4);
        // Married takes precedence over PostMichael. It needs amandaMovedIntoHome, while
        // FinishRoomHangoutActivity tests amandaHomeConfigured instead.
        bool isMarried = marriedToAmanda && amandaMovedIntoHome;
        bool isPostMichael = michaelMissionCompleted;

        string stateSuffix;
        if (isMarried) stateSuffix = "Married";
        else if (isPostMichael) stateSuffix = "PostMichael";
        else stateSuffix = "Normal";

        if (prefix == "RoomIntro")
        {
            return new string[] {
                GetText("RoomIntro_" + stateSuffix + "_" + variantNumber.ToString() + "_F", TextCategory.Dialogue),
                GetText("RoomIntro_" + stateSuffix + "_" + variantNumber.ToString() + "_T", TextCategory.Dialogue)
            };
        }
        else if (prefix == "RoomConversation")
        {
            return new string[] {
                GetText("RoomConv_" + stateSuffix + "_" + variantNumber.ToString() + "_F", TextCategory.Dialogue),
                GetText("RoomConv_" + stateSuffix + "_" + variantNumber.ToString() + "_T", TextCategory.Dialogue)
            };
        }

        return new string[] { "..." };
    }

    /// <summary>
    /// Requests the dictionary and polls up to 30 times at 50 ms, about 1.5 s. It plays the looped
    /// animation only if the dictionary loaded, otherwise the ped is left as it was. If the wrapper
    /// throws, it falls back to the TASK_PLAY_ANIM native.
    /// </summary>
    private void PlayRoomAnim(Ped ped, string dict, string anim)
    {
        if (ped == null || !ped.Exists()) return;
        Function.Call(Hash.REQUEST_ANIM_DICT, dict);
        int retries = 0;
        while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict) && retries < 30) { Wait(50); retries++; }
        if (Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict))
        {
            try { ped.Task.PlayAnimation(dict, anim, 8.0f, -1, AnimationFlags.Loop); }
            catch { Function.Call(Hash.TASK_PLAY_ANIM, ped.Handle, dict, anim, 8.0f, -8.0f, -1, 1, 0.0f, false, false, false); }
        }
    }

    /// <summary>
    /// A coin flip picks one dictionary for both dancers, so the pair always dances in matching
    /// style.
    /// </summary>
    private void StartRandomDancePair()
    {
        if (rng.Next(0, 2) == 0)
        {
            PlayRoomAnim(Game.Player.Character, "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity", "hi_dance_facedj_09_v2_male^6");
            PlayRoomAnim(amanda, "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity", "hi_dance_facedj_09_v2_female^1");
        }
        else
        {
            PlayRoomAnim(Game.Player.Character, "misschinese2_crystalmazemcs1_cs", "dance_loop_tao");
            PlayRoomAnim(amanda, "misschinese2_crystalmazemcs1_cs", "dance_loop_tao");
        }
    }

    /// <summary>
    /// Fisher–Yates shuffle of the indices 0, 1 and 2. swapIndex ranges from i to Count-1
    /// inclusive, which makes each of the 6 orders equally likely.
    /// </summary>
    private void ShufflePrivateDanceOrder()
    {
        roomHangoutPrivateAnimOrder.Clear();
        roomHangoutPrivateAnimOrder.Add(0);
        roomHangoutPrivateAnimOrder.Add(1);
        roomHangoutPrivateAnimOrder.Add(2);
        for (int i = 0; i < roomHangoutPrivateAnimOrder.Count; i++)
        {
            int swapIndex = rng.Next(i, roomHangoutPrivateAnimOrder.Count);
            int tmp = roomHangoutPrivateAnimOrder[i];
            roomHangoutPrivateAnimOrder[i] = roomHangoutPrivateAnimOrder[swapIndex];
            roomHangoutPrivateAnimOrder[swapIndex] = tmp;
        }
    }

    /// <summary>
    /// Reshuffles once the order is used up, plays the next index and schedules the following dance
    /// 5000 ms later. Example: when the index reaches 3, the order is reshuffled and play restarts
    /// at 0, so each round of three takes 15 s. The last dance of one round can repeat as the first
    /// of the next.
    /// </summary>
    private void PlayNextPrivateDanceAnim()
    {
        if (roomHangoutPrivateAnimOrder.Count == 0 || roomHangoutPrivateAnimIndex >= roomHangoutPrivateAnimOrder.Count)
        {
            ShufflePrivateDanceOrder();
            roomHangoutPrivateAnimIndex = 0;
        }
        int danceType = roomHangoutPrivateAnimOrder[roomHangoutPrivateAnimIndex++];
        if (danceType == 0) PlayRoomAnim(amanda, "mini@strip_club@private_dance@part1", "priv_dance_p1");
        else if (danceType == 1) PlayRoomAnim(amanda, "mini@strip_club@lap_dance@ld_girl_a_song_a_p1", "ld_girl_a_song_a_p1_f");
        else PlayRoomAnim(amanda, "mini@strip_club@private_dance@part3", "priv_dance_p3");
        roomHangoutNextAnimTime = Game.GameTime + 5000;
    }

    /// <summary>
    /// Dance, PrivateDance, Music and any other mode share the Dancing label.
    /// </summary>
    private string GetRoomHangoutTimerLabel()
    {
        if (roomHangoutMode == RoomHangoutMode.Conversation) return GetText("RoomTimer_Talking", TextCategory.Instruction);
        else if (roomHangoutMode == RoomHangoutMode.Workout) return GetText("RoomTimer_Workout", TextCategory.Instruction);
        else if (roomHangoutMode == RoomHangoutMode.Yoga) return GetText("RoomTimer_Yoga", TextCategory.Instruction);
        else if (roomHangoutMode == RoomHangoutMode.SleepTogether) return GetText("RoomTimer_Sleep", TextCategory.Instruction);
        else return GetText("RoomTimer_Dancing", TextCategory.Instruction);
    }

    /// <summary>
    /// Example: 125 gives 02:05. Minutes are not capped, so 3600 gives 60:00.
    /// </summary>
    private string FormatRoomTimer(int seconds)
    {
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    /// <summary>
    /// Reads the disabled-control state because this control is blocked during the activity.
    /// Game.IsKeyPressed reports E while it is held, so holding E also skips.
    /// </summary>
    private bool IsRoomSkipPressed()
    {
        return Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 0, 51) || Game.IsKeyPressed(Keys.E);
    }

    /// <summary>
    /// Integer average that truncates. Example: 10, 10 and 11 give 10.
    /// </summary>
    private int GetOverallRelationship()
    {
        return (statTrust + statFun + statLove) / 3;
    }

    /// <summary>
    /// If the model fails to load within 500 ms, no ped is spawned, but the notice, the red Escape
    /// blip and the Caught stage are still applied.
    /// </summary>
    private void TriggerMichaelCaught()
    {
        Ped player = Game.Player.Character;

        GTA.UI.Notification.PostTicker(GetText("Sneak_Caught"), false, false);

        Model mod = new Model("a_m_y_hippy_01");
        mod.Request(500);

        if (mod.IsLoaded)
        {
            // Subtracting the forward vector places the ped 2 m behind the player.
            Vector3 spawnPos = player.Position - player.ForwardVector * 2.0f;

            michael = World.CreatePed(mod, spawnPos, 0.0f);
            michael.BlockPermanentEvents = true;
            michael.KeepTaskWhenMarkedAsNoLongerNeeded = true;

            michael.Weapons.Give(WeaponHash.Bat, 1, true, true);

            RelationshipGroup michaelGroup = World.AddRelationshipGroup("MICHAEL_ANGRY");
            michael.RelationshipGroup = michaelGroup;

            // Both directions are set so the two groups treat each other the same way before the
            // combat task starts.
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, michaelGroup, Game.Player.Character.RelationshipGroup);
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, Game.Player.Character.RelationshipGroup, michaelGroup);

            michael.Task.Combat(player, (TaskCombatFlags)0, (TaskThreatResponseFlags)0x10);
        }

        if (activityBlip != null) activityBlip.Delete();
        activityBlip = World.CreateBlip(sneakInsideDoor);
        activityBlip.Color = BlipColor.Red;
        activityBlip.Name = "Escape";

        sneakStage = SneakStage.Caught;
    }
}
