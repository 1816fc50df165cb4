// Stand-in for ScriptHookVDotNet v3 (GTA namespace): the enums the mod uses, for the console host's tiny world, not the game.
// Model and weapon hashes are the Jenkins one-at-a-time hash of the lower-case name (see Model).
using System;

namespace GTA
{
    // Values are the game's input control numbers, so natives given a control number
    // (e.g. IS_DISABLED_CONTROL_JUST_PRESSED with 51) and this enum agree.
    public enum Control
    {
        NextCamera = 0,
        LookLeftRight = 1,
        LookUpDown = 2,
        WeaponWheelNext = 14,
        WeaponWheelPrev = 15,
        SelectNextWeapon = 16,
        SelectPrevWeapon = 17,
        SkipCutscene = 18,
        CharacterWheel = 19,
        MultiplayerInfo = 20,
        Sprint = 21,
        Jump = 22,
        Enter = 23,
        Attack = 24,
        Aim = 25,
        LookBehind = 26,
        Phone = 27,
        SpecialAbility = 28,
        MoveLeftRight = 30,
        MoveUpDown = 31,
        MoveUpOnly = 32,
        MoveDownOnly = 33,
        MoveLeftOnly = 34,
        MoveRightOnly = 35,
        Duck = 36,
        SelectWeapon = 37,
        Pickup = 38,
        Cover = 44,
        Reload = 45,
        Talk = 46,
        Detonate = 47,
        Context = 51,
        ContextSecondary = 52,
        Dive = 55,
        DropWeapon = 56,
        ThrowGrenade = 58,
        VehicleAccelerate = 71,
        VehicleBrake = 72,
        VehicleHeadlight = 74,
        VehicleExit = 75,
        VehicleHandbrake = 76,
        VehicleHorn = 86,
        MeleeAttackLight = 140,
        MeleeAttackHeavy = 141,
        MeleeBlock = 143,
        PhoneUp = 172,
        PhoneDown = 173,
        PhoneLeft = 174,
        PhoneRight = 175,
        PhoneSelect = 176,
        PhoneCancel = 177,
        FrontendDown = 187,
        FrontendUp = 188,
        FrontendLeft = 189,
        FrontendRight = 190,
        FrontendPause = 199,
        FrontendAccept = 201,
        FrontendCancel = 202,
        FrontendX = 203,
        FrontendY = 204,
        FrontendLb = 205,
        FrontendRb = 206,
        FrontendLt = 207,
        FrontendRt = 208,
        ScriptRUp = 222,
        ScriptRDown = 223,
        ScriptRLeft = 224,
        ScriptRRight = 225,
        ScriptLB = 226,
        ScriptRB = 227,
        ScriptLT = 228,
        ScriptRT = 229,
        ScriptLS = 230,
        ScriptRS = 231,
        ScriptPadUp = 232,
        ScriptPadDown = 233,
        ScriptPadLeft = 234,
        ScriptPadRight = 235,
        ScriptSelect = 236,
    }

    public enum BlipColor
    {
        White = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Yellow = 5,
        Pink = 8,
        Yellow2 = 46,
        Yellow3 = 66,
    }

    /// <summary>
    /// Only Loop is defined in this stub, while the library's enum also has flags such as
    /// StayInEndFrame and UpperBodyOnly, so other bits cast in here have no name.
    /// </summary>
    [Flags]
    public enum AnimationFlags
    {
        None = 0,
        Loop = 1,
    }

    public enum EnterVehicleFlags
    {
        None = 0,
    }

    public enum LeaveVehicleFlags
    {
        None = 0,
    }

    public enum FollowNavMeshFlags
    {
        Default = 0,
    }

    public enum MarkerType
    {
        VerticalCylinder = 1,
    }

    public enum RagdollType
    {
        Relax = 0,
        NarrowLegs = 1,
        Ragdoll = 2,
    }

    [Flags]
    public enum TaskCombatFlags
    {
        None = 0,
        Default = 1,
    }

    [Flags]
    public enum TaskThreatResponseFlags
    {
        None = 0,
        RespondToThreats = 1,
        CanFightArmedPedsWhenNotArmed = 2,
        ChoseTargetOnThreatEvent = 4,
    }

    [Flags]
    public enum VehicleDrivingFlags
    {
        None = 0,
        StopForPeds = 1,
        SwerveAroundAllVehicles = 2,
        AvoidVehicles = 4,
        YieldToPeds = 8,
    }

    public enum VehicleDoorIndex
    {
        FrontLeftDoor = 0,
        FrontRightDoor = 1,
        BackLeftDoor = 2,
        BackRightDoor = 3,
    }

    public enum VehicleLockStatus
    {
        None = 0,
        Unlocked = 1,
        Locked = 2,
    }

    // Seat numbers: Driver is -1, then 0, 1, 2 for the other seats; Any picks the first free one.
    public enum VehicleSeat
    {
        /// <summary>
        /// This stub has no None member, while the library also has None as -3 and extra seats
        /// numbered from 3 up.
        /// </summary>
        Any = -2,
        Driver = -1,
        Passenger = 0,
        LeftRear = 1,
        RightRear = 2,
    }

    /// <summary>
    /// Members here are the plain ordinals 0 to 5, while the library's members are weapon group
    /// hashes, so a group number read back from a native won't match these values.
    /// </summary>
    public enum WeaponGroup
    {
        Unarmed,
        Melee,
        Pistol,
        SMG,
        AssaultRifle,
        MG,
    }

    public enum PedHash : uint
    {
        Michael = 0x0D7114C9, // "player_zero"
    }

    public enum VehicleHash : uint
    {
        Dominator = 0x04CE68AC,
        Marquis = 0xC1CE1183,
        Sentinel2 = 0x3412AE2D,
        Sultan = 0x39DA2754,
    }

    public enum WeaponHash : uint
    {
        Unarmed = 0xA2719263,
        Pistol = 0x1B06D571,
        MicroSMG = 0x13532244,
        AssaultRifle = 0xBFEFFF6D,
        CarbineRifle = 0x83BF0278,
        CombatMG = 0x7FD62962,
        Bat = 0x958A4A8F,
        Crowbar = 0x84BD7BFD,
        GolfClub = 0x440E4788,
        Knife = 0x99B507EA,
    }
}
