/*
 * Tears down whichever missions are running when the player fails and offers Amanda's random
 * activity invites. HandleMissionFailure checks each mission's state on its own, deletes the peds,
 * vehicles and blips that mission spawned, resets its state and posts a failure ticker, so several
 * blocks can fire in one call. CleanupSneakMission is the shared sneak teardown and starts a
 * one-minute activity cooldown. ProcessRandomInvites picks a path by marriage state; both invite
 * paths set pendingInviteActivity and move activityStage to InviteReceived, which blocks further
 * invites until the stage returns to None.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using NativeUI;

public partial class PrologueOfDeSantaFamily : Script
{
    private void HandleMissionFailure()
    {
        // Only the unfinished prologue is torn down here; once storyCompleted is set this block is
        // skipped even if missionStarted stays true.
        if (!storyCompleted && missionStarted)
        {
            if (amanda != null && amanda.Exists()) amanda.Delete();
            if (spawnedCar != null && spawnedCar.Exists()) spawnedCar.Delete();
            if (homeBlip != null) { try { homeBlip.Delete(); } catch { } homeBlip = null; }
            // Resetting these flags and restoring the blip lets the prologue be started again at
            // the help blip, where ProcessIntroMission makes the car, Amanda and the home blip
            // again.
            amanda = null; spawnedCar = null; missionStarted = false; amandaFollowing = false; inCarWithAmanda = false; spawnedOnLoad = false;
            // Restoring the start blip is what makes the prologue reachable again after the reset
            // above.
            CreateMissionBlip();
            GTA.UI.Notification.PostTicker(GetText("Msg_MissionFailedDied"), false, false);
        }

        // The sneak teardown also records the cooldown and clears currentActivity, so the Beach
        // Party check below sees an empty activity afterwards.
        if (sneakStage != SneakStage.None) { CleanupSneakMission(); GTA.UI.Notification.PostTicker(GetText("Msg_MissionFailedBusted"), false, false); }
        // When currentActivity is "Beach Party" and Amanda is not both married and moved in, menus
        // close and the method returns here, so the activity, Rick, Amanda and Michael teardown
        // blocks below are not reached in that call.
        if (currentActivity == "Beach Party")
        {
            if (!marriedToAmanda || !amandaMovedIntoHome)
            {
                GTA.UI.Notification.PostTicker("Beach Party is only available after Amanda moves in.", false, false);
                _menuPool.CloseAllMenus();
                return;
            }
        }
        if (activityStage != ActivityStage.None)
        {
            if (activityBlip != null) activityBlip.Delete();
            if (amandaMarkerBlip != null) amandaMarkerBlip.Delete();
            if (amanda != null && amanda.Exists()) amanda.Delete();
            activityStage = ActivityStage.None; GTA.UI.Notification.PostTicker(GetText("Msg_MissionFailedBusted"), false, false);
        }

        if (RickMissionState > 0 && !RickMissionCompleted)
        {
            if (Rick != null && Rick.Exists()) Rick.Delete(); if (RickCar != null && RickCar.Exists()) RickCar.Delete(); if (RickBlip != null) RickBlip.Delete();
            // The guard lists are cleared after deletion so a later failure or cleanup does not
            // walk stale handles.
            foreach (var g in RickGuards) if (g != null && g.Exists()) g.Delete(); RickGuards.Clear();
            foreach (var g in wave2Guards) if (g != null && g.Exists()) g.Delete(); wave2Guards.Clear();
            if (amanda != null && amanda.Exists()) amanda.Delete();
            RickMissionState = 0; GTA.UI.Notification.PostTicker(GetText("Msg_MissionFailedDied"), false, false);
        }
        
        if (amandaMissionState > 0 && !amandaMissionCompleted)
        {
            if (beverly != null && beverly.Exists()) beverly.Delete();
            if (amandaCar != null && amandaCar.Exists()) amandaCar.Delete();
            if (activityBlip != null) activityBlip.Delete();
            foreach (var g in amandaGuards) if (g != null && g.Exists()) g.Delete(); amandaGuards.Clear();
            if (amanda != null && amanda.Exists()) amanda.Delete();
            amandaMissionState = 0; GTA.UI.Notification.PostTicker(GetText("Msg_MissionFailedDied"), false, false);
        }
        
        if (michaelMissionState > 0 && !michaelMissionCompleted)
        {
            if (amandaDadBoss != null && amandaDadBoss.Exists()) amandaDadBoss.Delete();
            if (michaelCar != null && michaelCar.Exists()) michaelCar.Delete();
            if (activityBlip != null) activityBlip.Delete();
            foreach (var g in michaelGuards) if (g != null && g.Exists()) g.Delete(); michaelGuards.Clear();
            if (amanda != null && amanda.Exists()) amanda.Delete();
            michaelMissionState = 0; GTA.UI.Notification.PostTicker(GetText("Msg_MissionFailedDied"), false, false);
        }
    }
    
    private void CleanupSneakMission()
    {
        if (activityBlip != null) activityBlip.Delete();
        try { if (roomHangoutMenu != null) roomHangoutMenu.Visible = false; } catch {}
        // Actors are unfrozen before Amanda and Michael are deleted, while their handles are still
        // valid.
        FreezeRoomHangoutActors(false);
        if (amanda != null && amanda.Exists()) amanda.Delete();
        if (michael != null && michael.Exists()) michael.Delete();
        // The cooldown is 60000 ms of game time, one minute from now, and it is tied to the
        // activity name saved just before currentActivity is cleared.
        sneakStage = SneakStage.None; lastFinishedActivityName = currentActivity; lastActivityCooldownEnd = Game.GameTime + 60000; currentActivity = "";
        roomHangoutMode = RoomHangoutMode.None;
        roomHangoutActivityEndTime = 0;
        roomHangoutNextAnimTime = 0;
        roomClothesRequests = 0;
        roomClothesOptionHidden = false;
        roomHangoutMenuActions.Clear();
    }

    private void ProcessRandomInvites()
    {
        // Married with the home configured uses the post-home invites; married without it gets no
        // invites at all.
        if (marriedToAmanda && amandaHomeConfigured)
        {
            ProcessPostHomeRandomInvites();
            return;
        }
        if (marriedToAmanda) return;
        if (!(activityStage == ActivityStage.None && sneakStage == SneakStage.None) || !storyCompleted) return;
        
        int currentDay = GTA.Native.Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);
        int currentHour = GTA.Native.Function.Call<int>(Hash.GET_CLOCK_HOURS);
        // Integer division: trust 40, fun 50, love 61 gives 151 / 3 = 50.
        int avgStat = (statTrust + statFun + statLove) / 3;

        if (RickMissionState != 0 || amandaMissionState != 0 || michaelMissionState != 0) return;
        // Invites are withheld while the average has reached the threshold of an uncompleted story
        // mission; with avg 35 and Rick's mission not completed this returns.
        if (!RickMissionCompleted && avgStat >= 30) return;
        if (!amandaMissionCompleted && avgStat >= 60) return;
        if (!michaelMissionCompleted && avgStat >= 90) return;

        // Invites only arrive from 08:00 through 20:59.
        if (currentHour < 8 || currentHour > 20) return; 

        // An average of 50 or more shortens the gap between invites from two days to one.
        int reqCooldown = avgStat >= 50 ? 1 : 2;
        bool inviteCooldownElapsed = false;
        // The clock gives day of month, so a smaller current day means the month wrapped; last
        // invite on day 30 and today day 2 counts as elapsed.
        if (lastActivityInviteDay > currentDay) inviteCooldownElapsed = true; 
        else if ((currentDay - lastActivityInviteDay) >= reqCooldown) inviteCooldownElapsed = true;

        if (!inviteCooldownElapsed) return;
        if (Game.GameTime < nextInviteCheck) return;
        // Rolls are spaced at least 10 s of game time apart, each with a 5 in 100 chance of an
        // invite.
        nextInviteCheck = Game.GameTime + 10000;

        if (rng.Next(0, 100) < 5)
        {
            string[] possible = { "Beach", "Long Drive", "Cinema" };
            pendingInviteActivity = possible[rng.Next(possible.Length)];

            string msgTemplate = GetRandomText("Random_Invites");
            // The text template carries an {ACT} placeholder that becomes the chosen activity
            // name.
            string msg = msgTemplate.Replace("{ACT}", pendingInviteActivity);
            
            ShowAmandaMessageReceived(msg);
            GTA.UI.Screen.ShowSubtitle(GetText("Msg_PressYorN"), 5000);
            GTA.Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");
            activityStage = ActivityStage.InviteReceived;
        }
    }

    private void ProcessPostHomeRandomInvites()
    {
        if (!(activityStage == ActivityStage.None && sneakStage == SneakStage.None) || amandaHomeStage != AmandaHomeStage.None) return;
        if (!amandaMovedIntoHome || !AreAllAmandaHomeLocationsSet()) return;
        if (Game.GameTime < nextInviteCheck) return;
        // After the move-in, rolls happen every 30 s with only a 2 in 100 chance.
        nextInviteCheck = Game.GameTime + 30000;
        if (!(rng.Next(0, 100) < 2)) return;

        int slot = GetAmandaRoutineSlot();
        bool amandaNear = IsAmandaNearOrVisible();
        bool roomActivity = rng.Next(0, 100) < 35;
        // A slot of 0 allows only room activities; a roll of 35 or more then yields no invite.
        if (slot == 0 && !roomActivity) return;

        string[] possible = { "Beach", "Long Drive", "Cinema" };
        pendingInviteActivity = roomActivity ? "Room Hangout" : possible[rng.Next(possible.Length)];
        // If Amanda is near or visible the invite appears as a spoken ticker without a tone;
        // otherwise it is sent as a phone text with the SMS sound.
        if (amandaNear)
        {
            GTA.UI.Notification.PostTicker("Amanda: Want to do " + pendingInviteActivity + "?", false, false);
        }
        else
        {
            ShowAmandaMessageReceived("Amanda: Want to do " + pendingInviteActivity + "?");
            GTA.Audio.PlaySoundFrontendAndForget("SMS_RECEIVED_OS", "CELL_PHONE_OS_MC_MICHAEL_SOUNDSET");
        }
        GTA.UI.Screen.ShowSubtitle(GetText("Msg_PressYorN"), 5000);
        activityStage = ActivityStage.InviteReceived;
    }

    /// <summary>
    /// A phone text from Amanda: a ticker naming her. The callers that want the SMS tone play it
    /// right after, as the invites do.
    /// </summary>
    private void ShowAmandaMessageReceived(string message)
    {
        GTA.UI.Notification.PostTicker("~b~Amanda:~w~ " + message, false, false);
    }

    /// <summary>
    /// Michael's phone text to Amanda: a ticker naming him.
    /// </summary>
    private void ShowAmandaMessageSent(string message)
    {
        GTA.UI.Notification.PostTicker("~b~Michael:~w~ " + message, false, false);
    }
}
