// Console host for the stand-in world: does what the script loader does (load the mod's DLL, create
// each Script subclass, raise Tick every frame, deliver KeyDown) and runs typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Math;

namespace ConsoleHost
{
    public class Host
    {
        private const string DefaultCar = "tailgater";
        private readonly List<Script> scripts = new List<Script>();

        public Host(string modDllPath)
        {
            StandInWorld.Reset();
            Assembly mod = Assembly.LoadFrom(Path.GetFullPath(modDllPath));
            foreach (Type type in LoadableTypes(mod).Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract))
            {
                try
                {
                    scripts.Add((Script)Activator.CreateInstance(type));
                }
                catch (TargetInvocationException ex)
                {
                    StandInWorld.Print("EXCEPTION in " + type.Name + " constructor: " + ex.InnerException);
                }
                catch (Exception ex)
                {
                    StandInWorld.Print("EXCEPTION in " + type.Name + " constructor: " + ex);
                }
            }
        }

        public IList<Script> Scripts => scripts;

        public List<string> Output => StandInWorld.Output;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ConsoleHost <mod.dll>   (commands on standard input, one a line)");
                return 2;
            }
            var host = new Host(args[0]);
            string line;
            while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            {
                host.Run(line);
            }
            host.Exit();
            return 0;
        }

        // Raises Aborted on every script, as the loader does when the game closes.
        public void Exit()
        {
            foreach (Script script in scripts.ToList()) Abort(script);
        }

        public void Run(string commandLine)
        {
            string[] words = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            string[] args = words.Skip(1).ToArray();
            Ped player = Game.Player.Character;
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "tick":
                        int frames = args.Length > 0 ? int.Parse(args[0]) : 1;
                        for (int i = 0; i < frames; i++) Frame();
                        break;
                    case "wait":
                        int ms = (int)(Number(args, 0) * 1000);
                        for (int done = 0; done < ms; done += StandInWorld.FrameMs) Frame();
                        break;
                    case "key":
                        var key = (Keys)Enum.Parse(typeof(Keys), args[0], true);
                        StandInWorld.KeysHeld.Add(key);
                        foreach (Script script in scripts.ToList()) Deliver(script, "KeyDown", () => script.RaiseKeyDown(new KeyEventArgs(key)));
                        Frame();
                        break;
                    case "control":
                        StandInWorld.ControlsPressed.Add((GTA.Control)Enum.Parse(typeof(GTA.Control), args[0], true));
                        Frame();
                        break;
                    case "goto":
                        var target = new Vector3(Number(args, 0), Number(args, 1), Number(args, 2));
                        if (player.IsInVehicle()) player.CurrentVehicle.Position = target;
                        else player.Position = target;
                        Frame();
                        break;
                    case "blips":
                        foreach (Blip blip in StandInWorld.Blips) PrintBlip(blip);
                        break;
                    case "car":
                        Vehicle car = World.CreateVehicle(new Model(args.Length > 0 ? args[0] : DefaultCar), player.Position, player.Heading);
                        player.Task.WarpIntoVehicle(car, VehicleSeat.Driver);
                        Frame();
                        break;
                    case "exit":
                        if (!player.IsInVehicle())
                        {
                            StandInWorld.Print("ERROR not in a vehicle");
                            break;
                        }
                        player.Task.LeaveVehicle();
                        Frame();
                        break;
                    case "kill":
                        float radius = args.Length > 0 ? Number(args, 0) : 50f;
                        List<Ped> victims = World.GetAllPeds()
                            .Where(p => p != player && !p.IsInvincible && !p.IsDead && p.Position.DistanceTo(player.Position) <= radius)
                            .ToList();
                        foreach (Ped victim in victims) victim.Health = 0;
                        StandInWorld.Print("KILLED " + victims.Count);
                        Frame();
                        break;
                    case "die":
                        if (!player.IsDead)
                        {
                            player.Health = 0;
                            StandInWorld.Print("WASTED");
                        }
                        Frame();
                        break;
                    case "arrest":
                        StandInWorld.BeingArrested = true;
                        Frame();
                        break;
                    case "time":
                        StandInWorld.SetClock(StandInWorld.ClockDay, int.Parse(args[0]), args.Length > 1 ? int.Parse(args[1]) : 0);
                        Frame();
                        break;
                    case "day":
                        StandInWorld.SetClock(int.Parse(args[0]), StandInWorld.ClockHours, StandInWorld.ClockMinutes);
                        Frame();
                        break;
                    case "sneak":
                        if (args.Length == 0 || (args[0] != "on" && args[0] != "off")) throw new FormatException("sneak on|off");
                        player.stealth = args[0] == "on";
                        Frame();
                        break;
                    case "status":
                        PrintStatus(player);
                        break;
                    case "quit":
                        Exit();
                        break;
                    default:
                        StandInWorld.Print("ERROR unknown command: " + commandLine.Trim());
                        break;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException || ex is OverflowException)
            {
                StandInWorld.Print("ERROR bad arguments: " + commandLine.Trim() + " (" + ex.Message + ")");
            }
        }

        // One frame: the world moves on 50 ms, then every script ticks; the input of the frame ends with it.
        private void Frame()
        {
            // Every frame adds the same FrameMs to the clock. In the game, frame time varies with
            // the frame rate, so timers in the mod advance here in equal steps, unlike in the
            // game.
            StandInWorld.Step(StandInWorld.FrameMs);
            foreach (Script script in scripts.ToList()) Deliver(script, "Tick", script.RaiseTick);
            StandInWorld.ClearInput();
        }

        // An exception out of a script's event is printed and the script aborted, as the loader does.
        private void Deliver(Script script, string what, Action raise)
        {
            if (!scripts.Contains(script)) return;
            try
            {
                raise();
            }
            catch (Exception ex)
            {
                StandInWorld.Print("EXCEPTION in " + what + ": " + ex);
                Abort(script);
            }
        }

        private void Abort(Script script)
        {
            if (!scripts.Remove(script)) return;
            StandInWorld.Print("ABORTED");
            try
            {
                script.RaiseAborted();
            }
            catch (Exception ex)
            {
                StandInWorld.Print("EXCEPTION in Aborted: " + ex);
            }
        }

        private static void PrintBlip(Blip blip)
        {
            string line = "BLIP " + blip.Label + " at " + blip.Position + " color " + blip.Color;
            if (blip.Entity != null) line += " on " + blip.Entity;
            if (blip.ShowRoute) line += " route";
            StandInWorld.Print(line);
        }

        private static void PrintStatus(Ped player)
        {
            Vehicle vehicle = player.CurrentVehicle;
            StandInWorld.Print(string.Format(CultureInfo.InvariantCulture,
                "STATUS at {0} heading {1:0.#} vehicle {2} health {3}/{4}{5} money {6} clock {7:00}:{8:00} day {9} sneak {10}",
                player.Position, player.Heading, vehicle == null ? "none" : vehicle.ToString(), player.Health, player.MaxHealth,
                player.IsDead ? " dead" : "", Game.Player.Money, StandInWorld.ClockHours, StandInWorld.ClockMinutes,
                StandInWorld.ClockDay, player.stealth ? "on" : "off"));
        }

        private static float Number(string[] args, int i) => float.Parse(args[i], CultureInfo.InvariantCulture);

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
