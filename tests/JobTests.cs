/*
 * Drives the game through Host and Engine.Frame, and checks it through the screen lines
 * Host.Screen() returns, a few named objects, and the public fields of Game.Instance and
 * Player.Instance. The helpers build on one another. NewGame starts the host and plays into the
 * first day. NextDay sleeps and plays through the night summary. Walk and Through step frames with
 * an arrow key held until a position or a room is reached, and OpenMap chains these into day 2
 * with the map open. Tests write Game fields such as hoursUsed, currentTime and
 * currentNumResources to skip play, so all tests share game state and the assembly attribute below
 * turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/jobs.md, then the rules they rest on. Each plays the example's
/// scene through the stand-in's frames and reads the screen as the example prints it.
/// </summary>
public class JobTests {

    static Game G => Game.Instance;
    static Player P => Player.Instance;
    static float X => P.transform.position.x;
    const KeyCode Left = KeyCode.LeftArrow, Right = KeyCode.RightArrow;

    /// <summary>
    /// Empty lines are dropped, so [^1] always means the last non-empty line of the screen.
    /// </summary>
    static string[] Lines() => Host.Screen().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// True when any recorded screen holds the line exactly, not as a substring.
    /// </summary>
    static bool Saw(List<string[]> screens, string line) => screens.Any(s => s.Contains(line));

    /// <summary>
    /// Host.Run must accept each command; a refused command fails the test with the command itself
    /// as the message.
    /// </summary>
    static void Play(params string[] commands) {
        foreach (string command in commands) Assert.True(Host.Run(command), command);
    }

    /// <summary>
    /// done is checked before each frame, so a condition that already holds costs no frames. The
    /// key, or no key when null, is held on every frame, and after 3600 frames the test fails with
    /// "timed out" instead of looping on.
    /// </summary>
    static void Until(Func<bool> done, KeyCode? key = null) {
        for (int i = 0; !done(); i++) {
            Assert.True(i < 3600, "timed out");
            Engine.Frame(key);
        }
    }

    /// <summary>Frames until the day's press-space prompt, pressing space on the summary; every screen seen.</summary>
    static List<string[]> ToNextDay() {
        List<string[]> screens = new List<string[]>();
        // Counts consecutive frames that show the summary's continue line; any frame without that
        // line resets the count to 0.
        int summaryShown = 0;
        Until(() => {
            screens.Add(Lines());
            summaryShown = screens[^1].Any(l => l.StartsWith("EndDayStats/SpaceToContinue: ")) ? summaryShown + 1 : 0;
            // Space is pressed once, on the 60th frame in a row with the summary up. Later frames
            // push the count past 60, so it is not pressed again while the same summary stays.
            if (summaryShown == 60) Play("space");
            // This frame's screen is recorded before the check, so the returned list ends with the
            // screen that shows the prompt.
            return screens[^1].Contains("PressSpace: Press space");
        });
        // This space dismisses the day's prompt, and the wait lets the game settle before the
        // caller moves.
        Play("space", "wait 1");
        return screens;
    }

    static void NewGame() {
        Host.Start();
        ToNextDay();
    }

    /// <summary>Sleeps in the bed with these hours used and plays on to the next day.</summary>
    static List<string[]> NextDay(int hours = 16) {
        // Only one room change is made, and it is to the left.
        if (P.currentRoom.name != "Bedroom") Through(Left);
        Walk("Bed");
        // Set after reaching the bed so that the bed offers sleep: Job08 shows 16 hours accepted
        // and 0 refused, and Job11 passes 18 to get "Lost 2 Hours Sleep" on the summary.
        G.hoursUsed = hours;
        Play("space");
        return ToNextDay();
    }

    static void Walk(string name) {
        float x = GameObject.Find(name).transform.position.x;
        // The direction is chosen again on every frame, so the player closes in from either side
        // until within 0.05 of the target's x; the loop gives up after 1200 frames.
        for (int i = 0; Math.Abs(X - x) > 0.05f; i++) {
            Assert.True(i < 1200, "cannot reach " + name);
            Engine.Frame(X < x ? Right : Left);
        }
        // The half-second wait lets the prompt for the object reached appear before the caller
        // reads the screen.
        Play("wait 0.5");
    }

    static void Through(KeyCode side) {
        // The room is compared by reference, so the loop ends on the first frame the player's room
        // object changes.
        Room from = P.currentRoom;
        Until(() => P.currentRoom != from, side);
        // The 2.5 s wait outlasts the fade and the input lock that Job03 shows after a room
        // change.
        Play("wait 2.5");
    }

    /// <summary>Day 2, the key taken, at the front door with the map open.</summary>
    static void OpenMap() {
        NewGame();
        // Two nights bring the game to day 2, the first day on which the plant pot holds the key.
        NextDay();
        NextDay();
        Through(Right);
        Walk("Plant Pot");
        // Space at the plant pot takes the key, and with the key, space at the front door opens
        // the map.
        Play("space", "wait 1");
        Walk("Front Door");
        Play("space", "wait 1.5");
    }

    /// <summary>
    /// For "EndDayStats/SanityCounter: 11/15", splitting on spaces and slashes gives EndDayStats,
    /// SanityCounter:, 11 and 15, so index 2 is 11. The invariant culture keeps '.' as the decimal
    /// point, and First throws if the screen has no counter line.
    /// </summary>
    static float Sanity(string[] screen) =>
        float.Parse(screen.First(l => l.StartsWith("EndDayStats/SanityCounter: ")).Split(' ', '/')[2], CultureInfo.InvariantCulture);

    /// <summary>
    /// Reads the change across the frame where the line first appears: the counter on that screen
    /// minus the counter on the screen before it. The line must therefore not first appear on the
    /// first recorded screen.
    /// </summary>
    static float SanityChangeAt(List<string[]> screens, string line) {
        int i = screens.FindIndex(s => s.Contains(line));
        return Sanity(screens[i]) - Sanity(screens[i - 1]);
    }

    [Fact]
    public void Job01_StartADay() {
        // Debug.Log writes to standard error, so the start-up log is caught by swapping
        // Console.Error for a StringWriter and restoring it right after Host.Start.
        TextWriter log = new StringWriter(), stderr = Console.Error;
        Console.SetError(log);
        Host.Start();
        Console.SetError(stderr);
        Assert.Contains("GameStarted...", log.ToString());
        foreach (string hud in new[] { "ResourceBar/BarBG/Counter: 15/15", "SanityBar/BarBG/Counter: 15/15", "Clock: 8:00 am", "RoofBlockage: 100%" })
            Assert.Contains(hud, Lines());
        string monologue = "GameText: " + G.innerMonologueStartDays[0];
        Until(() => Lines().Contains(monologue));
        // After this space, the monologue is still shown along with the press-space prompt; only
        // the next space clears it.
        Play("wait 1.5", "space", "wait 1");
        Assert.Contains(monologue, Lines());
        Assert.Contains("PressSpace: Press space", Lines());
        Play("space", "wait 1", "hold right 1");
        Assert.DoesNotContain(monologue, Lines());
        Assert.Equal("Walking", P.GetComponentInChildren<Animator>().state);
        Assert.True(X > -4f);
    }

    [Fact]
    public void Job02_WalkAndLook() {
        NewGame();
        Play("hold left 3");
        // Holding left for 3 s stops at the room's left edge, so the player's left side, X - 0.5,
        // must lie between the camera's left view edge and -8.3.
        Assert.InRange(X - 0.5f, Camera.main.ViewportToWorldPoint(Vector3.zero).x, -8.3f);
        // A negative x scale on the sprite's transform shows the player facing left; the 1 checked
        // later shows facing right.
        Assert.Equal(-1f, P.GetComponentInChildren<SpriteRenderer>().transform.localScale.x);
        Play("wait 0.1");
        Assert.Equal("Idle", P.GetComponentInChildren<Animator>().state);
        Through(Right);
        Play("hold right 3");
        Transform camera = Camera.main.transform;
        // While the player walks right, the camera tracks the player's x to two decimals and sits
        // at the room's own y.
        Assert.Equal(X, camera.position.x, 2);
        Assert.Equal(P.currentRoom.transform.position.y, camera.position.y);
        Assert.Equal(1f, P.GetComponentInChildren<SpriteRenderer>().transform.localScale.x);
        Play("hold right 15");
        // After 15 s more, the view's right edge is at or past 119 and no further than the
        // background sprite, and the player's right side, X + 0.5, lies within 0.1 of it.
        float viewRight = Camera.main.ViewportToWorldPoint(Vector3.one).x;
        Assert.InRange(viewRight, 119f, P.currentRoom.backgroundSprite.bounds.max.x);
        Assert.InRange(X + 0.5f, viewRight - 0.1f, viewRight);
    }

    [Fact]
    public void Job03_ChangeRooms() {
        NewGame();
        Until(() => P.currentRoom.name == "Living Room", Right);
        Assert.Equal(GameObject.Find("Living Room Entry").transform.position.x, X);
        Play("wait 0.4");
        Assert.True(GameObject.Find("FadeToBlack").GetComponent<CanvasGroup>().alpha > 0.7f);
        // Holding right during the fade does not move the player, and the camera sits at 80 +
        // 17.78 / 2, about 88.89, checked to one decimal.
        Play("wait 0.2", "hold right 0.3");
        Assert.Equal(80f + 17.78f / 2f, Camera.main.transform.position.x, 1);
        Assert.Equal(GameObject.Find("Living Room Entry").transform.position.x, X);
        // After another second the fade is gone and walking resumes past x 83.5.
        Play("wait 1", "hold right 0.5");
        Assert.Equal(0f, GameObject.Find("FadeToBlack").GetComponent<CanvasGroup>().alpha);
        Assert.True(X > 83.5f);
    }

    [Fact]
    public void Job04_SeeAFitting() {
        NewGame();
        Walk("Bedroom Window");
        Assert.Contains("ItemNameText: Bedroom Window", Lines());
        Assert.Contains("GameText: Strengthen To 50% (Consumes 1 Resource & 1 Hour)", Lines());
        Walk("MainStartPoint");
        // Walking away clears both the name and the action prompt.
        Assert.DoesNotContain(Lines(), l => l.StartsWith("ItemNameText") || l.StartsWith("GameText"));
    }

    [Fact]
    public void Job05_Strengthen() {
        NewGame();
        Walk("Bedroom Window");
        string[] texts = { "Strengthen To 75% (Consumes 1 Resource & 1 Hour)", "Strengthen To 100% (Consumes 1 Resource & 1 Hour)", "Reinforce (125%) (Consumes 1 Resource & 1 Hour)", "" };
        string[] tiers = { "Tier1", "Tier2", "Tier3", "Fortified" };
        // Each press costs one hour and one resource and adds one tier. At step 2, the clock reads
        // 11:00 am, the counter reads 12/15, the prompt offers Reinforce, and Tier1 to Tier3, but
        // not Fortified, are on the last line.
        for (int step = 0; step < 4; step++) {
            Play("space", "wait 1");
            Assert.Contains($"Clock: {9 + step}:00 {(step < 3 ? "am" : "pm")}", Lines());
            Assert.Contains($"ResourceBar/BarBG/Counter: {14 - step}/15", Lines());
            Assert.Equal(texts[step], Text("GameText"));
            for (int tier = 0; tier < 4; tier++)
                Assert.Equal(tier <= step, Lines()[^1].Contains("Bedroom Window/" + tiers[tier]));
        }
        // A fifth press, once the window is Fortified, changes neither the clock nor the
        // resources.
        Play("space", "wait 1");
        Assert.Contains("Clock: 12:00 pm", Lines());
        Assert.Contains("ResourceBar/BarBG/Counter: 11/15", Lines());
    }

    [Fact]
    public void Job06_ServiceOrRepair() {
        NewGame();
        Through(Right);
        Walk("Oven");
        Assert.Equal("Service (Consumes 1 Resource & 1 Hour)", Text("GameText"));
        Play("space", "wait 1");
        Assert.Contains("Clock: 9:00 am", Lines());
        Assert.Contains("ResourceBar/BarBG/Counter: 14/15", Lines());
        // After servicing, the oven offers nothing more that day.
        Assert.Equal("", Text("GameText"));
        NextDay();
        Through(Right);
        // Jumping the clock to 11 skips play; the service then brings it to 12:00 pm.
        G.currentTime = 11;
        Walk("Oven");
        Play("space", "wait 1");
        Assert.Contains("Clock: 12:00 pm", Lines());
        Walk("Fuse Box");
        Assert.Equal("Repair & Service (Consumes 2 Resource Points & 2 Hours)", Text("GameText"));
        // The fuse box costs two of each: 12 pm becomes 2 pm, and resources go 15 - 1 - 2 = 12.
        Play("space", "wait 1");
        Assert.Contains("Clock: 2:00 pm", Lines());
        Assert.Contains("ResourceBar/BarBG/Counter: 12/15", Lines());
        NextDay();
        Through(Right);
        Walk("Refrigerator");
        Assert.Equal("This is destroyed, it can never be fixed", Text("GameText"));
        Play("space", "wait 1");
        Assert.Contains("Clock: 8:00 am", Lines());
    }

    [Fact]
    public void Job07_WasteTime() {
        NewGame();
        NextDay();
        Through(Right);
        // Four wasters at one hour each move the clock from 8 am to 12 pm.
        foreach (string waster in new[] { "TV", "Piano", "Books", "Cards" }) {
            Walk(waster);
            Play("space", "wait 1");
        }
        Assert.Contains("Clock: 12:00 pm", Lines());
        Assert.Contains("SanityBar/BarBG/Counter: 11/15", Lines());
        // A fifth use at Cards still costs an hour, but sanity stays at 11.
        Play("space", "wait 1");
        Assert.Contains("Clock: 1:00 pm", Lines());
        Assert.Contains("SanityBar/BarBG/Counter: 11/15", Lines());
    }

    [Fact]
    public void Job08_Sleep() {
        NewGame();
        Walk("Bed");
        Assert.Equal("I Probably shouldn't sleep yet. Midnight is more like my bedtime.", Text("GameText"));
        // At 0 hours used the bed refuses, and space brings no fade.
        Play("space", "wait 1.5");
        Assert.DoesNotContain(Lines(), l => l.StartsWith("FadeToBlack"));
        G.hoursUsed = 16;
        Play("wait 0.1");
        Assert.Equal("I could really do with sleeping now.", Text("GameText"));
        Play("space", "wait 1.5");
        Assert.Contains("FadeToBlack/Caption: The first night falls.", Lines());
    }

    [Fact]
    public void Job09_Fatigue() {
        NewGame();
        Walk("Radio");
        // With 18 hours used, the radio works on day 0. One use reaches 12 pm, and the next
        // reaches 1 pm and sends the player to bed.
        G.hoursUsed = 18;
        G.currentTime = 11;
        Play("wait 0.1", "space", "wait 1");
        Assert.Contains("Clock: 12:00 pm", Lines());
        Play("space", "wait 1");
        Assert.Contains("Clock: 1:00 pm", Lines());
        Assert.Contains("FadeToBlack/Caption: Fatique kicks in, you head to bed", Lines());
    }

    [Fact]
    public void Job10_Night() {
        NewGame();
        Walk("Bedroom Window");
        // Two strengthens put the window at Tier2. Zeroing the resources before the night shows
        // the bar refilled to 15 by morning.
        Play("space", "wait 1", "space", "wait 1");
        G.currentNumResources = 0;
        List<string[]> night = NextDay();
        Assert.True(Saw(night, "FadeToBlack/Caption: The first night falls."));
        Assert.True(Saw(night, "GameText: " + G.innerMonologueStartDays[1]));
        Assert.Equal("Bedroom", P.currentRoom.name);
        Assert.Equal(GameObject.Find("MainStartPoint").transform.position.x, X);
        string[] screen = Lines();
        Assert.Contains("Clock: 8:00 am", screen);
        Assert.Contains("SanityBar/BarBG/Counter: 10/15", screen);
        Assert.Contains("ResourceBar/BarBG/Counter: 15/15", screen);
        // The night took the window down one tier, from Tier2 to Tier1.
        Assert.Contains("Bedroom Window/Tier1", screen[^1]);
        Assert.DoesNotContain("Bedroom Window/Tier2", screen[^1]);
        Assert.Contains("Checklist", screen[^1]);
        Through(Right);
        // The living room window, not strengthened, is destroyed after the first night.
        Walk("Living Room Window");
        Assert.Equal("This is destroyed, it can never be fixed", Text("GameText"));
        // The plant pot is absent on day 1 and appears on day 2.
        Assert.DoesNotContain("Plant Pot", Lines()[^1]);
        NextDay();
        Through(Right);
        Assert.Contains("Plant Pot", Lines()[^1]);
    }

    [Fact]
    public void Job11_EndOfDaySummary() {
        NewGame();
        NextDay();
        Through(Right);
        Walk("Oven");
        Play("space", "wait 1");
        List<string[]> night = NextDay(18);
        // Day 1's summary: only the oven was serviced, nobody was met, and the roof went to 95%.
        foreach (string line in new[] {
            "ResourceUpdater: Fuse Box Broken (Irrepairable)", "ResourceUpdater: Oven Working (+5 Resource)",
            "ResourceUpdater: Refrigerator Broken (Irrepairable)", "SanityUpdater: Spirit Attacks Worsen",
            "SanityUpdater: No Human Contact Today", "SanityUpdater: 4 Got through defences",
            "SanityUpdater: Lost 2 Hours Sleep", "RoofUpdater: 0 Survivors to Help", "RoofCounter: 95%" })
            Assert.True(Saw(night, "EndDayStats/" + line), line);
        Assert.True(Saw(night, "GameText: " + G.innerMonologueStartDays[2]));
        Through(Right);
        Walk("Plant Pot");
        Play("space", "wait 1");
        Walk("Front Door");
        // Down selects Flat 2, and space travels there.
        Play("space", "wait 1.5", "down", "wait 0.3", "space", "wait 2");
        Walk("The Millers");
        Walk("Flat 2 Front Door");
        // Up selects Flat 1 again, and space travels home.
        Play("space", "wait 1.5", "up", "wait 0.3", "space", "wait 2");
        // Sanity is set to 15 so the night's changes start from a full bar; the Millers were met
        // but not protected.
        G.currentSanity = 15;
        night = NextDay();
        Assert.Equal(-5f, SanityChangeAt(night, "EndDayStats/SanityUpdater: The Millers Died!"), 3);
        Assert.False(Saw(night, "EndDayStats/SanityUpdater: No Human Contact Today"));
        Assert.True(Saw(night, "EndDayStats/RoofCounter: 90%"));
    }

    [Fact]
    public void Job12_WinOrGoInsane() {
        NewGame();
        NextDay();
        // At 5% roof blockage the next night ends as an escape. The restart then puts the day,
        // roof and sanity back to their starting values.
        G._roofBlockagePercentage = 5;
        List<string[]> night = NextDay();
        Assert.True(Saw(night, "EndDayStats/SpaceToContinue: You made it out alive, press space to restart"));
        Assert.True(Saw(night, "GameText: " + G.innerMonologueStartDays[0]));
        Assert.Equal(0, G.currentDay);
        Assert.Contains("RoofBlockage: 100%", Lines());
        Assert.Contains("SanityBar/BarBG/Counter: 15/15", Lines());
    }

    [Fact]
    public void Job13_TakeTheKey() {
        NewGame();
        NextDay();
        NextDay();
        Through(Right);
        Walk("Plant Pot");
        Assert.Contains("GameText: Look under the plant pot", Lines());
        Play("space", "wait 1");
        Assert.True(G.hasKey);
        Assert.DoesNotContain(Lines(), l => l.StartsWith("GameText"));
        Walk("Refrigerator");
        Walk("Plant Pot");
        // With the key taken, the plant pot shows neither its name nor any prompt.
        Assert.DoesNotContain("ItemNameText: Plant Pot", Lines());
        Play("space", "wait 1");
        Assert.DoesNotContain(Lines(), l => l.StartsWith("GameText"));
    }

    [Fact]
    public void Job14_ReadTheChecklist() {
        NewGame();
        NextDay();
        Walk("Checklist");
        Assert.Contains("GameText: Read the checklist", Lines());
        // Holding left while the popup is open does not move the player, who stays at the
        // checklist's x to one decimal.
        Play("space", "wait 1.5", "hold left 0.5");
        Assert.Contains("ChecklistPopUp/Text: Strengthen, service, waste a little time, find the key.", Lines());
        Assert.Contains("PressSpace: Press space", Lines());
        Assert.Equal(GameObject.Find("Checklist").transform.position.x, X, 1);
        // Once the popup is closed, the same hold moves the player left of x -1.
        Play("space", "wait 1", "hold left 0.5");
        Assert.DoesNotContain(Lines(), l => l.StartsWith("ChecklistPopUp") || l.StartsWith("PressSpace"));
        Assert.True(X < -1f);
    }

    [Fact]
    public void Job15_FrontDoor() {
        NewGame();
        Through(Right);
        Walk("Front Door");
        Assert.Equal("I can't remember where I put the key for that door", Text("GameText"));
        Play("space", "wait 1.5");
        // Without the key, space at the door opens no map.
        Assert.DoesNotContain(Lines(), l => l.StartsWith("MapBG"));
        NextDay();
        NextDay();
        Through(Right);
        Walk("Front Door");
        Assert.Equal("I think the key is under the plant pot over there.", Text("GameText"));
        Walk("Plant Pot");
        Play("space", "wait 1");
        Walk("Front Door");
        Assert.Equal("I could try to find other survivors.", Text("GameText"));
        Play("space", "wait 1.5");
        Assert.Contains("MapBG/Flat 1/Owners Names: Your Apartment", Lines());
    }

    [Fact]
    public void Job16_Map() {
        OpenMap();
        foreach (string line in new[] { "MapBG/Flat 1/Owners Names: Your Apartment", "MapBG/Detail Flat 1/OwnersNames: Your Apartment", "MapBG/Detail Flat 1/TravelTo: Stay At" })
            Assert.Contains(line, Lines());
        Play("down", "wait 0.3");
        Apartment flat2 = GameObject.Find("MapBG/Flat 2").GetComponent<Apartment>();
        // Selection shows as the Image colour matching the flat's selectedColour.
        Assert.Equal(flat2.selectedColour, flat2.GetComponent<Image>().color);
        Assert.Contains("MapBG/Detail Flat 2/TravelTo: Travel To", Lines());
        Assert.Contains("MapBG/Detail Flat 2/Cost: (1 Hour)", Lines());
        Assert.DoesNotContain(Lines(), l => l.StartsWith("MapBG/Detail Flat 1"));
        // Travelling costs the hour shown, puts the player in Flat 2 Hall at Flat 2 Start and
        // closes the map.
        Play("space", "wait 2");
        Assert.Contains("Clock: 9:00 am", Lines());
        Assert.Equal("Flat 2 Hall", P.currentRoom.name);
        Assert.Equal(GameObject.Find("Flat 2 Start").transform.position.x, X);
        Assert.DoesNotContain(Lines(), l => l.StartsWith("MapBG"));
    }

    [Fact]
    public void Job17_Families() {
        OpenMap();
        Play("down", "wait 0.3", "space", "wait 2");
        Walk("The Millers");
        Assert.True(G.humanContactForTheDay);
        Assert.Equal("The Millers", Text("MapBG/Flat 2/Owners Names"));
        // Meeting the Millers writes their name onto the map and removes the flat's overlay, so
        // Find returns null.
        Assert.Null(GameObject.Find("MapBG/Flat 2/Overlay"));
        string offer = Text("GameText");
        // The offer may cost 1 or 2, so the cost is read from the text and the effects are checked
        // with it; for example, a cost of 2 gives 11:00 am and 13/15.
        int cost = offer == "Protect the Millers tonight (Consumes 2 Resource & 2 Hour(s))" ? 2 : 1;
        Assert.Equal($"Protect the Millers tonight (Consumes {cost} Resource & {cost} Hour(s))", offer);
        Play("space", "wait 1");
        Assert.Contains($"Clock: {9 + cost}:00 am", Lines());
        Assert.Contains($"ResourceBar/BarBG/Counter: {15 - cost}/15", Lines());
        Assert.Equal("Thanks, we should make it through the night now.", Text("GameText"));
        Walk("Flat 2 Front Door");
        Play("space", "wait 1.5", "up", "wait 0.3", "space", "wait 2");
        List<string[]> night = NextDay();
        // Protection turns the night's line into survival with a sanity rise of 2, and counts one
        // survivor for the roof.
        Assert.Equal(2f, SanityChangeAt(night, "EndDayStats/SanityUpdater: The Millers Survived the night!"), 3);
        Assert.True(Saw(night, "EndDayStats/RoofUpdater: 1 Survivors to Help"));
        Assert.True(Saw(night, "EndDayStats/RoofCounter: 85%"));
    }

    [Fact]
    public void Rule_ACostThePlayerCannotPayIsRefused() {
        NewGame();
        Through(Right);
        Walk("Oven");
        Play("space", "wait 1");
        NextDay();
        // One resource is enough for the oven but not for the two the fuse box needs.
        G.currentNumResources = 1;
        Through(Right);
        Walk("Fuse Box");
        Assert.Equal("I don't have enough resources to do this", Text("GameText"));
        Play("space", "wait 1");
        // A refused action spends no hour.
        Assert.Contains("Clock: 8:00 am", Lines());
        Walk("Oven");
        Assert.Equal("Service (Consumes 1 Resource & 1 Hour)", Text("GameText"));
        Play("space", "wait 1");
        Assert.Contains("ResourceBar/BarBG/Counter: 0/15", Lines());
    }

    [Fact]
    public void Rule_TimeWastersWaitOnDayOneUntilFifteenHours() {
        NewGame();
        // On day 0 the radio stays blocked until 15 hours are used; after hoursUsed is set, a
        // short wait changes the prompt.
        Walk("Radio");
        Assert.Equal("I Don't have time for that, I need to fortify this place and service my appliances!", Text("GameText"));
        Play("space", "wait 1");
        Assert.Contains("Clock: 8:00 am", Lines());
        G.hoursUsed = 15;
        Play("wait 0.1");
        Assert.Equal("Listen to the radio (Consumes 1 Hour)", Text("GameText"));
        Play("space", "wait 1");
        Assert.Contains("Clock: 9:00 am", Lines());
    }

    [Fact]
    public void Rule_PastTheLowestTierAFittingBreaksAndSaysSoOnlyWhereThePlayerStands() {
        NewGame();
        Walk("Bedroom Window");
        // One strengthen leaves the window at Tier1, the lowest tier, so the night destroys it
        // instead of lowering it.
        Play("space", "wait 1");
        List<string[]> night = NextDay();
        Assert.True(Saw(night, "GameText: " + G.innerMonologueStartDays[1]));
        // The radio, in the same room, still shows its usual prompt.
        Walk("Radio");
        Assert.Equal("Listen to the radio (Consumes 1 Hour)", Text("GameText"));
        Walk("Bedroom Window");
        Assert.Equal("This is destroyed, it can never be fixed", Text("GameText"));
        Assert.DoesNotContain("Bedroom Window/Tier1", Lines()[^1]);
    }

    [Fact]
    public void Rule_InsanityWinsOverAnEscapeOnTheSameNight() {
        NewGame();
        NextDay();
        G._roofBlockagePercentage = 5;
        // Sanity 1 with the roof at 5% makes the same night both an escape and a collapse.
        G.currentSanity = 1;
        List<string[]> night = NextDay();
        Assert.True(Saw(night, "EndDayStats/SpaceToContinue: You have gone insane, press space to return to title"));
        Assert.False(Saw(night, "EndDayStats/SpaceToContinue: You made it out alive, press space to restart"));
        Assert.Equal(0, G.currentDay);
    }

    [Fact]
    public void Rule_TheFrontDoorHintsAtThePlantPotOnlyFromDayTwo() {
        NewGame();
        // After one night it is day 1, too early for the hint.
        NextDay();
        Through(Right);
        Walk("Front Door");
        Assert.Equal("I can't remember where I put the key for that door", Text("GameText"));
    }

    [Fact]
    public void Rule_StayingOnTheMapCostsNoHour() {
        OpenMap();
        // Space on the already selected Flat 1 closes the map without moving the clock and puts
        // the player at MainStartPoint.
        Play("space", "wait 2");
        Assert.Contains("Clock: 8:00 am", Lines());
        Assert.Equal(GameObject.Find("MainStartPoint").transform.position.x, X);
        Assert.DoesNotContain(Lines(), l => l.StartsWith("MapBG"));
    }
}
