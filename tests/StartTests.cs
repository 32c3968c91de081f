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

    [Fact]
    public void AFirstLaunchShowsTheIntroAndExitIntroLeadsToTheRooms()
    {
        string[] screens = Player.Run(Player.NewDataFolder(), "screen; press ExitIntroButton; wait 3; screen; pref FirstLaunch").Split("== SC_LoadScreen ==");
        Assert.Contains("ExitIntroButton", screens[1]);
        Assert.DoesNotContain("EnterRoomButton", screens[1]);
        Assert.Contains("EnterRoomButton", screens[2]);
        Assert.DoesNotContain("IntroPanel", screens[2]);
        Assert.Contains("FirstLaunch = 0", screens[2]);
    }
}
