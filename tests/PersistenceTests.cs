// The project's persistence (PersistenceSettings and its PlayerPrefs handler), and PrototypeLibrary's order.
using System;
using System.Collections.Generic;
using System.Linq;
using AquariumEngine;
using CalbeVio.Persistence;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PersistenceTests : IDisposable
{
    /// <summary>
    /// A field initializer runs for each test instance, so each test has its own folder, kept for
    /// the restart below.
    /// </summary>
    readonly string dir = Engine.Fresh();

    /// <summary>
    /// Resetting after each test keeps this test's engine state out of the next test in the
    /// collection.
    /// </summary>
    public void Dispose() { EngineDriver.Reset(); }

    static PersistenceSettings Settings(string passwordPlayerPrefs)
    {
        // The last argument is the PlayerPrefs password; the Theory below runs with an empty one
        // and with "pass".
        var settings = new PersistenceSettings(null, "", null, passwordPlayerPrefs);
        settings.Init();
        // One frame passes after Init before any handler is taken.
        EngineDriver.Frame();
        return settings;
    }

    [Theory]
    [InlineData("")]
    [InlineData("pass")]
    public void PlayerPrefsHandler_WritesItsBlobOnEndSave_AndReadsItBackAfterARestart(string password)
    {
        var handler = Settings(password).GetPersistencePlayerPrefs();
        // The second inner list is empty, so the round trip must keep an empty list too.
        var lists = new List<List<string>> { new List<string> { "a", "b" }, new List<string>() };
        Assert.True(handler.StartSave());
        handler.SaveInt("f", "i", 42);
        handler.SaveStringsList("f", "l", lists);
        Assert.True(handler.EndSave());
        // Pause, reset and the same data path stand for the app ending and starting again; only
        // what reached that folder can load back.
        EngineDriver.Pause(true);

        EngineDriver.Reset();
        EngineDriver.SetDataPath(dir);
        handler = Settings(password).GetPersistencePlayerPrefs();
        Assert.True(handler.StartLoad());
        int i;
        List<List<string>> l;
        Assert.True(handler.LoadInt("f", "i", out i).IsSuccess);
        Assert.True(handler.LoadStringsList("f", "l", out l).IsSuccess);
        Assert.Equal(42, i);
        Assert.Equal(lists, l);
    }

    [Fact]
    public void PrototypeLibrary_SortsBySortIndexThenUniqueId_AndStepsRound()
    {
        Func<int, int, Prototype> prototype = (id, sortIndex) =>
        {
            var p = new GameObject("p" + id).AddComponent<Prototype>();
            p.uniqueId = id;
            p.sortIndex = sortIndex;
            return p;
        };
        var library = new GameObject("library").AddComponent<PrototypeLibrary>();
        // Pairs (id, sortIndex): (5,2), (9,1), (3,1), (1,3).
        library.prototypes = new[] { prototype(5, 2), prototype(9, 1), prototype(3, 1), prototype(1, 3) };
        library.Create();

        // Sort index 1 first, ties by id (3 before 9), then 5 at index 2, then 1 at index 3.
        Assert.Equal(new[] { 3, 9, 5, 1 }, library.prototypesSorted.Select(p => p.uniqueId));
        Assert.Same(library.prototypes[1], library.prototypesById[9]);
        // Stepping wraps round: after the last (1) comes the first (3), and before the first comes
        // the last.
        Assert.Equal(3, library.NextPrototype(library.prototypesById[1]).uniqueId);
        Assert.Equal(1, library.PrevPrototype(library.prototypesById[3]).uniqueId);
    }
}
