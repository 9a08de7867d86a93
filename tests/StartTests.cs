using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void RunStartedWithPlayEndsOnTheGameOverPanelWithItsScore()
    {
        Game.Launch();
        Game.StartRun();
        Assert.True(Game.Find("HudCanvas").activeSelf);
        Engine.SetTouch(true);
        Engine.Run(1.5f);
        Assert.True(PlayerBike.instance.isWheeling);
        Engine.SetTouch(false);
        Engine.Run(4f);

        Assert.True(Game.Find("HudCanvas/WaitPaneyl").activeInHierarchy);
        int score = (int)GameController.instance.GetBestScores().highest;
        Assert.True(score > 0);
        Assert.Equal(score.ToString(), Game.Text("HudCanvas/WaitPaneyl/Score"));
    }
}
