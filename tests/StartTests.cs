/*
 * Starts a game whose saved coins are set to 321 and checks that the splash moves to the home
 * scene with music, shows those coins and hides the game UI.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashPassesToTheHomeScreenWithTheSavedCoins()
    {
        using var game = new TestGame(setup: data => data.Coin = 321);
        Assert.Contains("goto gamescreen", game.Output);
        Assert.Contains("sound: music1 (loop)", game.Output);
        Assert.Equal(1, UnityEngine.Engine.sceneIndex);
        Assert.Contains("homeLayer/coin/num (0, 0) \"321\"", game.Run("dump homeLayer"));
        Assert.False(game.Shows("gameUiLayer"));
    }
}
