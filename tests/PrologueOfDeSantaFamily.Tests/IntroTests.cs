/*
 * Plays the intro as a player would from a fresh start with no INI file: blip positions are read
 * from the host's `blips` list, the player moves with `goto`, and the tests check the output lines
 * and the saved INI. PlayUntilClubLeft and PlayUntilAmandaJoins replay the shared opening steps,
 * so each test begins its own checks from the club exit or with Amanda riding along. The local
 * GotoBlip differs from the base class's GoToBlip: it parses the coordinates, runs a tick after
 * moving and returns the position, so a later goto can be offset from it.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace PrologueOfDeSantaFamily.Tests
{
    // Job 2: the intro mission; job 3: a failed mission and starting again.
    public class IntroTests : HostTest
    {
        [Fact]
        public void WholeIntroFromAFreshStartUnlocksTheMenu()
        {
            PlayUntilAmandaJoins();
            GotoBlip("Amanda House");
            WaitFor("Menu started. Press H to open.");
            Assert.True(Shown("This is my house. Thanks for the ride."));
            Assert.True(Shown("Amanda went home."));
            Assert.Contains("IC=100", Ini);
            Run("key H");
            Assert.Contains("Activities", host.Output.Last(l => l.Contains("MENU AMANDA")));
        }

        [Fact]
        public void HelpBlipAppearsOnlyOnceFarEnoughFromTheClub()
        {
            // The returned position is the club blip's. The offsets below are added to x only, so
            // the help blip stays hidden 400 m east and shows at 403 m.
            float[] club = PlayUntilClubLeft();
            Run(Goto(club, 400f));
            Assert.False(Shown("Someone Needs Help"));
            Run(Goto(club, 403f));
            Assert.True(Shown("BLIP name Someone Needs Help"));
        }

        [Fact]
        public void ArrivingOnFootDoesNotEndTheIntro()
        {
            PlayUntilAmandaJoins();
            Run("exit");
            GotoBlip("Amanda House");
            Run("wait 3");
            Assert.False(Shown("Menu started"));
            Run("car", "wait 3");
            WaitFor("Menu started. Press H to open.");
        }

        [Fact]
        public void DeathAfterAmandaJoinedFailsAndTheIntroCanStillBeFinished()
        {
            PlayUntilAmandaJoins();
            Run("die");
            WaitFor("Mission Failed. Try again.");
            Assert.True(Shown("BLIP - Amanda House"), "the house blip outlived Amanda");
            WaitFor("RESPAWN");
            ClearOutput();
            // The retry begins at the help blip, with no club steps replayed before Amanda joins
            // again.
            GotoBlip("Someone Needs Help");
            WaitFor("I'll show you the way.");
            Run("car");
            GotoBlip("Amanda House");
            WaitFor("Menu started. Press H to open.");
            Assert.Contains("IC=100", Ini);
        }

        [Fact]
        public void ArrestDuringAnActivityPostsBusted()
        {
            StartAfterStory(10);
            // From 6 to 8 o'clock no invite of hers comes and no night excuse is given. She still
            // refuses 30 % of requests, and a refusal blocks asking again for a minute.
            for (int i = 0; i < 8 && !Shown("BLIP name Amanda House"); i++)
            {
                ClearOutput();
                Run("time 6", "key H", "control FrontendAccept", "control FrontendAccept");
                WaitFor("~b~Amanda:~w~");
                // Waiting 61 s, one more than the refusal block lasts, lets the next ask count. An
                // acceptance shows the house blip and ends the loop.
                if (!Shown("BLIP name Amanda House")) Run("wait 61");
            }
            ClearOutput();
            GotoBlip("Amanda House");
            // The Amanda blip appears once the house is reached, so the arrest falls inside the
            // activity.
            WaitFor("BLIP name Amanda");
            Run("arrest");
            Assert.True(Shown("Mission Failed. The plan with Amanda is off."));
            // EndsWith keeps this from matching the house blip's removal line, "BLIP - Amanda
            // House".
            Assert.Contains(host.Output, l => l.EndsWith("BLIP - Amanda"));
        }

        // Plays the intro from a fresh start until the player is out of the strip club; returns
        // where the club's blip was.
        private float[] PlayUntilClubLeft()
        {
            Start();
            float[] club = GotoBlip("Obtain Rent from Trevor's Property");
            GotoBlip("Helper");
            WaitFor("Leave the strip club");
            GotoBlip("Leave Strip Club");
            Run("car");
            return club;
        }

        private void PlayUntilAmandaJoins()
        {
            Run(Goto(PlayUntilClubLeft(), 403f));
            GotoBlip("Someone Needs Help");
            WaitFor("I'll show you the way.");
        }

        // Reads a blip's position from the `blips` list, as the player reads the map, and goes there.
        private float[] GotoBlip(string name)
        {
            Run("blips");
            // Last throws if no such blip is listed, which fails the test; if it is listed more
            // than once, the latest line wins.
            string line = host.Output.Last(l => l.Contains("] BLIP " + name + " at "));
            // The text after " at " up to the next space is split on commas into x, y and z. It is
            // parsed with the invariant culture, so a decimal point reads the same in any locale.
            float[] xyz = line.Split(new[] { " at " }, StringSplitOptions.None)[1].Split(' ')[0].Split(',')
                .Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Run(Goto(xyz, 0f), "tick");
            return xyz;
        }

        /// <summary>
        /// east is added to x only; GotoBlip passes 0 to land on the blip itself.
        /// </summary>
        private static string Goto(float[] xyz, float east) =>
            string.Format(CultureInfo.InvariantCulture, "goto {0} {1} {2}", xyz[0] + east, xyz[1], xyz[2]);
    }
}
