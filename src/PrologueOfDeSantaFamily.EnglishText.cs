/*
 * Registers the English text of the story under string keys: spoken lines with a speaker prefix,
 * pools of variant messages, feed notices with colour codes, and the orders shown as subtitles.
 * Two local helpers do all the registering. Text hands one string to every language slot of
 * AddTextEntry. Lines hands each slot of AddListEntry its own list built from the same variants.
 * The sections follow the story's parts, from the first meeting through the Rick, mom and dad
 * rescues, and end with the notices and subtitles.
 */
using System.Collections.Generic;
using GTA;

public partial class PrologueOfDeSantaFamily : Script
{
    /// <summary>
    /// Fills textDb and listDb with the English text the Standard edition shows. The ten positional
    /// languages get the English line as well, since no translation exists for them, and
    /// AddTextEntry/AddListEntry fill the six optional ones from it (the groups AutoTranslateList
    /// translates take their lines from there), so every language has a value and falls back to
    /// English.
    /// </summary>
    private void InitTranslations()
    {
        // One string reference can fill all eleven slots because strings are immutable; only the
        // lists below need a copy per slot.
        void Text(string key, string eng) => AddTextEntry(key, eng, eng, eng, eng, eng, eng, eng, eng, eng, eng, eng);
        // Each language gets its own list, because GetTextList hands out the stored instance.
        void Lines(string key, params string[] eng) => AddListEntry(key,
            new List<string>(eng), new List<string>(eng), new List<string>(eng), new List<string>(eng),
            new List<string>(eng), new List<string>(eng), new List<string>(eng), new List<string>(eng),
            new List<string>(eng), new List<string>(eng), new List<string>(eng));

        // Intro: Michael meets Amanda at the strip club, finds her again outside and drives her home.
        Text("IntroRent_HelperCry", "Amanda: (crying) Please... somebody help me...");
        // Numbered keys count each speaker's lines on their own, so Intro_Amanda_3 comes after
        // Intro_Michael_1 in the listing; the suffix alone does not give a line's place in the
        // talk.
        Text("IntroRent_MichaelExcuse", "Michael: Excuse me, miss. Are you okay?");
        Text("IntroRent_AmandaHelp", "Amanda: Please, can you help me?");
        Text("IntroRent_MichaelRent", "Michael: Look, I'm just here to collect the rent for this place.");
        Text("IntroRent_AmandaPaid", "Amanda: I can pay you, just listen to me. Please.");
        Text("IntroRent_MichaelCrying", "Michael: Okay, okay. Why are you crying?");
        Text("IntroRent_AmandaDadForce", "Amanda: My dad is trying to force me into something I don't want.");
        Text("IntroRent_AmandaRefused", "Amanda: I refused, and now I have nowhere to go.");
        Text("IntroRent_MichaelForce", "Michael: Nobody should force you into anything. I'll help you.");
        Text("IntroRent_AmandaThanks", "Amanda: Thank you. Thank you so much.");
        Text("Intro_Amanda_1", "Amanda: Help! Somebody, please help me!");
        Text("Intro_Amanda_2", "Amanda: It's you again! My car won't start and I'm stuck here.");
        Text("Intro_Michael_1", "Michael: Calm down. What do you need?");
        Text("Intro_Amanda_3", "Amanda: Can you drive me home? Please?");
        Text("Intro_Michael_2", "Michael: Sure. Get in the car.");
        Text("Intro_Amanda_4", "Amanda: Thank you so much. I'll show you the way.");
        Text("Home_Amanda_1", "Amanda: This is my house. Thanks for the ride.");
        Text("Home_Michael_1", "Michael: No problem. Take care of yourself.");
        Text("Home_Amanda_2", "Amanda: I will. Here's my number, text me sometime.");
        // Unlike the lines around it, this entry has no speaker prefix, so it reads as narration
        // rather than speech.
        Text("Home_Amanda_Left", "Amanda went home.");

        // Activities: the invites, Amanda's replies and the outing itself.
        Lines("Activity_Invites", "Want to do {ACT} today?", "Shall we go for {ACT}?", "How about {ACT} together?", "Let's do {ACT}.");
        // Every variant in both invite pools carries {ACT}. The token is stored as written, so a
        // new variant needs the same spelling and braces to name the activity.
        Lines("Random_Invites", "Hey, are you free? Let's do {ACT}.", "I'm a bit bored. {ACT}, maybe?", "Want to go out? I'm thinking {ACT}.", "Come spend some time with me. {ACT}?");
        Lines("Activity_Accepts", "Yes, let's go.", "Sounds good.", "I'm ready.");
        Lines("General_Excuses", "Not now, I'm busy.", "Not today, sorry.", "Maybe later.");
        // In the two pools with the _Michael suffix, the risk named is Amanda's dad, called both
        // Dad and Michael in the text, while Night_Excuses speaks to the player as Michael.
        Lines("General_Excuses_Michael", "Dad is watching me.", "Michael is around, it's too risky.");
        Lines("Night_Excuses", "Michael, are you drunk? It's late! Go to sleep.", "It's too late now, we'll see tomorrow.");
        Lines("Night_Excuses_Michael", "Dad is home tonight, it's too risky.", "Michael is still awake, not tonight.");
        // This pool quotes the finished activity through {ACT}; the next pool answers repeated
        // asking and has no token.
        Lines("Activity_Cooldown_Refusal", "We just finished {ACT}, give me a minute!", "I'm still tired from {ACT}. Ask me again later.", "{ACT} was fun, but I need a break first.");
        Lines("Activity_Rejected_Cooldown", "I already said no. Ask me again later.", "Give me a minute, Michael.", "Stop asking, I said not now.");
        Text("Activity_Accept", "Sure, I'm coming to pick you up.");
        Text("Activity_Reject", "Sorry, I can't today. Maybe another time.");
        Text("Activity_PickupLate", "You never showed up. Forget it, I'm not going anymore.");
        // {DEMAND} is the only token of its kind in this file, inside a line with Amanda's speaker
        // prefix.
        Text("Demand_Request", "Amanda: Next up, {DEMAND}! Take me there.");
        Text("Ride_After", "Amanda: Wow, that ride was amazing!");
        Text("Ride_Fun", "Michael: Glad you had fun.");
        Text("JetSki_Start", "Amanda: Woohoo! Go faster, Michael!");
        Text("LongDrive_Start", "Amanda: Just drive, Michael. I love long drives.");
        // Variants here carry their own speaker prefix, unlike the invite and reply pools above,
        // whose variants have none.
        Lines("Movie_Reviews", "Amanda: That movie was nice.", "Amanda: The ending was crazy.", "Amanda: I liked that scene.");
        Lines("Tired_Messages", "Amanda: I'm tired, let's go home.", "Amanda: That's enough for today.", "Amanda: I want to rest.");
        Text("Date_End_1", "Amanda: Thanks for today, Michael. I had a lot of fun.");
        Text("Date_End_2", "Michael: Me too. Let's do it again soon.");
        Text("Date_End_3", "Amanda: Text me. Bye!");

        // Activities: the Room Hangout request and Amanda's answers.
        Lines("Room_Ask", "Can I come to your room?", "I'm bored. Can I sneak in?", "Want to hang out in your room?", "Hey, are you free? Can I come up?", "Let's chill in your room.", "Open up, I want to spend time with you.", "Can we talk in your room?", "I'm outside your door, let me in.");
        // Room_Ask holds eight variants. Each answer pool holds two or three, split by reason:
        // acceptance, scolding for low relationship or for asking too often, and a plain or
        // person-specific refusal.
        Lines("Room_Accept", "Okay, come over, but be quiet.", "Sure. Sneak in and don't let anyone see you.", "Fine, come up. I'll be waiting in my room.");
        Lines("Room_Scold_LowRel", "Are you crazy? We're not that close!", "Michael, stop being weird. No!", "What? No way! Don't ask me that.");
        Lines("Room_Scold_Spam", "Michael, stop asking all the time! It's annoying.", "You just asked! Give me some space.", "Not again! Stop spamming me.");
        Lines("Room_Reject_Gen", "Not now, I'm tired.", "Sorry, not today. Maybe another time.", "I'm busy right now.");
        // The three person-specific refusals name Rick, Amanda's mom and her dad in their text.
        // This does not match the key suffixes one for one: the _Amanda pool speaks of Mom and the
        // _Michael pool of Dad.
        Lines("Room_Reject_Rick", "Rick is playing loud music, it's too risky.", "Rick is hanging around in the hallway.");
        Lines("Room_Reject_Amanda", "Mom is cleaning my room.", "Mom is right outside.");
        Lines("Room_Reject_Michael", "Dad is home and he's angry.", "Dad is watching TV downstairs, it's too risky.");

        // Sneak: Amanda's night invite, her answer, and getting caught inside.
        Lines("Sneak_Invites", "Come to my room tonight.", "Come see me secretly.", "The house is quiet, come over.", "Can you sneak in?");
        Lines("Sneak_Invites_Michael", "Careful, Dad is around.", "Michael might hear.", "Don't let Dad see you.");
        Text("Sneak_Accept", "Great! Come quietly and don't let anyone see you.");
        Text("Sneak_Reject", "Fine. Your loss.");
        Text("Sneak_Caught", "Amanda's Dad: Hey! Who's there? Get out of my house!");

        // Rick: Rick takes Amanda, Michael gets her back and brings her home.
        Lines("Rick_Taunts", "Rick: Oh dear Amanda, your last day!", "Rick: Say goodbye to your social life!");
        // Odd-numbered rescue lines are Amanda's and even ones Michael's, from 1 to 7, so
        // inserting a line shifts who speaks at every number after it.
        Text("Rick_Rescue_1", "Amanda: Michael? Is that you?");
        Text("Rick_Rescue_2", "Michael: I'm here. Rick is dead, he can't hurt you anymore.");
        Text("Rick_Rescue_3", "Amanda: I thought I was going to die in there.");
        Text("Rick_Rescue_4", "Michael: You're safe now. Can you walk?");
        Text("Rick_Rescue_5", "Amanda: My head is spinning... everything hurts.");
        Text("Rick_Rescue_6", "Michael: Get in the car. I'm taking you to the hospital.");
        Text("Rick_Rescue_7", "Amanda: Thank you for coming for me, Michael.");
        Text("Rick_Home_1", "Amanda: Thanks, Michael. I owe you my life.");
        Text("Rick_Home_2", "Michael: Get some rest. Call me if you need anything.");

        // Amanda's rescue: her mom's guards hold her, Michael fights them and her mom.
        Text("Amanda_Msg_1", "Michael, help! My mom's bodyguards grabbed me.");
        // These three have no speaker prefix, like the invites, while the fight line after them is
        // spoken by Amanda's mom.
        Text("Amanda_Msg_2", "She's keeping me here. I sent you my location.");
        Text("Amanda_Msg_3", "Please hurry, they're armed!");
        Text("Amanda_Fight_Start", "Amanda's Mom: You will never take my daughter away from me!");
        // As in the Rick rescue, odd numbers are Amanda's lines and even ones Michael's.
        Text("Amanda_Rescue_1", "Amanda: Michael... you came for me.");
        Text("Amanda_Rescue_2", "Michael: Of course I did. Can you stand?");
        Text("Amanda_Rescue_3", "Amanda: I can't believe my own mom did this to me.");
        Text("Amanda_Rescue_4", "Michael: It's over now. Get in, I'm taking you to the hospital.");
        Text("Amanda_Home_1", "Amanda: You saved me again, Michael. Thank you.");
        Text("Amanda_Home_2", "Michael: Get some rest. I'll text you soon.");

        // Amanda's dad: he hurts Amanda, Michael chases him down and brings her home.
        Text("Michael_Msg_1", "Michael, my dad found out about us.");
        // The messages under the Michael_ keys are Amanda's texts about her dad. Every
        // Michael_Chase line and Michael_Crash are spoken by him, not by the player Michael.
        Text("Michael_Msg_2", "He hurt me, and now he's coming after you with his men.");
        Text("Michael_Msg_3", "Please stop him, Michael. I'm scared.");
        Text("Michael_Chase_1", "Amanda's Dad: You think you can take my daughter from me?");
        Text("Michael_Chase_2", "Amanda's Dad: Stay away from Amanda!");
        Text("Michael_Chase_3", "Amanda's Dad: She belongs at home, not with someone like you!");
        Text("Michael_Chase_4", "Amanda's Dad: Keep following me and you're a dead man!");
        Text("Michael_Chase_5", "Amanda's Dad: My men are waiting for you!");
        Text("Michael_Crash", "Amanda's Dad: Damn it, my car! Boys, get him!");
        Text("Michael_Rescue_1", "Amanda: Michael... is it over?");
        Text("Michael_Rescue_2", "Michael: It's over. Your dad can't hurt you anymore.");
        Text("Michael_Rescue_3", "Amanda: Everything hurts...");
        Text("Michael_Rescue_4", "Michael: Hang on, I'm taking you to the hospital.");
        // This section ends on a single home line from Amanda, where the Rick and mom sections add
        // a reply from Michael as a second line.
        Text("Michael_Home_1", "Amanda: Thank you, Michael. It's finally over. I'm free now.");

        // Messages: notices in the feed.
        Text("Msg_PressYorN", "Press ~y~Y~w~ to accept or ~r~N~w~ to decline");
        // The tildes are GTA text colour codes: ~r~ red, ~y~ yellow, ~g~ green and ~w~ white. Each
        // code colours the text up to the next one, so in the prompt above Y shows yellow and N
        // red, and each is followed by white.
        Text("Msg_ActivePlan", "~r~You already have a plan with Amanda.");
        Text("Msg_Busy", "~r~You are busy right now. Finish your current plan first.");
        Text("Msg_AmandaNotReplying", "~r~Amanda is not replying to your messages. Something is wrong...");
        Text("Msg_AmandaInjured", "~r~Amanda got hurt. The plan is cancelled.");
        // The $100 is part of the text, not a token, so it stays as written whatever amount is
        // charged.
        Text("Msg_HospitalBill", "~y~You paid the hospital bill: $100");
        Text("Msg_MissionFailedDied", "~r~Mission Failed. Try again.");
        Text("Msg_MissionFailedBusted", "~r~Mission Failed. The plan with Amanda is off.");
        Text("Msg_StayStealth", "~r~Too much noise! Stay in stealth mode or you will get caught.");
        // {0} is composite-format syntax. All three places name the first argument, so a
        // string.Format call would put one number in all three.
        Text("Msg_SneakSuccess", "~g~You sneaked out without getting caught! Trust +{0}, Fun +{0}, Love +{0}");
        // The decrease of 2 for each stat is written into the text, not passed in.
        Text("Msg_Escaped", "~y~You escaped. Relationship Decreased: Trust -2, Fun -2, Love -2");

        // Instructions: the orders shown as subtitles.
        Text("Sub_Wait", "~y~Wait");
        // Orders are yellow. The kill and escape orders are red, and the confirmations of a kill
        // start green.
        Text("Sub_GetInVehicle", "~y~Get in a vehicle");
        Text("Sub_LeaveCar", "~y~Get out of the car");
        Text("Sub_LeaveVehicle", "~y~Leave your vehicle");
        Text("Sub_ParkVehicle", "~y~Park the vehicle and get out");
        Text("Sub_SitJetSki", "~y~Get on a Jet Ski with Amanda");
        Text("Sub_GoWalk", "~y~Take a walk with Amanda");
        Text("Sub_SneakHouse", "~y~Sneak into Amanda's house");
        Text("Sub_SneakRoom", "~y~Sneak up to Amanda's room without making noise");
        Text("Sub_SneakOut", "~y~Sneak out of the house");
        Text("Sub_EscapeHouse", "~r~You got caught! Escape the house");
        Text("Sub_LeaveHouse", "~y~Get away from the house");
        Text("Sub_FollowRick", "~y~Follow Rick");
        Text("Sub_KillGuards", "~r~Kill the guards");
        Text("Sub_Breach", "~y~Breach the entrance");
        Text("Sub_KillRick", "~r~Kill Rick");
        // A line can switch colour part way: here green for the result, then yellow for the next
        // order.
        Text("Sub_RickDead", "~g~Rick is dead. ~y~Go to Amanda");
        Text("Sub_KillAmanda", "~r~Kill Amanda's mom");
        Text("Sub_AmandaDead", "~g~Amanda's mom is dead. ~y~Go to Amanda");
        Text("Sub_FollowAttackMichael", "~y~Follow Amanda's dad and attack him");
        // The Sub_ keys containing Michael name Amanda's dad in their text, just as Sub_KillAmanda
        // names her mom.
        Text("Sub_KillMichael", "~r~Kill Amanda's dad");
        Text("Sub_MichaelDead", "~g~Amanda's dad is dead");
        Text("Sub_GoToAmanda", "~y~Go to Amanda");
        Text("Sub_BringHospital", "~y~Take Amanda to the hospital");
        Text("Sub_TakeAmandaHome", "~y~Take Amanda home");
    }
}
