using Xunit;

public class GameSceneTests : GameTest
{
    [Fact]
    public void TapAColourGroup()
    {
        PlayLevel(1);
        Do("tap 2 4");
        Assert.Contains("moves: 19  score: 100", Host.Show());
    }
}
