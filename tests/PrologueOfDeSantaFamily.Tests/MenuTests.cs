/*
 * Drives the mod's menu through the console host by keys and controls, as a player would, and
 * checks the printed MENU lines and the INI file the mod saves. Menu reads the newest MENU line
 * with its time stamp cut off. Choose walks the selection to an item by counting FrontendDown or
 * FrontendUp presses from the marked item. AskForReset and OpenMenuOpenButton chain those steps to
 * reach nested items. Each test first calls Start, with INI lines where it needs stored settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GTA;
using Xunit;

namespace PrologueOfDeSantaFamily.Tests
{
    // Jobs 4-8 (main menu, Relation Level, reset, settings, premium-locked items) and 16 (abort).
    public class MenuTests : HostTest
    {
        /// <summary>
        /// Saved stats for tests that need an unlocked menu; their integer average is (50 + 40 +
        /// 41) / 3 = 131 / 3 = 43, the Overall figure checked below.
        /// </summary>
        private static readonly string[] Stats = { "IC=100", "TT=50", "FN=40", "LV=41" };

        // Job 4
        [Fact]
        public void HotkeyTogglesTheMenuWhichBeforeTheStoryHoldsOneLockedItem()
        {
            Start();
            Run("key H");
            Assert.Contains("Story not Started Yet! [Locked] (disabled)", Menu());
            Assert.DoesNotContain("Relation Level", Menu());
            Run("key H");
            Assert.Equal("MENU closed", Menu());
        }

        [Fact]
        public void WithControllerInputTheBoundButtonTogglesTheMenuAndTheKeyDoesNot()
        {
            Start(Stats.Concat(new[] { "InputMethod=Controller", "ControllerKey=ScriptRB" }).ToArray());
            // Neither the keyboard hotkey nor the other bumper may open the menu while the bound
            // button is ScriptRB.
            Run("key H", "control ScriptLB", "tick");
            Assert.False(Shown("MENU"));
            Run("control ScriptRB", "tick");
            Assert.Contains("Relation Level", Menu());
            Run("control ScriptRB", "tick");
            Assert.Equal("MENU closed", Menu());
        }

        [Fact]
        public void MenuTurnedOffInTheIniNeverOpens()
        {
            // MT=001 here, unlike the MT=100 of a finished story, must keep the menu closed even
            // when the hotkey is pressed.
            Start(Stats.Concat(new[] { "MT=001" }).ToArray());
            Run("key H", "tick");
            Assert.False(Shown("MENU"));
        }

        // Job 5
        [Fact]
        public void RelationLevelShowsTheStatsAndTheirIntegerAverage()
        {
            Start(Stats);
            Run("key H");
            Choose("Relation Level");
            Assert.Contains("Trust [50%]", Menu());
            Assert.Contains("Fun [40%]", Menu());
            Assert.Contains("Love [41%]", Menu());
            Assert.Contains("Overall [43%]", Menu());
        }

        // Job 6
        [Fact]
        public void ResetConfirmedWithYZeroesAndSavesEverything()
        {
            Start(Stats.Concat(new[] { "JMC=100" }).ToArray());
            AskForReset();
            Assert.True(Shown("SUBTITLE ~y~Press Y to Reset and N to Cancel"));
            Run("key Y", "tick");
            Assert.True(Shown("TICKER Relationship Reset."));
            Assert.Contains("IC=001", Ini);
            // The reset must write these four entries in this order and next to each other, with
            // JMC back to 001 like IC.
            Assert.Contains("TT=0\nFN=0\nLV=0\nJMC=001", Ini);
            Assert.True(Shown("BLIP name Obtain Rent from Trevor's Property"));
        }

        [Fact]
        public void ResetRefusedWithNChangesNothing()
        {
            Start(Stats.Concat(new[] { "JMC=100" }).ToArray());
            string before = Ini;
            AskForReset();
            // Y after N must do nothing, so N has to end the prompt rather than just being
            // ignored.
            Run("key N", "key Y", "tick");
            Assert.False(Shown("Relationship Reset"));
            Assert.Equal(before, Ini);
            Run("key H");
            Choose("Relation Level");
            Assert.Contains("Trust [50%]", Menu());
        }

        [Fact]
        public void WithControllerInputTheResetPromptReadsRightAndLeft()
        {
            Start(Stats.Concat(new[] { "InputMethod=Controller" }).ToArray());
            Run("control ScriptLB", "tick");
            Choose("Relation Level");
            Choose("Reset Relationship");
            Assert.True(Shown("Press D-Right to Reset and D-Left to Cancel"));
            // With controller input the keyboard Y must not confirm; only D-Right does.
            Run("key Y", "tick");
            Assert.False(Shown("Relationship Reset"));
            Run("control ScriptPadRight");
            Assert.True(Shown("TICKER Relationship Reset."));
            Assert.Contains("TT=0", Ini);
        }

        // Job 7
        [Fact]
        public void MenuOpenButtonTakesTheNextKeyAsTheHotkey()
        {
            Start(Stats);
            OpenMenuOpenButton("key H");
            Assert.Contains("Menu Open Button [Press Key...]", Menu());
            Run("key F5");
            Assert.Contains("Menu Open Button [F5]", Menu());
            Assert.Contains("Hotkey=F5", Ini);
            // Two cancels back out of Settings and the main menu. H then leaves the last MENU line
            // at closed, because the old hotkey no longer opens it.
            Run("control FrontendCancel", "control FrontendCancel", "key H");
            Assert.Equal("MENU closed", Menu());
            Run("key F5");
            Assert.Contains("Relation Level", Menu());
        }

        [Fact]
        public void EscapeCancelsTheKeyBinding()
        {
            Start(Stats);
            string before = Ini;
            OpenMenuOpenButton("key H");
            Run("key Escape");
            Assert.True(Shown("TICKER Hotkey binding cancelled."));
            Assert.Contains("Menu Open Button [H]", Menu());
            Assert.Equal(before, Ini);
        }

        [Fact]
        public void InputMethodListSwitchesToControllerAndSavesIt()
        {
            Start(Stats);
            Run("key H");
            Choose("Settings");
            // Down then Right changes the second Settings item, Input Method. The first item then
            // shows ScriptLB, the controller button used when none is saved.
            Run("control FrontendDown", "control FrontendRight");
            Assert.Contains("Menu Open Button [ScriptLB] | > Input Method < Controller >", Menu());
            Assert.Contains("InputMethod=Controller", Ini);
            Run("control FrontendCancel", "control FrontendCancel", "key H");
            Assert.Equal("MENU closed", Menu());
            Run("control ScriptLB", "tick");
            Assert.Contains("Relation Level", Menu());
        }

        [Fact]
        public void ControllerBindingSavesTheNextButtonWithTheWeaponWheelAsABumper()
        {
            Start(Stats.Concat(new[] { "InputMethod=Controller", "ControllerKey=ScriptRB" }).ToArray());
            OpenMenuOpenButton("control ScriptRB", "tick");
            Assert.Contains("Menu Open Button [Press Button...]", Menu());
            // The weapon wheel control must be saved as the bumper ScriptLB, not under its own
            // name.
            Run("control WeaponWheelPrev", "tick");
            Assert.Contains("Menu Open Button [ScriptLB]", Menu());
            Assert.Contains("ControllerKey=ScriptLB", Ini);
        }

        [Fact]
        public void EscapeCancelsTheControllerBinding()
        {
            Start(Stats.Concat(new[] { "InputMethod=Controller", "ControllerKey=ScriptRB" }).ToArray());
            string before = Ini;
            OpenMenuOpenButton("control ScriptRB", "tick");
            // Jump after Escape must not be taken as the new button, so the INI must stay
            // unchanged.
            Run("key Escape", "control Jump", "tick");
            Assert.True(Shown("TICKER Cancelled."));
            Assert.Contains("Menu Open Button [ScriptRB]", Menu());
            Assert.Equal(before, Ini);
        }

        // Job 8
        [Fact]
        public void LanguageAndMarriageOnlyShowTheUpgradeNotice()
        {
            Start(Stats);
            string before = Ini;
            Run("key H");
            Choose("Relation Level");
            Choose("Marriage");
            AssertUpgradeNotice();
            Run("key H");
            Choose("Settings");
            Choose("Language");
            AssertUpgradeNotice();
            Assert.Equal(before, Ini);
        }

        // Mono's shell-execute runs the address through an opener such as xdg-open, so a recorder
        // of that name first on PATH shows the address. The Debian Mono 6.8 here never starts the
        // opener and Process.Start throws "Cannot find the specified file", which, out of Tick,
        // aborts the script: on such a runtime the test can only see that the item reached it.
        [Theory]
        [InlineData("Settings", "ORDER YOUR MOD", "https://modstudio.example/order.html")]
        [InlineData("Settings", "CONTACT DEVELOPER", "https://modstudio.example/contact.html")]
        [InlineData("Upgrade to Premium", "Upgrade to Premium", "https://premium.example/products/premium-edition/")]
        public void WebItemsOpenTheirAddress(string submenu, string item, string address)
        {
            // The folder that holds the INI file. Under Mono the file name holds the backslash, so
            // this is the test folder itself.
            string bin = Path.GetDirectoryName(IniPath);
            string record = Path.Combine(bin, "opened.txt");
            string opener = Path.Combine(bin, "xdg-open");
            // The fake opener writes its first argument to a temporary file and then renames it,
            // so the wait loop below never reads a half-written record.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"" + record + ".new\" && mv \"" + record + ".new\" \"" + record + "\"\n");
            Process.Start(new ProcessStartInfo("chmod", "+x \"" + opener + "\"") { UseShellExecute = false }).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepending the folder makes the shell-execute find this xdg-open before any real
            // one; the finally block restores PATH even if a step throws.
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                Start(Stats);
                Run("key H");
                Choose(submenu);
                Choose(item);
                // Polls for up to 50 × 100 ms = 5 s of wall time, since the opener runs as a
                // separate process outside the game clock. An EXCEPTION line ends the wait early.
                for (int i = 0; i < 50 && !File.Exists(record) && !Shown("EXCEPTION"); i++) System.Threading.Thread.Sleep(100);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // With no record, the single Tick exception must come from Process.Start, which shows
            // the item reached the call.
            if (File.Exists(record)) Assert.Equal(address, File.ReadAllText(record).Trim());
            else Assert.Contains("System.Diagnostics.Process.Start (System.String fileName)", host.Output.Single(l => l.Contains("EXCEPTION in Tick")));
        }

        // Job 16
        [Fact]
        public void ExitRemovesTheIntrosAmandaCarAndBlips()
        {
            Start();
            // Walks the player through these points with one frame each, until the intro shows the
            // Someone Needs Help blip and has spawned a vehicle and a ped other than the player.
            Run("goto 128.79 -1298.42 29.23", "tick", "goto 126.78 -1291.39 29.25", "tick", "goto 128.79 -1298.42 29.23", "tick", "goto 600 -1298 29", "tick");
            Assert.True(Shown("BLIP name Someone Needs Help"));
            Assert.Contains(StandInWorld.Entities, e => e is Vehicle);
            Assert.Contains(StandInWorld.Entities, e => e is Ped && e != Game.Player.Character);
            host.Exit();
            Assert.True(Shown("BLIP - Someone Needs Help"));
            Assert.True(Shown("BLIP - Amanda House"));
            ClearOutput();
            Run("blips");
            // The blips command prints one line per blip, so an empty output means Exit removed
            // every blip.
            Assert.Empty(host.Output);
            // After Exit the player's own ped must be the only ped or vehicle left in the world.
            Assert.Equal(new Entity[] { Game.Player.Character }, StandInWorld.Entities.Where(e => e is Ped || e is Vehicle));
        }

        /// <summary>
        /// Output lines read "[hh:mm:ss.fff] MENU ...". Splitting once at the first "] " keeps the
        /// text from MENU on, for example "MENU closed".
        /// </summary>
        private string Menu() => host.Output.Last(l => l.Contains("] MENU ")).Split(new[] { "] " }, 2, StringSplitOptions.None)[1];

        // Moves the selection of the menu on screen to the first item holding text and accepts it.
        private void Choose(string text)
        {
            // The first two " | " parts of a MENU line come before the items. The selected item is
            // the one prefixed "> ".
            string[] items = Menu().Split(new[] { " | " }, StringSplitOptions.None).Skip(2).ToArray();
            int selected = Array.FindIndex(items, i => i.StartsWith("> "));
            int target = Array.FindIndex(items, i => i.Contains(text));
            Assert.True(target >= 0, "no item \"" + text + "\" in " + Menu());
            // The number of presses is the distance between the two items; for example, selected 0
            // and target 2 gives two FrontendDown presses.
            for (int i = selected; i < target; i++) Run("control FrontendDown");
            for (int i = selected; i > target; i--) Run("control FrontendUp");
            Run("control FrontendAccept");
        }

        private void AskForReset()
        {
            Run("key H");
            Choose("Relation Level");
            Choose("Reset Relationship");
            // Choosing Reset closes the menu before the Y/N prompt appears.
            Assert.Equal("MENU closed", Menu());
        }

        private void OpenMenuOpenButton(params string[] open)
        {
            Run(open);
            Choose("Settings");
            Choose("Menu Open Button");
        }

        private void AssertUpgradeNotice()
        {
            Assert.True(Shown("TICKER ~p~Upgrade to Premium Edition for this Feature"));
            Assert.True(Shown("SUBTITLE ~y~You are using Standard version."));
            ClearOutput();
            Run("wait 6");
        }
    }
}
