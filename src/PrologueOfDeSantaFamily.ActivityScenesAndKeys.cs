/*
 * Runs the timed couple activities: yoga, a beach party with a spawned crowd, the end of a bicycle
 * ride, and a boat ride. Each start or finish happens behind a screen fade so teleports and task
 * changes are hidden. Start methods clear the activity blip, place the player and the amanda ped
 * (spawning her if absent), give them scenarios, animations or a vehicle, store an end time 60
 * seconds ahead and set activityStage to DoingDemand. Finish methods clear tasks, move both peds,
 * reset the activity flags and activityStage to None, record currentActivity, then call
 * StartReturnHome. The file also handles the menu hotkey and its rebinding, and requests interior
 * map sets.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GTA;
using GTA.UI;
using GTA.Math;
using GTA.Native;
using NativeUI;
using Screen = GTA.UI.Screen;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Places the player and amanda on the two yoga spots, starts the yoga scenario on both and
    /// stores a 60-second deadline in timedActivityEndTime.
    /// </summary>
    private void StartYogaActivity()
    {
        Ped player = Game.Player.Character;
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
        // Wait(1000) outlasts the 700 ms fade, so the teleport below happens on a fully black
        // screen.
        Screen.FadeOut(700);
        Wait(1000);
        // rng.Next(0, 2) returns 0 or 1. A 0 puts the player on spot 1 and amanda on spot 2, and a
        // 1 swaps them, so the two never share a spot.
        bool playerTakesSpot1 = (rng.Next(0, 2) == 0);
        Vector3 playerPos = playerTakesSpot1 ? yogaPos1 : yogaPos2;
        Vector3 playerRot = playerTakesSpot1 ? yogaRot1 : yogaRot2;
        Vector3 amandaPos = playerTakesSpot1 ? yogaPos2 : yogaPos1;
        Vector3 amandaRot = playerTakesSpot1 ? yogaRot2 : yogaRot1;
        // Amanda is spawned only when missing. The existence checks that follow still guard each
        // call in case she is still absent after spawning.
        if (amanda == null || !amanda.Exists()) SpawnAmandaForActivity(false);
        SetEntityPose(player, playerPos, playerRot);
        if (amanda != null && amanda.Exists()) SetEntityPose(amanda, amandaPos, amandaRot);
        Function.Call(Hash.FREEZE_ENTITY_POSITION, player.Handle, false);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, false);
        // The final true argument asks the scenario to play its enter animation rather than
        // snapping straight into the pose.
        Function.Call(Hash.TASK_START_SCENARIO_IN_PLACE, player.Handle, "WORLD_HUMAN_YOGA", 0, true);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.TASK_START_SCENARIO_IN_PLACE, amanda.Handle, "WORLD_HUMAN_YOGA", 0, true);
        // GameTime counts milliseconds, so a GameTime of 125000 gives an end time of 185000, one
        // minute later.
        timedActivityEndTime = Game.GameTime + 60000;
        yogaActivityActive = true;
        activityStage = ActivityStage.DoingDemand;
        Screen.FadeIn(700);
    }

    /// <summary>
    /// Clears the yoga scenario at once and stands both peds at yogaBlipPos, with amanda 1 m along
    /// X so they do not overlap. It records "Yoga" in currentActivity before StartReturnHome runs.
    /// </summary>
    private void FinishYogaActivity()
    {
        Screen.FadeOut(700);
        Wait(1000);
        Ped player = Game.Player.Character;
        Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
        if (amanda != null && amanda.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
        }
        SetEntityPose(player, yogaBlipPos, new Vector3(0f, 0f, 0f));
        if (amanda != null && amanda.Exists()) SetEntityPose(amanda, yogaBlipPos + new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 0f));
        yogaActivityActive = false;
        activityStage = ActivityStage.None;
        currentActivity = "Yoga";
        Screen.FadeIn(700);
        StartReturnHome();
    }

    /// <summary>
    /// Only marks where to walk. beachPartyActive stays false until StartBeachPartyActivity runs,
    /// and the routed blip leads the player to beachPartyWalkBlip.
    /// </summary>
    private void SetupBeachPartySite()
    {
        beachPartyActive = false;
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
        activityBlip = World.CreateBlip(beachPartyWalkBlip);
        activityBlip.Name = "Go to Beach";
        activityBlip.Color = (BlipColor)66;
        activityBlip.ShowRoute = true;
        GTA.UI.Notification.PostTicker("Leave Car and Go to Beach", false, false);
    }

    private void StartBeachPartyActivity()
    {
        Ped player = Game.Player.Character;
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
        // The 3-second wait matches the subtitle duration, so the message is seen before the
        // screen goes black.
        Screen.ShowSubtitle("~y~Beach Party is starting Soon!", 3000);
        Wait(3000);
        Screen.FadeOut(700);
        Wait(1000);
        try
        {
            // Deletes non-persistent peds within 100 m of beachPartyPos1 so the party crowd is not
            // mixed with passers-by. The player, amanda and persistent peds are kept, and any
            // exception during the sweep is swallowed so the party still starts.
            foreach (Ped p in World.GetAllPeds()) {
                if (p == null || !p.Exists()) continue;
                if (p == player) continue;
                if (amanda != null && p.Handle == amanda.Handle) continue;
                if (!p.IsPersistent && p.Position.DistanceTo(beachPartyPos1) < 100f) p.Delete();
            }
        } catch {}

        bool playerTakesSpot1 = (rng.Next(0, 2) == 0);
        Vector3 playerPos = playerTakesSpot1 ? beachPartyPos1 : beachPartyPos2;
        Vector3 playerRot = playerTakesSpot1 ? beachPartyRot1 : beachPartyRot2;
        Vector3 amandaPos = playerTakesSpot1 ? beachPartyPos2 : beachPartyPos1;
        Vector3 amandaRot = playerTakesSpot1 ? beachPartyRot2 : beachPartyRot1;
        if (amanda == null || !amanda.Exists()) SpawnAmandaForActivity(false);
        SetEntityPose(player, playerPos, playerRot);
        if (amanda != null && amanda.Exists()) SetEntityPose(amanda, amandaPos, amandaRot);
        Function.Call(Hash.FREEZE_ENTITY_POSITION, player.Handle, false);
        if (amanda != null && amanda.Exists()) Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, false);
        // Each entry packs an animation dictionary and a clip name joined by '|'. Split gives [0]
        // as the dictionary and [1] as the clip.
        string[] dancePlayerPairs = new string[] {
            "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity|hi_dance_facedj_09_v2_male^6",
            "anim@mp_player_intcelebrationmale@uncle_disco|uncle_disco",
            "misschinese2_crystalmazemcs1_cs|dance_loop_tao"
        };
        string[] danceAmandaPairs = new string[] {
            "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity|hi_dance_facedj_09_v2_female^1",
            "mini@strip_club@private_dance@part1|priv_dance_p1",
            "anim@mp_player_intcelebrationfemale@cats_cradle|cats_cradle"
        };
        string[] playerDance = dancePlayerPairs[rng.Next(dancePlayerPairs.Length)].Split('|');
        string[] amandaDance = danceAmandaPairs[rng.Next(danceAmandaPairs.Length)].Split('|');
        Function.Call(Hash.REQUEST_ANIM_DICT, playerDance[0]);
        int attempts = 0;
        // Polls up to 30 times at 50 ms, about 1.5 s. If the dictionary is still not loaded, the
        // dance is skipped rather than stalling the start.
        while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, playerDance[0]) && attempts < 30) { Wait(50); attempts++; }
        // A duration of -1 with flag 1 loops the clip indefinitely, so the dance lasts until
        // FinishBeachPartyActivity clears the tasks.
        if (Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, playerDance[0])) Function.Call(Hash.TASK_PLAY_ANIM, player.Handle, playerDance[0], playerDance[1], 8.0f, -8.0f, -1, 1, 0.0f, false, false, false);
        if (amanda != null && amanda.Exists()) {
            Function.Call(Hash.REQUEST_ANIM_DICT, amandaDance[0]);
            int amandaAttempts = 0;
            while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, amandaDance[0]) && amandaAttempts < 30) { Wait(50); amandaAttempts++; }
            if (Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, amandaDance[0])) Function.Call(Hash.TASK_PLAY_ANIM, amanda.Handle, amandaDance[0], amandaDance[1], 8.0f, -8.0f, -1, 1, 0.0f, false, false, false);
        }
        // A random celebration sound is played. The try/catch keeps a failed sound call from
        // interrupting the start.
        string[] celebClips = new string[] { "CELEBRATION_01", "CELEBRATION_02", "CELEBRATION_03" };
        try { string clip = celebClips[rng.Next(celebClips.Length)]; Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, clip, "HUD_FRONTEND_DEFAULT_SOUNDSET", false); } catch {}
        // Called through a raw native hash with two string arguments. Any exception is ignored.
        try { Function.Call(unchecked((Hash)(-45715525624006598L)), "LIFESTYLE", "MUSIC_ONEOFTHEFEW"); } catch {}
        // SpawnBeachPartyPeds first removes any earlier crowd, so starting the party again does
        // not stack crowds.
        SpawnBeachPartyPeds();
        timedActivityEndTime = Game.GameTime + 60000;
        activityStage = ActivityStage.DoingDemand;
        beachPartyActive = true;
        Screen.FadeIn(700);
        GTA.UI.Notification.PostTicker("Amanda: Let's party! This is amazing!", false, false);
    }

    /// <summary>
    /// Spawns up to 30 crowd peds in a ring 2 to 10 m around beachPartyPos1, each looping a random
    /// animation. It keeps them in beachPartyPeds so CleanupBeachPartyPeds can delete them later.
    /// </summary>
    private void SpawnBeachPartyPeds()
    {
        CleanupBeachPartyPeds();
        // Repeated entries weight the random pick. A model listed three times out of nine is
        // chosen one time in three.
        PedHash[] malePeds = new PedHash[] { (PedHash)3365863812u, (PedHash)1358380044u, (PedHash)3523131524u, (PedHash)1982350912u, (PedHash)1720428295u, (PedHash)1264851357u, (PedHash)3938633710u, (PedHash)1264851357u, (PedHash)1264851357u };
        PedHash[] femalePeds = new PedHash[] { (PedHash)1347814329u, (PedHash)813893651u, (PedHash)1146800212u, (PedHash)3349113128u, (PedHash)1546450936u, (PedHash)3290105390u, (PedHash)3290105390u, (PedHash)2633130371u };
        // Each row holds a dictionary in column 0 and a clip in column 1. GetLength(0) gives the
        // row count of 6 used for the random index.
        string[,] maleDances = new string[,] { { "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity", "hi_dance_facedj_09_v2_male^6" }, { "misschinese2_crystalmazemcs1_cs", "dance_loop_tao" }, { "amb@world_human_drinking@beer@male@base", "base" }, { "amb@world_human_cheering@male_a", "base" }, { "anim@mp_player_intcelebrationmale@uncle_disco", "uncle_disco" }, { "amb@world_human_hang_out_street@male_b@base", "base" } };
        string[,] femaleDances = new string[,] { { "anim@amb@nightclub@dancers@crowddance_facedj@hi_intensity", "hi_dance_facedj_09_v2_female^1" }, { "mini@strip_club@private_dance@part1", "priv_dance_p1" }, { "amb@world_human_drinking@coffee@female@idle_a", "idle_a" }, { "amb@world_human_cheering@female_c", "base" }, { "anim@mp_player_intcelebrationfemale@cats_cradle", "cats_cradle" }, { "misschinese2_crystalmazemcs1_cs", "dance_loop_tao" } };
        Vector3 center = beachPartyPos1;
        int totalToSpawn = 30;
        for (int i = 0; i < totalToSpawn; i++)
        {
            bool male = (rng.Next(0, 2) != 0);
            PedHash chosenModel = male ? malePeds[rng.Next(malePeds.Length)] : femalePeds[rng.Next(femalePeds.Length)];
            // Uses polar placement with a uniform angle and a distance of 2 m plus up to 8 m. For
            // example, angle 0 with NextDouble 0.5 gives a distance of 6, which puts the ped 6 m
            // along +X from center at the same height.
            float angle = (float)(rng.NextDouble() * Math.PI * 2.0);
            float dist = 2.0f + (float)(rng.NextDouble() * 8.0);
            Vector3 spawnPos = center + new Vector3((float)Math.Cos(angle) * dist, (float)Math.Sin(angle) * dist, 0f);
            Model pedModel = new Model(chosenModel);
            pedModel.Request(1000);
            int waitGuard = 0;
            while (!pedModel.IsLoaded && waitGuard < 20) { Wait(50); waitGuard++; }
            // A model not loaded after 20 polls of 50 ms skips this slot, so fewer than 30 peds
            // can appear.
            if (!pedModel.IsLoaded) continue;
            Ped newPed = World.CreatePed(pedModel, spawnPos);
            if (newPed == null || !newPed.Exists()) continue;
            // Persistence keeps the game from removing crowd peds while the party runs.
            // BlockPermanentEvents keeps them from reacting to world events and leaving their
            // dance.
            newPed.IsPersistent = true;
            newPed.BlockPermanentEvents = true;
            newPed.IsInvincible = true;
            Function.Call(unchecked((Hash)(-3987576718521648088L)), newPed.Handle, 0);
            int danceIndex = male ? rng.Next(0, maleDances.GetLength(0)) : rng.Next(0, femaleDances.GetLength(0));
            string dict = male ? maleDances[danceIndex, 0] : femaleDances[danceIndex, 0];
            string clip = male ? maleDances[danceIndex, 1] : femaleDances[danceIndex, 1];
            Function.Call(Hash.REQUEST_ANIM_DICT, dict);
            int attempts = 0;
            while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict) && attempts < 30) { Wait(50); attempts++; }
            if (Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict)) Function.Call(Hash.TASK_PLAY_ANIM, newPed.Handle, dict, clip, 8.0f, -8.0f, -1, 1, 0.0f, false, false, false);
            beachPartyPeds.Add(newPed);
            // A short pause between spawns spreads model and animation loading across frames.
            Wait(30);
        }
    }

    /// <summary>
    /// Deletes only peds that still exist, then empties the list so deleted references are not
    /// reused.
    /// </summary>
    private void CleanupBeachPartyPeds()
    {
        foreach (Ped p in beachPartyPeds) { if (p != null && p.Exists()) p.Delete(); }
        beachPartyPeds.Clear();
    }

    private void FinishBeachPartyActivity()
    {
        Screen.FadeOut(700);
        Wait(1000);
        Ped player = Game.Player.Character;
        Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
        Function.Call(Hash.FREEZE_ENTITY_POSITION, player.Handle, false);
        if (amanda != null && amanda.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
            Function.Call(Hash.FREEZE_ENTITY_POSITION, amanda.Handle, false);
        }
        // The crowd is removed while the screen is black, before the peds are moved back to
        // beachPartyWalkBlip.
        CleanupBeachPartyPeds();
        SetEntityPose(player, beachPartyWalkBlip, new Vector3(0f, 0f, 0f));
        if (amanda != null && amanda.Exists()) SetEntityPose(amanda, beachPartyWalkBlip + new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 0f));
        beachPartyActive = false;
        activityStage = ActivityStage.None;
        currentActivity = "Beach Party";
        Screen.FadeIn(700);
        GTA.UI.Notification.PostTicker("Amanda: That was so fun! Let's go home.", false, false);
        StartReturnHome();
    }

    /// <summary>
    /// Deletes both bikes, places the player at bicycleRideSpawn2 and amanda at bicycleRideSpawn1,
    /// and records "Bicycle Ride". Headings take only the Z component of the stored rotations.
    /// </summary>
    private void FinishBicycleRide()
    {
        Screen.FadeOut(700);
        Wait(1000);
        if (bicycleRideBike1 != null && bicycleRideBike1.Exists()) bicycleRideBike1.Delete();
        if (bicycleRideBike2 != null && bicycleRideBike2.Exists()) bicycleRideBike2.Delete();
        Ped player = Game.Player.Character;
        if (player != null && player.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, player.Handle, bicycleRideSpawn2.X, bicycleRideSpawn2.Y, bicycleRideSpawn2.Z, false, false, false);
            Function.Call(Hash.SET_ENTITY_HEADING, player.Handle, bicycleRideSpawn2Rot.Z);
        }
        if (amanda != null && amanda.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, amanda.Handle, bicycleRideSpawn1.X, bicycleRideSpawn1.Y, bicycleRideSpawn1.Z, false, false, false);
            Function.Call(Hash.SET_ENTITY_HEADING, amanda.Handle, bicycleRideSpawn1Rot.Z);
        }
        bicycleRideActive = false;
        activityStage = ActivityStage.None;
        currentActivity = "Bicycle Ride";
        Screen.FadeIn(700);
        StartReturnHome();
    }

    /// <summary>
    /// Sets boatRideActive first, then resets the workout, yoga and beach flags and removes the
    /// crowd, so no earlier activity state lingers into the boat ride.
    /// </summary>
    private void StartBoatRide()
    {
        boatRideActive = true;
        if (activityBlip != null) { activityBlip.Delete(); activityBlip = null; }
        Screen.FadeOut(700);
        Wait(1000);
        Ped player = Game.Player.Character;
        if (player != null && player.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, player.Handle, boatRideBoardPos.X, boatRideBoardPos.Y, boatRideBoardPos.Z, false, false, false);
            Function.Call(Hash.SET_ENTITY_HEADING, player.Handle, boatRideSpawnRot.Z);
        }
        if (amanda == null || !amanda.Exists()) SpawnAmandaForActivity(true);
        if (amanda != null && amanda.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
            // Amanda boards 1.5 m along X from the player's boarding point so the two are not
            // placed inside each other.
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, amanda.Handle, boatRideBoardPos.X + 1.5f, boatRideBoardPos.Y, boatRideBoardPos.Z, false, false, false);
            Function.Call(Hash.SET_ENTITY_HEADING, amanda.Handle, boatRideSpawnRot.Z);
        }
        // Any earlier boat is deleted before a new one is created, so only one boatRideBoat exists
        // at a time.
        if (boatRideBoat != null && boatRideBoat.Exists()) boatRideBoat.Delete();
        CleanupBeachPartyPeds();
        workoutActivityActive = false;
        yogaActivityActive = false;
        beachPartyActive = false;

        Model boatModel = new Model(VehicleHash.Marquis);
        boatModel.Request(2000);
        int waitGuard = 0;
        // The code waits up to 40 polls of 50 ms, 2 s in total, for the boat model.
        while (!boatModel.IsLoaded && waitGuard < 40) { Wait(50); waitGuard++; }
        if (boatModel.IsLoaded) {
            boatRideBoat = World.CreateVehicle(boatModel, boatRideSpawnPos, boatRideSpawnRot.Z);
            if (boatRideBoat != null && boatRideBoat.Exists()) {
                boatRideBoat.IsPersistent = true;
                Function.Call(unchecked((Hash)(-365343952279630920L)), boatRideBoat.Handle, true, true, true, true, true, true, true, true);
                Function.Call(Hash.SET_VEHICLE_ENGINE_ON, boatRideBoat.Handle, true, true, false);
                boatRideBoat.CanTiresBurst = false;
            }
        } else {
            // On a load failure the screen fades back in and boatRideActive is reset.
            // activityStage and boatRideEndTime are left unchanged, so no boat timer starts.
            GTA.UI.Notification.PostTicker("Boat model load failed!", false, false);
            Screen.FadeIn(700);
            boatRideActive = false;
            return;
        }
        Wait(500);
        if (player != null && player.Exists() && boatRideBoat != null && boatRideBoat.Exists()) {
            // A timeout of -1 lets the enter task run without a time limit. The player takes the
            // driver seat and amanda the passenger seat.
            player.Task.EnterVehicle(boatRideBoat, VehicleSeat.Driver, -1, 1.0f, EnterVehicleFlags.None);
        }
        if (amanda != null && amanda.Exists() && boatRideBoat != null && boatRideBoat.Exists()) {
            amanda.Task.EnterVehicle(boatRideBoat, VehicleSeat.Passenger, -1, 1.0f, EnterVehicleFlags.None);
        }
        // The pause gives the enter-vehicle tasks time to run before the screen fades in.
        Wait(1200);
        // The boat ride uses its own end time rather than timedActivityEndTime.
        boatRideEndTime = Game.GameTime + 60000;
        activityStage = ActivityStage.DoingDemand;
        Screen.FadeIn(700);
    }

    private void FinishBoatRide()
    {
        Screen.FadeOut(700);
        Wait(1000);
        if (boatRideBoat != null && boatRideBoat.Exists()) boatRideBoat.Delete();
        // The field is nulled after deletion so later checks see no boat.
        boatRideBoat = null;
        Ped player = Game.Player.Character;
        if (player != null && player.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, player.Handle);
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, player.Handle, boatRideTeleportPos.X, boatRideTeleportPos.Y, boatRideTeleportPos.Z, false, false, false);
            Function.Call(Hash.SET_ENTITY_HEADING, player.Handle, boatRideSpawnRot.Z);
        }
        if (amanda != null && amanda.Exists()) {
            Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, amanda.Handle);
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, amanda.Handle, boatRideTeleportPos.X + 1f, boatRideTeleportPos.Y, boatRideTeleportPos.Z, false, false, false);
            Function.Call(Hash.SET_ENTITY_HEADING, amanda.Handle, boatRideSpawnRot.Z);
        }
        boatRideActive = false;
        // Resetting the end time to 0 clears the boat timer along with boatRideActive.
        boatRideEndTime = 0;
        activityStage = ActivityStage.None;
        currentActivity = "Boat Ride";
        PlayDialogueSequence(new string[] {"Amanda: That was a nice boat ride.", "Michael: Glad we went out on the water.", "Amanda: Let’s head home."}, 2400);
        Screen.FadeIn(700);
        StartReturnHome();
    }

    /// <summary>
    /// Ignores keys unless the menu is enabled, the player uses the Michael model and input is not
    /// a controller. In binding mode, Escape cancels and restores the label to the current key. Any
    /// other key becomes configuredKey and is saved to the INI file.
    /// </summary>
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (!menuEnabled) return;
        if (Game.Player.Character == null || Game.Player.Character.Model.Hash != (int)PedHash.Michael) return;
        if (currentInputMethod == InputMethod.Controller) return;
        if (isBindingKey)
        {
            if (e.KeyCode == Keys.Escape)
            {
                isBindingKey = false;
                GTA.UI.Notification.PostTicker(GetText("Msg_HotkeyCancelled", TextCategory.Message), false, false);
                if (bindingItem != null) { bindingItem.SetRightLabel(configuredKey.ToString()); bindingItem = null; }
            }
            else
            {
                // Any key other than Escape is accepted, including the key already bound.
                configuredKey = e.KeyCode;
                isBindingKey = false;
                SaveINI();
                GTA.UI.Notification.PostTicker(GetText("Msg_HotkeySaved", TextCategory.Message).Replace("{VALUE}", configuredKey.ToString()), false, false);
                if (bindingItem != null) { bindingItem.SetRightLabel(configuredKey.ToString()); bindingItem = null; }
            }
        }
        else if (e.KeyCode == configuredKey) ToggleMainMenu();
    }

    /// <summary>
    /// Requests each listed interior set in order with REQUEST_IPL.
    /// </summary>
    private void LoadInteriors()
    {
        string[] interiors = new string[] {
            "v_michael",
            "v_michael_garage",
            "v_michael_lounge",
            "v_michael_bed",
            "v_michael",
            "v_michael_bed",
            "v_michael_garage",
            "v_michael_mansion",
            "v_michael_mansion_bed",
            "v_michael_mansion_garage",
            "v_torture"
        };
        foreach (string name in interiors)
        {
            Function.Call(Hash.REQUEST_IPL, name);
        }
    }
}
