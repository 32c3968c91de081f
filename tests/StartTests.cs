using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpReachesTheHomeScreenWithTheConfiguredApiKey()
    {
        string output = Player.Run(Player.NewDataFolder(), "get LegoAPI.API_KEY; screen");
        Assert.Contains("LegoAPI.API_KEY = local-test-key-7f3a9c", output);
        Assert.Contains("== SC_HomeScreen ==", Player.LastScreen(output));
    }
}
