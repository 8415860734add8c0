/*
 * Checks that a fresh start reaches the host's scene, shows tank 1 and its selector after 300
 * frames, and logs no errors.
 */
using Xunit;

[Collection("game")]
public class StartTests
{
    readonly GameFixture game;
    /// <summary>
    /// xUnit builds a new instance for each test, so Settle runs before every test on the one
    /// shared fixture.
    /// </summary>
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
