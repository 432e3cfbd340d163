using Xunit;

public class MenuTests
{
    [Fact]
    public void StartGameFadesToTheCharacterScreen()
    {
        Play.Start();
        Assert.Contains("button \"Start Game\"", Play.Screen());
        Assert.Contains("button \"Exit\"", Play.Screen());

        Play.Click(640, 390);
        Play.Wait(0.25f);
        Assert.Contains("alpha 0.5", Play.Screen());
        Play.Wait(0.75f);
        Assert.DoesNotContain("Start Game", Play.Screen());
        Assert.Contains("button \"Create Character\"", Play.Screen());
    }
}
