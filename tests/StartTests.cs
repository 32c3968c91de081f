using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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
        // Splitting on the load-screen header leaves text before the first dump in screens[0], the
        // first screen in screens[1] and the screen after the button press and wait in screens[2].
        string[] screens = Player.Run(Player.NewDataFolder(), "screen; press ExitIntroButton; wait 3; screen; pref FirstLaunch").Split("== SC_LoadScreen ==");
        Assert.Contains("ExitIntroButton", screens[1]);
        Assert.DoesNotContain("EnterRoomButton", screens[1]);
        Assert.Contains("EnterRoomButton", screens[2]);
        Assert.DoesNotContain("IntroPanel", screens[2]);
        // The pref command runs after the second screen dump, so its output falls into the last
        // segment, screens[2].
        Assert.Contains("FirstLaunch = 0", screens[2]);
    }
}

/// <summary>The scene loading and the load screen, in the game of this process.</summary>
[Collection("game")]
public class SceneLoadingTests
{
    /// <summary>
    /// xUnit injects the shared fixture here, so every test in this collection runs against the
    /// same game even though the parameter is unused.
    /// </summary>
    public SceneLoadingTests(GameFixture game) { }

    [Fact]
    public void ALoadOfScenesAlreadyOpenCompletesAndALaterSceneLoadDoesNotRunItAgain()
    {
        int completed = 0;
        // The counter passed as the completion callback lets the test check how often the request
        // finishes.
        SceneController.LoadScenes(new[] { "SC_HomeScreen", "SC_PersonalScreen", "SC_TransitionsScene" }, new string[0], () => completed++);
        Engine.Run(0.5f);
        Assert.Equal(1, completed);

        // A scene loaded on its own afterwards belongs to no request.
        SceneManager.LoadSceneAsync("SC_TestDriver", LoadSceneMode.Additive);
        Engine.Run(0.5f);
        SceneManager.UnloadSceneAsync("SC_TestDriver");
        Engine.Run(0.5f);
        // The count staying at one shows that the later additive load and unload did not fire the
        // callback again.
        Assert.Equal(1, completed);
    }

    [Fact]
    public void TheLoadScreenFadedToBlackStaysShown()
    {
        LoadScreenController load = LoadScreenController.Instance;
        load.gameObject.SetActive(true);
        load.FadeToBlack();
        Engine.Run(1.5f);
        Assert.True(load.gameObject.activeSelf);
        Assert.Equal(Color.black, load.GetComponent<Image>().color);
        // Resetting to transparent keeps the shared game from starting later tests behind a black
        // screen.
        load.FadeToTransparentInstant();
    }
}
