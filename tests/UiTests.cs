// The app's UI jobs as a user drives them from the host's start, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CalbeVio.MyLake3D;
using CalbeVio.MyLake3D.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Events;
using CalbeVio.UI.Scrolling;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Joining the "game" collection gives these tests the same GameFixture as StartTests, and xUnit
/// runs them one after another, so each test sees the screen the previous one left, which is why
/// tests close the windows they open.
/// </summary>
[Collection("game")]
public class UiTests
{
    readonly GameFixture game;
    public UiTests(GameFixture game)
    {
        this.game = game;
        // Settle runs before each test, because this constructor runs once per test.
        game.Settle();
    }

    /// <summary>The screen line of a UI object (its name, texts and states), "" if it is not shown.</summary>
    static string Line(string screen, string name)
    {
        // Lines are trimmed, and a match must be the whole name or the name followed by a space,
        // so "Opener" matches "Opener (shown)" but not "OpenerX …"; when nothing matches,
        // FirstOrDefault gives null and the caller gets "".
        return screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l == name || l.StartsWith(name + " ")) ?? "";
    }

    static string English(string key)
    {
        var file = Path.Combine(AppContext.BaseDirectory, "Resources", "strings", "strings_English.txt");
        // Each line is split only at its first " = ", so "k = a = b" gives "a = b"; a key absent
        // from the file makes First throw, which fails the test rather than comparing against an
        // empty string.
        return File.ReadLines(file).Select(l => l.Split(new[] { " = " }, 2, StringSplitOptions.None)).First(p => p[0].Trim() == key)[1].Trim();
    }

    [Fact]
    public void Windows_OpenAndClose_BackKeyClosesTheTop_NoWindowAsksBeforeQuitting()
    {
        // Each triple is the menu group, the button in it and the window it should open.
        var windows = new[] { new[] { "More", "Help", "HelpWindow" }, new[] { "More", "Settings", "SettingsWindow" }, new[] { "More", "Premium", "InAppPurchaseWindow" },
            new[] { "Customize", "CustomizeFish", "CustomizeFishWindow" }, new[] { "Customize", "CustomizeGravel", "CustomizeGravelWindow" },
            new[] { "Customize", "CustomizeBackground", "CustomizeBackgroundWindow" } };
        for (int i = 0; i < windows.Length; i++)
        {
            // The "\n" right after "(Clone)" ends the window list, so the opened window must be
            // the only one stacked.
            Assert.Contains("windows: " + windows[i][2] + "(Clone)\n", game.Menu(windows[i][0], windows[i][1]));
            // Even steps close with the Close button and odd steps with Escape, so each way is
            // used on three windows.
            Assert.Contains("windows: none", game.Run(i % 2 == 0 ? "click Close" : "key Escape", "frames 60", "screen"));
        }
        // With no window left, Escape brings up the exit question instead of closing anything.
        var ask = game.Run("key Escape", "frames 60", "screen");
        Assert.Contains("Message \"" + English("ui.dialog.exit.message") + "\"", ask);
        // Button2 answers the question without quitting: the dialog goes and no "quit" appears in
        // the output.
        var no = game.Run("click Button2", "frames 60", "screen");
        Assert.Contains("windows: none", no);
        Assert.DoesNotContain("quit", no);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void Dialog_CloseButtonClosesTheDialog()
    {
        // Escape on an empty stack opens the exit dialog, which is a YesNoCancelDialog.
        Assert.Contains("YesNoCancelDialog(Clone)", game.Run("key Escape", "frames 60", "screen"));
        var closed = game.Run("click CloseButton", "frames 60", "screen");
        Assert.Contains("windows: none", closed);
        // Closed before its deferred opening has run, a dialog stays closed.
        UIInterface.OpenDialog("Title", "Message", null, "OK", null);
        // No frames run between these two calls, so the close lands before the dialog's opening.
        UIInterface.CloseCurrentWindow();
        Assert.DoesNotContain("YesNoCancelDialog(Clone)", game.Run("frames 60", "screen"));
    }

    [Fact]
    public void BubbleMenu_GroupButtonOpensItsGroup_GroupedButtonTogglesItsModeAndFiresItsAction()
    {
        var pressed = new List<string>();
        // The listener is kept in a variable so the very same delegate can be removed later;
        // EventManager is a singleton, and a listener left behind would keep recording in later
        // tests.
        UnityAction<string> listener = pressed.Add;
        EventManager.Instance.AddListener("ActionPressed", listener);
        var open = game.Run("click GroupInteract", "frames 30", "screen");
        // Screen lines read name, bracketed text, then states; the group button and its own bubble
        // are both "(opened)".
        Assert.Equal("GroupInteract [Interact] (opened)", Line(open, "GroupInteract"));
        Assert.Equal("InteractLight [InteractLight] (opened)", Line(open, "InteractLight"));
        // CameraAuto has no "(opened)", so the click opened only this group's bubbles.
        Assert.Equal("CameraAuto [CameraAuto]", Line(open, "CameraAuto"));
        var on = game.Run("click InteractLight", "frames 30", "screen");
        Assert.Contains("night on", on);
        Assert.Equal("InteractLight [InteractLight] (opened) (selected)", Line(on, "InteractLight"));
        // A second click on the same bubble turns the mode back off.
        Assert.Contains("night off", game.Run("click InteractLight", "frames 30", "screen"));
        var closed = game.Run("click GroupInteract", "frames 30", "screen");
        EventManager.Instance.RemoveListener("ActionPressed", listener);
        Assert.Equal("InteractLight [InteractLight]", Line(closed, "InteractLight"));
        // Each of the two clicks on InteractLight fired one "ActionPressed" carrying the option's
        // name, and opening or closing the group fired none.
        Assert.Equal(new[] { "InteractLight", "InteractLight" }, pressed);
    }

    [Fact]
    public void Opener_HidesTheMenuAfter15sThenItselfAfter5s_ClicksBringThemBack()
    {
        // ClickCatcher is clicked before Opener, and the Opener click then shows the LowerMenu.
        var shown = game.Run("click ClickCatcher", "click Opener", "frames 30", "screen");
        Assert.Equal("LowerMenu (shown)", Line(shown, "LowerMenu"));
        // The test's name puts 900 frames at 15 s and 300 at 5 s, that is 60 frames a second.
        var folded = game.Run("frames 900", "screen");
        Assert.Equal("Opener (shown)", Line(folded, "Opener"));
        Assert.Equal("LowerMenu", Line(folded, "LowerMenu"));
        // After 300 more frames the Opener itself loses "(shown)".
        Assert.Equal("Opener", Line(game.Run("frames 300", "screen"), "Opener"));
        Assert.Equal("Opener (shown)", Line(game.Run("click Opener", "frames 30", "screen"), "Opener"));
        Assert.Equal("LowerMenu (shown)", Line(game.Run("click Opener", "frames 30", "screen"), "LowerMenu"));
    }

    [Fact]
    public void Customise_AnAdCentredHidesSelect_SoNothingThrows()
    {
        var screen = game.Menu("Customize", "CustomizeGravel");
        // The carousel is dragged 100 units at most three times, stopping once ItemActions reads
        // hidden; if it never hides, the next assert fails.
        for (int i = 0; i < 3 && Line(screen, "ItemActions") != "ItemActions (hidden)"; i++) screen = game.Run("drag Carousel 100 0", "frames 120", "screen");
        Assert.Equal("ItemActions (hidden)", Line(screen, "ItemActions"));
        Assert.Contains("NativeCarouselAd(Clone)", screen);
        // A refused click makes Run answer "can't press … now", which the test expects instead of
        // an exception.
        Assert.StartsWith("can't press CustomizeGravelSelect now", game.Run("click CustomizeGravelSelect"));
        Assert.Contains("windows: CustomizeGravelWindow(Clone)\n", game.Run("frames 30", "screen"));
        Assert.Empty(game.Errors);
        // Closing leaves no window open for the next test on the shared fixture.
        game.Run("click Close", "frames 60");
    }

    [Fact]
    public void Click_ReachesNoBubbleOfAClosedGroupAndNothingUnderAWindow()
    {
        // At start the Interact group is closed, so its bubble can't be pressed and night mode
        // stays off.
        Assert.StartsWith("can't press InteractLight now", game.Run("click InteractLight"));
        Assert.Contains("night off", game.Run("frames 30", "screen"));
        game.Menu("More", "Help");
        // With the Help window open, the bubble menu underneath refuses clicks.
        Assert.StartsWith("can't press GroupInteract now", game.Run("click GroupInteract"));
        Assert.Equal("GroupInteract [Interact]", Line(game.Run("frames 30", "screen"), "GroupInteract"));
        game.Run("click Close", "frames 60");
    }

    [Fact]
    public void PremiumItems_StayLockedInTheFreeGame_TheirButtonOffersThePurchase_WhoseWindowTheBackKeyClosesFirst()
    {
        var screen = game.Menu("Customize", "CustomizeGravel");
        // Coral is clicked up to four times, until the selection text names it.
        for (int i = 0; i < 4 && !screen.Contains("Selection \"Coral\""); i++) screen = game.Run("click Coral", "frames 60", "screen");
        Assert.Equal("PremiumRequired [Premium]", Line(screen, "PremiumRequired"));
        Assert.StartsWith("can't press CustomizeGravelSelect now", game.Run("click CustomizeGravelSelect"));
        var dialog = game.Run("click PremiumRequired", "frames 60", "screen");
        Assert.Contains("Message \"" + English("ui.dialog.premiumrequired.message") + "\"", dialog);
        var purchase = game.Run("click Button", "frames 60", "screen");
        Assert.Contains("windows: CustomizeGravelWindow(Clone), InAppPurchaseWindow(Clone)\n", purchase);
        // Opening the purchase neither applies the gravel nor makes the tank premium.
        Assert.DoesNotContain("gravel Coral", purchase);
        Assert.Matches("aquarium: tank \\d, free", purchase);
        // The full-screen purchase window pauses the rendering until it closes; the back key closes only the top window.
        Assert.Contains("rendering paused", purchase);
        var back = game.Run("key Escape", "frames 60", "screen");
        Assert.Contains("windows: CustomizeGravelWindow(Clone)\n", back);
        Assert.Contains("rendering on", back);
        Assert.Contains("windows: none", game.Run("key Escape", "frames 60", "screen"));
        // Once every window is closed, the EventSystem has no selected object left.
        Assert.Null(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void Settings_ShowFrameRateShowsAndHidesTheReadout()
    {
        game.Menu("More", "Settings");
        // The readout must be exactly "FPS: " with one decimal, such as "FPS: 59.8".
        Assert.Matches("^Readout \"FPS: \\d+\\.\\d\"$", Line(game.Run("click SettingsFrameRateShow", "frames 60", "screen"), "Readout"));
        // The second click hides the readout, so no FrameRate line is shown and Line gives "".
        Assert.Equal("", Line(game.Run("click SettingsFrameRateShow", "frames 10", "screen"), "FrameRate"));
        game.Run("click Close", "frames 60");
    }

    [Fact]
    public void Localisation_TextBindingsShowTheEnglishStrings_FormatParametersFollowTheirBindings()
    {
        var open = game.Menu("Customize", "CustomizeFish");
        Assert.Contains("    Title \"" + English("ui.window.customizefishwindow.title") + "\"\n", open);
        // With no fish added, both counts in the selection text are 0.
        Assert.Contains(": 0 in the tank, 0 fish in all\"", Line(open, "Selection"));
        // One Plus click raises both counts from 0 to 1.
        Assert.Contains(": 1 in the tank, 1 fish in all\"", Line(game.Run("click CustomizeFishPlus", "frames 30", "screen"), "Selection"));
        // Minus undoes the Plus, so later tests find the tank as it was.
        game.Run("click CustomizeFishMinus", "frames 30", "click Close", "frames 60");
        var help = game.Menu("More", "Help");
        Assert.Contains("    Title \"" + English("ui.window.help.title") + "\"\n", help);
        // The leading spaces are part of the match, so Title and Text must sit at these depths of
        // the screen dump.
        Assert.Contains("      Text \"" + English("ui.help.text") + "\"\n", help);
        game.Run("click Close", "frames 60");
    }

    [Fact]
    public void CoveringWindows_PauseRenderingAndHideBanners_OrientationSwapsPanels()
    {
        // After 600 frames some banner is shown, which the covering window then hides.
        Assert.DoesNotContain("banner: none", game.Run("frames 600", "screen"));
        var covered = game.Menu("More", "Settings");
        Assert.Contains("rendering paused", covered);
        Assert.Contains("camera off", covered);
        Assert.Contains("banner: none", covered);
        Assert.Contains("rendering on", game.Run("click Close", "frames 60", "screen"));
        // Help opens in portrait, then the screen turns to landscape while it is open, so the
        // panels must swap without reopening the window.
        game.Run("screensize 720 1280", "frames 10");
        var portrait = game.Menu("More", "Help");
        game.Run("screensize 1280 720", "frames 10");
        var landscape = game.Run("screen");
        // The window is closed before the asserts, so a failing assert does not leave it open for
        // other tests.
        game.Run("click Close", "frames 60");
        Assert.Contains("PanelVertical", portrait);
        Assert.DoesNotContain("PanelHorizontal", portrait);
        Assert.Contains("PanelHorizontal", landscape);
        Assert.DoesNotContain("PanelVertical", landscape);
    }

    // Rules the jobs rest on.

    [Fact]
    public void DataBinding_DottedNamesLiveInTheirGroup_ListenersFireOnChangesOnly()
    {
        // The "UiTest" names keep these bindings apart from the game's own ones in the singleton
        // manager.
        var dbm = DataBindingManager.Instance;
        Assert.True(dbm.AddRecursiveBinding("UiTestGroup"));
        // Adding the same group twice returns false.
        Assert.False(dbm.AddRecursiveBinding("UiTestGroup"));
        // A dotted name whose group was never added can't be bound.
        Assert.False(dbm.AddStringBinding("UiTestMissing.Name", "x"));
        Assert.True(dbm.AddStringBinding("UiTestGroup.Name", "a"));
        int one = 0, group = 0;
        dbm.AddOnDataChanged("UiTestGroup.Name", () => one++);
        dbm.AddOnDataChanged("UiTestGroup", () => group++);
        dbm.SetStringData("UiTestGroup.Name", "b");
        // Setting the value it already holds triggers no listener, so each counter ends at 1; the
        // group's listener counts changes to its members.
        dbm.SetStringData("UiTestGroup.Name", "b");
        Assert.Equal("b", dbm.GetDataValue("UiTestGroup.Name"));
        Assert.Null(dbm.GetDataValue("UiTestMissing.Name"));
        Assert.Equal(1, one);
        Assert.Equal(1, group);
        // The menu's own names: the option state a click flips is "BubbleButton2Selected.<option>".
        game.Run("click GroupInteract", "frames 20", "click InteractKnock", "frames 20");
        // The click stores a boolean under "BubbleButton2Selected.InteractKnock", and clicking
        // again stores false.
        Assert.Equal(true, dbm.GetDataValue("BubbleButton2Selected.InteractKnock"));
        game.Run("click InteractKnock", "frames 20", "click GroupInteract", "frames 20");
        Assert.Equal(false, dbm.GetDataValue("BubbleButton2Selected.InteractKnock"));
    }

    [Fact]
    public void EventManager_AnEventKeepsItsFirstSignature_MismatchingCallsAreDropped()
    {
        game.Run();
        var em = EventManager.Instance;
        var got = new List<string>();
        em.AddListener("UiTestEvent", (UnityAction<string>)got.Add);
        // The first listener fixes the event's signature to a string argument; this object
        // listener doesn't match it.
        em.AddListener("UiTestEvent", (UnityAction<object>)(o => got.Add("object")));
        // Cast to object, "x" doesn't match the signature and reaches nobody.
        em.InvokeListeners("UiTestEvent", (object)"x");
        em.InvokeListeners("UiTestEvent", "y");
        // An event with no listeners is ignored.
        em.InvokeListeners("UiTestUnknown", "z");
        Assert.Equal(new[] { "y" }, got);
        // Only "y" arrives, and two InvalidCast errors are expected in all, so both mismatching
        // calls were dropped.
        Assert.Equal(2, game.Errors.Count(e => e.Contains("InvalidCast")));
    }

    [Fact]
    public void CarouselModels_WrapAround_ASingleModelIsItsOwnNeighbour()
    {
        var models = Enumerable.Range(0, 3).Select(i => (CarouselItemModel)new TestCarouselItemModel(i)).ToList();
        var info = new ModelInfo();
        // Models 0, 1 and 2 are initialised with model 1 as the initial one.
        info.Init(models, models[1]);
        // Both ends wrap: the model after the last is the first, and the one before the first is
        // the last.
        Assert.Same(models[0], info.GetNext(models[2]));
        Assert.Same(models[2], info.GetPrev(models[0]));
        Assert.Same(models[1], info.InitialModel);
        // ReInit(null) keeps the initial model already set.
        info.ReInit(null);
        Assert.Same(models[1], info.InitialModel);
        // With one model and no initial model given, that model becomes the initial one and is its
        // own next.
        info.Init(models.Take(1).ToList(), null);
        Assert.Same(models[0], info.GetNext(models[0]));
        Assert.Same(models[0], info.InitialModel);
    }
}

/// <summary>Jobs that need fresh starts: save and load across starts, and the framework's own test harness.</summary>
public class UiProcessTests
{
    /// <summary>
    /// Each call gives a new temp folder named by a 32-hex-digit GUID, so no run finds settings
    /// saved by another.
    /// </summary>
    static string Data() { return Path.Combine(Path.GetTempPath(), "aquarium-ui-" + Guid.NewGuid().ToString("N")); }

    [Fact]
    public void Settings_TogglesAndSlidersChangeTheGame_TheExitDialogsYesSavesThemForTheNextStart()
    {
        var data = Data();
        // The script turns on shadows, raises the fish count with two right arrows, dumps the
        // screen, then answers the exit question with Button.
        var first = HostProcess.Run(data, "frames 60\nclick GroupMore\nframes 20\nclick Settings\nframes 60\nclick SettingsFishShadows\nclick SettingsFishCount\n"
            + "key RightArrow\nkey RightArrow\nframes 10\nscreen\nclick Close\nframes 60\nkey Escape\nframes 60\nclick Button\nframes 10\nscreen\n");
        Assert.Contains("settings: shadows on,", first);
        Assert.Contains("max fish 18", first);
        // The script has two "screen" commands but only one dump appears, so the process ended
        // after Button, before the final screen.
        Assert.Single(Regex.Matches(first, "== screen"));
        // The second start uses the same folder, so it must load what the first start saved.
        var second = HostProcess.Run(data, "frames 60\nclick GroupMore\nframes 20\nclick Settings\nframes 60\nscreen\nquit\n");
        Assert.Contains("SettingsFishShadows [Fish shadows] on", second);
        Assert.Contains("SettingsFishCount [Most fish in a tank] = 18", second);
        Assert.Contains("shadows on", second);
    }
}

/// <summary>
/// The framework's own test harness (Manager with Testing = true), whose clicks flip premium without paying: no start
/// offers it, only this test's own call. It runs in a load context of its own, so that the statics it leaves (the
/// settings' caches, singletons) stay apart from the game's.
/// </summary>
public class HarnessTests
{
    class Isolated : System.Runtime.Loader.AssemblyLoadContext
    {
        protected override System.Reflection.Assembly Load(System.Reflection.AssemblyName name)
        {
            var own = new[] { "Host", "Game", "UnityEngine", "Backend" };
            // The four listed assemblies load from the test folder into this context; for any
            // other, returning null falls back to the default context, so both sides share the
            // same framework assemblies.
            return own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    [Fact]
    public void Testing_TheHarnessWiresTheMenuDialogsPremiumAndSettings()
    {
        // Types from this context are not the game's own types, so Program and Commands are
        // reached only through reflection.
        var host = new Isolated().LoadFromAssemblyName(new System.Reflection.AssemblyName("Host"));
        var program = host.GetType("Host.Program");
        var output = new StringWriter();
        var console = Console.Out;
        // The host writes to the console, so its output is redirected into the writer until the
        // finally block restores it.
        Console.SetOut(output);
        try
        {
            // Start gets a fresh data folder, so no saved settings carry in, and true as its
            // second argument.
            program.GetMethod("Start").Invoke(null, new object[] { Path.Combine(Path.GetTempPath(), "aquarium-harness-" + Guid.NewGuid().ToString("N")), true });
            var commands = Activator.CreateInstance(host.GetType("Host.Commands"), output);
            commands.GetType().GetMethod("Run").Invoke(commands, new object[] { new StringReader("frames 60\nscreen\nclick GroupCustomize\nframes 20\nclick CustomizeFish\nframes 120\n"
                + "click CustomizeFishClear\nframes 60\nscreen\nclick Button3\nframes 60\nscreen\nclick CustomizeFishClear\nframes 60\nclick CloseButton\nframes 60\n"
                + "click Close\nframes 60\nclick GroupTanks\nframes 20\nclick SelectTank3\nframes 20\nclick GroupMore\nframes 20\nclick Settings\nframes 60\n"
                + "click SettingsAntialias\nframes 10\nscreen\nquit\n") });
        }
        finally
        {
            // Stop runs even when the script throws, so the isolated game does not stay running.
            program.GetMethod("Stop").Invoke(null, null);
            Console.SetOut(console);
        }
        var run = output.ToString();
        // Skip(1) drops the text before the first dump, so screens[0] to screens[3] are the four
        // "screen" commands in script order.
        var screens = run.Split("== screen").Skip(1).ToArray();
        Assert.Contains("BackgroundForTesting", screens[0]);
        Assert.Contains("SelectTank2 [SelectTank2] (selected)", screens[0]);
        Assert.Contains("Pressed BB2: CustomizeFishClear", run);
        Assert.Contains("Button [B1 Text]", screens[1]);
        Assert.Contains("Button3 [B3 Text]", screens[1]);
        // The dialog offers buttons B1 and B3 but not Button2.
        Assert.DoesNotContain("Button2 [", screens[1]);
        Assert.Contains("B3 pressed", run);
        Assert.Contains("windows: CustomizeFishWindow(Clone)\n", screens[2]);
        Assert.Contains("close pressed", run);
        Assert.Contains("Set premium:True", run);
        Assert.Contains("Premium [Premium] (hidden)", screens[3]);
        Assert.Contains("antialias: False", run);
        Assert.Contains("can stop drawing", run);
        // After switching to tank 3, the testing background is gone.
        Assert.DoesNotContain("BackgroundForTesting", screens[3]);
    }
}
