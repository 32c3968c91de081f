/*
 * Drives the built game through scripted command strings, one Player.Run per start, and checks the
 * text it prints: the "name = value" lines of pref and get, scene lists, and screen dumps. Tests
 * that need state to last across starts reuse one folder from Player.NewDataFolder, so a later Run
 * sees what an earlier one stored. The constants build the common prefixes: Rooms leaves the intro
 * for the room carousel, Settings opens settings from there, and Register fills in and submits the
 * registration form from the personal menu. Screen dumps are cut apart on the load-screen header,
 * so index 0 holds whatever was printed before the first dump.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The home screen's jobs, each through the start program as a visitor does them.</summary>
public class HomeTests
{
    /// <summary>
    /// The wait after leaving the intro gives the home screen time to come up before the next
    /// command; every other prefix starts with this one.
    /// </summary>
    const string Rooms = "press ExitIntroButton; wait 3; ";
    const string Settings = Rooms + "press SettingsButton; wait 1; ";

    /// <summary>Registers Anna (visitors.json) from the personal menu and closes it.</summary>
    const string Register = "press PersonalMenuButton; wait 1.5; press InstructionsStartButton; wait 1; "
        + "down FirstWristbandCode; type FirstWristbandCode W3B8N5R1C; wait 1; down FirstBrickCode; type FirstBrickCode S6D2F8H4J; wait 1; "
        + "press FirstRegisterButton; wait 3; press PersonalCloseButton; wait 1.5; ";

    /// <summary>
    /// Each dump starts with this header, so the split puts the text before the first dump at index
    /// 0 and the first dump at index 1; pref and get lines printed after a dump land in that dump's
    /// piece.
    /// </summary>
    static string[] Screens(string output) => output.Split("== SC_LoadScreen ==");

    [Fact]
    public void TheButtonsAndArrowKeysTurnTheRoomsWithWrapAroundAndTheLastEnteredRoomIsRestored()
    {
        string folder = Player.NewDataFolder();
        // Expected 13, 0, 1, 13, starting from room 0: Next wraps down to 13, Previous comes back
        // to 0, the left arrow steps to 1, and two right arrows go 1 to 0 to 13. Next and the
        // right arrow count down, the others count up, and both directions wrap between 0 and 13.
        // Entering the room at the end stores 13 as the last room entered.
        string output = Player.Run(folder, Rooms + "press NextRoomButton; wait 2; get HomeScreenController.currentRoom; "
            + "press PreviousRoomButton; wait 2; get HomeScreenController.currentRoom; key LeftArrow; wait 2; get HomeScreenController.currentRoom; "
            + "key RightArrow; wait 2; key RightArrow; wait 2; get HomeScreenController.currentRoom; press EnterRoomButton; wait 1");
        Assert.Equal(new[] { "13", "0", "1", "13" }, Regex.Matches(output, @"currentRoom = (\d+)").Select(m => m.Groups[1].Value));
        // A second start in the same folder, with no turning at all, comes up on room 13.
        Assert.Contains("currentRoom = 13", Player.Run(folder, "get HomeScreenController.currentRoom"));
    }

    [Fact]
    public void TheAudioButtonsMuteAndUnmuteAndAStoredMuteIsShownAfterARestart()
    {
        string folder = Player.NewDataFolder();
        string muted = Player.Run(folder, Settings + "press AudioOffButton; wait 0.5; pref MutedAudio; get UnityEngine.AudioListener.volume; screen");
        // Pref and get print in command order, so both values are matched as one string with the
        // newline between them.
        Assert.Contains("MutedAudio = 1\nUnityEngine.AudioListener.volume = 0", muted);
        // The trailing newline makes sure the button's flags end after "button", so it is not
        // disabled.
        Assert.Contains("AudioOnButton: [button]\n", Player.LastScreen(muted));
        Assert.Contains("AudioOffButton: [button, disabled]", Player.LastScreen(muted));

        // The second start uses the same folder and has no prefix: the volume is read before any
        // press, which shows the stored mute applied at launch.
        string[] screens = Screens(Player.Run(folder, "get UnityEngine.AudioListener.volume; press SettingsButton; wait 1; screen; "
            + "press AudioOnButton; wait 0.5; pref MutedAudio; get UnityEngine.AudioListener.volume; screen"));
        // screens[0] is the text printed before the first dump, here the volume read at start.
        Assert.Contains("volume = 0", screens[0]);
        Assert.Contains("AudioOffButton: [button, disabled]", screens[1]);
        Assert.Contains("MutedAudio = 0\nUnityEngine.AudioListener.volume = 1", screens[1]);
        Assert.Contains("AudioOnButton: [button, disabled]", screens[2]);
        Assert.Contains("AudioOffButton: [button]\n", screens[2]);
    }

    [Theory]
    [InlineData("C.UTF-8", "PoliciesEnglish: \"Privacy policy", "PoliciesDanish")]
    [InlineData("da_DK.UTF-8", "PoliciesDanish: \"Privatlivspolitik", "PoliciesEnglish")]
    public void PoliciesOpenInTheSelectedLanguage(string language, string shown, string notShown)
    {
        // The third argument is the locale the process is started under.
        string screen = Player.LastScreen(Player.Run(Player.NewDataFolder(), Settings + "press PoliciesButton; wait 1; screen", language));
        Assert.Contains("PoliciesPanel", screen);
        Assert.Contains(shown, screen);
        Assert.DoesNotContain(notShown, screen);
    }

    [Fact]
    public void TheLanguageStoredAtOneStartIsUsedAtTheNext()
    {
        string folder = Player.NewDataFolder();
        // A start under the Danish locale stores "dk". The next start passes no locale and must
        // still show the Danish policies.
        Assert.Contains("Localization.SelectedLanguage = dk", Player.Run(folder, "pref Localization.SelectedLanguage", "da_DK.UTF-8"));
        string screen = Player.LastScreen(Player.Run(folder, Settings + "press PoliciesButton; wait 1; screen"));
        Assert.Contains("PoliciesDanish: \"Privatlivspolitik", screen);
    }

    [Fact]
    public void ResetGameClearsTheRoomProgressAndTheStoredProfiles()
    {
        string folder = Player.NewDataFolder();
        // Registering and a first completion leave both room prefs and a profile file for the
        // reset to clear. ProgressBackButton leaves the progress screen that the first completion
        // opens.
        string output = Player.Run(folder, Rooms + Register + RoomTests.FirstCompletionOfBrickBuilder
            + "press ProgressBackButton; wait 2; press SettingsButton; wait 1; press ResetGameButton; wait 1; "
            + "pref RoomCompleted_1; pref ProgressButtonActive; pref FirstLaunch");
        // After the reset the room pref and progress flag read 0 rather than "(none)", and
        // FirstLaunch is 1 again.
        Assert.Contains("RoomCompleted_1 = 0\nProgressButtonActive = 0\nFirstLaunch = 1", output);
        Assert.False(File.Exists(Path.Combine(folder, "RENVALIO", "Profiles.json")));
    }

    [Fact]
    public void AfterAFirstCompletionTheProgressButtonOpensProgressAndItsBackButtonReturnsToTheRooms()
    {
        string folder = Player.NewDataFolder();
        // The first start only makes the completion. The second start checks the progress button
        // it leaves behind.
        Player.Run(folder, Rooms + RoomTests.FirstCompletionOfBrickBuilder);
        string[] screens = Screens(Player.Run(folder, "press ProgressButton; wait 1; screen; press ProgressBackButton; wait 2; screen"));
        Assert.Contains("ProgressPanel", screens[1]);
        Assert.DoesNotContain("EnterRoomButton", screens[1]);
        Assert.Contains("EnterRoomButton", screens[2]);
        Assert.DoesNotContain("ProgressPanel", screens[2]);
    }

    [Fact]
    public void ThePersonalMenuOpensRegistrationOrTheStoredUsersAndClosesAgain()
    {
        string folder = Player.NewDataFolder();
        // screens[1] is the menu with no stored users, showing the registration start, and
        // screens[2] is after closing it. Register then stores a profile for the next start.
        string[] screens = Screens(Player.Run(folder, Rooms + "press PersonalMenuButton; wait 1.5; screen; press PersonalCloseButton; wait 1.5; screen; " + Register));
        Assert.Contains("InstructionsStartButton", screens[1]);
        Assert.DoesNotContain("InstructionsStartButton", screens[2]);
        Assert.DoesNotContain("PersonalCloseButton", screens[2]);

        // With a profile stored, the menu opens on the users list, and pressing the menu button a
        // second time closes it just as the close button does.
        screens = Screens(Player.Run(folder, "press PersonalMenuButton; wait 1.5; screen; press PersonalMenuButton; wait 1.5; screen"));
        Assert.Contains("UserName: \"Anna\"", screens[1]);
        Assert.DoesNotContain("InstructionsStartButton", screens[1]);
        Assert.Contains("PersonalCloseButton", screens[1]);
        Assert.DoesNotContain("PersonalCloseButton", screens[2]);
    }

    [Theory]
    [InlineData("wait 5")]
    [InlineData("press SkipMovieButton; wait 1")]
    public void TheIntroMovieReturnsToTheIntroWhenItEndsOrIsSkipped(string then)
    {
        // "then" either waits out the movie or skips it. Both paths must end on the intro with the
        // home scenes loaded again.
        string output = Player.Run(Player.NewDataFolder(), Settings + "press PlayIntroMovieButton; wait 1.5; scenes; " + then + "; scenes; screen");
        // The trailing newline makes sure the movie scene is the last scene loaded while it plays.
        Assert.Contains("Scenes: SC_LoadScreen, SC_GlobalScene, SC_MoviePlayerScene\n", output);
        Assert.Contains("Scenes: SC_LoadScreen, SC_GlobalScene, SC_TransitionsScene, SC_PersonalScreen, SC_HomeScreen\n", output);
        Assert.Contains("ExitIntroButton", Player.LastScreen(output));
    }
}
