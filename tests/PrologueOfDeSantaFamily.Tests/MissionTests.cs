using System.IO;
using System.Linq;
using Xunit;

namespace PrologueOfDeSantaFamily.Tests
{
    // Jobs 13-15: Rick's mission, Amanda's rescue and Amanda's dad, each asked for with an activity
    // request once the relationship average is high enough. The player's shots are the host's kill.
    public class MissionTests : HostTest
    {
        // Where Rick drives to: the player follows him there, no blip marks it.
        private const string Docks = "goto 171 -2190 6";

        [Fact]
        public void RickMissionRunsFromTheRequestToItsSavedFlag()
        {
            StartAfterStory(30);
            AskForAnActivity();
            WaitFor("Amanda is not replying");
            Run("car");
            GoToBlip("Rick");
            WaitFor("Rick: ");
            WaitFor("Follow Rick");
            WaitFor("Kill the guards");
            Run(Docks, "exit", "kill 100");
            WaitFor("Breach the entrance");
            GoToBlip("Breach");
            Run("kill 30");
            GoToBlip("Amanda");
            WaitFor("Kill Rick");
            Run("kill 10");
            WaitFor("Rick is dead");
            WaitFor("Amanda: Michael? Is that you?");
            Run("car");
            DriveAmandaToHospitalAndHome();
            WaitFor("Amanda: Thanks, Michael. I owe you my life.");
            WaitForIni("JMC=100");
        }

        // Her ped may be gone by the time they reach her house: the mission still ends, and once.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AmandaRescueRunsFromTheRequestToItsSavedFlag(bool amandaGoneBeforeHome)
        {
            StartAfterStory(60, "JMC=100");
            AskForAnActivity();
            WaitFor("My mom's bodyguards grabbed me");
            Run("car");
            GoToBlip("Amanda's Threat");
            WaitFor("Leave your vehicle");
            Run("exit");
            WaitFor("Kill the guards");
            Run("kill 100");
            GoToBlip("Amanda");
            Run("kill 30");
            WaitFor("Kill Amanda's mom");
            WaitFor("Amanda's Mom: You will never take my daughter away from me!");
            Run("kill 30");
            WaitFor("Amanda's mom is dead");
            GoToBlip("Amanda");
            WaitFor("Amanda: Michael... you came for me.");
            Run("car");
            DriveAmandaToHospitalAndHome(amandaGoneBeforeHome);
            WaitFor("Amanda: You saved me again, Michael. Thank you.");
            WaitForIni("AMC=100");
            Assert.Single(host.Output, l => l.Contains("Amanda: You saved me again"));
        }

        // A death (job 3) or an abort (job 16) in the middle of Amanda's rescue: her mother, the
        // boss, goes with everything else.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DeathOrAbortDuringTheFightWithAmandasMomRemovesEveryPed(bool abort)
        {
            StartAfterStory(60, "JMC=100");
            AskAndReachTheGuards("Amanda's Threat", false);
            Run("kill 100");
            GoToBlip("Amanda");
            Run("kill 30");
            WaitFor("Kill Amanda's mom");
            if (abort) host.Exit();
            else Run("die", "tick");
            Assert.Equal(new GTA.Entity[] { GTA.Game.Player.Character }, GTA.StandInWorld.Entities.Where(e => e is GTA.Ped));
        }

        [Fact]
        public void AmandasDadRunsFromTheRequestToItsSavedFlag()
        {
            StartAfterStory(90, "JMC=100", "AMC=100");
            AskForAnActivity();
            WaitFor("my dad found out about us");
            Run("car");
            GoToBlip("Amanda's Dad");
            WaitFor("Follow Amanda's dad and attack him");
            WaitFor("Amanda's Dad: Damn it, my car! Boys, get him!");
            GoToBlip("Amanda's Dad");
            Run("exit");
            WaitFor("Kill the guards");
            Run("kill 100");
            WaitFor("Kill Amanda's dad");
            Run("kill 100");
            WaitFor("Amanda's dad is dead");
            WaitFor("Go to Amanda");
            GoToBlip("Amanda");
            WaitFor("Leave your vehicle");
            Run("wait 1");
            GoToBlip("Amanda");
            WaitFor("Amanda: Michael... is it over?");
            Run("car");
            DriveAmandaToHospitalAndHome();
            WaitFor("Amanda: Thank you, Michael. It's finally over. I'm free now.");
            WaitForIni("MMC=100");
        }

        // Each mission waits for the one before it; below every threshold a request is an invite.
        [Theory]
        [InlineData(95, "", "Amanda is not replying")]
        [InlineData(95, "JMC=100", "My mom's bodyguards grabbed me")]
        [InlineData(95, "JMC=100 AMC=100", "my dad found out about us")]
        [InlineData(29, "", "~b~Michael:~w~")]
        [InlineData(59, "JMC=100", "~b~Michael:~w~")]
        [InlineData(89, "JMC=100 AMC=100", "~b~Michael:~w~")]
        public void TheRequestStartsTheFirstMissionNotDoneWhoseAverageIsReached(int stat, string done, string shown)
        {
            StartAfterStory(stat, done.Split(' '));
            AskForAnActivity();
            Run("wait 6");
            Assert.True(Shown(shown));
            string[] missions = { "Amanda is not replying", "My mom's bodyguards grabbed me", "my dad found out about us" };
            Assert.All(missions.Where(m => m != shown), m => Assert.False(Shown(m), m));
        }

        // Rick and his car appear only out of the player's sight: never within 15 m, and between
        // 15 and 50 m only behind him (he faces north, +Y).
        [Theory]
        [InlineData("goto -773.7 314 85.7", false)]
        [InlineData("goto -773.7 334 85.7", true)]
        [InlineData("goto -773.7 274 85.7", false)]
        public void RickAppearsOnlyWhereThePlayerDoesNotLook(string playerAt, bool appears)
        {
            StartAfterStory(30);
            Run(playerAt);
            AskForAnActivity();
            Run("wait 1");
            Assert.Equal(appears, Shown("BLIP name Rick"));
        }

        [Fact]
        public void DeathAtRicksGuardsFailsTheMissionAndASecondRequestBringsThemBack()
        {
            StartAfterStory(30);
            AskForAnActivity();
            Run("car");
            GoToBlip("Rick");
            WaitFor("Kill the guards");
            Run(Docks, "exit", "die");
            WaitFor("Mission Failed. Try again.");
            WaitFor("RESPAWN");
            ClearOutput();
            Run("blips");
            Assert.False(Shown("BLIP "));

            AskForAnActivity();
            WaitFor("Amanda is not replying");
            Run("car");
            GoToBlip("Rick");
            WaitFor("Kill the guards");
            Run(Docks, "exit", "wait 1");
            Assert.False(Shown("Breach the entrance"));
            Run("kill 100");
            WaitFor("Breach the entrance");
        }

        // Amanda's dad drives off when the player comes near: his blip is followed to the crash.
        [Theory]
        [InlineData(60, "JMC=100", "Amanda's Threat", false)]
        [InlineData(90, "JMC=100 AMC=100", "Amanda's Dad", true)]
        public void DeathAtTheGuardsFailsTheMissionAndItCanBeAskedForAgain(int stat, string done, string blip, bool chase)
        {
            StartAfterStory(stat, done.Split(' '));
            AskAndReachTheGuards(blip, chase);
            Run("die");
            WaitFor("Mission Failed. Try again.");
            WaitFor("RESPAWN");
            ClearOutput();
            Run("blips");
            Assert.False(Shown("BLIP "));

            AskAndReachTheGuards(blip, chase);
        }

        // The request, then by car to the mission's blip (followed once more when he drives off),
        // and on foot to the guards.
        private void AskAndReachTheGuards(string blip, bool chase)
        {
            AskForAnActivity();
            WaitFor("BLIP name " + blip);
            Run("car");
            GoToBlip(blip);
            Run("wait 1");
            if (chase) GoToBlip(blip);
            Run("exit");
            WaitFor("Kill the guards");
        }

        // Main menu → Activities → Beach, then the menu is closed if it is still open.
        private void AskForAnActivity()
        {
            Run("key H", "control FrontendAccept", "control FrontendAccept", "control FrontendCancel", "control FrontendCancel");
        }

        // Amanda is in the player's car: hospital, bill, then her house (her ped removed on the way
        // there when asked).
        private void DriveAmandaToHospitalAndHome(bool amandaGone = false)
        {
            WaitFor("Take Amanda to the hospital");
            GoToBlip("Hospital");
            WaitFor("Park the vehicle and get out");
            Run("exit");
            GoToBlip("Entrance");
            WaitFor("You paid the hospital bill: $100");
            WaitFor("Take Amanda home");
            Run("car");
            if (amandaGone) GTA.StandInWorld.Entities.OfType<GTA.Ped>().Single(p => p.ToString().EndsWith("ig_amandatownley")).Delete();
            GoToBlip("Amanda House");
        }

        private void WaitForIni(string text, int seconds = 30)
        {
            for (int i = 0; i < seconds && !(File.Exists(IniPath) && Ini.Contains(text)); i++) Run("wait 1");
            Assert.Contains(text, Ini);
        }
    }
}
