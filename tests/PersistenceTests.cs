// The project's persistence (PersistenceSettings, its handlers, OwnType records) with the game's records, and PrototypeLibrary's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AquariumEngine;
using CalbeVio.Persistence;
using CalbeVio.Persistence.OwnType;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PersistenceTests : IDisposable
{
    readonly string dir = Engine.Fresh();

    // Destroys the unwoken GameManager, so GameManager.Instance is unset again for whoever runs next.
    public void Dispose() { EngineDriver.Reset(); }

    /// <summary>
    /// GamePersister snapshots GameManager.Instance, which only a woken GameManager sets: this one stays asleep (as the
    /// host's default-game writer does it), so nothing of the game starts.
    /// </summary>
    static void UnwokenGameManager()
    {
        var go = new GameObject("GameManager");
        go.SetActive(false);
        typeof(GameManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, go.AddComponent<GameManager>());
    }

    /// <summary>With the game's records registered as the game registers them; the handlers' Start injects them into ES2.</summary>
    static PersistenceSettings GameSettings(string passwordFileSystem = "")
    {
        UnwokenGameManager();
        return Settings(passwordFileSystem, "", new List<OwnTypeData> { new DecoPersister(), new AquaPersister(), new BackgroundPersister(), new GravelPersister(), new CreaturePersister(), new GamePersister() });
    }

    static PersistenceSettings Settings(string passwordFileSystem, string passwordPlayerPrefs, List<OwnTypeData> ownTypes = null)
    {
        var settings = new PersistenceSettings(null, passwordFileSystem, ownTypes, passwordPlayerPrefs);
        settings.Init();
        EngineDriver.Frame();
        return settings;
    }

    static GamePersister Game()
    {
        var tank = new AquaPersister(null, null, new BackgroundPersister(2, true), new GravelPersister(3, 77), true);
        return new GamePersister(new List<AquaPersister> { new AquaPersister(), tank }, 1);
    }

    static string Describe(GamePersister g)
    {
        return g.currentAquariumIdx + " " + g.premiumVersion + " " + g.globalVolume + " " + g.fastRender + ": " + string.Join("; ", g.aquariums.Select(a =>
            a.background.protUniqueId + " " + a.background.inverted + " " + a.gravel.protUniqueId + " " + a.gravel.seed + " " + a.nightMode + " " + a.fishes.Count + " " + a.decorations.Count));
    }

    [Theory]
    [InlineData("")]
    [InlineData("secret")]
    public void GameRecord_SavesThroughEs2_AndLoadsBackEqual(string password)
    {
        var handler = GameSettings(password).GetPersistenceFileSystem();
        var game = Game();

        Assert.True(handler.SaveOwnType("save", "x", game).IsSuccess);
        GamePersister loaded;
        Assert.True(handler.LoadOwnType("save", "x", out loaded).IsSuccess);
        Assert.Equal(Describe(game), Describe(loaded));
    }

    [Fact]
    public void NestedRecords_ReadTheVersionGamePersisterStored_ThroughTheByteArray()
    {
        var handler = GameSettings().GetPersistenceByteArray();
        var game = Game();
        Assert.True(handler.SaveOwnType("save", "x", game).IsSuccess);
        var bytes = handler.ExtractBytes();
        handler.DeleteAll();

        Assert.True(handler.InjectBytes(bytes));
        GamePersister loaded;
        Assert.True(handler.LoadOwnType("save", "x", out loaded).IsSuccess);
        Assert.Equal(Describe(game), Describe(loaded));
        Assert.Null(PersistenceParameterHack.GetParameter("version"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("pass")]
    public void PlayerPrefsHandler_WritesItsBlobOnEndSave_AndReadsItBackAfterARestart(string password)
    {
        var handler = Settings("", password).GetPersistencePlayerPrefs();
        var lists = new List<List<string>> { new List<string> { "a", "b" }, new List<string>() };
        Assert.True(handler.StartSave());
        handler.SaveInt("f", "i", 42);
        handler.SaveStringsList("f", "l", lists);
        Assert.True(handler.EndSave());
        EngineDriver.Pause(true);

        EngineDriver.Reset();
        EngineDriver.SetDataPath(dir);
        handler = Settings("", password).GetPersistencePlayerPrefs();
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
        library.prototypes = new[] { prototype(5, 2), prototype(9, 1), prototype(3, 1), prototype(1, 3) };
        library.Create();

        Assert.Equal(new[] { 3, 9, 5, 1 }, library.prototypesSorted.Select(p => p.uniqueId));
        Assert.Same(library.prototypes[1], library.prototypesById[9]);
        Assert.Equal(3, library.NextPrototype(library.prototypesById[1]).uniqueId);
        Assert.Equal(1, library.PrevPrototype(library.prototypesById[3]).uniqueId);
    }
}
