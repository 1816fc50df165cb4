// Stand-in for ScriptHookVDotNet v3 (GTA namespace): a tiny world for the console host, not the game.
// StandInWorld holds its state (time, clock, entities, blips, input, printed output); World, Game,
// Player, Model and RelationshipGroup are the mod's view of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public static class StandInWorld
    {
        public const int FrameMs = 50;
        public const int MsPerGameMinute = 2000;
        public const int RespawnDelayMs = 5000;
        public const int PlayerGroup = 1;
        public static readonly Vector3 StartPosition = new Vector3(-813.6f, 179.5f, 72.2f);
        public static readonly Vector3 HospitalPosition = new Vector3(357.4f, -593.4f, 28.8f);

        private static int nextHandle;
        private static int clockBaseMinutes;
        private static int clockBaseTime;
        private static string subtitle;
        private static int subtitleUntil;

        // Every printed line, in order.
        public static List<string> Output = new List<string>();
        // Every native or task call the world only records ("NAME(arg, ...)", "TASK ...").
        public static List<string> Calls = new List<string>();
        public static List<Entity> Entities = new List<Entity>();
        public static List<Blip> Blips = new List<Blip>();
        public static HashSet<int> LoadedModels = new HashSet<int>();

        // Input set by the host for one frame.
        public static HashSet<Keys> KeysHeld = new HashSet<Keys>();
        public static HashSet<Control> ControlsPressed = new HashSet<Control>();
        public static bool BeingArrested;

        public static int GameTime { get; private set; }
        public static Player Player { get; private set; }

        static StandInWorld()
        {
            Reset();
        }

        public static void Reset()
        {
            nextHandle = 0;
            GameTime = 0;
            subtitle = null;
            subtitleUntil = 0;
            Output.Clear();
            Calls.Clear();
            Entities.Clear();
            Blips.Clear();
            LoadedModels.Clear();
            ClearInput();
            SetClock(1, 12, 0);
            var michael = new Ped(new Model(PedHash.Michael), StartPosition, 0f);
            michael.IsPersistent = true;
            michael.RelationshipGroup = new RelationshipGroup(Model.HashOf("player"));
            Player = new Player(michael) { Money = 5000 };
        }

        public static void ClearInput()
        {
            KeysHeld.Clear();
            ControlsPressed.Clear();
            BeingArrested = false;
        }

        // Writes "[hh:mm:ss.fff] text" with the game time to the console and the output list.
        public static void Print(string text)
        {
            TimeSpan t = TimeSpan.FromMilliseconds(GameTime);
            string line = string.Format("[{0:00}:{1:00}:{2:00}.{3:000}] {4}", (int)t.TotalHours, t.Minutes, t.Seconds, t.Milliseconds, text);
            Output.Add(line);
            Console.Out.WriteLine(line);
        }

        // A subtitle still on screen with the same text is not printed again.
        internal static void ShowSubtitle(string text, int duration)
        {
            bool repeat = text == subtitle && GameTime <= subtitleUntil;
            subtitle = text;
            subtitleUntil = GameTime + duration;
            if (!repeat) Print("SUBTITLE " + text);
        }

        internal static void Record(string call) => Calls.Add(call);

        internal static int NewHandle() => ++nextHandle;

        public static Entity FromHandle(int handle) => Entities.FirstOrDefault(e => e.Handle == handle);

        internal static IEnumerable<Ped> GroupMembers()
        {
            return Entities.OfType<Ped>().Where(p => p.IsInGroup && !p.IsDead).ToList();
        }

        // --- clock: one game minute per 2 s of game time ---

        public static int ClockTotalMinutes => clockBaseMinutes + (GameTime - clockBaseTime) / MsPerGameMinute;
        public static int ClockHours => ClockTotalMinutes / 60 % 24;
        public static int ClockMinutes => ClockTotalMinutes % 60;
        public static int ClockDay => ClockTotalMinutes / 1440 % 31 + 1;

        public static void SetClock(int day, int hours, int minutes)
        {
            clockBaseMinutes = ((day - 1) * 24 + hours) * 60 + minutes;
            clockBaseTime = GameTime;
        }

        // --- time ---

        // Advances the game time by ms, running the per-frame updates in steps of one frame.
        public static void Step(int ms)
        {
            while (ms > 0)
            {
                int step = System.Math.Min(FrameMs, ms);
                GameTime += step;
                ms -= step;
                Update();
            }
        }

        private static void Update()
        {
            foreach (Ped ped in Entities.OfType<Ped>().Where(p => p.followTarget != null).ToList())
            {
                Entity target = ped.followTarget;
                if (!target.Exists())
                {
                    ped.followTarget = null;
                    continue;
                }
                if (ped.IsInVehicle()) continue;
                Vector3 o = ped.followOffset;
                ped.Position = target.Position + target.RightVector * o.X + target.ForwardVector * o.Y + new Vector3(0f, 0f, o.Z);
            }

            Ped player = Player.Character;
            if (player.IsDead && GameTime - player.diedAt >= RespawnDelayMs)
            {
                player.Task.ClearAll();
                player.Position = HospitalPosition;
                player.Resurrect();
                Print("RESPAWN at " + HospitalPosition);
            }
        }
    }

    public sealed class Player
    {
        internal Player(Ped character)
        {
            Character = character;
        }

        public Ped Character { get; }
        public int Money { get; set; }
    }

    public struct RelationshipGroup
    {
        public RelationshipGroup(int hash)
        {
            Hash = hash;
        }

        public int Hash { get; }
    }

    public struct Model : IEquatable<Model>
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static readonly int[] jetSkis = { HashOf("seashark"), HashOf("seashark2"), HashOf("seashark3") };

        public Model(int hash)
        {
            Hash = hash;
        }

        public Model(string name)
        {
            Hash = HashOf(name);
            names[Hash] = name.ToLowerInvariant();
        }

        public Model(PedHash hash) : this(unchecked((int)hash)) { }

        public Model(VehicleHash hash) : this(unchecked((int)hash)) { }

        public int Hash { get; }
        /// <summary>
        /// A fixed true in this stub, so every hash counts as a model; in ScriptHookVDotNet this is
        /// false for a hash with no model in the game files.
        /// </summary>
        public bool IsInCdImage => true;
        public bool IsLoaded => StandInWorld.LoadedModels.Contains(Hash);
        public bool IsJetSki => jetSkis.Contains(Hash);

        /// <summary>
        /// This stub marks the model loaded at once and always returns true, ignoring timeout;
        /// ScriptHookVDotNet waits up to timeout for the game to load the model and returns false
        /// if it has not.
        /// </summary>
        public bool Request(int timeout)
        {
            StandInWorld.LoadedModels.Add(Hash);
            return true;
        }

        // Jenkins one-at-a-time hash of the lower-case name.
        public static int HashOf(string name)
        {
            uint h = 0;
            foreach (byte b in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
            {
                h += b;
                h += h << 10;
                h ^= h >> 6;
            }
            h += h << 3;
            h ^= h >> 11;
            h += h << 15;
            return unchecked((int)h);
        }

        public bool Equals(Model other) => Hash == other.Hash;
        public override bool Equals(object obj) => obj is Model other && Equals(other);
        public override int GetHashCode() => Hash;
        public static bool operator ==(Model left, Model right) => left.Hash == right.Hash;
        public static bool operator !=(Model left, Model right) => left.Hash != right.Hash;

        public override string ToString() => names.TryGetValue(Hash, out string name) ? name : "0x" + Hash.ToString("X8");
    }

    public static class Game
    {
        public static int GameTime => StandInWorld.GameTime;
        public static Player Player => StandInWorld.Player;

        public static bool IsKeyPressed(Keys key) => StandInWorld.KeysHeld.Contains(key);

        public static bool IsControlJustPressed(Control control) => StandInWorld.ControlsPressed.Contains(control);
    }

    public static class World
    {
        public static Ped CreatePed(Model model, Vector3 position, float heading = 0f) => new Ped(model, position, heading);

        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading = 0f) => new Vehicle(model, position, heading);

        /// <summary>
        /// The dynamic and placeOnGround arguments are ignored here; the game applies them when it
        /// creates the prop.
        /// </summary>
        public static Prop CreateProp(Model model, Vector3 position, bool dynamic, bool placeOnGround) => new Prop(model, position);

        public static Blip CreateBlip(Vector3 position) => new Blip(position, null);

        public static RelationshipGroup AddRelationshipGroup(string name) => new RelationshipGroup(Model.HashOf(name));

        public static Ped[] GetAllPeds(params Model[] models)
        {
            return StandInWorld.Entities.OfType<Ped>().Where(p => models.Length == 0 || models.Contains(p.Model)).ToArray();
        }

        public static Prop[] GetNearbyProps(Vector3 position, float radius, params Model[] models)
        {
            return StandInWorld.Entities.OfType<Prop>()
                .Where(p => p.Position.DistanceTo(position) <= radius && (models.Length == 0 || models.Contains(p.Model)))
                .ToArray();
        }

        /// <summary>
        /// An empty body in this stub: nothing is drawn or recorded, whereas in the game a marker
        /// is drawn for the current frame.
        /// </summary>
        public static void DrawMarker(MarkerType type, Vector3 pos, Vector3 dir, Vector3 rot, Vector3 scale, Color color, bool bobUpAndDown = false, bool faceCamera = false, bool rotateY = false, string textueDict = null, string textureName = null, bool drawOnEntity = false)
        {
        }
    }
}
