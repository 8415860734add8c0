using System.IO;
using System;
using Xunit;

[Collection("game")]
public class StartTests
{
    readonly GameFixture game;
    public StartTests(GameFixture game) { this.game = game; game.Settle(); }

    [Fact]
    public void TheGameStartsFromTheHostsSceneAndRunsFrames()
    {
        var screen = game.Run("frames 300", "screen");
        Assert.Empty(game.Errors);
        Assert.Contains("aquarium: tank 1", screen);
        Assert.Contains("SelectTank1", screen);
    }
}

public class StartProcessTests
{
    [Fact]
    public void TheStartSavesOnQuitAndTheNextStartLoadsThatSave()
    {
        var data = Path.Combine(Path.GetTempPath(), "aquarium-start-" + Guid.NewGuid().ToString("N"));
        var first = HostProcess.Run(data, "frames 120\nclick GroupInteract\nframes 30\nclick InteractLight\nframes 120\nscreen\nquit\n");
        Assert.Contains("night on", first);
        Assert.DoesNotContain("Exception", first);
        var second = HostProcess.Run(data, "frames 60\nscreen\nquit\n");
        Assert.Contains("night on", second);
    }
}
