// Stand-in for ScriptHookVDotNet v3 (GTA namespace): entities, blips, tasks and weapons of the console host's tiny world, not the game.
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public abstract class Entity
    {
        private Vector3 position;
        private Vector3 rotation;
        private int health;
        private bool exists = true;
        internal bool dead;
        internal int diedAt;
        internal Entity attachedTo;

        protected Entity(Model model, Vector3 position, float heading, int maxHealth)
        {
            Handle = StandInWorld.NewHandle();
            Model = model;
            this.position = position;
            rotation = new Vector3(0f, 0f, heading);
            MaxHealth = maxHealth;
            health = maxHealth;
            StandInWorld.Entities.Add(this);
        }

        public int Handle { get; }
        public Model Model { get; }
        public int MaxHealth { get; set; }
        public bool IsPersistent { get; set; }
        public bool IsInvincible { get; set; }
        public bool IsPositionFrozen { get; set; }
        public bool IsCollisionEnabled { get; set; } = true;
        public int Opacity { get; set; } = 255;
        /// <summary>
        /// Speed is always zero in this stub, whereas SHVDN reports the entity's current speed.
        /// Code that checks for movement sees every entity standing still.
        /// </summary>
        public float Speed => 0f;
        public bool IsDead => dead;

        public virtual Vector3 Position
        {
            get => position;
            set => position = value;
        }

        public Vector3 Rotation
        {
            get => rotation;
            set => rotation = value;
        }

        public float Heading
        {
            get => rotation.Z;
            set => rotation.Z = value;
        }

        // Heading 0 faces +Y (north) and grows anticlockwise.
        public Vector3 ForwardVector
        {
            get
            {
                double h = Heading * System.Math.PI / 180.0;
                return new Vector3((float)-System.Math.Sin(h), (float)System.Math.Cos(h), 0f);
            }
        }

        public Vector3 RightVector
        {
            get
            {
                double h = Heading * System.Math.PI / 180.0;
                return new Vector3((float)System.Math.Cos(h), (float)System.Math.Sin(h), 0f);
            }
        }

        public int Health
        {
            get => health;
            set
            {
                health = value;
                if (value <= 0 && !dead) Die();
            }
        }

        internal virtual void Die()
        {
            dead = true;
            diedAt = StandInWorld.GameTime;
        }

        public bool Exists() => exists;

        public virtual void Delete()
        {
            if (!exists) return;
            exists = false;
            foreach (Blip blip in StandInWorld.Blips.Where(b => b.Entity == this).ToList()) blip.Delete();
            StandInWorld.Entities.Remove(this);
        }

        public void MarkAsNoLongerNeeded() => IsPersistent = false;

        public Blip AddBlip() => new Blip(Position, this);

        public Blip AttachedBlip => StandInWorld.Blips.FirstOrDefault(b => b.Entity == this);

        public bool IsAttachedTo(Entity entity) => attachedTo != null && attachedTo == entity;

        public override string ToString() => "#" + Handle + " " + Model;
    }

    public sealed class Prop : Entity
    {
        internal Prop(Model model, Vector3 position) : base(model, position, 0f, 1000) { }
    }

    public sealed class Ped : Entity
    {
        internal bool stealth;
        internal bool ragdoll;
        internal Entity followTarget;
        internal Vector3 followOffset;

        internal Ped(Model model, Vector3 position, float heading) : base(model, position, heading, 200)
        {
            Task = new TaskInvoker(this);
            Weapons = new WeaponCollection();
        }

        public TaskInvoker Task { get; }
        public WeaponCollection Weapons { get; }
        public Vehicle CurrentVehicle { get; private set; }
        public bool IsInGroup { get; internal set; }
        public RelationshipGroup RelationshipGroup { get; set; } = new RelationshipGroup(Model.HashOf("civmale"));
        public bool BlockPermanentEvents { get; set; }
        public bool KeepTaskWhenMarkedAsNoLongerNeeded { get; set; }
        public bool CanRagdoll { get; set; } = true;
        /// <summary>
        /// Both this and IsShooting are fixed to false here. In the game they follow what the ped
        /// is doing. Getting into a vehicle is instant in this stub, so it is never caught midway.
        /// </summary>
        public bool IsEnteringVehicle => false;
        public bool IsShooting => false;

        public bool IsInVehicle() => CurrentVehicle != null;

        // A ped in a vehicle is where the vehicle is; moving it takes it out first.
        public override Vector3 Position
        {
            get => CurrentVehicle != null ? CurrentVehicle.Position : base.Position;
            set
            {
                LeaveVehicle();
                base.Position = value;
            }
        }

        /// <summary>
        /// Duration and type are ignored, and the flag stays set until CancelRagdoll, whereas the
        /// game ends a timed ragdoll by itself.
        /// </summary>
        public void Ragdoll(int duration = -1, RagdollType ragdollType = RagdollType.Relax)
        {
            if (CanRagdoll) ragdoll = true;
        }

        public void CancelRagdoll() => ragdoll = false;

        public void Resurrect()
        {
            dead = false;
            Health = MaxHealth;
        }

        internal override void Die()
        {
            base.Die();
            followTarget = null;
        }

        public override void Delete()
        {
            LeaveVehicle();
            IsInGroup = false;
            base.Delete();
        }

        // Seats the ped (Any = first free seat); nothing happens when the seat is taken. When the
        // player gets in, his group members take the other free seats.
        internal void EnterVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            if (vehicle == null || !vehicle.Exists() || CurrentVehicle == vehicle) return;
            if (seat == VehicleSeat.Any) seat = vehicle.FirstFreeSeat();
            if (seat == VehicleSeat.Any || !vehicle.IsSeatFree(seat)) return;
            LeaveVehicle();
            vehicle.seats[(int)seat + 1] = this;
            CurrentVehicle = vehicle;
            if (this != StandInWorld.Player.Character) return;
            foreach (Ped member in StandInWorld.GroupMembers())
            {
                if (!member.IsInVehicle()) member.EnterVehicle(vehicle, VehicleSeat.Any);
            }
        }

        // Puts the ped beside its vehicle (left side for the left seats). When the player gets
        // out, his group members in the same vehicle get out too.
        internal void LeaveVehicle()
        {
            Vehicle vehicle = CurrentVehicle;
            if (vehicle == null) return;
            int index = Array.IndexOf(vehicle.seats, this);
            vehicle.seats[index] = null;
            CurrentVehicle = null;
            float side = index % 2 == 0 ? -2f : 2f;
            base.Position = vehicle.Position + vehicle.RightVector * side;
            Heading = vehicle.Heading;
            if (this != StandInWorld.Player.Character) return;
            foreach (Ped member in StandInWorld.GroupMembers())
            {
                if (member.CurrentVehicle == vehicle) member.LeaveVehicle();
            }
        }
    }

    public sealed class Vehicle : Entity
    {
        internal readonly Ped[] seats;

        internal Vehicle(Model model, Vector3 position, float heading) : base(model, position, heading, 1000)
        {
            // A Jet Ski gets two seats and every other model four, whereas the game takes the seat
            // count from the model.
            seats = new Ped[model.IsJetSki ? 2 : 4];
            Doors = new VehicleDoorCollection();
        }

        public VehicleLockStatus LockStatus { get; set; } = VehicleLockStatus.Unlocked;
        public bool CanTiresBurst { get; set; } = true;
        public bool IsEngineRunning { get; set; }
        public float EngineHealth { get; set; } = 1000f;
        public VehicleDoorCollection Doors { get; }

        public bool IsSeatFree(VehicleSeat seat)
        {
            int index = (int)seat + 1;
            return index >= 0 && index < seats.Length && seats[index] == null;
        }

        internal VehicleSeat FirstFreeSeat()
        {
            int index = Array.IndexOf(seats, null);
            return index < 0 ? VehicleSeat.Any : (VehicleSeat)(index - 1);
        }

        internal IEnumerable<Ped> Occupants => seats.Where(p => p != null);

        /// <summary>
        /// This does nothing in the stub; in the game it settles the vehicle onto the ground
        /// beneath it.
        /// </summary>
        public void PlaceOnGround() { }

        public override void Delete()
        {
            foreach (Ped ped in Occupants.ToList()) ped.LeaveVehicle();
            base.Delete();
        }
    }

    public sealed class VehicleDoorCollection
    {
        private readonly Dictionary<VehicleDoorIndex, VehicleDoor> doors = new Dictionary<VehicleDoorIndex, VehicleDoor>();

        public VehicleDoor this[VehicleDoorIndex index]
        {
            get
            {
                if (!doors.TryGetValue(index, out VehicleDoor door)) doors[index] = door = new VehicleDoor();
                return door;
            }
        }
    }

    public sealed class VehicleDoor
    {
        internal bool isOpen;

        /// <summary>
        /// Both arguments are ignored and the door is only marked open, whereas the game swings it
        /// open or detaches it as asked.
        /// </summary>
        public void Open(bool loose = false, bool instantly = false) => isOpen = true;
    }

    public sealed class Blip
    {
        private Vector3 position;
        private string name;

        internal Blip(Vector3 position, Entity entity)
        {
            Handle = StandInWorld.NewHandle();
            this.position = position;
            Entity = entity;
            StandInWorld.Blips.Add(this);
            StandInWorld.Print("BLIP + #" + Handle + " at " + Position);
        }

        public int Handle { get; }
        internal Entity Entity { get; }
        public BlipColor Color { get; set; } = BlipColor.White;
        public bool ShowRoute { get; set; }
        public int Alpha { get; set; } = 255;
        public bool IsShortRange { get; set; }

        // A blip on an entity is where the entity is; a fixed one moves when set.
        public Vector3 Position
        {
            get => Entity != null ? Entity.Position : position;
            set { if (Entity == null) position = value; }
        }

        public string Name
        {
            get => name;
            set
            {
                if (value == name) return;
                name = value;
                StandInWorld.Print("BLIP name " + value);
            }
        }

        internal string Label => string.IsNullOrEmpty(name) ? "#" + Handle : name;

        public bool Exists() => StandInWorld.Blips.Contains(this);

        public void Delete()
        {
            if (!StandInWorld.Blips.Remove(this)) return;
            StandInWorld.Print("BLIP - " + Label);
        }
    }

    // Tasks take effect at once; the ones the world does not act out are only recorded.
    public sealed class TaskInvoker
    {
        private readonly Ped ped;

        internal TaskInvoker(Ped ped)
        {
            this.ped = ped;
        }

        private void Replace(string recordAs = null)
        {
            ped.followTarget = null;
            if (recordAs != null) StandInWorld.Record("TASK " + recordAs + " #" + ped.Handle);
        }

        public void ClearAll() => Replace();

        public void Combat(Ped target, TaskCombatFlags combatFlags = TaskCombatFlags.None, TaskThreatResponseFlags threatResponseFlags = TaskThreatResponseFlags.None)
        {
            Replace("Combat target #" + target?.Handle);
        }

        /// <summary>
        /// Speed, flags and radius are ignored. The vehicle jumps straight to target, and its
        /// occupants move with it, since a seated ped's position is read from the vehicle.
        /// </summary>
        public void DriveTo(Vehicle vehicle, Vector3 target, float speed, VehicleDrivingFlags drivingFlags, float radius)
        {
            Replace();
            if (vehicle != null && vehicle.Exists()) vehicle.Position = target;
        }

        public void EnterVehicle(Vehicle vehicle, VehicleSeat seat = VehicleSeat.Any, int timeout = -1, float speed = 1f, EnterVehicleFlags flag = EnterVehicleFlags.None)
        {
            Replace();
            ped.EnterVehicle(vehicle, seat);
        }

        public void FleeFrom(Ped ped, int duration = -1) => Replace("FleeFrom #" + ped?.Handle);

        public void FollowNavMeshTo(Vector3 position, PedMoveBlendRatio? moveBlendRatio = null, int timeBeforeWarp = -1, float radius = 0.25f, FollowNavMeshFlags navigationFlags = FollowNavMeshFlags.Default, float finalHeading = 40000f)
        {
            Replace();
            ped.Position = position;
        }

        internal void FollowToOffset(Entity target, Vector3 offset)
        {
            Replace();
            ped.followTarget = target;
            ped.followOffset = offset;
        }

        public void LeaveVehicle(LeaveVehicleFlags flags = LeaveVehicleFlags.None)
        {
            Replace();
            ped.LeaveVehicle();
        }

        public void LeaveVehicle(Vehicle vehicle, LeaveVehicleFlags flags)
        {
            Replace();
            if (ped.CurrentVehicle == vehicle) ped.LeaveVehicle();
        }

        public void LookAt(Entity target, int duration = -1) => StandInWorld.Record("TASK LookAt #" + ped.Handle + " at #" + target?.Handle);

        public void PlayAnimation(string animDict, string animName, float blendInSpeed, int duration, AnimationFlags flags)
        {
            Replace("PlayAnimation " + animDict + " " + animName);
        }

        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            Replace();
            ped.EnterVehicle(vehicle, seat);
        }

        public void WarpOutOfVehicle(Vehicle vehicle)
        {
            Replace();
            if (ped.CurrentVehicle == vehicle) ped.LeaveVehicle();
        }
    }

    public struct PedMoveBlendRatio
    {
        public PedMoveBlendRatio(float value)
        {
            Value = value;
        }

        public float Value { get; }
    }

    public sealed class Weapon
    {
        internal Weapon(WeaponHash hash)
        {
            Hash = hash;
        }

        public WeaponHash Hash { get; }

        /// <summary>
        /// Only the listed hashes have a group here; any other weapon reports Unarmed, whereas the
        /// game reads the real group of every weapon.
        /// </summary>
        public WeaponGroup Group
        {
            get
            {
                switch (Hash)
                {
                    case WeaponHash.Bat:
                    case WeaponHash.Knife:
                    case WeaponHash.Crowbar:
                    case WeaponHash.GolfClub:
                        return WeaponGroup.Melee;
                    case WeaponHash.Pistol:
                        return WeaponGroup.Pistol;
                    case WeaponHash.MicroSMG:
                        return WeaponGroup.SMG;
                    case WeaponHash.AssaultRifle:
                    case WeaponHash.CarbineRifle:
                        return WeaponGroup.AssaultRifle;
                    case WeaponHash.CombatMG:
                        return WeaponGroup.MG;
                    default:
                        return WeaponGroup.Unarmed;
                }
            }
        }
    }

    public sealed class WeaponCollection
    {
        private readonly List<WeaponHash> owned = new List<WeaponHash> { WeaponHash.Unarmed };

        public Weapon Current { get; private set; } = new Weapon(WeaponHash.Unarmed);

        /// <summary>
        /// Ammo count and isAmmoLoaded are ignored in this stub, whereas the game loads the given
        /// ammunition with the weapon.
        /// </summary>
        public Weapon Give(WeaponHash weaponHash, int ammoCount, bool equipNow, bool isAmmoLoaded)
        {
            if (!owned.Contains(weaponHash)) owned.Add(weaponHash);
            if (equipNow) Current = new Weapon(weaponHash);
            return new Weapon(weaponHash);
        }

        public bool Select(WeaponHash weaponHash)
        {
            if (!owned.Contains(weaponHash)) return false;
            Current = new Weapon(weaponHash);
            return true;
        }
    }
}
