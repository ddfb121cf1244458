using Xunit;
public class SmokeTest : GameTest
{
    [Fact]
    public void PlayerLands()
    {
        var shooter = EnterMatch();
        Assert.NotNull(shooter);
        Assert.Empty(UnityEngine.Host.Errors);
    }
}
