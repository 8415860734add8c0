// The services as the game runs them (server, remote settings, notifications, billing, ads, rating, analytics, threading)
// and the rules they rest on (URL signing, response hash, notification rules, receipt retries, ad order,
// persistence of every value type).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using CalbeVio.Ads.Banner;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Billing;
using CalbeVio.MyLake3D;
using CalbeVio.MyLake3D.UI;
using CalbeVio.Network;
using CalbeVio.Network.Notification;
using CalbeVio.Network.Request;
using CalbeVio.Persistence;
using CalbeVio.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests here share the one running game of GameFixture, so each one leaves windows closed and
/// shared values as it found them.
/// </summary>
[Collection("game")]
public class ServicesGameTests
{
    const string PremiumGP = "com.calbevio.myreef3d.android.googleplay.premium";
    readonly GameFixture game;

    public ServicesGameTests(GameFixture game)
    {
        this.game = game;
        // Before each test the game's own timed popups are let through and closed, so none lands
        // inside the test.
        game.Settle();
    }

    /// <summary>Runs host commands; returns what they and the game printed (GA, AD and OpenURL lines go to stdout).</summary>
    string Run(params string[] lines)
    {
        string printed = null;
        // Captured returns only console text, so the host output is caught inside the lambda and
        // appended after it.
        return Captured(() => printed = game.Run(lines)) + printed;
    }

    static string Captured(Action action)
    {
        // The previous writer is restored in the finally block, so a throwing action does not
        // leave Console.Out pointed at this writer.
        var old = Console.Out;
        var captured = new StringWriter();
        Console.SetOut(captured);
        try { action(); return captured.ToString(); }
        finally { Console.SetOut(old); }
    }

    /// <summary>Runs frames (simulated time) while real HTTP replies come in, until done or 10 s of wall time.</summary>
    string Until(Func<bool> done)
    {
        var text = "";
        // Up to 500 rounds of 2 frames and a 20 ms sleep, about 10 s of wall time; the sleep lets
        // replies arrive between frames, and all printed text is kept.
        for (int i = 0; i < 500 && !done(); i++) { text += Run("frames 2"); Thread.Sleep(20); }
        // done is checked once more, so running out of rounds fails the test instead of returning
        // partial text.
        Assert.True(done(), "timed out");
        return text;
    }

    /// <summary>A seed whose next two Random.value draws pass the test (Manager draws the rating, then the premium teaser).</summary>
    static void Seed(Func<float, float, bool> ok)
    {
        // Seeds are tried from 1 up until one draws two values that pass.
        for (int s = 1; ; s++)
        {
            UnityEngine.Random.seed = s;
            float a = UnityEngine.Random.value, b = UnityEngine.Random.value;
            // Setting the same seed again restarts the sequence, so Manager's next two draws are
            // exactly the two just checked.
            if (ok(a, b)) { UnityEngine.Random.seed = s; return; }
        }
    }

    /// <summary>What the interstitial timer runs (Manager's Invoke target); returns what it printed.</summary>
    string InterstitialSlot(Func<float, float, bool> draws)
    {
        // Seeding comes after the wait and right before the call, so no frame runs between the
        // seed and Manager's draws.
        Until(() => Manager.Instance.InterstitialSettings.GetNextAvailableFullscreen() != null);
        Seed(draws);
        // The private method is reached through reflection, and only the console text it prints is
        // returned.
        return Captured(() => typeof(Manager).GetMethod("ShowInterstitial", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Manager.Instance, null));
    }

    /// <summary>
    /// Read through Manager each time instead of being kept in a field.
    /// </summary>
    static NetworkHandler Network { get { return Manager.Instance.NetworkSettings.GetNetwork(); } }
    static bool Premium { get { return (bool)UIInterface.GetBindingPremiumVersion().DataValue; } }

    [Fact]
    public void Backend_AnswersTheTimeRequest_SignedAndAccepted()
    {
        TimeRequest.Response time = null;
        Network.ExecuteTimeRequest(r => time = r);
        Until(() => time != null);
        // The error message, if any, is the assertion's failure text.
        Assert.False(time.HasError(), time.Error == null ? "" : time.Error.Message);
        // The server's time must lie within the last 60 s of the local clock, or at most 1 s
        // ahead.
        Assert.InRange(time.ServerTime, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1);
    }

    [Fact]
    public void AdOrder_FollowsTheServersOrder_FirstNamedFirst_InHouseLast()
    {
        // Until the server's order string arrives the built-in order applies, so the test waits
        // for the string's first name.
        Until(() => Network.GetExternalSettings().GetString("AdV1ISGPOrderNums").StartsWith("Chartboost"));
        // The computed order follows the string, with the in-house type added last.
        Assert.Equal(new[] { InterstitialTypes.Chartboost, InterstitialTypes.AdMob, InterstitialTypes.AmazonAds, InterstitialTypes.PubNative, InterstitialTypes.InHouse },
            Manager.Instance.InterstitialSettings.ComputePrioritiesFullscreen());
        Assert.Equal(new[] { BannerTypes.AdMob, BannerTypes.AmazonAds, BannerTypes.InHouse }, Manager.Instance.BannerSettings.ComputePrioritiesBanner());
    }

    [Fact]
    public void Interstitial_ShowsTheFirstReadyProvider_OpenedAndClosedReachTheGame_AndMoreGamesOpensChartboost()
    {
        int opened = 0, closed = 0;
        CalbeVio.UI.Events.EventManager.Instance.AddListener("InterstitialOpened", () => opened++);
        CalbeVio.UI.Events.EventManager.Instance.AddListener("InterstitialClosed", () => closed++);
        var first = Manager.Instance.InterstitialSettings.GetNextAvailableFullscreen();
        Assert.NotNull(first);
        // Both draws are at least 0.1, so neither the rating nor the premium teaser takes the slot
        // and the ad shows.
        var shown = InterstitialSlot((rating, teaser) => rating >= 0.1f && teaser >= 0.1f) + Run("frames 30", "screen");
        // The log line names the provider by the last part of its class's namespace.
        Assert.True(shown.Contains("AD " + first.GetType().Namespace.Split('.').Last() + " interstitial shown"), shown);
        // Opened and closed each reach the game once.
        Assert.Equal(1, opened);
        Assert.Equal(1, closed);
        Assert.Contains("banner: ", shown); // the banner comes back after the ad closed

        var more = Run("click GroupMore", "click Settings", "frames 30", "click SettingsMoreGames", "frames 5");
        Assert.Contains("AD Chartboost more apps shown", more);
        Run("key Escape", "frames 30");
        Assert.Null(Host.Commands.FindActive("SettingsWindow(Clone)"));
    }

    [Fact]
    public void Billing_ListsPrices_BuyFailsUnpaid_RestoreRestoresNothing_AndOnlyAVerifiedReceiptTurnsPremiumOn()
    {
        // Buying only makes sense once the store is available.
        Until(() => Manager.Instance.BillingSettings.GetBilling().IsAvailable());
        var window = Run("click GroupMore", "click Premium", "frames 30", "screen");
        Assert.Contains("Price \"Premium for $0.99\"", window);
        var buy = Run("click IAPBuyPremium", "frames 30", "screen");
        Assert.Contains("Message \"The purchase failed.\"", buy);
        // A failed buy is also sent to analytics under the premium product's id.
        Assert.Contains("GA event category=iap.failed action=" + PremiumGP, buy);
        // The back key closes only the top window, the dialog (opened without a close action).
        Assert.Contains("windows: InAppPurchaseWindow(Clone)\n", Run("key Escape", "frames 30", "screen"));
        Assert.Contains("Message \"Your purchases were restored.\"", Run("click IAPRestore", "frames 30", "screen"));
        // Closes the restore dialog, then the purchase window.
        Run("click Button", "frames 5", "key Escape", "frames 30");
        Assert.False(Premium);

        // A receipt the server confirms (its order id is the transaction): premium on, ads off.
        Unibiller.CompletePurchaseForTest(PremiumGP, "{\"json\":\"{\\\"orderId\\\":\\\"GPA.1\\\"}\"}");
        // Also waiting for the dialog makes a refused receipt end the wait at once; the printed
        // text becomes the failure message.
        var verified = Until(() => Premium || Host.Commands.FindActive("YesNoCancelDialog(Clone)") != null);
        Assert.True(Premium, verified);
        var after = Run("frames 30", "screen");
        Assert.Contains("aquarium: tank 1, premium", after);
        Assert.Contains("banner: none", after);
        // With premium on, a slot not taken by the rating prints no ad line.
        Assert.DoesNotContain("AD ", InterstitialSlot((rating, teaser) => rating >= 0.1f) + Run("frames 5"));

        UIInterface.GetBindingPremiumVersion().AsWritable().DataValue = false; // as a refund does (Manager.IAPRefunded)
        Unibiller.clearTransactions(); // and the store forgets the purchase, so a later unpaid buy fails again
        Run("frames 5");
    }

    [Fact]
    public void Billing_AReceiptTheServerDoesNotConfirm_IsReportedCracked_AndPremiumStaysOff()
    {
        Until(() => Manager.Instance.BillingSettings.GetBilling().IsAvailable());
        // A receipt without an order id.
        Unibiller.CompletePurchaseForTest(PremiumGP, "{\"json\":\"{}\"}");
        // The wait ends when the dialog comes, as the refused receipt is reported.
        var text = Until(() => Host.Commands.FindActive("YesNoCancelDialog(Clone)") != null) + Run("screen");
        Assert.False(Premium);
        Assert.Contains("GA event category=iap.cheat", text);
        // Closes the dialog so the shared game has no window open.
        Run("click Button", "frames 30");
    }

    [Fact]
    public void Teasers_RatingOpensTheStorePage_PremiumTeaserOpensThePurchaseWindow()
    {
        // A rating draw below 0.1 gives the rating teaser.
        var rating = InterstitialSlot((r, teaser) => r < 0.1f) + Run("frames 30", "screen");
        Assert.True(rating.Contains("Title \"Do you like your aquarium?\""), rating);
        Assert.Contains("OpenURL market://details?id=com.calbevio.myreef3d.android.googleplay", Run("click Button", "frames 30"));
        UIInterface.GetBindingShowRating().AsWritable().DataValue = true;

        // Rating draw at least 0.1 and teaser draw below 0.1 give the premium teaser, whose button
        // opens the purchase window.
        InterstitialSlot((r, teaser) => r >= 0.1f && teaser < 0.1f);
        Run("frames 30");
        Assert.Contains("windows: InAppPurchaseWindow(Clone)", Run("click Button", "frames 30", "screen"));
        Run("key Escape", "frames 30");
    }

    [Fact]
    public void Analytics_ButtonClicksAndErrorsReachGoogleAnalytics()
    {
        // Only the first click's text is checked; the second click runs after it.
        var text = Run("click GroupInteract", "click InteractLight", "frames 5");
        Run("click InteractLight", "frames 5");
        Assert.Contains("GA event category=buttonclick action=interact.light", text);
        Debug.LogError("services test error");
        // An error logged anywhere in the game becomes an analytics exception hit carrying its
        // message.
        Assert.Contains(GoogleAnalyticsV3.Hits, h => h.StartsWith("GA exception") && h.Contains("services test error"));
    }

    [Fact]
    public void MainThreadDispatch_WaitsForItsDelay_AndRunsOnTheMainThread()
    {
        bool? onMain = null;
        var queued = new ManualResetEventSlim();
        ThreadingHandler.Instance.ExecuteAsync(() =>
        {
            // The work runs off the main thread, as IsOnMainThread reports.
            Assert.False(ThreadingHandler.Instance.IsOnMainThread());
            ThreadingHandler.Instance.QueueOnMainThread(() => onMain = ThreadingHandler.Instance.IsOnMainThread(), 1f);
            queued.Set();
        });
        // Frames start only after the work is queued, so the 1 s delay is measured by the frames
        // below.
        Assert.True(queued.Wait(5000));
        Run("frames 30");
        // 30 frames are too few for the 1 s delay to pass.
        Assert.Null(onMain);
        Run("frames 40");
        // 70 frames in all are enough, and the work ran on the main thread.
        Assert.True(onMain);
    }
}

/// <summary>
/// Each test runs the host as a child process on a new data folder, so it starts with nothing
/// saved.
/// </summary>
public class ServicesStartTests
{
    [Fact]
    public void RemoteSettings_AreMergedAndPersisted_TheNextStartSchedulesWithThem()
    {
        var data = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
        // First start: the defaults (notification after 60 s, AmazonAds banners first) until the server's values arrive.
        var first = HostProcess.Run(data, "frames 1860\nscreen\nquit\n");
        Assert.Contains("windows: none", first);
        Assert.Contains("AD AmazonAds banner shown", first);
        // Next start: the persisted server values (notification after 30 s, AdMob banners first).
        var second = HostProcess.Run(data, "frames 1860\nscreen\nquit\n");
        Assert.Contains("Title \"Special offer\"", second);
        Assert.Contains("AD AdMob banner shown", second);
        Assert.DoesNotContain("AD AmazonAds banner shown", second);
    }

    [Fact]
    public void NativeAds_TheNetworksAdsTakeTheCarouselSlotsAfterTheInHouseOnes_AndAClickOpensItsAddress()
    {
        var data = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
        // In-house ads fill the slots at once; the network's ads come about 3 s after the start and take the slots at
        // their next refresh (every 10 s).
        var run = HostProcess.Run(data, "frames 60\nclick GroupCustomize\nframes 20\nclick CustomizeFish\nframes 30\nscreen\nframes 660\nscreen\nclick Button\nframes 5\nquit\n");
        // Everything before the first screen marker is dropped, so screens[0] is the first screen
        // command's output.
        var screens = run.Split("== screen").Skip(1).ToArray();
        Assert.Contains("NativeCarouselAd(Clone)", screens[0]);
        Assert.DoesNotContain("Title \"Native ad ", screens[0]);
        // The regex ties the clicked ad's analytics label to the address opened right after it.
        var clicked = Regex.Match(run, @"action=(Native ad \d+) label=clicked value=0\s+OpenURL http://127\.0\.0\.1:\d+/pubnative/\d+/click");
        Assert.True(clicked.Success, run);
        // The second screen, after 660 more frames, shows the clicked network ad in the carousel.
        Assert.Contains("Title \"" + clicked.Groups[1].Value + "\"", screens[1]);
    }

    /// <summary>
    /// Two starts on a data folder whose externalsettings.json the backend serves in place of its own: the first takes
    /// the settings in (the game keeps them), the second runs with them and closes each interstitial that comes. Returns
    /// the second start's screens in pairs: as an interstitial comes, and after its close.
    /// </summary>
    static string[] InterstitialsWith(string settings)
    {
        // The settings file is written before the first start, so the backend serves it from that
        // start on.
        var data = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "externalsettings.json"), settings);
        HostProcess.Run(data, "frames 60\nquit\n");
        // Every 6 s an interstitial comes, or now and then a teaser in its place (Random is seeded from the clock).
        var cycle = "frames 390\nscreen\nclick Close\nclick CloseButton\nframes 10\nscreen\n";
        // Four cycles make eight screens: even indexes as an ad comes, odd ones after its close.
        return HostProcess.Run(data, string.Concat(Enumerable.Repeat(cycle, 4)) + "quit\n").Split("== screen").Skip(1).ToArray();
    }

    [Fact]
    public void OtherSettings_PubNativeFirstOpensItsNativeInterstitial_WithoutTheNetworksTheInHouseAdsShow()
    {
        const string Delays = "\"AdV1ISInitialDelayInSeconds\": \"6\", \"AdV1ISIntervalInSeconds\": \"6\"";
        var pubNative = InterstitialsWith("{ \"AdV1ISGPOrderNums\": \"PubNative_Chartboost_AdMob_AmazonAds\", " + Delays + " }");
        // The first screen, at 390 frames, already shows a window.
        Assert.DoesNotContain("windows: none", pubNative[0]); // at the settings' 6 s, not the built-in 120 s
        int shown = Array.FindIndex(pubNative, s => s.Contains("windows: NativeInterstitialWindow(Clone)"));
        // An even index means the window came at a cycle's start, not after a close.
        Assert.True(shown >= 0 && shown % 2 == 0, string.Join("== screen", pubNative));
        Assert.Matches(@"NativeInterstitialWindow\(Clone\)\n    Close \[X\]\n    Title ""Native ad ", pubNative[shown]);
        Assert.Contains("windows: none", pubNative[shown + 1]);

        // Empty order strings leave no network providers.
        var inHouse = InterstitialsWith("{ \"AdV1ISGPOrderNums\": \"\", \"AdV1BaGPOrderNums\": \"\", " + Delays + " }");
        shown = Array.FindIndex(inHouse, s => s.Contains("windows: NativeInterstitialWindow(Clone)"));
        Assert.True(shown >= 0 && shown % 2 == 0, string.Join("== screen", inHouse));
        // The title is not a network ad's, so the window shows an in-house ad.
        Assert.Matches(@"NativeInterstitialWindow\(Clone\)\n    Close \[X\]\n    Title ""(?!Native ad )", inHouse[shown]); // an in-house ad
        Assert.Contains("windows: none", inHouse[shown + 1]);
        Assert.Contains("banner: InHouseAds", inHouse[shown + 1]);
        Assert.Contains("\n  NativeBanner\n    Title \"", inHouse[shown + 1]);
    }

    [Fact]
    public void Notifications_ShowInPriority_AnswersArePersisted_AndTheirActionsRun()
    {
        var data = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
        // 3660 frames reach the first notification; its second button answers it and leaves no
        // window.
        var discount = HostProcess.Run(data, "frames 3660\nscreen\nclick Button2\nframes 10\nscreen\nquit\n");
        Assert.Contains("Title \"Special offer\"", discount);
        // The line right after the last screen marker is its window list.
        Assert.EndsWith("windows: none", discount.Split("== screen").Last().Split('\n')[1].Trim());
        // The answer is stored, so the next start shows the following notification.
        var picture = HostProcess.Run(data, "frames 1860\nscreen\nclick Button\nframes 10\nquit\n");
        Assert.Contains("Title \"New fish\"", picture);
        Assert.Contains("    Icon", picture);
        Assert.Contains("OpenURL http://www.studio.example", picture);
        // A third start shows the next notification, whose button opens its store page.
        var install = HostProcess.Run(data, "frames 1860\nscreen\nclick Button\nframes 10\nquit\n");
        Assert.Contains("Title \"Our other game\"", install);
        Assert.Contains("OpenURL market://details?id=com.studio.example.othergame", install);
    }
}

/// <summary>The rules the services rest on, without the running game.</summary>
public class ServicesRuleTests
{
    /// <summary>
    /// Exposes the request's protected URL building and reply parsing without sending anything.
    /// </summary>
    class Time : TimeRequest
    {
        public Time() : base(new NetworkSettings(new ApplicationConfiguration("app", "s3cret", "gl0bal"), null, null, Servers.Test, Protocols.Http)) { }
        public string Url(string function) { return GetUrl(function); }
        public Response Parse(string json) { var r = new Response(); parseTime(json, r); return r; }
    }

    /// <summary>
    /// Lowercase hex MD5 of the UTF-8 bytes, the form the signature and hash are compared in.
    /// </summary>
    static string Md5(string s) { return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s))); }

    [Fact]
    public void Requests_AreSignedWithTheirSecret_AndRepliesMustCarryTheHashOfTheirValues()
    {
        var time = new Time();
        // The signature is the MD5 of the path followed by the configuration's third value.
        Assert.Equal("http://16.game-backend.example/REST/general/time?signature=" + Md5("/REST/general/time" + "gl0bal"), time.Url("/REST/general/time"));
        // The reply's hash is the MD5 of its time value followed by the same key.
        Assert.Equal(123L, time.Parse("{\"result\":\"1\",\"time\":123,\"hash\":\"" + Md5("123gl0bal") + "\"}").ServerTime);
        // Time 124 with the hash made for 123 does not match, and the reply is refused.
        var forged = time.Parse("{\"result\":\"1\",\"time\":124,\"hash\":\"" + Md5("123gl0bal") + "\"}");
        Assert.True(forged.HasError());
        Assert.Equal("Wrong hash", forged.Error.Message);
        // Result "0" turns the reply's exception text into the error.
        Assert.Equal("Unknown app", time.Parse("{\"result\":\"0\",\"exception\":\"Unknown app\"}").Error.Message);
    }

    static NotificationClientState Notification(string key, string extra)
    {
        // Each notification state is built from a JSON text holding key, type, title and text plus
        // the rule fields passed in.
        return new NotificationClientState(null, "{\"key\":\"" + key + "\",\"type\":\"Text\",\"title\":\"t\",\"text\":\"x\"" + extra + "}", 0, 0, 0, 0, 0, NotificationStates.Active);
    }

    [Fact]
    public void Notifications_WaitForTheirFrequencyAndPredecessor_AndFinishAfterTheirAnswerCount()
    {
        // "a" may show at most once per 3600 s and finishes after 2 positive answers; "b" waits
        // until "a" is finished.
        var a = Notification("a", ",\"frequency\":3600,\"totalShowsPositive\":2");
        var b = Notification("b", ",\"predecessorFinished\":\"a\"");
        var all = new Dictionary<string, NotificationClientState> { { "a", a }, { "b", b } };
        Assert.True(a.UpdateAndDetermineIfShouldBeShown(all));
        Assert.False(b.UpdateAndDetermineIfShouldBeShown(all)); // a is not finished
        a.WasShown();
        // Shown just now, so within its 3600 s it is not due again.
        Assert.False(a.UpdateAndDetermineIfShouldBeShown(all)); // shown less than an hour ago
        a.WasHandledPositive();
        // One positive answer of two leaves it active.
        Assert.Equal(NotificationStates.Active, a.State);
        a.WasHandledPositive();
        Assert.False(a.UpdateAndDetermineIfShouldBeShown(all));
        Assert.Equal(NotificationStates.Finished, a.State);
        // Once "a" is finished, "b" is due.
        Assert.True(b.UpdateAndDetermineIfShouldBeShown(all));
    }

    [Fact]
    public void PendingReceipts_AreKeptOnce_CountTheirTries_SurviveASave_AndGoAfterTheLimit()
    {
        // The argument is the try limit, 2.
        var state = new BillingPersistentState(2);
        state.StoreAsPending("receipt", "premium");
        // Storing the same receipt again keeps one entry, as the Single below shows.
        state.StoreAsPending("receipt", "premium");
        Assert.True(state.IncreaseValidationCount("receipt", "premium"));
        List<List<string>> saved;
        // The extracted lists are injected into a new instance, as a save and load would carry
        // them.
        state.ExtractState(out saved);
        var loaded = new BillingPersistentState(2);
        loaded.injectState(saved);
        loaded.RemovePendingTransactionsAfterSomeTries();
        // The one entry kept its count of 2 across the copy and is not yet removed.
        Assert.Equal(2, Assert.Single(loaded.GetPendingTransactionsAsFullCopy()).ValidationCount);
        loaded.IncreaseValidationCount("receipt", "premium");
        // One more try takes it past the limit of 2, and the entry is dropped.
        loaded.RemovePendingTransactionsAfterSomeTries();
        Assert.Empty(loaded.GetPendingTransactionsAsFullCopy());
    }
}

[Collection("engine")]
public class ServicesPersistenceTests : IDisposable
{
    public ServicesPersistenceTests() { Engine.Fresh(); }
    public void Dispose() { EngineDriver.Reset(); }

    [Theory]
    [InlineData("FileSystem")]
    [InlineData("ByteArray")]
    [InlineData("PlayerPrefs")]
    public void EveryValueType_SavesAndLoadsBack_AndAMissingTagGivesTheDefault(string kind)
    {
        // The two "pw" arguments set passwords for the handlers that take them.
        var settings = new PersistenceSettings(null, "pw", null, "pw");
        settings.Init();
        EngineDriver.Frame();
        IPersistenceHandler h = kind == "FileSystem" ? settings.GetPersistenceFileSystem() : kind == "ByteArray" ? settings.GetPersistenceByteArray() : (IPersistenceHandler)settings.GetPersistencePlayerPrefs();
        Assert.True(h.StartSave());
        h.SaveInt("f", "i", -7); h.SaveFloat("f", "fl", 2.5f); h.SaveString("f", "s", "ä/b"); h.SaveBool("f", "b", true);
        h.SaveInts("f", "is", new List<int> { 1, 2 }); h.SaveFloats("f", "fs", new List<float> { 0.5f }); h.SaveBools("f", "bs", new List<bool> { true, false });
        h.SaveStrings("f", "ss", new List<string> { "x", "" });
        Assert.True(h.EndSave());
        // For the byte-array handler, its extracted bytes are injected back before loading.
        if (h is PersistenceHandlerByteArray bytes) Assert.True(bytes.InjectBytes(bytes.ExtractBytes()));
        Assert.True(h.StartLoad());
        int i; float fl; string s; bool b; List<int> ints; List<float> floats; List<bool> bools; List<string> strings;
        // The single & makes every load run even if one fails, and all must succeed.
        Assert.True(h.LoadInt("f", "i", out i).IsSuccess & h.LoadFloat("f", "fl", out fl).IsSuccess & h.LoadString("f", "s", out s).IsSuccess & h.LoadBool("f", "b", out b).IsSuccess);
        Assert.True(h.LoadInts("f", "is", out ints).IsSuccess & h.LoadFloats("f", "fs", out floats).IsSuccess & h.LoadBools("f", "bs", out bools).IsSuccess & h.LoadStrings("f", "ss", out strings).IsSuccess);
        Assert.Equal((-7, 2.5f, "ä/b", true), (i, fl, s, b));
        Assert.Equal(new[] { 1, 2 }, ints);
        Assert.Equal(new[] { 0.5f }, floats);
        Assert.Equal(new[] { true, false }, bools);
        // The empty string comes back as an empty string.
        Assert.Equal(new[] { "x", "" }, strings);
        // The tag was never saved, so the given default 9 is loaded.
        h.LoadInt("f", "none", out i, 9);
        Assert.Equal(9, i);
    }
}
