// The aquarium's jobs played through the host's typed commands, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AquariumEngine;
using Host;
using UnityEngine;
using Xunit;

[Collection("game")]
public class AquariumTests : IDisposable
{
    readonly GameFixture game;
    public AquariumTests(GameFixture game) { this.game = game; game.Settle(); }

    /// <summary>Each test leaves the game as a new player finds it: no window, no mode, no fish, no decorations.</summary>
    public void Dispose()
    {
        for (int i = 0; i < 3 && !game.Run("screen").Contains("windows: none"); i++) game.Run("click Close", "click CloseButton", "frames 30");
        var aq = Aquarium.currentAquarium;
        aq.RemoveAllDeco();
        aq.editDecoMode = aq.feedMode = aq.knockMode = aq.nightMode = aq.autoCamMode = aq.fishCamMode = aq.followCamMode = false;
        aq.RemoveAllCreatures();
        aq.aquariumCamera.Reset();
        game.Run("frames 60");
    }

    // ---- reading the screen

    static readonly CultureInfo C = CultureInfo.InvariantCulture;
    const string Num = @"(-?[\d.]+)";
    const string Vec = @"\(" + Num + ", " + Num + ", " + Num + @"\)";

    static Vector3 V(Match m, int first) { return new Vector3(F(m, first), F(m, first + 1), F(m, first + 2)); }
    static float F(Match m, int group) { return float.Parse(m.Groups[group].Value, C); }

    /// <summary>The creature lines: name, position, screen point, and the rest (target, hunger, bend, flags).</summary>
    static List<(string name, Vector3 at, Vector2 onScreen, string rest)> Creatures(string screen)
    {
        return Regex.Matches(screen, @"  - (Fish|Tetra|Starfish) at " + Vec + @" on screen (-?\d+) (-?\d+)(.*)")
            .Select(m => (m.Groups[1].Value, V(m, 2), new Vector2(F(m, 5), F(m, 6)), m.Groups[7].Value)).ToList();
    }

    static List<(string name, Vector3 at, Vector2 onScreen, string rest)> Decorations(string screen)
    {
        return Regex.Matches(screen, @"  - (Rock|Anemone|Caulerpa|Tubeworms) at " + Vec + @" on screen (-?\d+) (-?\d+)(.*)")
            .Select(m => (m.Groups[1].Value, V(m, 2), new Vector2(F(m, 5), F(m, 6)), m.Groups[7].Value)).ToList();
    }

    static float Value(string text, string name) { return float.Parse(Regex.Match(text, name + " " + Num).Groups[1].Value, C); }

    static bool Visible(Vector2 p) { return p.x > 20 && p.x < 1260 && p.y > 20 && p.y < 700; }

    /// <summary>A fish that shows on the screen (they swim in and out of the view), and is where `near` (given the fish's
    /// place and the camera's) wants it.</summary>
    (string name, Vector3 at, Vector2 onScreen, string rest) VisibleFish(Func<Vector3, Vector3, bool> near = null)
    {
        string screen = null;
        for (int i = 0; i < 80; i++)
        {
            screen = game.Run("frames 30", "screen");
            var eye = V(Regex.Match(screen, "view from " + Vec), 1);
            var fish = Creatures(screen).FirstOrDefault(f => Visible(f.onScreen) && (near == null || near(f.at, eye)));
            if (fish.name != null) return fish;
        }
        throw new Xunit.Sdk.XunitException("no fish showed on the screen:\n" + screen);
    }

    // ---- playing

    /// <summary>Steps the open window's carousel (a click on an item moves it one step that way) until it has selected the
    /// item; the selection's text shows the item's translated name.</summary>
    void Choose(string item, string shown = null)
    {
        var selected = new Regex("Selection \"" + (shown ?? item) + "[:\"]");
        for (int i = 0; i < 10 && !selected.IsMatch(game.Run("screen")); i++) game.Run("click " + item, "frames 40");
        Assert.Matches(selected, game.Run("screen"));
    }

    void AddFish(string name, int count)
    {
        game.Menu("Customize", "CustomizeFish");
        Choose(name, name == "Fish" ? "Clownfish" : name);
        for (int i = 0; i < count; i++) game.Run("click CustomizeFishPlus");
        game.Run("click Close", "frames 30");
    }

    /// <summary>Enters decoration editing and adds the decorations through the window's plus button.</summary>
    void AddDecorations(params string[] names)
    {
        if (!game.Run("screen").Contains("edit decorations on")) game.Menu("Customize", "CustomizeDeco");
        game.Run("click CustomizeDecoAdd", "frames 30");
        foreach (var name in names)
        {
            Choose(name);
            game.Run("click CustomizeDecoPlus");
        }
        game.Run("click Close", "frames 30");
    }

    // ---- the jobs

    [Fact]
    public void FishSwimPickGoalsAndTheirBodiesMove()
    {
        AddFish("Fish", 3);
        var before = Creatures(game.Run("frames 30", "screen"));
        // Looked at every 10 frames: a fish's gills open for one second of each three (Fish.Bio_Breathe), so two looks
        // 2 s apart can both find every gill shut.
        var looks = Enumerable.Range(0, 12).Select(i => Creatures(game.Run("frames 10", "screen"))).ToList();
        var after = looks.Last();
        Assert.Equal(3, after.Count);
        Assert.Empty(game.Errors);
        for (int i = 0; i < 3; i++)
        {
            Assert.True((after[i].at - before[i].at).magnitude > 0.2f, "a fish stood still: " + after[i].at);
            Assert.Matches("target (DefaultMove|Stay|LookAt|PreciseMove)", after[i].rest);
        }
        foreach (var part in new[] { "bend", "gill" })
            Assert.True(looks.Any(look => look.Where((f, i) => Math.Abs(Value(f.rest, part) - Value(before[i].rest, part)) > 0.5f).Any()), part + " never moved");
        // The tail bends at most 45 degrees either way (the game's wave at the spine's end).
        Assert.All(looks.SelectMany(look => look), f => Assert.InRange(Math.Abs(Mathf.DeltaAngle(0f, Value(f.rest, "bend"))), 0f, 45f));
    }

    [Fact]
    public void FoodDroppedInFeedModeSinksAndFishEatIt()
    {
        AddFish("Fish", 4);
        game.Menu("Interact", "InteractFood");
        var dropped = game.Run("tap 640 400", "tap 600 420", "tap 680 380", "frames 5", "screen");
        var food = Regex.Matches(dropped, "  - food at " + Vec).Select(m => V(m, 1)).ToList();
        Assert.Equal(3, food.Count);
        var later = Regex.Matches(game.Run("frames 30", "screen"), "  - food at " + Vec).Select(m => V(m, 1)).ToList();
        Assert.True(later.Count == 0 || later[0].y < food[0].y, "the food does not sink");
        var screen = game.Run("frames 1200", "screen");
        Assert.Contains("food 0", screen);
        Assert.Contains(Creatures(screen), f => Value(f.rest, "hunger") < 1f);
        Assert.Empty(game.Errors);
    }

    /// <summary>A knock reaches the fish within 20 units of where it hits the front glass.</summary>
    [Fact]
    public void AKnockOnTheGlassNearAFishMakesItFlee()
    {
        AddFish("Fish", 3);
        game.Menu("Interact", "InteractKnock");
        // The tap's ray meets the glass (z 25) at the knock; the fish's centre (its fourth spine bone, up to 4.5 from the
        // root the screen shows) must be within 20 of it.
        var fish = VisibleFish((at, eye) => (at - (eye + (at - eye) * ((eye.z - 25f) / (eye.z - at.z)))).magnitude < 15f);
        var screen = game.Run("tap " + fish.onScreen.x.ToString(C) + " " + fish.onScreen.y.ToString(C), "screen");
        Assert.True(Creatures(screen).Any(f => f.rest.Contains("fleeing")), "the knock at " + fish.onScreen + " made no fish flee:\n" + screen);
        Assert.DoesNotContain("fleeing", game.Run("frames 120", "screen"));
    }

    [Fact]
    public void FishAreAddedRemovedClearedRandomisedAndTrimmedToTheMaximum()
    {
        game.Menu("Customize", "CustomizeFish");
        Choose("Starfish");
        Assert.Contains("fish 2: Starfish x2", game.Run("click CustomizeFishPlus", "click CustomizeFishPlus", "screen"));
        Assert.Contains("Selection \"Starfish: 2 in the tank", game.Run("screen"));
        Assert.Contains("fish 1: Starfish x1", game.Run("click CustomizeFishMinus", "screen"));
        Assert.Contains("fish 0", game.Run("click CustomizeFishClear", "screen"));
        var random = game.Run("click CustomizeFishRandom", "screen");
        Assert.InRange(Value(random, "fish"), 3, 16);
        // The random fish are the three free kinds: the angelfish is premium.
        Assert.Matches("fish \\d+: ((Fish|Tetra|Starfish) x\\d+(, |\n)){3}", random);
        Assert.Contains("fish 16:", game.Run(Enumerable.Repeat("click CustomizeFishPlus", 20).Concat(new[] { "screen" }).ToArray()));
        game.Run("click Close", "frames 30");
        game.Menu("More", "Settings");
        game.Run("slide SettingsFishCount 20", "click Close", "frames 30");
        game.Menu("Customize", "CustomizeFish");
        Assert.Contains("fish 20:", game.Run(Enumerable.Repeat("click CustomizeFishPlus", 10).Concat(new[] { "click Close", "frames 30", "screen" }).ToArray()));
        game.Menu("More", "Settings");
        Assert.Contains("fish 17:", game.Run("slide SettingsFishCount 17", "click Close", "frames 30", "screen"));
        game.Menu("More", "Settings");
        Assert.Contains("fish 16:", game.Run("slide SettingsFishCount 16", "click Close", "frames 30", "screen"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void DecorationsAreEditedAddedSelectedDraggedTurnedDeletedAndCleared()
    {
        var screen = game.Menu("Customize", "CustomizeDeco");
        Assert.Contains("edit decorations on", screen);
        Assert.Contains("fish 0", screen);
        AddDecorations("Rock", "Rock", "Rock");
        Assert.Equal(3, Decorations(game.Run("screen")).Count);
        // The view frames the back wall, so rocks nearer the front sit below it: a pan up lowers the camera to the gravel.
        game.Run("pan 640 650 0 800", "frames 10");
        // Rocks land at random places, some out of the view: more until one shows with room to be dragged (no rock within 5)
        // and no rock nearer the camera close to it on the screen (the tap would take that one).
        Func<(string name, Vector3 at, Vector2 onScreen, string rest)> shown = () =>
        {
            var all = Decorations(game.Run("screen"));
            return all.FirstOrDefault(d => Visible(d.onScreen) && !d.rest.Contains("selected") && all.All(o => o.at == d.at
                || new Vector2(o.at.x - d.at.x, o.at.z - d.at.z).magnitude > 5f && ((o.onScreen - d.onScreen).magnitude > 150f || o.at.z < d.at.z)));
        };
        for (int i = 0; i < 6 && shown().name == null; i++) AddDecorations("Rock");
        var target = shown();
        Assert.True(target.name != null, game.Run("screen"));
        int count = Decorations(game.Run("screen")).Count;
        string at = target.onScreen.x.ToString(C) + " " + target.onScreen.y.ToString(C);
        var before = Decorations(game.Run("screen")).Single(d => d.rest.Contains("selected"));
        // The tap selects the rock it hits (the nearest on that ray: the target, or one in front of it).
        var picked = Decorations(game.Run("tap " + at, "screen")).Single(d => d.rest.Contains("selected"));
        Assert.NotEqual(before.at, picked.at);
        var panned = game.Run("pan " + at + (target.onScreen.x < 640 ? " 100 0" : " -100 0"), "screen");
        var dragged = Decorations(panned).Single(d => d.rest.Contains("selected"));
        Assert.True((dragged.at - picked.at).magnitude > 0.5f, "the drag from " + at + " did not move the decoration:\n" + panned);
        var turned = Decorations(game.Run("hold CustomizeSelectedDecoRotate 60", "screen")).Single(d => d.rest.Contains("selected"));
        Assert.InRange(Mathf.DeltaAngle(Value(dragged.rest, "turn"), Value(turned.rest, "turn")), 80f, 100f);
        Assert.Equal(count - 1, Decorations(game.Run("click CustomizeSelectedDecoDelete", "screen")).Count);
        game.Run("click CustomizeDecoAdd", "frames 30");
        Choose("Rock");
        Assert.Contains("decorations " + (count - 2), game.Run("click CustomizeDecoMinus", "screen"));
        Assert.Contains("decorations 0", game.Run("click CustomizeDecoClear", "click Close", "frames 30", "screen"));
        int seed = (int)Value(game.Run("screen"), "ground seed");
        Assert.NotEqual(seed, (int)Value(game.Run("click CustomizeDecoBumps", "frames 10", "screen"), "ground seed"));
        screen = game.Run("click CustomizeDecoExit", "frames 30", "screen");
        Assert.Contains("edit decorations off", screen);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void GravelAndBackgroundChangeFromTheirCarousels()
    {
        game.Menu("Customize", "CustomizeGravel");
        Choose("Pebbles");
        Assert.Contains("gravel Pebbles, background Reef", game.Run("click CustomizeGravelSelect", "frames 30", "screen"));
        game.Menu("Customize", "CustomizeBackground");
        Choose("Blue");
        Assert.Contains("gravel Pebbles, background Blue", game.Run("click CustomizeBackgroundSelect", "frames 30", "screen"));
        Assert.Empty(game.Errors);
        Aquarium.currentAquarium.SetGravel((GravelPrototype)Scene.GameManager.gravelPrototypes.prototypes[0]);
        Aquarium.currentAquarium.SetBackground((BackgroundPrototype)Scene.GameManager.backgroundPrototypes.prototypes[0]);
    }

    [Fact]
    public void TheLightFadesToNightAndBack()
    {
        var night = game.Menu("Interact", "InteractLight") + game.Run("frames 120", "screen");
        Assert.Contains("night on", night);
        Assert.DoesNotContain("light (1.00, 1.00, 1.00)", game.Run("screen"));
        Assert.Contains("light (1.00, 1.00, 1.00)", game.Run("click InteractLight", "frames 120", "screen"));
    }

    [Fact]
    public void CameraModesFollowFishAndTheViewPansAndZooms()
    {
        AddFish("Fish", 3);
        string View(string s) { return Regex.Match(s, "view from .*").Value; }
        var free = View(game.Run("screen"));
        var auto = game.Menu("Camera", "CameraAuto") + game.Run("frames 300", "screen");
        Assert.Contains("camera auto", auto);
        Assert.NotEqual(free, View(game.Run("screen")));
        // Leaving a camera mode for another keeps the view where the first left it (zoomed on a spot the fish may have
        // left); turned off first, the view shows the whole tank again.
        var screen = game.Run("click CameraAuto", "frames 30", "click CameraFish", "frames 30", "screen");
        Assert.Contains("camera fish", screen);
        var fish = VisibleFish();
        screen = game.Run("tap " + fish.onScreen.x.ToString(C) + " " + fish.onScreen.y.ToString(C), "frames 60", "screen");
        Assert.True(Creatures(screen).Any(f => f.rest.Contains("selected")), "the tap on the fish at " + fish.onScreen + " selected none:\n" + screen);
        Assert.Contains("camera fish eye", game.Run("click CameraFish", "frames 30", "click CameraFishEye", "frames 30", "screen"));
        fish = VisibleFish();
        screen = game.Run("tap " + fish.onScreen.x.ToString(C) + " " + fish.onScreen.y.ToString(C), "frames 120", "screen");
        Assert.True(V(Regex.Match(screen, "view from " + Vec), 1).z < 25f, "the fish-eye camera is not in the tank: " + View(screen));
        Assert.NotEqual(View(screen), View(game.Run("frames 30", "screen")));
        game.Run("click CameraFishEye", "frames 60");
        screen = game.Run("screen");
        Assert.Contains("camera free", screen);
        var panned = game.Run("pan 640 360 300 0", "frames 30", "screen");
        Assert.NotEqual(View(screen), View(panned));
        Assert.NotEqual(Value(panned, "field"), Value(game.Run("pinch 640 360 2", "frames 30", "screen"), "field"));
        Assert.Empty(game.Errors);
    }

    /// <summary>Each tank slot keeps its own fish, light and gravel; switching back restores them, and the next start
    /// reopens the last slot. (A fresh start of its own: the shared game stays on tank 1.)</summary>
    [Fact]
    public void TankSlotsKeepTheirOwnTanksAndTheNextStartReopensTheLast()
    {
        var data = Path.Combine(Path.GetTempPath(), "aquarium-tanks-" + Guid.NewGuid().ToString("N"));
        var run = HostProcess.Run(data, string.Join("\n",
            "frames 120", "click GroupCustomize", "frames 30", "click CustomizeFish", "frames 60", "click CustomizeFishPlus",
            "click CustomizeFishPlus", "click Close", "frames 30", "click GroupTanks", "frames 30", "click SelectTank2", "frames 60", "screen",
            "click GroupInteract", "frames 30", "click InteractLight", "frames 120", "click GroupTanks", "frames 30", "click SelectTank1",
            "frames 60", "screen", "click SelectTank2", "frames 60", "screen", "quit", ""));
        Assert.DoesNotContain("Exception", run);
        Assert.DoesNotContain("Aquadata wrong", run);
        var screens = run.Split("== screen").Skip(1).ToArray();
        string Selected(string s) { return string.Join(", ", Regex.Matches(s, @"(SelectTank\d) .*\(selected\)").Select(m => m.Groups[1].Value)); }
        Assert.Contains("aquarium: tank 2", screens[0]);
        Assert.Contains("fish 0", screens[0]);
        Assert.Equal("SelectTank2", Selected(screens[0]));
        Assert.Contains("aquarium: tank 1", screens[1]);
        Assert.Contains("fish 2: Fish x2", screens[1]);
        Assert.Contains("night off", screens[1]);
        Assert.Equal("SelectTank1", Selected(screens[1]));
        Assert.NotEqual(Value(screens[0], "ground seed"), Value(screens[1], "ground seed"));
        Assert.Contains("night on", screens[2]);
        Assert.Contains("fish 0", screens[2]);
        var next = HostProcess.Run(data, "frames 60\nscreen\nquit\n");
        Assert.Contains("aquarium: tank 2", next);
        Assert.Contains("night on", next);
        Assert.Equal("SelectTank2", Selected(next));
    }

    [Fact]
    public void SettingsReachTheGame()
    {
        game.Menu("More", "Settings");
        var screen = game.Run("click SettingsFishShadows", "click SettingsFrameRateHigh", "slide SettingsSfxVolume 0.5", "slide SettingsBubbleVolume 0.25",
            "slide SettingsBubblePitch 0.8", "screen");
        Assert.Contains("settings: shadows on, frame rate 60, volume 0.50, bubbles 0.25, pitch 0.80", screen);
        screen = game.Run("click SettingsFishShadows", "click SettingsFrameRateHigh", "slide SettingsSfxVolume 1", "slide SettingsBubbleVolume 1",
            "slide SettingsBubblePitch 1", "click Close", "frames 30", "screen");
        Assert.Contains("settings: shadows off, frame rate 30, volume 1.00, bubbles 1.00, pitch 1.00", screen);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void CausticsAnimatePlantsSwayAndStarfishCrawl()
    {
        AddDecorations("Anemone", "Caulerpa", "Tubeworms");
        game.Run("click CustomizeDecoExit", "frames 30");
        AddFish("Starfish", 1);
        var before = game.Run("frames 30", "screen");
        var after = game.Run("frames 300", "screen");
        Assert.NotEqual(Regex.Match(before, "caustic .*").Value, Regex.Match(after, "caustic .*").Value);
        foreach (var plant in new[] { "Anemone", "Caulerpa" })
            Assert.NotEqual(Regex.Match(before, "- " + plant + ".*tip (.*)").Groups[1].Value, Regex.Match(after, "- " + plant + ".*tip (.*)").Groups[1].Value);
        Assert.NotEqual(Creatures(before).Single().at, Creatures(after).Single().at);
        Assert.Contains("crown hidden 0.00", after);
        // A fish swimming into the tubeworms' crown makes them hide.
        AddFish("Fish", 1);
        var worm = UnityEngine.Object.FindObjectOfType<Tubeworm>();
        var fish = UnityEngine.Object.FindObjectOfType<Fish>();
        for (int i = 0; i < 10; i++)
        {
            fish.transform.position = worm.transform.position + Vector3.up;
            game.Run("frames 1");
        }
        Assert.True(Value(game.Run("screen"), "crown hidden") > 0f, "the tubeworms did not hide");
        Assert.Empty(game.Errors);
    }

    // ---- the rules

    /// <summary>Schooling ground fish school; free swimmers never take a path or nibble.</summary>
    [Fact]
    public void FishChooseGoalsByTheirKind()
    {
        AddDecorations("Rock", "Rock");
        game.Run("click CustomizeDecoExit", "frames 30");
        AddFish("Tetra", 4);
        AddFish("Fish", 3);
        var seen = new HashSet<string>();
        for (int i = 0; i < 60; i++)
            foreach (var f in Creatures(game.Run("frames 30", "screen")))
                seen.Add(f.name + " " + Regex.Match(f.rest, "target (\\w+)").Groups[1].Value);
        Assert.Contains("Tetra School", seen);
        Assert.DoesNotContain("Fish Path", seen);
        Assert.DoesNotContain("Fish Nibble", seen);
        Assert.DoesNotContain("Fish School", seen);
    }

    /// <summary>The tank's walls (Aquarium.CreateColliders; the side ones stand 2 out) keep crawling starfish inside.</summary>
    [Fact]
    public void StarfishStayInsideTheTank()
    {
        AddFish("Starfish", 4);
        var tank = Aquarium.dimension;
        for (int i = 0; i < 20; i++)
            foreach (var s in Creatures(game.Run("frames 300", "screen")))
                Assert.True(s.at.x >= -2f && s.at.x <= tank.x + 2f && s.at.z >= 0f && s.at.z <= tank.z && s.at.y <= tank.y, "a starfish left the tank: " + s.at);
        Assert.Empty(game.Errors);
    }

    /// <summary>At most ten pieces of food at once; food that lands on the gravel lies there a second and goes.</summary>
    [Fact]
    public void FoodIsCappedAndLandedFoodGoes()
    {
        Assert.Contains("feed on", game.Menu("Interact", "InteractFood"));
        for (int i = 0; i < 12; i++) game.Run("tap " + (400 + 40 * i) + " 360");
        var full = game.Run("screen");
        Assert.True(full.Contains("food 10"), full);
        var landed = game.Run("frames 720", "screen");
        var ground = Value(landed, "height at the centre");
        Assert.All(Regex.Matches(landed, "  - food at " + Vec).Select(m => V(m, 1)), p => Assert.InRange(p.y, ground - 2f, ground + 2f));
        Assert.Contains("food 0", game.Run("frames 180", "screen"));
    }

    /// <summary>A rock is long (a second collider sphere off its turning axis): two rocks side by side, turned into each
    /// other, overlap and leaving the editing is refused (a dialog tells why); turned apart, it is allowed.</summary>
    [Fact]
    public void LeavingDecorationEditingIsRefusedWhileDecorationsOverlap()
    {
        game.Menu("Customize", "CustomizeDeco");
        var aq = Aquarium.currentAquarium;
        var rock = (DecorationPrototype)Scene.GameManager.decorationPrototypes.prototypes[0];
        // 3 apart, their long sides turned away from each other: the first (the one the game reports) is tapped and turned.
        var first = aq.InsertDecoPrototype(rock, Aquarium.center, 180f);
        aq.InsertDecoPrototype(rock, Aquarium.center + new Vector3(3f, 0, 0), 0f);
        var shown = Decorations(game.Run("screen")).Single(d => Math.Abs(d.at.x - first.transform.position.x) < 0.1f).onScreen;
        game.Run("tap " + shown.x.ToString(C) + " " + shown.y.ToString(C));
        Assert.Same(first, aq.selectedDecoration);
        var screen = game.Run("hold CustomizeSelectedDecoRotate 120", "click CustomizeDecoExit", "frames 30", "screen");
        Assert.Contains("edit decorations on", screen);
        Assert.Contains("windows: YesNoCancelDialog", screen);
        game.Run("click CloseButton", "frames 30", "hold CustomizeSelectedDecoRotate 120");
        Assert.Contains("edit decorations off", game.Run("click CustomizeDecoExit", "frames 30", "screen"));
    }

    [Fact]
    public void ADecorationDroppedOnAnotherGoesBack_AndNewOnesAreKeptOffItsPlace()
    {
        game.Menu("Customize", "CustomizeDeco");
        var aq = Aquarium.currentAquarium;
        var rock = (DecorationPrototype)Scene.GameManager.decorationPrototypes.prototypes[0];
        var first = aq.InsertDecoPrototype(rock, Aquarium.center, 0f);
        var second = aq.InsertDecoPrototype(rock, Aquarium.center + new Vector3(8f, 0, 0), 0f);
        var start = first.transform.position;
        // What a drag onto the other rock and the drop do (AquariumCamera.OnPan).
        first.SetPosition(second.transform.position);
        first.SetToLastValidPosition();
        Assert.True((first.transform.position - start).magnitude < 0.1f, "the rock did not go back: " + first.transform.position);
        // The place that GetAvailableDecoPosition keeps new decorations off is where the rock is again.
        Assert.True(first.CheckPlacementCollision(new List<Circle2> { new Circle2 { position = new Vector2(start.x, start.z), radius = 0.5f } }, 0f));
        Assert.False(first.CheckPlacementCollision(new List<Circle2> { new Circle2 { position = new Vector2(second.transform.position.x, second.transform.position.z), radius = 0.5f } }, 0f));
    }

    [Fact]
    public void TheTankIsSavedWhenTheAppGoesToTheBackground()
    {
        var save = Path.Combine(game.DataDir, "save");
        var before = File.Exists(save) ? File.GetLastWriteTimeUtc(save) : DateTime.MinValue;
        System.Threading.Thread.Sleep(20);
        game.Run("pause", "resume", "frames 10");
        Assert.True(File.Exists(save) && File.GetLastWriteTimeUtc(save) > before, "no save on pause");
    }

    /// <summary>Fish, decorations (place and turn), gravel, background and night mode are saved on quit and load back.</summary>
    [Fact]
    public void TheTankIsSavedOnQuitAndLoadsBackTheSame()
    {
        var data = Path.Combine(Path.GetTempPath(), "aquarium-save-" + Guid.NewGuid().ToString("N"));
        var first = HostProcess.Run(data, string.Join("\n",
            "frames 120", "click GroupCustomize", "frames 30", "click CustomizeFish", "frames 60", "click CustomizeFishPlus",
            "click CustomizeFishPlus", "click Close", "frames 30", "click CustomizeDeco", "frames 30", "click CustomizeDecoAdd", "frames 30",
            "click CustomizeDecoPlus", "click CustomizeDecoPlus", "click Close", "frames 30", "click CustomizeDecoExit", "frames 30",
            "click GroupInteract", "frames 30", "click InteractLight", "frames 60", "screen", "quit", ""));
        Assert.DoesNotContain("Exception", first);
        var second = HostProcess.Run(data, "frames 60\nscreen\nquit\n");
        string Tank(string s) { return Regex.Match(s, @"aquarium: (.|\n)*?night \w+").Value; }
        Assert.Matches("fish [1-9]", Tank(first));
        Assert.Matches("decorations [1-9]", Tank(first));
        Assert.Contains("night on", Tank(first));
        Assert.Equal(Tank(first), Tank(second));
        Func<string, string> placed = s => string.Join("; ", Decorations(s).Select(d => d.at + " " + Value(d.rest, "turn").ToString(C)).OrderBy(d => d));
        Assert.Equal(placed(first), placed(second));
    }

    /// <summary>A save file that can't be read: the game starts with the default game, and its next save replaces the file.</summary>
    [Fact]
    public void ADamagedSaveIsReplacedByTheNextSave()
    {
        var data = Path.Combine(Path.GetTempPath(), "aquarium-save-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "save"), "not a save");
        var first = HostProcess.Run(data, "frames 120\nclick GroupInteract\nframes 30\nclick InteractLight\nframes 60\nquit\n");
        Assert.DoesNotContain("persistence.save.error", first);
        Assert.Contains("night on", HostProcess.Run(data, "frames 60\nscreen\nquit\n"));
    }
}
