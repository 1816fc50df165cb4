/*
 * Checks two ways the mod loads: a first start with no INI must write default settings and begin
 * the intro at the rent blip, and a finished story must skip the intro so the hotkey opens the
 * full main menu.
 */
using System.Linq;
using Xunit;

namespace PrologueOfDeSantaFamily.Tests
{
    // Job 1: loading the mod.
    public class LoadTests : HostTest
    {
        [Fact]
        public void FirstStartWritesDefaultsAndShowsTheRentBlip()
        {
            Start();
            Assert.Contains("Hotkey=H", Ini);
            Assert.Contains("IC=001", Ini);
            Assert.Contains("TT=0", Ini);
            Assert.True(Shown("Obtain Rent from Trevor's Property"));
        }

        [Fact]
        public void FinishedStorySkipsTheIntroAndUnlocksTheMenu()
        {
            StartAfterStory(50);
            Run("key H");
            // No rent objective may appear anywhere in the output since loading.
            Assert.False(Shown("Obtain Rent from Trevor's Property"));
            string menu = host.Output.Last(l => l.Contains("MENU AMANDA"));
            Assert.Contains("Activities", menu);
            Assert.Contains("Relation Level", menu);
            Assert.Contains("Settings", menu);
            Assert.Contains("Upgrade to Premium", menu);
        }
    }
}
