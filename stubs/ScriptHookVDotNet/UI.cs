// Stand-in for ScriptHookVDotNet v3 (GTA.UI namespace and GTA.Audio): tickers, subtitles, fades and
// frontend sounds printed as lines by the console host's tiny world, not the game's screen.
namespace GTA.UI
{
    public static class Notification
    {
        private static int next;

        public static int PostTicker(string message, bool isImportant = false, bool cacheMessage = true)
        {
            StandInWorld.Print("TICKER " + message);
            return ++next;
        }
    }

    public static class Screen
    {
        public static void ShowSubtitle(string message, int duration = 2500) => StandInWorld.ShowSubtitle(message, duration);

        public static void FadeOut(int time) => StandInWorld.Print("FADE OUT " + time);

        public static void FadeIn(int time) => StandInWorld.Print("FADE IN " + time);
    }
}

namespace GTA
{
    public static class Audio
    {
        public static void PlaySoundFrontendAndForget(string soundName, string setName, bool enableOnReplay = true)
        {
            StandInWorld.Print("SOUND " + soundName + " " + setName);
        }
    }
}
