/*
 * Runs two scripted sequences for the player and the ped held in amanda. The first is the opening
 * intro mission, a stage machine in ProcessIntroMission that goes from a rent blip, to talking
 * with her, to leaving the strip club, to the help blip. The second is a marriage proposal and
 * ceremony that plays as one blocking cutscene. Shared fields hold the live entities and blips,
 * and SetMarriageBlip, SetMissionBlip, AttachAmandaRoutineProp and SpawnIntroRentAmanda each clear
 * the old one before making a new one. Wait pauses this script, so each fade finishes before
 * actors move, and ambient peds near the observatory are deleted around the fades.
 */
using System;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

public partial class PrologueOfDeSantaFamily : Script
{
    #region Helpers
    /// <summary>
    /// Puts the player beside amanda and locks them in place until StopJoiningAmandaRoutine runs.
    /// It does nothing if either ped is missing. Only slots 1, 5 and 6 get an animation, but any
    /// other slot is still frozen and recorded.
    /// </summary>
    private void StartJoiningAmandaRoutine(int slot)
    {
        Ped player = Game.Player.Character;
        if (player == null || !player.Exists() || amanda == null || !amanda.Exists()) return;

        // The 800 ms wait is longer than the 500 ms fade, so the teleport happens on a black
        // screen.
        Screen.FadeOut(500);
        Wait(800);

        // The join point is 1.2 units along amanda's right vector, and the player copies her
        // rotation so both face the same way.
        Vector3 joinPosition = amanda.Position + (amanda.RightVector * 1.2f);
        SetEntityPose(player, joinPosition, GetEntityRotation(amanda));

        if (slot == 1)
        {
            PlayRoomAnim(player, "amb@world_human_yoga@male@base", "base_a");
        }
        else if (slot == 5)
        {
            PlayRoomAnim(player, "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity", "hi_dance_facedj_09_v2_male^6");
        }
        else if (slot == 6)
        {
            PlayRoomAnim(player, "amb@world_human_sunbathe@male@back@base", "base");
        }

        // The freeze keeps the player from drifting out of the looping animation. Only
        // StopJoiningAmandaRoutine lifts it.
        Function.Call(Hash.FREEZE_ENTITY_POSITION, player.Handle, true);
        playerJoinedAmandaRoutine = true;
        playerJoinedRoutineSlot = slot;
        Screen.FadeIn(500);
    }

    /// <summary>
    /// Undoes StartJoiningAmandaRoutine. The flag and the slot are reset even when the player ped
    /// is gone, so the state never stays stuck as joined.
    /// </summary>
    private void StopJoiningAmandaRoutine(bool fade)
    {
        Ped player = Game.Player.Character;
        if (fade)
        {
            Screen.FadeOut(500);
            Wait(800);
        }

        if (player != null && player.Exists())
        {
            // Tasks are cleared before the unfreeze, so the routine animation stops before the
            // player can move.
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
            Function.Call(Hash.FREEZE_ENTITY_POSITION, player.Handle, false);
        }

        playerJoinedAmandaRoutine = false;
        // A slot of -1 means no routine is joined.
        playerJoinedRoutineSlot = -1;

        if (fade) Screen.FadeIn(500);
    }

    /// <summary>
    /// Sets one clothing component with palette 0. Any exception from the native call is swallowed,
    /// so an invalid drawable or texture leaves the ped unchanged instead of stopping the script.
    /// </summary>
    private void SetPedComponentSafe(Ped ped, int componentId, int drawable, int texture)
    {
        if (ped == null || !ped.Exists()) return;

        try
        {
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped.Handle, componentId, drawable, texture, 0);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Replaces the routine prop with a new one attached to one of amanda's bones. The old prop is
    /// removed first, even when amanda is missing and nothing new gets made.
    /// </summary>
    private void AttachAmandaRoutineProp(string modelName, Vector3 offset, Vector3 rotation)
    {
        ClearAmandaRoutineProp();
        if (amanda == null || !amanda.Exists()) return;

        Model propModel = new Model(modelName);
        propModel.Request(1000);

        // After the request, this polls at most 20 times every 50 ms, about one second, then gives
        // up silently.
        int tries = 0;
        while (!propModel.IsLoaded && tries < 20)
        {
            Wait(50);
            tries++;
        }

        if (!propModel.IsLoaded) return;

        // The prop spawns at amanda's position, and the attach call below then sets its final
        // offset and rotation relative to the bone.
        amandaRoutineProp = World.CreateProp(propModel, amanda.Position, true, true);
        if (amandaRoutineProp == null || !amandaRoutineProp.Exists()) return;

        int boneIndex = Function.Call<int>(Hash.GET_PED_BONE_INDEX, amanda.Handle, 57005);

        Function.Call(
            Hash.ATTACH_ENTITY_TO_ENTITY,
            amandaRoutineProp.Handle,
            amanda.Handle,
            boneIndex,
            offset.X, offset.Y, offset.Z,
            rotation.X, rotation.Y, rotation.Z,
            true,
            true,
            false,
            true,
            2,
            true
        );
    }

    /// <summary>
    /// Deletes the prop if it still exists. The field is nulled even if the delete throws, so a
    /// stale handle is never reused.
    /// </summary>
    private void ClearAmandaRoutineProp()
    {
        if (amandaRoutineProp != null)
        {
            try { if (amandaRoutineProp.Exists()) amandaRoutineProp.Delete(); } catch { }
            amandaRoutineProp = null;
        }
    }

    /// <summary>
    /// Position version: it replaces any marriage blip with a fixed-point blip and does not check
    /// the position.
    /// </summary>
    private void SetMarriageBlip(Vector3 pos, string name, bool route, BlipColor color)
    {
        ClearMarriageBlip();
        marriageBlip = World.CreateBlip(pos);
        marriageBlip.Name = name;
        marriageBlip.Color = color;
        marriageBlip.ShowRoute = route;
    }

    /// <summary>
    /// Entity version: it clears the old blip first, so if the entity is missing, marriageBlip is
    /// left null.
    /// </summary>
    private void SetMarriageBlip(Entity entity, string name, bool route, BlipColor color)
    {
        ClearMarriageBlip();
        if (entity == null || !entity.Exists()) return;
        marriageBlip = entity.AddBlip();
        marriageBlip.Name = name;
        marriageBlip.Color = color;
        marriageBlip.ShowRoute = route;
    }

    private void ClearMarriageBlip()
    {
        if (marriageBlip != null)
        {
            try { marriageBlip.Delete(); } catch { }
            marriageBlip = null;
        }
    }

    /// <summary>
    /// Restores the yellow routed car blip only when the car exists, the player is not driving it,
    /// and no marriage blip is present. An existing blip of any kind is left alone.
    /// </summary>
    private void KeepMarriageCarBlipIfNeeded()
    {
        if (marriageCar == null || !marriageCar.Exists()) return;
        if (Game.Player.Character.IsInVehicle() && Game.Player.Character.CurrentVehicle == marriageCar) return;

        if (marriageBlip == null || !marriageBlip.Exists())
        {
            SetMarriageBlip(marriageCar, "Wedding Car", true, BlipColor.Yellow);
        }
    }

    /// <summary>
    /// Shows the cancelled ticker, then runs the full cleanup and releases the car.
    /// </summary>
    private void CancelMarriageMission()
    {
        Notification.PostTicker(GetText("Msg_Cancelled", TextCategory.Message), false, false);
        CleanupMarriageMission(true);
    }

    /// <summary>
    /// Resets all marriage state: the blip, the guests, the priest, the stage (back to None) and
    /// the timer (back to 0).
    /// </summary>
    private void CleanupMarriageMission(bool deleteCar)
    {
        ClearMarriageBlip();

        foreach (Ped guest in marriageGuests)
        {
            if (guest != null && guest.Exists()) guest.Delete();
        }
        marriageGuests.Clear();

        if (priest != null && priest.Exists())
        {
            priest.Delete();
        }
        priest = null;

        // The car is marked as no longer needed instead of being deleted, so the game may remove
        // it later. The field is nulled whether or not deleteCar is set.
        if (deleteCar && marriageCar != null && marriageCar.Exists())
        {
            marriageCar.MarkAsNoLongerNeeded();
        }
        marriageCar = null;
        marriageStage = MarriageStage.None;
        marriageTimer = 0;
    }

    /// <summary>
    /// Plays the proposal, then the ceremony, then the observatory scene in one call, using Wait
    /// between steps. Each scene fades out, removes ambient peds, poses the actors, and fades back
    /// in.
    /// </summary>
    private void RunMarriageProposalAndCeremony()
    {
        Ped player = Game.Player.Character;
        Screen.FadeOut(800);
        // Ambient peds are cleared before and after the wait, which also removes any that spawned
        // during the fade.
        DespawnAmbientPedsAtObservatory();
        Wait(1200);
        DespawnAmbientPedsAtObservatory();

        // Proposal cutscene.
        EnsureAmandaForRoomHangout();

        // Poses are set before the freeze and the fade-in, so the player never sees the actors
        // move into place.
        SetEntityPose(player, marriageProposalMichaelCoord, new Vector3(0f, 0f, 28.7466f));
        SetEntityPose(amanda, marriageProposalAmandaCoord, new Vector3(0f, 0f, -93.6572f));
        FreezeMarriageActors(true);
        Screen.FadeIn(800);

        PlayDialogueSequence(GetMarriageDialogueSet("Marriage_ProposalTalk"), 2800);
        PlayRoomAnim(player, "anim@amb@business@weed@weed_inspecting_lo_med_hi@", "weed_stand_checkingleaves_kneeling_01_inspectorfemale");
        PlayRoomAnim(amanda, "anim@amb@nightclub@peds@", "amb_world_human_window_shop_male_idle_a_browse_a");

        PlayDialogueSequence(new string[] { GetText("Marriage_Proposal_Michael", TextCategory.Dialogue) }, 3000);
        Wait(5000);
        PlayRoomAnim(amanda, "amb@world_human_cheering@female_c", "base");

        PlayDialogueSequence(GetMarriageDialogueSet("Marriage_Accept"), 2600);
        PlayRoomAnim(player, "mp_ped_interaction", "kisses_guy_a");
        PlayRoomAnim(amanda, "mp_ped_interaction", "kisses_guy_b");

        // Ceremony cutscene.
        Screen.FadeOut(800);
        DespawnAmbientPedsAtObservatory();
        Wait(1200);
        DespawnAmbientPedsAtObservatory();
        // Old guests are removed before SpawnPriestAndWeddingGuests adds a new ring, so guests
        // from an earlier run do not pile up.
        ClearMarriageGuests();

        // Clearing tasks stops the kiss animation from the proposal before the actors are moved to
        // the ceremony spots.
        Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);

        SetEntityPose(player, marriageCeremonyMichaelCoord, new Vector3(0f, 0f, 76.7537f));
        SetEntityPose(amanda, marriageCeremonyAmandaCoord, new Vector3(0f, 0f, -93.6572f));
        SpawnPriestAndWeddingGuests();
        Screen.FadeIn(800);

        PlayDialogueSequence(GetMarriageDialogueSet("Marriage_Ceremony"), 2800);
        // This call ends on a fade-out, and that fade stays until the FadeIn further down.
        PlayCeremonyKissWithFadeOut();
        Wait(1200);
        // While the screen is dark, the clock jumps to 19:30, so the after-ceremony scene plays in
        // the evening.
        Function.Call(Hash.SET_CLOCK_TIME, 19, 30, 0);

        ClearMarriageGuests();
        if (priest != null && priest.Exists()) priest.Delete();
        priest = null;

        // Amanda stands at an offset of (1, 0.8, 0) from the player's spot and faces -130 degrees.
        // The freeze from the proposal is lifted here.
        SetEntityPose(player, marriageObservatoryCoord, new Vector3(0f, 0f, 40f));
        SetEntityPose(amanda, marriageObservatoryCoord + new Vector3(1f, 0.8f, 0f), new Vector3(0f, 0f, -130f));
        FreezeMarriageActors(false);
        MakeAmandaCloseCompanion(true);
        Screen.FadeIn(800);

        PlayDialogueSequence(GetMarriageDialogueSet("Marriage_AfterCeremony"), 2600);
    }

    /// <summary>
    /// Re-poses both actors at the ceremony marks and starts the paired kiss animations. It then
    /// begins a 1000 ms fade-out and leaves the screen dark for the caller to fade back in.
    /// </summary>
    private void PlayCeremonyKissWithFadeOut()
    {
        Ped player = Game.Player.Character;
        if (player != null && player.Exists()) Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);

        SetEntityPose(player, marriageCeremonyMichaelCoord, new Vector3(0f, 0f, 76.7537f));
        SetEntityPose(amanda, marriageCeremonyAmandaCoord, new Vector3(0f, 0f, -93.6572f));

        PlayRoomAnim(player, "mp_ped_interaction", "kisses_guy_a");
        PlayRoomAnim(amanda, "mp_ped_interaction", "kisses_guy_b");

        Screen.FadeOut(1000);
        DespawnAmbientPedsAtObservatory();
    }

    /// <summary>
    /// Deletes every ambient ped within 90 units of marriageObservatoryCoord. The player, amanda,
    /// the priest, the tracked guests and any persistent ped are kept. If an exception is thrown,
    /// it is swallowed and the rest of the pass is skipped.
    /// </summary>
    private void DespawnAmbientPedsAtObservatory()
    {
        try
        {
            Ped player = Game.Player.Character;
            foreach (Ped ped in World.GetAllPeds())
            {
                if (ped == null || !ped.Exists()) continue;
                if (player != null && player.Exists() && ped.Handle == player.Handle) continue;
                if (amanda != null && amanda.Exists() && ped.Handle == amanda.Handle) continue;
                if (priest != null && priest.Exists() && ped.Handle == priest.Handle) continue;
                bool isMarriageGuest = marriageGuests.Any(guest => guest != null && guest.Exists() && guest.Handle == ped.Handle);
                if (isMarriageGuest) continue;
                // The persistence check also spares peds that other scripted code keeps alive.
                if (ped.IsPersistent) continue;
                if (ped.Position.DistanceTo(marriageObservatoryCoord) > 90f) continue;
                ped.Delete();
            }
        }
        catch { }
    }

    /// <summary>
    /// Freezes or frees both actors. Only freezing also turns them to look at each other, and
    /// unfreezing does not undo that.
    /// </summary>
    private void FreezeMarriageActors(bool freeze)
    {
        Ped player = Game.Player.Character;
        if (player != null && player.Exists()) Function.Call(Hash.FREEZE_ENTITY_POSITION, player.Handle, freeze);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, freeze);
        if (freeze) LookActorsAtEachOther();
    }

    /// <summary>
    /// Sets fixed wedding clothing on both peds and strips their props. Unlike SetPedComponentSafe,
    /// these calls have no try/catch.
    /// </summary>
    private void ApplyWeddingOutfits()
    {
        Ped player = Game.Player.Character;

        if (amanda != null && amanda.Exists())
        {
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 1, 0, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 7, 0, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 11, 1, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, amanda.Handle, 4, 1, 0, 0);
            Function.Call(Hash.CLEAR_ALL_PED_PROPS, amanda.Handle);
        }

        if (player != null && player.Exists())
        {
            // The player's tasks are cleared before the outfit changes, so no running animation
            // carries on while the clothes change.
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player.Handle, 1, 0, 0, 0); // mask
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player.Handle, 3, 1, 0, 0); // torso
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player.Handle, 4, 10, 1, 0); // legs
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player.Handle, 6, 10, 1, 0); // feet
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player.Handle, 7, 0, 0, 0); // accessory
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player.Handle, 8, 15, 1, 0); // undershirt/top detail
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player.Handle, 11, 13, 1, 0); // jacket
            Function.Call(Hash.CLEAR_ALL_PED_PROPS, player.Handle);
        }
    }

    /// <summary>
    /// Spawns the priest at marriagePriestCoord, then the ceremony ring of guests. The model is
    /// requested once and checked once, with no polling. If it is not loaded yet, there is no
    /// priest but the guests still spawn.
    /// </summary>
    private void SpawnPriestAndWeddingGuests()
    {
        Model priestModel = new Model((PedHash)2120901815);
        priestModel.Request(1000);
        if (priestModel.IsLoaded)
        {
            priest = World.CreatePed(priestModel, marriagePriestCoord, 0.0f);
            if (priest != null && priest.Exists())
            {
                SetEntityPose(priest, marriagePriestCoord, new Vector3(0f, 0f, -10.347f));

                // Being persistent keeps the priest out of DespawnAmbientPedsAtObservatory, and
                // blocking events keeps it in its clipboard animation.
                priest.IsPersistent = true;
                priest.BlockPermanentEvents = true;
                PlayRoomAnim(
                    priest,
                    "missheistdockssetup1clipboard@base",
                    "base"
                );
            }
        }

        SpawnMarriageGuests(true);
    }

    /// <summary>
    /// Places guests evenly on a circle facing its center, each with a random animation. Ceremony
    /// mode uses 14 guests around the priest, and the other mode uses 7 around the proposal spot.
    /// </summary>
    private void SpawnMarriageGuests(bool ceremony)
    {
        PedHash[] hashes = new PedHash[]
        { (PedHash)664399832, (PedHash)826475330, (PedHash)2120901815, (PedHash)1347814329, (PedHash)3365863812, (PedHash)813893651, (PedHash)1358380044 };
        string[,] anims = new string[,]
        {
            { "amb@world_human_cheering@female_c", "base" },
            { "amb@world_human_cheering@male_a", "base" },
            { "amb@world_human_hang_out_street@male_b@base", "base" },
            { "amb@world_human_drinking@coffee@male@idle_a", "idle_c" },
            { "cellphone@", "cellphone_text_read_base" }
        };
        Vector3 center = ceremony ? marriagePriestCoord : marriageProposalMichaelCoord;
        // With 14 guests cycling through the 7 models, each model appears twice.
        int guestCount = ceremony ? 14 : 7;

        for (int i = 0; i < guestCount; i++)
        {
            // Example: in ceremony mode the angle step is 2π/14, about 25.7 degrees. Guest 4 sits
            // at about 102.9 degrees with radius 5 + 4 % 3 = 6, so the radii alternate 5, 6, 7.
            float angle = (float)((2 * Math.PI / guestCount) * i);
            float radius = ceremony ? 5.0f + (i % 3) : 7.0f + (i % 2);
            Vector3 spawnPos = center + new Vector3((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius), 0f);
            Model guestModel = new Model(hashes[i % hashes.Length]);
            guestModel.Request(700);
            // A guest whose model does not load after one request is skipped, so fewer than
            // guestCount guests may spawn.
            if (!guestModel.IsLoaded) continue;
            Ped guest = World.CreatePed(guestModel, spawnPos, 0f);
            if (guest == null || !guest.Exists()) continue;

            guest.IsPersistent = true;
            guest.BlockPermanentEvents = true;
            guest.Heading = GetHeadingToPoint(guest.Position, center);

            // The upper bound of rng.Next is exclusive, so this picks one of the 5 rows from 0 to
            // 4.
            int animIndex = rng.Next(0, anims.GetLength(0));

            PlayRoomAnim(
                guest,
                anims[animIndex, 0],
                anims[animIndex, 1]
            );
            // Only guests that spawned are tracked, and ClearMarriageGuests and the ambient
            // despawn pass rely on this list.
            marriageGuests.Add(guest);
        }
    }

    /// <summary>
    /// Deletes each tracked guest that still exists and then empties the list, so it can be called
    /// again safely.
    /// </summary>
    private void ClearMarriageGuests()
    {
        foreach (Ped guest in marriageGuests)
        {
            if (guest != null && guest.Exists()) guest.Delete();
        }

        marriageGuests.Clear();
    }

    private float GetHeadingToPoint(Vector3 from, Vector3 to)
    {
        // Only the X and Y differences count, so height is ignored. The result is in degrees, from
        // -180 to 180.
        float dx = to.X - from.X;
        float dy = to.Y - from.Y;
        // The arguments are Atan2(-dx, dy), not (dy, dx), so 0 degrees points along +Y and angles
        // grow toward -X, as a ped's heading does. For example, dx=-1 and dy=0 gives 90.
        return (float)(Math.Atan2(-dx, dy) * 180.0 / Math.PI);
    }

    #endregion

    #region Marriage Dialogue

    /// <summary>
    /// Looks up all three variants (key_1, key_2, key_3) from the message texts and returns one
    /// chosen at random.
    /// </summary>
    private string GetRandomMarriageLine(string key)
    {
        string[] options = new string[]
        {
            GetText(key + "_1", TextCategory.Message),
            GetText(key + "_2", TextCategory.Message),
            GetText(key + "_3", TextCategory.Message)
        };
        return options[rng.Next(0, options.Length)];
    }

    /// <summary>
    /// Builds one of three scripted exchanges. Example: "Marriage_Accept" with set 2 starts with
    /// "Marriage_Accept_2_Amanda_1".
    /// </summary>
    private string[] GetMarriageDialogueSet(string prefix)
    {
        // The upper bound is exclusive, so set is 1, 2 or 3.
        int set = rng.Next(1, 4);

        if (prefix == "Marriage_Accept")
        {
            return new string[]
            {
                GetText(prefix + "_" + set + "_Amanda_1", TextCategory.Dialogue),
                GetText(prefix + "_" + set + "_Michael_1", TextCategory.Dialogue),
                GetText(prefix + "_" + set + "_Amanda_2", TextCategory.Dialogue),
                GetText(prefix + "_" + set + "_Michael_2", TextCategory.Dialogue)
            };
        }
        else if (prefix == "Marriage_Ceremony")
        {
            return new string[]
            {
                GetText(prefix + "_" + set + "_Priest_1", TextCategory.Dialogue),
                GetText(prefix + "_" + set + "_Michael_1", TextCategory.Dialogue),
                GetText(prefix + "_" + set + "_Amanda_1", TextCategory.Dialogue),
                GetText(prefix + "_" + set + "_Priest_2", TextCategory.Dialogue),
                GetText("Marriage_Ceremony_Final", TextCategory.Dialogue)
            };
        }

        // Every other prefix, such as ProposalTalk or AfterCeremony, uses the same Amanda/Michael
        // four-line pattern as Accept.
        return new string[]
        {
            GetText(prefix + "_" + set + "_Amanda_1", TextCategory.Dialogue),
            GetText(prefix + "_" + set + "_Michael_1", TextCategory.Dialogue),
            GetText(prefix + "_" + set + "_Amanda_2", TextCategory.Dialogue),
            GetText(prefix + "_" + set + "_Michael_2", TextCategory.Dialogue)
        };
    }

    #endregion

    #region Missions

    private void CreateMissionBlip()
    {
        // Makes a blip only when none exists, so an existing blip is never replaced here.
        // SetMissionBlip is the one that replaces.
        if (missionBlip == null)
        {
            // The help blip and the intro-rent blip have different target coordinates.
            Vector3 blipTarget = introMissionStage == IntroMissionStage.HelpBlip ? introHelpBlipPos : introRentBlipPos;
            string blipName = introMissionStage == IntroMissionStage.HelpBlip ? "Someone Needs Help" : "Obtain Rent from Trevor's Property";
            missionBlip = World.CreateBlip(blipTarget);
            // With short range turned off, the blip shows on the map at any distance.
            missionBlip.IsShortRange = false;

            missionBlip.Name = blipName;

            // Add a scripted route.
            missionBlip.ShowRoute = true;
        }
    }

    /// <summary>
    /// Changes the current visible mission blip.
    /// </summary>
    private void SetMissionBlip(Vector3 pos, string name, bool route)
    {
        // Deleting the old blip first keeps at most one mission blip, and any error from the
        // delete is swallowed.
        if (missionBlip != null)
        {
            try { missionBlip.Delete(); } catch { }
            missionBlip = null;
        }

        missionBlip = World.CreateBlip(pos);
        missionBlip.IsShortRange = false;
        missionBlip.Name = name;
        missionBlip.ShowRoute = route;
    }

    /// <summary>
    /// Opening intro request flow:
    /// - No amanda/no car at first.
    /// - Show blip at introRentBlipPos.
    /// - Spawn amanda at introRentAmandaPos/Rot when Michael reaches that blip.
    /// - Wait near amanda and show Talk with Helper.
    /// - Play the intro dialogue when Michael reaches her.
    /// - Show Leave the Strip Club; once Michael is far enough away, spawn car/amanda and the normal help blip.
    /// </summary>
    private void ProcessIntroMission()
    {
        // Stops once the story is done or the main mission has begun, so this stage machine no
        // longer changes anything.
        if (storyCompleted || missionStarted) return;

        Ped player = Game.Player.Character;
        if (player == null || !player.Exists()) return;

        if (introMissionStage == IntroMissionStage.RentBlip)
        {
            if (missionBlip == null) CreateMissionBlip();

            // The player has to come within 5 units of the rent point. The blip is removed there,
            // and amanda is spawned in its place.
            if (player.Position.DistanceTo(introRentBlipPos) < 5f)
            {
                if (missionBlip != null)
                {
                    try { missionBlip.Delete(); } catch { }
                    missionBlip = null;
                }

                SpawnIntroRentAmanda();
                introMissionStage = IntroMissionStage.TalkToHelper;
            }
        }
        else if (introMissionStage == IntroMissionStage.TalkToHelper)
        {
            // If amanda is gone during this stage, she is spawned again, and her protection is
            // applied again on each pass.
            if (amanda == null || !amanda.Exists()) SpawnIntroRentAmanda();

            if (amanda != null && amanda.Exists())
            {
                ProtectIntroRentAmanda();

                // The pink helper blip is made only once, because of this null check.
                if (amandaMarkerBlip == null)
                {
                    amandaMarkerBlip = amanda.AddBlip();
                    amandaMarkerBlip.Color = BlipColor.Pink;
                    amandaMarkerBlip.Name = "Helper";
                    amandaMarkerBlip.ShowRoute = true;
                }

                // Each subtitle lasts 100 ms, so it only stays on screen while this branch keeps
                // running.
                Screen.ShowSubtitle("~y~Talk with Helper", 100);

                // Within 3 units of amanda, the intro dialogue plays, and the rent point is reused
                // as the exit blip.
                if (player.Position.DistanceTo(amanda.Position) < 3f)
                {
                    PlayIntroRentDialogue();

                    SetMissionBlip(introRentBlipPos, "Leave Strip Club", true);
                    introMissionStage = IntroMissionStage.LeaveStripClub;
                }
            }
        }
        else if (introMissionStage == IntroMissionStage.LeaveStripClub)
        {
            Screen.ShowSubtitle("~y~Leave the strip club", 100);

            // Player reached the exit point within 4 units of introRentBlipPos.
            if (player.Position.DistanceTo(introRentBlipPos) < 4f)
            {
                // Amanda is cleaned up as soon as the player reaches the exit, before the player
                // moves away for the help blip.
                CleanupIntroRentAmanda();

                if (missionBlip != null)
                {
                    try { missionBlip.Delete(); } catch { }
                    missionBlip = null;
                }

                introMissionStage = IntroMissionStage.WaitAwayForHelp;
            }
        }
        else if (introMissionStage == IntroMissionStage.WaitAwayForHelp || (introMissionStage == IntroMissionStage.HelpBlip && !spawnedOnLoad))
        {
            // The help blip appears only once the player is at least IntroHelpBlipDistance away
            // from the strip club point. A mission failure at the help blip clears spawnedOnLoad,
            // so the car, Amanda and the home blip are made again here.
            if (player.Position.DistanceTo(introRentBlipPos) >= IntroHelpBlipDistance)
            {
                TryCreateVehicle();
                TryCreateAmanda();
                CreateHomeBlip();
                // Marks the car and Amanda as spawned, so this branch does not create duplicates.
                spawnedOnLoad = true;

                // The stage is set before the blip, and SetMissionBlip replaces any blip that is
                // still there.
                introMissionStage = IntroMissionStage.HelpBlip;
                SetMissionBlip(introHelpBlipPos, "Someone Needs Help", true);
            }
        }
    }

    /// <summary>
    /// Spawns Amanda for the opening strip club request with the tourist map scenario.
    /// </summary>
    private void SpawnIntroRentAmanda()
    {
        // Removes any earlier intro ped first, so each call leaves at most one.
        CleanupIntroRentAmanda();

        Model amandaModel = new Model(amandaModelName);
        amandaModel.Request(1000);

        // Polls at most 20 times every 50 ms. If the model never loads, this returns without a
        // ped, and the TalkToHelper stage tries again while amanda is missing.
        int tries = 0;
        while (!amandaModel.IsLoaded && tries < 20)
        {
            Wait(50);
            tries++;
        }

        if (!amandaModel.IsLoaded) return;

        amanda = World.CreatePed(amandaModel, introRentAmandaPos, 0.0f);
        if (amanda == null || !amanda.Exists()) return;

        amanda.Rotation = introRentAmandaRot;
        // The heading is set apart from the rotation, using the same Z value, so the ped's facing
        // matches the pose.
        amanda.Heading = introRentAmandaRot.Z;
        amanda.IsPersistent = true;

        amanda.BlockPermanentEvents = true;
        // She is persistent, ignores events and keeps her task, so she holds the map scenario
        // until the player arrives.
        amanda.KeepTaskWhenMarkedAsNoLongerNeeded = true;

        ProtectIntroRentAmanda();
        ApplyAmandaIntroClothes(amanda);

        Function.Call(
            Hash.TASK_START_SCENARIO_IN_PLACE,
            amanda.Handle,
            "WORLD_HUMAN_TOURIST_MAP",
            0,
            true
        );

        // The map prop is attached after the scenario starts, so it goes with her while she plays
        // it.
        AttachIntroMapProp();
    }

    /// <summary>
    /// Makes amanda invincible, turns on all eight proof flags, and stops her from being targeted
    /// or taking critical hits. It does nothing if she is missing.
    /// </summary>
    private void ProtectIntroRentAmanda()
    {
        if (amanda == null || !amanda.Exists()) return;

        amanda.IsInvincible = true;

        Function.Call(
            Hash.SET_ENTITY_PROOFS,
            amanda.Handle,
            true, true, true, true, true, true, true, true
        );

        Function.Call(Hash.SET_PED_CAN_BE_TARGETTED, amanda.Handle, false);
        Function.Call(Hash.SET_PED_SUFFERS_CRITICAL_HITS, amanda.Handle, false);
    }

    /// <summary>
    /// Changes only four components and uses SetPedComponentSafe, so a bad variation is skipped and
    /// does not throw.
    /// </summary>
    private void ApplyAmandaIntroClothes(Ped ped)
    {
        if (ped == null || !ped.Exists()) return;

        SetPedComponentSafe(ped, 2, 1, 0);   // hair
        SetPedComponentSafe(ped, 3, 5, 0);   // torso/accessories
        SetPedComponentSafe(ped, 4, 5, 0);   // pants
        SetPedComponentSafe(ped, 6, 0, 0);   // shoes
    }
    #endregion
}
