using System;
using System.Linq;
using Xunit;

namespace PrologueOfDeSantaFamily.Tests
{
    // Job 9 (Activities: invite, reply, pickup, the place, back home, stats) and job 11 (Amanda's
    // random invite), played after the story with an average of 10, so no story mission is due.
    public class ActivityTests : HostTest
    {
        private const string Prompt = "Press ~y~Y~w~ to accept";
        private const string AmandaSays = "TICKER ~b~Amanda:~w~ ";
        private static readonly string[] Demands = { "FerrisWheel", "RollerCoaster", "JetSki", "Walk" };
        private static readonly string[] NightExcuses =
        {
            "Michael, are you drunk? It's late! Go to sleep.", "It's too late now, we'll see tomorrow.",
            "Dad is home tonight, it's too risky.", "Michael is still awake, not tonight.",
        };
        private static readonly string[] RefusalCooldown =
        {
            "I already said no. Ask me again later.", "Give me a minute, Michael.", "Stop asking, I said not now.",
        };

        private void StartAt(string hour)
        {
            StartAfterStory(10);
            Run("time " + hour);
            ClearOutput();
        }

        // Main menu → Activities → the item at index (0 Beach, 1 Long Drive, 2 Cinema).
        private void Request(int index)
        {
            Run("key H", "control FrontendAccept");
            for (int i = 0; i < index; i++) Run("control FrontendDown");
            Run("control FrontendAccept");
        }

        // Asks at 21:00 (day, and too late for random invites) until Amanda accepts: a general
        // excuse (30 %) is retried after the one-minute refusal cooldown.
        private void RequestUntilAccepted(int index)
        {
            for (int attempt = 0; attempt < 10; attempt++)
            {
                Run("time 21");
                ClearOutput();
                Request(index);
                WaitFor(AmandaSays, 12);
                if (Shown("BLIP name Amanda House")) return;
                Run("wait 60");
            }
            throw new Xunit.Sdk.XunitException("Amanda refused ten times");
        }

        private string CurrentDemand()
        {
            int before = host.Output.Count;
            Run("blips");
            return Demands.FirstOrDefault(d => host.Output.Skip(before).Any(l => l.Contains("] BLIP " + d + " at ")));
        }

        private string IniValue(string key)
        {
            return Ini.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);
        }

        // Waits for a random invite, keeping the clock within the invite hours of the same day.
        private string WaitForInvite()
        {
            for (int i = 0; i < 300 && !Shown(Prompt); i++)
            {
                if (i % 30 == 0) Run("time 12");
                Run("wait 10");
            }
            Assert.True(Shown(Prompt), "no random invite");
            return host.Output.Last(l => l.Contains(AmandaSays));
        }

        // Plays an accepted outing from the pickup at Amanda's house back home, as the player
        // follows the blips; returns the gain due: 2 plus her demands done, at most 5 (the drive of
        // a Long Drive is her one demand, and it ends at her house).
        private int PlayOutingHome(string activity)
        {
            Run("car");
            GoToBlip("Amanda House");
            Run("tick");
            if (activity == "Long Drive") return 3;
            WaitFor("BLIP name " + activity, 5);
            GoToBlip(activity);
            Run("exit", "tick");

            int done = 0;
            if (activity == "Cinema") GoToBlip("Cinema Entrance");
            for (string demand = CurrentDemand(); demand != null; demand = CurrentDemand())
            {
                GoToBlip(demand);
                if (demand == "JetSki")
                {
                    Run("car seashark");
                    WaitFor("SUBTITLE Jet Ski time remaining", 5);
                    WaitFor("BLIP - JetSki", 90);
                    Run("exit");
                }
                else if (demand == "Walk")
                {
                    WaitFor("SUBTITLE Walk time remaining", 5);
                    WaitFor("BLIP - Walk", 70);
                }
                Assert.True(Shown("BLIP - " + demand), demand + " did not finish");
                done++;
                Run("tick");
            }
            if (activity == "Beach") Assert.InRange(done, 1, 4);

            Run("car");
            GoToBlip("Home");
            return Math.Min(5, 2 + done);
        }

        [Fact]
        public void WholeBeachSavesTheStatGainAndThenRefusesForAMinute()
        {
            StartAt("21");
            RequestUntilAccepted(0);
            int gain = PlayOutingHome("Beach");
            WaitFor("Trust +" + gain, 10);
            Assert.True(Shown("TICKER Amanda went home."));
            Assert.Equal((10 + gain).ToString(), IniValue("TT"));
            Assert.Equal((10 + gain).ToString(), IniValue("FN"));
            Assert.Equal((10 + gain).ToString(), IniValue("LV"));

            ClearOutput();
            Request(0);
            Assert.Contains("Beach", host.Output.Single(l => l.Contains(AmandaSays)));
            Assert.False(Shown("~b~Michael:~w~"));
        }

        [Fact]
        public void NightRequestGetsANightExcuseThenTheRefusalCooldownForAMinute()
        {
            StartAt("23");
            Request(0);
            string reply = WaitFor(AmandaSays, 12);
            Assert.Contains(NightExcuses, line => reply.EndsWith(line));
            Assert.False(Shown("BLIP name Amanda House"));

            ClearOutput();
            Request(1);
            Assert.Contains(RefusalCooldown, line => host.Output.Single(l => l.Contains(AmandaSays)).EndsWith(line));
            Assert.False(Shown("~b~Michael:~w~"));

            Run("wait 60", "time 23");
            ClearOutput();
            Request(1);
            Assert.True(Shown("~b~Michael:~w~"), "the refusal cooldown outlasted a minute");
        }

        [Fact]
        public void LatePickupCancelsAndSavesTwoLessEach()
        {
            StartAt("21");
            RequestUntilAccepted(2);
            ClearOutput();
            Run("wait 295");
            Assert.False(Shown("BLIP - Amanda House"));
            WaitFor("Relationship Decreased: Trust -2, Fun -2, Love -2", 10);
            Assert.True(Shown("BLIP - Amanda House"));
            Assert.Equal("8", IniValue("TT"));
            Assert.Equal("8", IniValue("FN"));
            Assert.Equal("8", IniValue("LV"));
        }

        [Fact]
        public void RandomInviteAcceptedWithYGainsForItsOwnOutingOnly()
        {
            StartAt("21");
            // A menu outing first: its drive must not count toward the invited outing's gain.
            RequestUntilAccepted(1);
            WaitFor("Trust +" + PlayOutingHome("Long Drive"), 200);
            // Back to where Michael started, so the invited outing's pickup is a drive again.
            Run("goto -813.6 179.5 72.2");
            ClearOutput();

            string invite = WaitForInvite();
            string activity = new[] { "Beach", "Long Drive", "Cinema" }.Single(a => invite.Contains(a));
            Run("key Y");
            Assert.True(Shown("TICKER ~b~Michael:~w~"));
            int gain = PlayOutingHome(activity);
            WaitFor("Trust +" + gain, 200);
            Assert.Equal((13 + gain).ToString(), IniValue("TT"));
        }

        [Fact]
        public void RandomInviteRefusedWithNStampsTheDay()
        {
            StartAfterStory(10);
            WaitForInvite();
            Run("key N");
            Assert.True(Shown("TICKER ~b~Michael:~w~"));
            Assert.False(Shown("BLIP name Amanda House"));

            ClearOutput();
            for (int i = 0; i < 60; i++) Run(i % 30 == 0 ? "time 12" : "tick", "wait 10");
            Assert.False(Shown(Prompt), "another invite the same day");

            // At an average below 50, two days must pass since the stamped day.
            Run("day 3");
            WaitForInvite();
        }
    }
}
