/*
 * Starting without a login command checks that within 60 frames the scene sends a LoginMMO request
 * on its own and prints no exception.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SceneWakesAndRunsFramesWithoutException()
    {
        var game = new Game(login: false);
        string output = game.Run("frames 60");
        Assert.Contains(Game.Requests(), r => r.StartsWith("LoginMMO"));
        Assert.DoesNotContain("Exception", output);
    }
}
