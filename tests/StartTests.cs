/*
 * Starts the game twice on one fresh folder: the first start must print Player state cleared and
 * reach the main menu, and the second must reach it without clearing.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void PreloadReachesTheMainMenu()
    {
        var folder = HostRun.NewFolder();
        var first = HostRun.Run("game", "wait 15; show GameRoot/GameView/mainMenuView; tap GameRoot/GameView/mainMenuView/playButton; wait 3", folder);
        Assert.Contains("Player state cleared", first);
        Assert.Contains("Animator.SetTrigger menuAnimator HideLoading", first);
        Assert.Contains("playButton", first);
        var second = HostRun.Run("game", "wait 15", folder);
        Assert.DoesNotContain("Player state cleared", second);
        Assert.Contains("Animator.SetTrigger menuAnimator HideLoading", second);
    }
}
