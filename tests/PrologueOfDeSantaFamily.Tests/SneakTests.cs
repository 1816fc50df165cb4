using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PrologueOfDeSantaFamily.Tests
{
    // Jobs 10 and 12: Activities → Room Hangout and Amanda's night invite, both ending in the sneak
    // visit of her house, which in the Standard edition shows the premium notice in her room.
    public class SneakTests : HostTest
    {
        private const string Prompt = "Press ~y~Y~w~ to accept";
        private const string HouseBlip = "BLIP name Amanda's House";
        // The spot by Amanda's bed where the visit turns back; no blip marks it.
        private const string Bed = "goto -793.26 337.6 153.79";

        // After the story with the missions of that average done, at the hour given.
        private void StartAt(int hour, int stat, params string[] missionsDone)
        {
            StartAfterStory(stat, missionsDone);
            ClearOutput();
            Run("time " + hour);
        }

        private void AskForRoomHangout() =>
            Run("key H", "control FrontendAccept", "control FrontendDown", "control FrontendDown", "control FrontendDown", "control FrontendAccept");

        // From the invite's answer: the street by the house, the door, inside.
        private void SneakIn()
        {
            GoToBlip("Amanda's House");
            Seen("SUBTITLE ~y~Sneak into Amanda's house");
            GoToBlip("Amanda's House");
            Seen("SUBTITLE ~y~Sneak up to Amanda's room without making noise");
        }

        private void Seen(string text) =>
            Assert.True(Shown(text), "no output line with \"" + text + "\":\n" + string.Join("\n", host.Output));

        private void AssertStats(int each)
        {
            Assert.Contains("TT=" + each + "\n", Ini);
            Assert.Contains("FN=" + each + "\n", Ini);
            Assert.Contains("LV=" + each + "\n", Ini);
        }

        [Fact]
        public void RoomHangoutBelowFortyIsScoldedAndCostsFive()
        {
            StartAt(21, 35, "JMC=100");
            AskForRoomHangout();
            Seen("TICKER ~b~Michael:~w~");
            WaitFor("TICKER Relationship Decreased: Trust -5, Fun -5, Love -5");
            Seen("SUBTITLE ~r~Your Relationship must be more than 40% for this activity");
            Assert.False(Shown(HouseBlip));
            AssertStats(30);
        }

        [Fact]
        public void AcceptedRoomHangoutEndsWithTheNoticeAndTheSavedGain()
        {
            // The accept roll is 40 + 240 / 10 = 64 %; a refusal holds off the next ask one minute.
            // At 80 there is no daily cap, so asking again until she accepts stays in the rules.
            StartAt(21, 80, "JMC=100", "AMC=100");
            for (int tries = 0; tries < 12 && !Shown(HouseBlip); tries++)
            {
                if (tries > 0) Run("wait 61", "time 21");
                ClearOutput();
                AskForRoomHangout();
                WaitFor("TICKER ~b~Amanda:~w~", 15);
            }
            SneakIn();
            Run(Bed);
            Seen("TICKER ~p~Room Hangout Activities are available in Premium Edition.");
            Seen("SUBTITLE ~y~You are using Standard version.");
            Seen("SUBTITLE ~y~Sneak out of the house");
            Assert.False(Shown("Too much noise"));
            GoToBlip("Exit");
            GoToBlip("Escape");
            string success = WaitFor("TICKER ~g~You sneaked out without getting caught!", 5);
            int gain = int.Parse(Regex.Match(success, @"Trust \+(\d+)").Groups[1].Value);
            Assert.InRange(gain, 2, 5);
            AssertStats(80 + gain);
        }

        [Fact]
        public void NightVisitCaughtAfterThreeNoiseWarningsEscapesForMinusTwo()
        {
            StartAt(23, 50, "JMC=100");
            WaitFor(Prompt, 2);
            Run("key Y");
            SneakIn();
            GoToBlip("Amanda");
            Run("sneak off");
            WaitFor("TICKER Amanda's Dad: Hey! Who's there? Get out of my house!", 10);
            Assert.Equal(3, host.Output.Count(l => l.Contains("TICKER ~r~Too much noise! Stay in stealth mode")));
            Seen("SUBTITLE ~r~You got caught! Escape the house");
            GoToBlip("Escape");
            WaitFor("SUBTITLE ~y~Get away from the house", 1);
            GoToBlip("Escape");
            WaitFor("TICKER ~y~You escaped. Relationship Decreased: Trust -2, Fun -2, Love -2", 2);
            AssertStats(48);
        }

        [Fact]
        public void NightInviteRefusedWithNCostsTwo()
        {
            StartAt(23, 50, "JMC=100");
            WaitFor(Prompt, 2);
            Run("key N", "tick");
            Seen("TICKER ~b~Amanda:~w~ Fine. Your loss.");
            Assert.False(Shown(HouseBlip));
            AssertStats(48);
        }
    }
}
