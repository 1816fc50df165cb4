// Stand-in for ScriptHookVDotNet v3 (GTA.Native namespace): native calls on the console host's tiny world, not the game.
// The natives a job depends on act on the world; every other one is recorded in StandInWorld.Calls
// and returns the default value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GTA.Math;

namespace GTA.Native
{
    // Native names the mod uses, each with a value of the stand-in's own; other values cast from
    // numbers are natives the world only records.
    public enum Hash : ulong
    {
        ANIMPOSTFX_PLAY = 0x1,
        ANIMPOSTFX_STOP = 0x2,
        APPLY_PED_BLOOD = 0x3,
        APPLY_PED_DAMAGE_PACK = 0x4,
        ATTACH_ENTITY_TO_ENTITY = 0x5,
        CLEAR_ALL_PED_PROPS = 0x6,
        CLEAR_ENTITY_LAST_DAMAGE_ENTITY = 0x7,
        CLEAR_PED_BLOOD_DAMAGE = 0x8,
        CLEAR_PED_TASKS = 0x9,
        CLEAR_PED_TASKS_IMMEDIATELY = 0xA,
        DETACH_ENTITY = 0xB,
        DISABLE_ALL_CONTROL_ACTIONS = 0xC,
        DISABLE_CONTROL_ACTION = 0xD,
        DISABLE_PLAYER_FIRING = 0xE,
        FREEZE_ENTITY_POSITION = 0xF,
        GET_CLOCK_DAY_OF_MONTH = 0x10,
        GET_CLOCK_HOURS = 0x11,
        GET_CLOCK_MINUTES = 0x12,
        GET_ENTITY_ROTATION = 0x13,
        GET_GAMEPLAY_CAM_COORD = 0x14,
        GET_GAMEPLAY_CAM_ROT = 0x15,
        GET_NUMBER_OF_PED_DRAWABLE_VARIATIONS = 0x16,
        GET_NUMBER_OF_PED_TEXTURE_VARIATIONS = 0x17,
        GET_PED_BONE_INDEX = 0x18,
        GET_PED_DRAWABLE_VARIATION = 0x19,
        GET_PED_STEALTH_MOVEMENT = 0x1A,
        GET_PLAYER_GROUP = 0x1B,
        HAS_ANIM_DICT_LOADED = 0x1C,
        HAS_ANIM_SET_LOADED = 0x4F,
        HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY = 0x1D,
        IS_DISABLED_CONTROL_JUST_PRESSED = 0x1E,
        IS_ENTITY_ON_SCREEN = 0x1F,
        IS_PLAYER_BEING_ARRESTED = 0x20,
        PLACE_OBJECT_ON_GROUND_PROPERLY = 0x21,
        PLAY_SOUND_FRONTEND = 0x22,
        REMOVE_PED_FROM_GROUP = 0x23,
        REQUEST_ANIM_DICT = 0x24,
        REQUEST_ANIM_SET = 0x25,
        REQUEST_IPL = 0x26,
        RESET_PED_MOVEMENT_CLIPSET = 0x27,
        RESET_PED_VISIBLE_DAMAGE = 0x28,
        RESURRECT_PED = 0x29,
        SET_CLOCK_TIME = 0x2A,
        SET_DRIVER_ABILITY = 0x2B,
        SET_DRIVER_AGGRESSIVENESS = 0x2C,
        SET_DRIVE_TASK_DRIVING_STYLE = 0x2D,
        SET_ENTITY_ALPHA = 0x2E,
        SET_ENTITY_COLLISION = 0x2F,
        SET_ENTITY_COORDS_NO_OFFSET = 0x30,
        SET_ENTITY_HEADING = 0x31,
        SET_ENTITY_PROOFS = 0x32,
        SET_ENTITY_ROTATION = 0x33,
        SET_GROUP_FORMATION_SPACING = 0x34,
        SET_GROUP_SEPARATION_RANGE = 0x35,
        SET_PED_AS_GROUP_MEMBER = 0x36,
        SET_PED_CAN_BE_TARGETTED = 0x37,
        SET_PED_COMBAT_ATTRIBUTES = 0x38,
        SET_PED_COMPONENT_VARIATION = 0x39,
        SET_PED_KEEP_TASK = 0x3A,
        SET_PED_MOVEMENT_CLIPSET = 0x3B,
        SET_PED_NEVER_LEAVES_GROUP = 0x3C,
        SET_PED_RANDOM_COMPONENT_VARIATION = 0x3D,
        SET_PED_STEALTH_MOVEMENT = 0x3E,
        SET_PED_SUFFERS_CRITICAL_HITS = 0x3F,
        SET_RELATIONSHIP_BETWEEN_GROUPS = 0x40,
        SET_VEHICLE_DOORS_LOCKED = 0x41,
        SET_VEHICLE_ENGINE_ON = 0x42,
        SET_VEHICLE_TYRE_BURST = 0x43,
        SET_VEHICLE_UNDRIVEABLE = 0x44,
        TASK_FOLLOW_NAV_MESH_TO_COORD = 0x45,
        TASK_FOLLOW_TO_OFFSET_OF_ENTITY = 0x46,
        TASK_GO_TO_COORD_ANY_MEANS = 0x47,
        TASK_GUARD_CURRENT_POSITION = 0x48,
        TASK_LEAVE_VEHICLE = 0x49,
        TASK_LOOK_AT_ENTITY = 0x4A,
        TASK_PLAY_ANIM = 0x4B,
        TASK_START_SCENARIO_IN_PLACE = 0x4C,
        TASK_TURN_PED_TO_FACE_ENTITY = 0x4D,
        TASK_VEHICLE_DRIVE_TO_COORD = 0x4E,
    }

    public sealed class InputArgument
    {
        internal readonly object Value;

        private InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(uint value) => new InputArgument(unchecked((int)value));
        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(double value) => new InputArgument((float)value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(Player value) => new InputArgument(value);
        public static implicit operator InputArgument(Entity value) => new InputArgument(value);
        public static implicit operator InputArgument(RelationshipGroup value) => new InputArgument(value.Hash);
        public static implicit operator InputArgument(Vector3 value) => new InputArgument(value);

        public override string ToString()
        {
            switch (Value)
            {
                case null: return "null";
                case string s: return "\"" + s + "\"";
                case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
                case Entity e: return "#" + e.Handle;
                case Player _: return "player";
                default: return Convert.ToString(Value, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Invoke(hash, arguments);
        }

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            object result = Invoke(hash, arguments);
            if (result == null) return default(T);
            if (result is T value) return value;
            return (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
        }

        private static object Invoke(Hash hash, InputArgument[] a)
        {
            switch (hash)
            {
                case Hash.GET_CLOCK_HOURS:
                    return StandInWorld.ClockHours;
                case Hash.GET_CLOCK_MINUTES:
                    return StandInWorld.ClockMinutes;
                case Hash.GET_CLOCK_DAY_OF_MONTH:
                    return StandInWorld.ClockDay;
                // Only hour and minute are read; the seconds argument is ignored and the day is
                // kept as it was.
                case Hash.SET_CLOCK_TIME:
                    StandInWorld.SetClock(StandInWorld.ClockDay, Int(a, 0), Int(a, 1));
                    return null;
                case Hash.GET_ENTITY_ROTATION:
                    return Ent(a, 0)?.Rotation ?? Vector3.Zero;
                case Hash.SET_ENTITY_ROTATION:
                    if (Ent(a, 0) is Entity rotated) rotated.Rotation = new Vector3(Float(a, 1), Float(a, 2), Float(a, 3));
                    return null;
                case Hash.SET_ENTITY_HEADING:
                    if (Ent(a, 0) is Entity turned) turned.Heading = Float(a, 1);
                    return null;
                case Hash.SET_ENTITY_COORDS_NO_OFFSET:
                    if (Ent(a, 0) is Entity moved) moved.Position = new Vector3(Float(a, 1), Float(a, 2), Float(a, 3));
                    return null;
                case Hash.FREEZE_ENTITY_POSITION:
                    if (Ent(a, 0) is Entity frozen) frozen.IsPositionFrozen = Bool(a, 1);
                    return null;
                case Hash.SET_ENTITY_ALPHA:
                    if (Ent(a, 0) is Entity faded) faded.Opacity = Int(a, 1);
                    return null;
                case Hash.SET_ENTITY_COLLISION:
                    if (Ent(a, 0) is Entity solid) solid.IsCollisionEnabled = Bool(a, 1);
                    return null;
                // Only the target entity is recorded; the bone index, offset, rotation and other
                // arguments the game uses are ignored.
                case Hash.ATTACH_ENTITY_TO_ENTITY:
                    if (Ent(a, 0) is Entity attached) attached.attachedTo = Ent(a, 1);
                    return null;
                case Hash.DETACH_ENTITY:
                    if (Ent(a, 0) is Entity detached) detached.attachedTo = null;
                    return null;
                // Always false in this stub, whereas the game reports whether the entity is
                // actually being drawn, so a loop waiting for an entity to appear on screen never
                // ends.
                case Hash.IS_ENTITY_ON_SCREEN:
                    return false;
                case Hash.RESURRECT_PED:
                    (Ent(a, 0) as Ped)?.Resurrect();
                    return null;
                case Hash.CLEAR_PED_TASKS:
                case Hash.CLEAR_PED_TASKS_IMMEDIATELY:
                    (Ent(a, 0) as Ped)?.Task.ClearAll();
                    return null;
                case Hash.GET_PLAYER_GROUP:
                    return StandInWorld.PlayerGroup;
                // Membership is one flag for the player's group, so any other group number clears
                // it instead of joining that group as the game would.
                case Hash.SET_PED_AS_GROUP_MEMBER:
                    if (Ent(a, 0) is Ped member) member.IsInGroup = Int(a, 1) == StandInWorld.PlayerGroup;
                    return null;
                case Hash.REMOVE_PED_FROM_GROUP:
                    if (Ent(a, 0) is Ped leaver) leaver.IsInGroup = false;
                    return null;
                case Hash.SET_PED_STEALTH_MOVEMENT:
                    if (Ent(a, 0) is Ped sneaker) sneaker.stealth = Bool(a, 1);
                    return null;
                case Hash.GET_PED_STEALTH_MOVEMENT:
                    return (Ent(a, 0) as Ped)?.stealth ?? false;
                case Hash.IS_PLAYER_BEING_ARRESTED:
                    return StandInWorld.BeingArrested;
                // Both report loaded at once in this stub; in the game they stay false until the
                // requested dictionary or set has streamed in, so request-and-wait loops end on
                // their first check.
                case Hash.HAS_ANIM_DICT_LOADED:
                case Hash.HAS_ANIM_SET_LOADED:
                    return true;
                // The control group in the first argument is ignored; only the control number is
                // checked against the world's pressed set.
                case Hash.IS_DISABLED_CONTROL_JUST_PRESSED:
                    return StandInWorld.ControlsPressed.Contains((Control)Int(a, 1));
                case Hash.SET_VEHICLE_DOORS_LOCKED:
                    if (Ent(a, 0) is Vehicle locked) locked.LockStatus = (VehicleLockStatus)Int(a, 1);
                    return null;
                case Hash.PLAY_SOUND_FRONTEND:
                    Audio.PlaySoundFrontendAndForget(Str(a, 1), Str(a, 2));
                    return null;
                case Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY:
                    if (Ent(a, 0) is Ped follower && Ent(a, 1) is Entity leader)
                    {
                        follower.Task.FollowToOffset(leader, new Vector3(Float(a, 2), Float(a, 3), Float(a, 4)));
                    }
                    return null;
                // Speed, timeout and the other trailing arguments are ignored, and both natives
                // walk by nav mesh here.
                case Hash.TASK_FOLLOW_NAV_MESH_TO_COORD:
                case Hash.TASK_GO_TO_COORD_ANY_MEANS:
                    (Ent(a, 0) as Ped)?.Task.FollowNavMeshTo(new Vector3(Float(a, 1), Float(a, 2), Float(a, 3)));
                    return null;
                // Speed is read, but the driving style and stop range arguments are dropped and
                // None and 0 passed instead.
                case Hash.TASK_VEHICLE_DRIVE_TO_COORD:
                    (Ent(a, 0) as Ped)?.Task.DriveTo(Ent(a, 1) as Vehicle, new Vector3(Float(a, 2), Float(a, 3), Float(a, 4)), Float(a, 5), VehicleDrivingFlags.None, 0f);
                    return null;
                case Hash.TASK_LEAVE_VEHICLE:
                    (Ent(a, 0) as Ped)?.Task.LeaveVehicle(Ent(a, 1) as Vehicle, LeaveVehicleFlags.None);
                    return null;
                default:
                    StandInWorld.Record(NameOf(hash) + "(" + string.Join(", ", a.Select(x => x.ToString())) + ")");
                    return null;
            }
        }

        private static string NameOf(Hash hash)
        {
            return Enum.IsDefined(typeof(Hash), hash) ? hash.ToString() : "0x" + ((ulong)hash).ToString("X16");
        }

        // An entity argument: the entity itself, the player's ped, or an entity handle.
        private static Entity Ent(InputArgument[] a, int i)
        {
            if (i >= a.Length) return null;
            switch (a[i].Value)
            {
                case Entity e: return e.Exists() ? e : null;
                case Player p: return p.Character;
                case int handle: return StandInWorld.FromHandle(handle);
                default: return null;
            }
        }

        private static string Str(InputArgument[] a, int i) => i < a.Length ? a[i].Value as string : null;

        private static int Int(InputArgument[] a, int i)
        {
            return i < a.Length && a[i].Value is IConvertible c ? c.ToInt32(CultureInfo.InvariantCulture) : 0;
        }

        private static float Float(InputArgument[] a, int i)
        {
            return i < a.Length && a[i].Value is IConvertible c ? c.ToSingle(CultureInfo.InvariantCulture) : 0f;
        }

        private static bool Bool(InputArgument[] a, int i)
        {
            return i < a.Length && a[i].Value is IConvertible c && c.ToBoolean(CultureInfo.InvariantCulture);
        }
    }
}
