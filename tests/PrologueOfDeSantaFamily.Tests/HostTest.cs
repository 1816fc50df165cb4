// Base of the job tests: each test starts the console host with the mod in a fresh world and a fresh
// temporary working folder, plays commands as a player would and reads the output and the INI file.
using System;
using System.IO;
using System.Linq;
using ConsoleHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrologueOfDeSantaFamily.Tests
{
    public abstract class HostTest : IDisposable
    {
        private readonly string folder;
        private readonly string previousFolder = Environment.CurrentDirectory;
        protected Host host;

        protected HostTest()
        {
            folder = Path.Combine(Path.GetTempPath(), "prologue-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
        }

        // The mod's INI path is `scripts\...` on Windows; under Mono without MONO_IOMAP it is one
        // file whose name holds the backslash, in the working folder.
        protected string IniPath => Path.Combine(folder, @"scripts\Prologue of De Santa Family.ini");

        protected string Ini => File.ReadAllText(IniPath);

        /// <summary>
        /// Loads the mod, after writing the INI lines given (none: a first start). Its first frame
        /// runs at 21:00, when Amanda sends no invite of her own, so no invite of chance stands in
        /// the way of a test's first request.
        /// </summary>
        protected void Start(params string[] iniLines)
        {
            if (iniLines.Length > 0) File.WriteAllText(IniPath, string.Join("\n", iniLines) + "\n");
            string dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrologueOfDeSantaFamily.dll");
            host = new Host(dll);
            Run("time 21");
        }

        /// <summary>A story already done: the intro finished and the given average in every stat.</summary>
        protected void StartAfterStory(int stat, params string[] more)
        {
            Start(new[] { "Hotkey=H", "InputMethod=Keyboard", "MT=100", "IC=100", "TT=" + stat, "FN=" + stat, "LV=" + stat }.Concat(more).ToArray());
        }

        protected void Run(params string[] commands)
        {
            foreach (string command in commands) host.Run(command);
        }

        /// <summary>Runs `wait 1` until a line containing text appears, or fails after seconds.</summary>
        protected string WaitFor(string text, int seconds = 60)
        {
            for (int i = 0; i <= seconds; i++)
            {
                string line = host.Output.FirstOrDefault(l => l.Contains(text));
                if (line != null) return line;
                Run("wait 1");
            }
            throw new Xunit.Sdk.XunitException("no output line with \"" + text + "\"; last lines:\n" + string.Join("\n", host.Output.Skip(Math.Max(0, host.Output.Count - 30))));
        }

        /// <summary>Reads the blip list as the player's map and goes (with his vehicle) to the blip of that name.</summary>
        protected void GoToBlip(string name)
        {
            int from = host.Output.Count;
            Run("blips");
            string line = host.Output.Skip(from).LastOrDefault(l => l.Contains("BLIP " + name + " at "));
            Assert.True(line != null, "no blip \"" + name + "\" on the map:\n" + string.Join("\n", host.Output.Skip(from)));
            string at = line.Substring(line.IndexOf(" at ") + 4).Split(' ')[0];
            Run("goto " + at.Replace(',', ' '));
        }

        protected bool Shown(string text) => host.Output.Any(l => l.Contains(text));

        /// <summary>Forgets the output so far, so later checks see only what comes next.</summary>
        protected void ClearOutput() => host.Output.Clear();

        public void Dispose()
        {
            try { host?.Exit(); } catch { }
            Environment.CurrentDirectory = previousFolder;
            try { Directory.Delete(folder, true); } catch { }
        }
    }
}
