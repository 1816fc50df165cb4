/*
 * Each test starts the host after the story with the given average and saved entries, then reads
 * its output lines for tickers and subtitles. The checks look for finished English sentences, with
 * no raw key, no unfilled {ACT} placeholder, and a Y/N prompt that matches the saved input method.
 */
using Xunit;

namespace PrologueOfDeSantaFamily.Tests
{
    // The English text of the story lines (InitTranslations), and the Y/N prompt that follows the
    // input method.
    public class TextTests : HostTest
    {
        /// <summary>
        /// H opens the menu, the first accept enters Activities and the second picks Beach.
        /// </summary>
        private void ChooseBeach() => Run("key H", "control FrontendAccept", "control FrontendAccept");

        [Fact]
        public void DueMissionShowsTheNotReplyingLineInEnglish()
        {
            // At 40 with no mission done, the request starts Rick's mission, not an invite.
            StartAfterStory(40);
            ChooseBeach();
            Assert.True(Shown("TICKER ~r~Amanda is not replying to your messages"));
            Assert.False(Shown("Msg_AmandaNotReplying"));
        }

        [Fact]
        public void InviteNamesTheActivityInEnglish()
        {
            StartAfterStory(0);
            ChooseBeach();
            string invite = WaitFor("TICKER ~b~Michael:~w~");
            Assert.Contains("Beach", invite);
            Assert.DoesNotContain("{ACT}", invite);
            Assert.DoesNotContain("Activity_Invites", invite);
        }

        [Theory]
        [InlineData("Controller", "Press ~y~Right~w~ to accept or ~r~Left~w~ to decline")]
        [InlineData("Keyboard", "Press ~y~Y~w~ to accept or ~r~N~w~ to decline")]
        public void NightInvitePromptFollowsTheInputMethod(string inputMethod, string prompt)
        {
            StartAfterStory(50, "JMC=100", "InputMethod=" + inputMethod);
            ClearOutput();
            // Hour 23 at average 50 brings Amanda's night invite within these two ticks.
            Run("time 23", "tick 2");
            Assert.True(Shown("TICKER ~b~Amanda:~w~"));
            Assert.True(Shown("SUBTITLE " + prompt));
        }
    }
}
