using Xunit;

public class PlayTests
{
    [Fact]
    public void J1_StartReachesLevelOneOnTheMap()
    {
        using var game = new TestGame().Play();
        Assert.Equal(1, Level.CurrentLevel);
        Assert.NotNull(Map.inst);
        Assert.Equal("200", TestGame.Text("Coins"));
    }
}
