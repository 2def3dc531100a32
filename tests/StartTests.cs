/*
 * Runs the game briefly and checks it opens on scene 1 with the play button.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsOnTheMainMenu()
    {
        string screen = HostRun.Play("wait 1;show");
        Assert.Contains("scene 1", screen);
        Assert.Contains("button MainMenuLogic/playButton", screen);
    }
}
