// Stand-in for ScriptHookVDotNet v3 (GTA namespace): the script base class the console host loads and drives, not the game's loader.
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("ConsoleHost")]

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event EventHandler Aborted;

        // Called from inside Tick: the world runs on for ms of game time without re-entering Tick.
        public static void Wait(int ms)
        {
            StandInWorld.Step(ms);
        }

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);

        internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);

        internal void RaiseAborted() => Aborted?.Invoke(this, EventArgs.Empty);
    }
}
