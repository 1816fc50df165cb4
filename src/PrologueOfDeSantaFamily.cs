/*
 * A game Script that sets up a relationship story between Michael and Amanda. The constructor
 * loads settings and progress from an INI file, prepares the translations and the NativeUI menu,
 * and hooks the Tick, KeyDown and Aborted handlers. It then either places the mission start blip
 * or, if the story is already marked complete, switches the menu on directly. LoadINI and SaveINI
 * keep settings and progress as key=value lines, and LoadINI calls SaveINI to create the file when
 * it is absent. Most remaining fields are state shared by the tick-driven stages, plus fixed world
 * coordinates and rotations for those stages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using NativeUI;
using Control = GTA.Control;

public partial class PrologueOfDeSantaFamily : Script
    {
        /// <summary>
        /// The pool holds mainMenu once the constructor adds it. Event handlers are attached only
        /// after this is assigned.
        /// </summary>
        private MenuPool _menuPool;
        private UIMenu mainMenu;
        private const string PremiumUpgradeUrl = "https://premium.example/products/premium-edition/";

        private const float IntroHelpBlipDistance = 402.336f;
        /// <summary>
        /// Tuning values for Amanda's close-follow behaviour: a Y offset, a stop range, a distance
        /// and an interval in milliseconds. The interval is paired with
        /// lastAmandaCloseFollowTaskTime.
        /// </summary>
        private const float AmandaCloseFollowOffsetY = -0.55f;
        private const float AmandaCloseFollowStopRange = 0.35f;
        private const float AmandaCloseFollowRefreshDistance = 1.6f;
        private const int AmandaCloseFollowRefreshMs = 1500;

        /// <summary>
        /// Menu items for the relationship stats and the overall value. They stay null until they
        /// are created.
        /// </summary>
        private UIMenuItem itemTrust = null;
        private UIMenuItem itemFun = null;
        private UIMenuItem itemLove = null;
        private UIMenuItem itemOverall = null;

        /// <summary>
        /// 300000 ms is 300 seconds, or five minutes.
        /// </summary>
        private const int ActivityPickupTimeoutMs = 300000;

        private Ped beverly = null;

        /// <summary>
        /// A relative path, so it resolves against the game's working directory. LoadINI creates
        /// the file there if it does not exist.
        /// </summary>
        private string iniFile = @"scripts\Prologue of De Santa Family.ini";
        /// <summary>
        /// The default menu hotkey. LoadINI also falls back to H when the Hotkey value cannot be
        /// parsed or the file cannot be read.
        /// </summary>
        private Keys configuredKey = Keys.H;
        private bool menuEnabled = true;
        /// <summary>
        /// The stored input method. It is read from the InputMethod key and written back by
        /// SaveINI.
        /// </summary>
        private InputMethod currentInputMethod = InputMethod.Keyboard;
        /// <summary>
        /// The controller menu button. LoadINI maps a saved WeaponWheelPrev to ScriptLB and
        /// WeaponWheelNext to ScriptRB, so these two values never survive a load.
        /// </summary>
        private Control controllerMenuButton = Control.ScriptLB; // Default L1
        /// <summary>
        /// Binding flags and the menu item being rebound, kept separately for controller and
        /// keyboard.
        /// </summary>
        private bool isBindingController = false;
        private UIMenuItem bindingControllerItem = null;
        /// <summary>
        /// Each text category has its own language setting, and all of them start as English.
        /// SaveINI does not write any language.
        /// </summary>
        private Language currentLanguage = Language.English;
        private Language dialogueLanguage = Language.English;
        private Language messagesLanguage = Language.English;
        private Language instructionsLanguage = Language.English;
        private Language menuLanguage = Language.English;
        private bool isBindingKey = false;
        private UIMenuItem bindingItem = null;

        /// <summary>
        /// Lookup tables keyed first by a text id and then by language. One holds single strings
        /// and the other holds lists of strings.
        /// </summary>
        private Dictionary<string, Dictionary<Language, string>> textDb = new Dictionary<string, Dictionary<Language, string>>();
        private Dictionary<string, Dictionary<Language, List<string>>> listDb = new Dictionary<string, Dictionary<Language, List<string>>>();

        /// <summary>
        /// One Random instance is created per script and reused, rather than building a new
        /// generator for each roll.
        /// </summary>
        private readonly Random rng = new Random();

        /// <summary>
        /// Fixed positions and rotations for the intro mission's rent and help stages. Rotations
        /// are stored as Vector3 with the heading in Z.
        /// </summary>
        private readonly Vector3 introRentBlipPos = new Vector3(128.7886f, -1298.421f, 29.2327f);

        private readonly Vector3 introRentAmandaPos = new Vector3(126.7831f, -1291.387f, 29.2528f);

        private readonly Vector3 introRentAmandaRot = new Vector3(0f, 0f, 51.886f);

        private readonly Vector3 introHelpBlipPos = new Vector3(89.1078f, -1280.208f, 29.0768f);
        private readonly Vector3 carPos = new Vector3(96.0365f, -1280.612f, 28.694f);
        /// <summary>
        /// The car heading is in degrees.
        /// </summary>
        private readonly float carHeading = -86.1563f;
        private readonly Vector3 amandaSpawnPos = new Vector3(97.0225f, -1279.242f, 29.0484f);
        private readonly Vector3 amandaHomeBlipPos = new Vector3(-773.9052f, 296.0801f, 85.7266f);
        private readonly Vector3 amandaFinalWalkPos = new Vector3(-776.5378f, 312.8291f, 85.6929f);

        /// <summary>
        /// A game-time stamp of the last close-follow task, compared against
        /// AmandaCloseFollowRefreshMs.
        /// </summary>
        private int lastAmandaCloseFollowTaskTime = 0;

        /// <summary>
        /// World handles created during missions. Each stays null until it is spawned.
        /// </summary>
        private Blip missionBlip = null;
        private Blip homeBlip = null;
        private Blip amandaMarkerBlip = null;
        private Vehicle spawnedCar = null;
        private Ped amanda = null;
        private Prop introMapProp = null;

        private Vehicle bicycleRideBike1 = null;
        private Vehicle bicycleRideBike2 = null;
        private Vehicle boatRideBoat = null;
        /// <summary>
        /// End times are game-time values in milliseconds. The boolean flags mark which timed
        /// activity is currently running.
        /// </summary>
        private int boatRideEndTime = 0;
        private bool bicycleRideActive = false;
        private bool boatRideActive = false;
        private bool workoutActivityActive = false;
        private bool yogaActivityActive = false;
        private bool beachPartyActive = false;
        private int timedActivityEndTime = 0;
        /// <summary>
        /// Extra peds spawned for the beach party are tracked here.
        /// </summary>
        private List<Ped> beachPartyPeds = new List<Ped>();


        private readonly Vector3 workoutBlipPos = new Vector3(-1205.957f, -1572.318f, 4.6028f);
        private readonly Vector3 workoutGymPos1 = new Vector3(-1199.155f, -1573.435f, 4.604f);
        private readonly Vector3 workoutGymRot1 = new Vector3(0f, 0f, 114.6878f);
        private readonly Vector3 workoutGymPos2 = new Vector3(-1200.942f, -1573.617f, 4.6073f);
        private readonly Vector3 workoutGymRot2 = new Vector3(0f, 0f, -131.7379f);
        private readonly Vector3 workoutDriveBlip = new Vector3(-1211.104f, -1549.103f, 4.368f);

        private readonly Vector3 yogaBlipPos = new Vector3(-1543.038f, -1228.458f, 2.06f);
        private readonly Vector3 yogaPos1 = new Vector3(-1546.48f, -1237.889f, 2.0929f);
        private readonly Vector3 yogaRot1 = new Vector3(0f, 0f, 47.5901f);
        private readonly Vector3 yogaPos2 = new Vector3(-1547.78f, -1236.688f, 2.0667f);
        private readonly Vector3 yogaRot2 = new Vector3(0f, 0f, -130.7819f);

        private readonly Vector3 beachPartyDriveBlip = new Vector3(-1350.777f, -1200.455f, 4.3389f);
        private readonly Vector3 beachPartyWalkBlip = new Vector3(-1383.401f, -1204.999f, 4.3568f);
        private readonly Vector3 beachPartyPos1 = new Vector3(-1563.595f, -1193.018f, 1.5681f);
        private readonly Vector3 beachPartyRot1 = new Vector3(-0.0347f, 0f, -136.5976f);
        private readonly Vector3 beachPartyPos2 = new Vector3(-1563.553f, -1194.46f, 1.5421f);
        private readonly Vector3 beachPartyRot2 = new Vector3(-0.0347f, 0f, 26.0913f);
        /// <summary>
        /// Intro mission progress. missionStarted and the stage enum together record where the
        /// intro flow stands.
        /// </summary>
        private bool missionStarted = false;
        private IntroMissionStage introMissionStage = IntroMissionStage.RentBlip;
        private bool amandaFollowing = false;
        private bool inCarWithAmanda = false;
        private bool arrivedHome = false;
        private bool spawnedOnLoad = false;
        /// <summary>
        /// A plain integer counter for conversation progress. It starts at 0.
        /// </summary>
        private int convoState = 0;
        private bool menuActive = false;
        private string amandaModelName = "ig_amandatownley";
        /// <summary>
        /// The stats are loaded from the TT, FN and LV keys. A malformed value leaves the stat at
        /// 0, because int.TryParse assigns 0 to its out argument on failure.
        /// </summary>
        private int statTrust = 0;
        private int statFun = 0;
        private int statLove = 0;
        /// <summary>
        /// Loaded from the IC key. It decides whether the constructor creates the mission blip or
        /// activates the menu.
        /// </summary>
        private bool storyCompleted = false;
        /// <summary>
        /// Day markers start at -100, far below any non-negative day number, instead of 0.
        /// </summary>
        private int lastSneakDay = -100;
        private int lastActivityInviteDay = -100;
        private int nextInviteCheck = 0;
        /// <summary>
        /// Loaded from the JMC key and saved back under JMC.
        /// </summary>
        private bool RickMissionCompleted = false;
        private int lastActivityCooldownEnd = 0;
        private int lastActivityRejectCooldownEnd = 0;
        private string lastFinishedActivityName = "";
        private int RickMissionState = 0;
        private bool waitingForResetConfirm = false;
        /// <summary>
        /// Activity flow state: the current stage, the activity name, a timer, a blip and the pool
        /// of demands.
        /// </summary>
        private ActivityStage activityStage = ActivityStage.None;
        private string currentActivity = "";
        private int activityTimer = 0;
        private Blip activityBlip = null;
        private List<string> availableDemands = new List<string>();
        private int demandsCompletedCount = 0;
        private string currentDemand = "";
        private int demandEndTime = 0;
        private string pendingInviteActivity = "";
        /// <summary>
        /// Counts room hangouts per day. Its day marker starts at -1.
        /// </summary>
        private int dailyRoomHangoutCount = 0;
        private int lastRoomHangoutDay = -1;
        private bool demandSetupDone = false;

        /// <summary>
        /// Destinations for the outdoor date activities.
        /// </summary>
        private readonly Vector3 beachCoord = new Vector3(-1526.901f, -977.7973f, 13.0136f);
        private readonly Vector3 ferrisWheelCoord = new Vector3(-1657.925f, -1122.911f, 13.019f);
        private readonly Vector3 rollerCoasterCoord = new Vector3(-1651.038f, -1130.201f, 18.3345f);
        private readonly Vector3 jetSkiCoord = new Vector3(-1624.808f, -1165.076f, 1.6892f);
        private readonly Vector3 walkCoord = new Vector3(-1567.207f, -1163.632f, 2.3536f);

        private readonly Vector3 cinemaDriveCoord = new Vector3(-1409.78f, -206.78f, 46.5923f);
        private readonly Vector3 cinemaEnterCoord = new Vector3(-1422.219f, -212.078f, 46.5004f);
        
        private readonly Vector3 bicycleRideCoord = new Vector3(-1085.533f, -1698.522f, 4.505f);
        private readonly Vector3 bicycleRideSpawn1 = new Vector3(-1100.986f, -1700.575f, 3.9791f);
        private readonly Vector3 bicycleRideSpawn2 = new Vector3(-1099.613f, -1702.419f, 3.9792f);
        private readonly Vector3 bicycleRideSpawn1Rot = new Vector3(0.7397f, -9.8029f, 38.4888f);
        private readonly Vector3 bicycleRideSpawn2Rot = new Vector3(0.6449f, -10.0008f, 34.0528f);
        private readonly Vector3 bicycleRideTarget = new Vector3(-1360.337f, -1217.04f, 4.4642f);

        private readonly Vector3 boatRideCoord = new Vector3(-1349.543f, -1335.128f, 4.4791f);
        /// <summary>
        /// This holds the same coordinates as boatRideCoord.
        /// </summary>
        private readonly Vector3 boatRideTeleportPos = new Vector3(-1349.543f, -1335.128f, 4.4791f);
        private readonly Vector3 boatRideBoardPos = new Vector3(-1536.574f, -1283.081f, 1.3084f);
        private readonly Vector3 boatRideSpawnPos = new Vector3(-1553.267f, -1288.735f, 0.6334f);
        private readonly Vector3 boatRideSpawnRot = new Vector3(2.0082f, -0.9769f, 108.1837f);

        /// <summary>
        /// Marriage sequence state: stage, car, blip, priest, guests and timers.
        /// </summary>
        private MarriageStage marriageStage = MarriageStage.None;
        private Vehicle marriageCar = null;
        private Blip marriageBlip = null;
        private Ped priest = null;
        private List<Ped> marriageGuests = new List<Ped>();
        private int marriageTimer = 0;
        private int marriageSuccessEffectEndTime = 0;
        private bool marriedToAmanda = false;

        private readonly Vector3 marriageDriveDestination = new Vector3(-410.0292f, 1182.8834f, 325.5493f);
        private readonly Vector3 marriageObservatoryCoord = new Vector3(-425.697f, 1123.5753f, 325.8385f);
        private readonly Vector3 marriageProposalMichaelCoord = new Vector3(-425.0308f, 1123.3257f, 325.8568f);
        private readonly Vector3 marriageProposalAmandaCoord = new Vector3(-426.1208f, 1123.679f, 325.8544f);
        private readonly Vector3 marriageCeremonyMichaelCoord = new Vector3(-424.9271f, 1123.4219f, 325.8492f);
        /// <summary>
        /// This holds the same coordinates as marriageProposalAmandaCoord.
        /// </summary>
        private readonly Vector3 marriageCeremonyAmandaCoord = new Vector3(-426.1208f, 1123.679f, 325.8544f);
        private readonly Vector3 marriagePriestCoord = new Vector3(-425.7343f, 1122.6449f, 325.8496f);

        /// <summary>
        /// Sneak sequence state. noiseWarnings counts warnings, and the cutscene fields track the
        /// start time and whether the swap has run.
        /// </summary>
        private SneakStage sneakStage = SneakStage.None;
        private int noiseWarnings = 0;
        private Ped michael = null;
        private int sneakTimer = 0;
        private int cutsceneStartTime = 0;
        private bool cutsceneSwapDone = false;

        /// <summary>
        /// Flags for whether Amanda's home has been configured and whether she has moved in.
        /// </summary>
        private bool amandaHomeConfigured = false;
        private bool amandaMovedIntoHome = false;

        private UIMenu roomHangoutMenu = null;
        private int roomClothesRequests = 0;
        private bool roomClothesOptionHidden = false;
        /// <summary>
        /// Room hangout state, including the mode, timing values and the order of private
        /// animations.
        /// </summary>
        private RoomHangoutMode roomHangoutMode = RoomHangoutMode.None;
        private int roomHangoutActivityEndTime = 0;
        private int roomHangoutNextAnimTime = 0;
        private int roomHangoutPrivateAnimIndex = 0;
        private List<int> roomHangoutPrivateAnimOrder = new List<int>();
        /// <summary>
        /// Maps each generated menu item to the action string it triggers.
        /// </summary>
        private Dictionary<UIMenuItem, string> roomHangoutMenuActions = new Dictionary<UIMenuItem, string>();

        /// <summary>
        /// Home positions and rotations keyed by location. The third dictionary maps setup menu
        /// items to the location each one selects.
        /// </summary>
        private Dictionary<AmandaHomeLocation, Vector3> amandaHomeLocations = new Dictionary<AmandaHomeLocation, Vector3>();
        private Dictionary<AmandaHomeLocation, Vector3> amandaHomeRotations = new Dictionary<AmandaHomeLocation, Vector3>();
        private Dictionary<UIMenuItem, AmandaHomeLocation> amandaHomeMenuLocations = new Dictionary<UIMenuItem, AmandaHomeLocation>();
        private UIMenuItem amandaHomeConfirmItem = null;
        private AmandaHomeStage amandaHomeStage = AmandaHomeStage.None;
        /// <summary>
        /// Location change requests start at Entrance and are gated by the confirm flag.
        /// </summary>
        private AmandaHomeLocation pendingHomeLocationChange = AmandaHomeLocation.Entrance;
        private bool waitingForHomeLocationChangeConfirm = false;
        private int amandaHomeTimer = 0;
        private Blip amandaHomeMoveBlip = null;
        /// <summary>
        /// Routine scheduling: the last routine slot is -1 until one has been chosen.
        /// </summary>
        private int lastAmandaRoutineSlot = -1;
        private int nextAmandaRoutineCheckAt = 0;

        /// <summary>
        /// The same location/rotation/menu-item layout as the home setup, applied to room hangout
        /// spots.
        /// </summary>
        private Dictionary<RoomHangoutLocation, Vector3> roomHangoutLocations = new Dictionary<RoomHangoutLocation, Vector3>();
        private Dictionary<RoomHangoutLocation, Vector3> roomHangoutRotations = new Dictionary<RoomHangoutLocation, Vector3>();
        private Dictionary<UIMenuItem, RoomHangoutLocation> roomSetupMenuLocations = new Dictionary<UIMenuItem, RoomHangoutLocation>();
        private UIMenuItem roomSetupConfirmItem = null;
        private bool roomHangoutLocationsConfigured = false;
        private int amandaRoutineSlotStartedAt = 0;
        private int nextAmandaDanceChangeAt = 0;
        private int lastAmandaDanceAnim = -1;
        private Prop amandaRoutineProp = null;
        private bool postHomeActivityPickupAtEntrance = false;
        private bool postHomeRoomHangoutPickupAtDefault = false;
        private bool playerJoinedAmandaRoutine = false;
        private int playerJoinedRoutineSlot = -1;
        private int nextAmandaTaskNotifyAt = 0;
        private bool wasNearAmandaRoutine = false;

        /// <summary>
        /// sneakStartCoord holds the same coordinates as amandaHomeBlipPos.
        /// </summary>
        private readonly Vector3 sneakStartCoord = new Vector3(-773.9052f, 296.0801f, 85.7266f);
        private readonly Vector3 amandaRoomSpawn = new Vector3(-795.6277f, 336.7819f, 153.7903f);
        private readonly Vector3 sneakTargetCoord = new Vector3(-793.2643f, 337.6027f, 153.7903f);
        /// <summary>
        /// amandaBedCoord holds the same coordinates as amandaRoomSpawn. The room intro poses below
        /// repeat the post and bed coordinates.
        /// </summary>
        private readonly Vector3 amandaBedCoord = new Vector3(-795.6277f, 336.7819f, 153.7903f);
        private readonly Vector3 amandaBedRotation = new Vector3(0f, 0f, -77.5249f);
        private readonly Vector3 michaelPostCoord = new Vector3(-794.264f, 336.7763f, 153.7903f);
        private readonly Vector3 michaelPostRotation = new Vector3(0.9702f, 0f, 81.8256f);

        private readonly Vector3 roomIntroMichaelCoord = new Vector3(-794.264f, 336.7763f, 153.7903f);
        private readonly Vector3 roomIntroMichaelRotation = new Vector3(0.9702f, 0f, 81.8256f);
        private readonly Vector3 roomIntroAmandaCoord = new Vector3(-795.6277f, 336.7819f, 153.7903f);
        private readonly Vector3 roomIntroAmandaRotation = new Vector3(0f, 0f, -77.5249f);

        private readonly Vector3 privateDanceMichaelCoord = new Vector3(-794.5538f, 338.7697f, 153.7943f);
        private readonly Vector3 privateDanceMichaelRotation = new Vector3(0.97f, -0.0002f, 94.4612f);
        private readonly Vector3 privateDanceAmandaCoord = new Vector3(-795.7473f, 338.7912f, 154.5282f);
        private readonly Vector3 privateDanceAmandaRotation = new Vector3(0f, 0f, -69.4857f);

        private readonly Vector3 roomConversationCoordA = new Vector3(-790.3171f, 342.2999f, 153.7903f);
        private readonly Vector3 roomConversationRotationA = new Vector3(0f, 0f, 98.4619f);
        private readonly Vector3 roomConversationCoordB = new Vector3(-791.1381f, 342.3872f, 153.8002f);
        private readonly Vector3 roomConversationRotationB = new Vector3(0.97f, 0f, -91.353f);

        private readonly Vector3 roomWorkoutAmandaCoord = new Vector3(-794.2531f, 341.9867f, 153.7893f);
        private readonly Vector3 roomWorkoutAmandaRotation = new Vector3(0f, 0f, 135.8748f);
        private readonly Vector3 roomWorkoutMichaelCoord = new Vector3(-795.9955f, 341.1548f, 153.7917f);
        private readonly Vector3 roomWorkoutMichaelRotation = new Vector3(0f, 0f, -50.8866f);

        private readonly Vector3 sleepTogetherAmandaCoord = new Vector3(-796.7944f, 339.423f, 154.5147f);
        private readonly Vector3 sleepTogetherAmandaRotation = new Vector3(0.0581f, 0f, -1.9478f);
        private readonly Vector3 sleepTogetherMichaelCoord = new Vector3(-796.7885f, 338.8401f, 154.529f);
        private readonly Vector3 sleepTogetherMichaelRotation = new Vector3(0f, 0f, 5.1425f);

        private readonly Vector3 michaelDisappearCoord = new Vector3(-817.7129f, 177.8354f, 72.1546f);
        private readonly Vector3 sneakOutsideDoor = new Vector3(-777.3526f, 313.0558f, 85.693f);
        private readonly Vector3 sneakInsideDoor = new Vector3(-774.7001f, 330.8552f, 160.0015f);

        /// <summary>
        /// Positions for the Rick mission, covering the start, car, destination, trigger and vanish
        /// points.
        /// </summary>
        private readonly Vector3 RickSpawnPos = new Vector3(-773.7097f, 304.0098f, 85.7026f);
        private readonly Vector3 RickCarPos = new Vector3(-774.9185f, 299.6053f, 85.4228f);
        private readonly Vector3 RickDestPos = new Vector3(130.9529f, -2192.806f, 6.0333f);
        private Ped Rick = null;
        private Vehicle RickCar = null;
        private Blip RickBlip = null;

        private readonly Vector3 RickTriggerPos = new Vector3(171.1548f, -2190.663f, 5.9869f);
        private readonly Vector3 RickVanishPos = new Vector3(140.8921f, -2202.25f, 4.688f);
        /// <summary>
        /// Three guard spawn positions.
        /// </summary>
        private readonly Vector3[] guardPositions = new Vector3[]
        {
            new Vector3(131.7545f, -2199.346f, 6.2251f),
            new Vector3(132.1566f, -2204.097f, 7.1819f),
            new Vector3(124.7572f, -2202.312f, 6.0164f)
        };
        private readonly Vector3 amandaRescuePos = new Vector3(147.4495f, -2201.918f, 4.6836f);
        private readonly Vector3 infiltrationPos = new Vector3(133.9793f, -2203.468f, 7.1866f);

        private readonly Vector3 hospitalDrivePos = new Vector3(-476.7249f, -357.3668f, 34.0988f);
        private readonly Vector3 hospitalWalkPos = new Vector3(-449.9634f, -340.7244f, 34.5012f);

        /// <summary>
        /// Guard peds for the first wave and the second wave.
        /// </summary>
        private List<Ped> RickGuards = new List<Ped>();
        private List<Ped> wave2Guards = new List<Ped>();

        private bool guardsSpawned = false;
        private bool RickWalking = false;
        private int RickHitCounter = 0;
        private int dialogueTimer = 0;
        private int dialogueStage = 0;
        private int hideAmbientTimer = 0;

        /// <summary>
        /// Amanda mission state. Completion is loaded from the AMC key.
        /// </summary>
        private bool amandaMissionCompleted = false;
        private int amandaMissionState = 0;
        private Vehicle amandaCar = null;
        private List<Ped> amandaGuards = new List<Ped>();

        private readonly Vector3 amandaTriggerPos = new Vector3(1224.2446f, -1289.307f, 35.2062f);
        private readonly Vector3 amandaCarPos = new Vector3(1212.4744f, -1293.752f, 35.372f);
        private readonly Vector3 amandaGuardPos1 = new Vector3(1178.6526f, -1297.326f, 34.7886f);
        private readonly Vector3 amandaGuardPos2 = new Vector3(1176.2637f, -1302.812f, 34.792f);
        private readonly Vector3 amandaMissionAmandaPos = new Vector3(1152.1473f, -1285.874f, 34.6624f);

        /// <summary>
        /// A three-element array that starts at all zeros.
        /// </summary>
        private int[] amandaClothes = new int[3];

        /// <summary>
        /// Michael mission state. Completion is loaded from the MMC key.
        /// </summary>
        private bool michaelMissionCompleted = false;
        private int michaelMissionState = 0;
        private Vehicle michaelCar = null;
        private Ped amandaDadBoss = null;
        private List<Ped> michaelGuards = new List<Ped>();

        private readonly Vector3 michaelCrashPos = new Vector3(-1220.87f, -1160.123f, 7.747f);
        private readonly Vector3 amandaRescueBlipPosMichael = new Vector3(89.785f, -1281.927f, 29.2097f);
        private readonly Vector3 amandaRescuePosMichael = new Vector3(94.7851f, -1291.27f, 29.2519f);
        private int michaelDialogueTimer = 0;
        private int michaelDialogueStage = 0;
        private bool wasDeadOrBusted = false;

        /// <summary>
        /// Load order matters: LoadINI runs first, so storyCompleted already holds its saved value
        /// when the branch at the end reads it.
        /// </summary>
        public PrologueOfDeSantaFamily()
        {
            LoadINI();
            InitTranslations();
            UpdatePromptsForInputMethod();
            LoadInteriors();

            // The menu is built before the event handlers are attached, so _menuPool and mainMenu
            // exist by the first tick.
            _menuPool = new MenuPool();

            mainMenu = new UIMenu("AMANDA", "Michael & Amanda Story");
            _menuPool.Add(mainMenu);
            // This first refresh runs before the completed-story flags are set. The else branch
            // therefore calls it again.
            UpdateMenuForState();

            // Handlers are added only after the setup above has finished.
            Tick += OnTick;
            KeyDown += OnKeyDown;
            Aborted += OnAborted;

            // A fresh story gets the start blip. A completed one skips it and goes straight to the
            // active menu with spawnedOnLoad set.
            if (!storyCompleted)
            {
                CreateMissionBlip();
            }
            else
            {
                menuActive = true;
                spawnedOnLoad = true;
                UpdateMenuForState();
            }
        }

        /// <summary>
        /// If the file is missing, SaveINI first writes the current defaults. The lines are then
        /// matched by prefix in an else-if chain. Unknown lines, including the section header, are
        /// ignored.
        /// </summary>
        private void LoadINI()
        {
            try
            {
                if (!File.Exists(iniFile))
                {
                    // SaveINI swallows its own errors. If this write fails, ReadAllLines throws
                    // and the outer catch handles it.
                    SaveINI();
                }
                string[] lines = File.ReadAllLines(iniFile);
                foreach (var line in lines)
                {
                    if (line.StartsWith("Hotkey="))
                    {
                        // 7 is the length of "Hotkey=". The parse ignores case and trims
                        // whitespace, and any failure restores H.
                        try { configuredKey = (Keys)Enum.Parse(typeof(Keys), line.Substring(7).Trim(), true); }
                        catch { configuredKey = Keys.H; }
                    }
                    else if (line.StartsWith("MT="))
                    {
                        string val = line.Substring(3).Trim();
                        // A flag is true only for "100" or a case-insensitive "true". The "001"
                        // written by SaveINI, and anything else, reads as false.
                        menuEnabled = (val == "100" || val.ToLower() == "true");
                    }
                    else if (line.StartsWith("IC="))
                    {
                        string val = line.Substring(3).Trim();
                        storyCompleted = (val == "100" || val.ToLower() == "true");
                    }
                    else if (line.StartsWith("TT=")) int.TryParse(line.Substring(3), out statTrust);
                    else if (line.StartsWith("FN=")) int.TryParse(line.Substring(3), out statFun);
                    else if (line.StartsWith("LV=")) int.TryParse(line.Substring(3), out statLove);
                    else if (line.StartsWith("JMC="))
                    {
                        string val = line.Substring(4).Trim();
                        // The JMC key sets RickMissionCompleted.
                        RickMissionCompleted = (val == "100" || val.ToLower() == "true");
                    }
                    else if (line.StartsWith("AMC="))
                    {
                        string val = line.Substring(4).Trim();
                        amandaMissionCompleted = (val == "100" || val.ToLower() == "true");
                    }
                    else if (line.StartsWith("MMC="))
                    {
                        string val = line.Substring(4).Trim();
                        michaelMissionCompleted = (val == "100" || val.ToLower() == "true");
                    }
                    else if (line.StartsWith("InputMethod="))
                    {
                        // 12 is the length of "InputMethod=". Unlike Hotkey, this parse is
                        // case-sensitive.
                        try { currentInputMethod = (InputMethod)Enum.Parse(typeof(InputMethod), line.Substring(12)); }
                        catch { currentInputMethod = InputMethod.Keyboard; }
                    }
                    else if (line.StartsWith("ControllerKey="))
                    {
                        try
                        {
                            // 14 is the length of "ControllerKey=". The two weapon-wheel controls
                            // are remapped to the script shoulder buttons.
                            controllerMenuButton = (Control)Enum.Parse(typeof(Control), line.Substring(14).Trim());
                            if (controllerMenuButton == Control.WeaponWheelPrev) controllerMenuButton = Control.ScriptLB;
                            if (controllerMenuButton == Control.WeaponWheelNext) controllerMenuButton = Control.ScriptRB;
                        }
                        catch { controllerMenuButton = Control.ScriptLB; }
                    }
                }
            }
            catch
            {
                configuredKey = Keys.H;
                menuEnabled = true;
            }
        }

        /// <summary>
        /// Rewrites the whole file in a fixed key order after a section header. Booleans are stored
        /// as "100" for true and "001" for false. Any exception is caught and ignored, so a failed
        /// write gives no feedback.
        /// </summary>
        private void SaveINI()
        {
            try
            {
                // Lines end in "\n", which File.ReadAllLines splits correctly when reading back.
                // Home locations and languages are not among these keys.
                string content = "[MichaelAmandaStory]\n" +
                                 "Hotkey=" + configuredKey.ToString() + "\n" +
                                 "InputMethod=" + currentInputMethod.ToString() + "\n" +
                                 "ControllerKey=" + controllerMenuButton.ToString() + "\n" +
                                 "MT=" + (menuEnabled ? "100" : "001") + "\n" +
                                 "IC=" + (storyCompleted ? "100" : "001") + "\n" +
                                 "TT=" + statTrust.ToString() + "\n" +
                                 "FN=" + statFun.ToString() + "\n" +
                                 "LV=" + statLove.ToString() + "\n" +
                                 "JMC=" + (RickMissionCompleted ? "100" : "001") + "\n" +
                                 "AMC=" + (amandaMissionCompleted ? "100" : "001") + "\n" +
                                 "MMC=" + (michaelMissionCompleted ? "100" : "001") + "\n";
                File.WriteAllText(iniFile, content);
            }
            catch { }
        }

        /// <summary>
        /// Walks the AmandaHomeLocation values in declaration order and emits a line only for those
        /// with a stored coordinate. A missing rotation is written as zeros. For example, Entrance
        /// at (1.5, 2, 3) with no rotation gives "HomeLoc_Entrance=1.5,2,3,0,0,0". An empty
        /// dictionary returns "".
        /// </summary>
        private string GetAmandaHomeLocationSaveLines()
        {
            string res = "";
            foreach (AmandaHomeLocation loc in Enum.GetValues(typeof(AmandaHomeLocation)))
            {
                Vector3 coord;
                if (amandaHomeLocations.TryGetValue(loc, out coord))
                {
                    Vector3 rot;
                    if (!amandaHomeRotations.TryGetValue(loc, out rot)) rot = Vector3.Zero;
                    // InvariantCulture forces '.' as the decimal separator. Otherwise a
                    // comma-decimal locale would mix with the comma field separators.
                    res += "HomeLoc_" + loc.ToString() + "=" + coord.X.ToString(CultureInfo.InvariantCulture) + "," + coord.Y.ToString(CultureInfo.InvariantCulture) + "," + coord.Z.ToString(CultureInfo.InvariantCulture) + "," + rot.X.ToString(CultureInfo.InvariantCulture) + "," + rot.Y.ToString(CultureInfo.InvariantCulture) + "," + rot.Z.ToString(CultureInfo.InvariantCulture) + "\n";
                }
            }
            return res;
        }
    }
