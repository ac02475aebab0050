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

    static string[] Lines() => Host.Screen().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    static bool Saw(List<string[]> screens, string line) => screens.Any(s => s.Contains(line));

    static void Play(params string[] commands) {
        foreach (string command in commands) Assert.True(Host.Run(command), command);
    }

    static void Until(Func<bool> done, KeyCode? key = null) {
        for (int i = 0; !done(); i++) {
            Assert.True(i < 3600, "timed out");
            Engine.Frame(key);
        }
    }

    /// <summary>Frames until the day's press-space prompt, pressing space on the summary; every screen seen.</summary>
    static List<string[]> ToNextDay() {
        List<string[]> screens = new List<string[]>();
        int summaryShown = 0;
        Until(() => {
            screens.Add(Lines());
            summaryShown = screens[^1].Any(l => l.StartsWith("EndDayStats/SpaceToContinue: ")) ? summaryShown + 1 : 0;
            if (summaryShown == 60) Play("space");
            return screens[^1].Contains("PressSpace: Press space");
        });
        Play("space", "wait 1");
        return screens;
    }

    static void NewGame() {
        Host.Start();
        ToNextDay();
    }

    /// <summary>Sleeps in the bed with these hours used and plays on to the next day.</summary>
    static List<string[]> NextDay(int hours = 16) {
        if (P.currentRoom.name != "Bedroom") Through(Left);
        Walk("Bed");
        G.hoursUsed = hours;
        Play("space");
        return ToNextDay();
    }

    static void Walk(string name) {
        float x = GameObject.Find(name).transform.position.x;
        for (int i = 0; Math.Abs(X - x) > 0.05f; i++) {
            Assert.True(i < 1200, "cannot reach " + name);
            Engine.Frame(X < x ? Right : Left);
        }
        Play("wait 0.5");
    }

    static void Through(KeyCode side) {
        Room from = P.currentRoom;
        Until(() => P.currentRoom != from, side);
        Play("wait 2.5");
    }

    /// <summary>Day 2, the key taken, at the front door with the map open.</summary>
    static void OpenMap() {
        NewGame();
        NextDay();
        NextDay();
        Through(Right);
        Walk("Plant Pot");
        Play("space", "wait 1");
        Walk("Front Door");
        Play("space", "wait 1.5");
    }

    static float Sanity(string[] screen) =>
        float.Parse(screen.First(l => l.StartsWith("EndDayStats/SanityCounter: ")).Split(' ', '/')[2], CultureInfo.InvariantCulture);

    static float SanityChangeAt(List<string[]> screens, string line) {
        int i = screens.FindIndex(s => s.Contains(line));
        return Sanity(screens[i]) - Sanity(screens[i - 1]);
    }

    [Fact]
    public void Job01_StartADay() {
        TextWriter log = new StringWriter(), stderr = Console.Error;
        Console.SetError(log);
        Host.Start();
        Console.SetError(stderr);
        Assert.Contains("GameStarted...", log.ToString());
        foreach (string hud in new[] { "ResourceBar/BarBG/Counter: 15/15", "SanityBar/BarBG/Counter: 15/15", "Clock: 8:00 am", "RoofBlockage: 100%" })
            Assert.Contains(hud, Lines());
        string monologue = "GameText: " + G.innerMonologueStartDays[0];
        Until(() => Lines().Contains(monologue));
        Play("wait 1.5", "space", "wait 1");
        Assert.Contains(monologue, Lines());
        Assert.Contains("PressSpace: Press space", Lines());
        Play("space", "wait 1", "hold right 1");
        Assert.DoesNotContain(monologue, Lines());
        Assert.Equal("Walking", P.GetComponentInChildren<Animator>().state);
        Assert.True(X > -4f);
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
        Assert.Equal("", Text("GameText"));
        NextDay();
        Through(Right);
        Walk("Fuse Box");
        Assert.Equal("Repair & Service (Consumes 2 Resource Points & 2 Hours)", Text("GameText"));
        G.currentTime = 12;
        Play("space", "wait 1");
        Assert.Contains("Clock: 2:00 pm", Lines());
        Assert.Contains("ResourceBar/BarBG/Counter: 13/15", Lines());
        NextDay();
        Through(Right);
        Walk("Refrigerator");
        Assert.Equal("This is destroyed, it can never be fixed", Text("GameText"));
        Play("space", "wait 1");
        Assert.Contains("Clock: 8:00 am", Lines());
    }

    [Fact]
    public void Rule_PastTheLowestTierAFittingBreaksAndSaysSoOnlyWhereThePlayerStands() {
        NewGame();
        Walk("Bedroom Window");
        Play("space", "wait 1");
        List<string[]> night = NextDay();
        Assert.True(Saw(night, "GameText: " + G.innerMonologueStartDays[1]));
        Walk("Radio");
        Assert.Equal("Listen to the radio (Consumes 1 Hour)", Text("GameText"));
        Walk("Bedroom Window");
        Assert.Equal("This is destroyed, it can never be fixed", Text("GameText"));
        Assert.DoesNotContain("Bedroom Window/Tier1", Lines()[^1]);
    }
}
