/*
 * Tests the rooms through the start program and, inside the shared in-process game, the parts the
 * program cannot reach. RoomTests runs one theory row per room: carousel turns from the home
 * screen, a build made by taps, the outro's events, and then the completion prefs, the post-room
 * texts compared with the English localization file, a replay and the return home. Other facts
 * cover leaving a room early, entering a completed room again, and the two rooms that offer only a
 * back button. RoomCompletionRuleTests saves every completion pref in its constructor and puts
 * them back in Dispose before reloading the home screen. RoomPartTests records the root objects
 * that exist before each test, builds small scenes with RoomKit and Build, and destroys every new
 * root afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rooms, each entered from the home screen through the start program.</summary>
public class RoomTests
{
    /// <summary>From the rooms: the brick builder completed by its outro alone, then home, where the first completion opens the progress screen.</summary>
    public const string FirstCompletionOfBrickBuilder = "press PreviousRoomButton; wait 2; press EnterRoomButton; wait 8; "
        + "event ConstructionWorker OutroEnded; wait 8; press PostRoomContinueButton; wait 10; ";

    /// <summary>
    /// Each copy ends with "; ", so Times(2, "x") gives "x; x; " and can be followed directly by
    /// more commands.
    /// </summary>
    static string Times(int n, string commands) => string.Concat(Enumerable.Repeat(commands + "; ", n));

    /// <summary>
    /// A dotted key such as rooms.Garden.Headline is walked one property per part, starting at the
    /// file's root object. The file is read again on each call, and GetProperty throws on a missing
    /// part, which fails the test.
    /// </summary>
    static string Text(string key) => key.Split('.').Aggregate(JsonDocument.Parse(File.ReadAllText(
        Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "en.json"))).RootElement, (e, k) => e.GetProperty(k)).GetString();

    /// <summary>Room index, room key, carousel turns, the build, the outro's events, whether the camera zoom hides the back button once built.</summary>
    public static TheoryData<int, string, string, string, string, bool> Rooms => new TheoryData<int, string, string, string, string, bool>
    {
        { 0, "CreativeLab", "", "tap; wait 3; tap; wait 3; tap; wait 17", "event Professor OutroEnded", true },
        { 1, "BrickBuilder", Times(1, "press PreviousRoomButton; wait 2"), "wait 2; tap; wait 1; tap; wait 3", "event ConstructionWorker OutroEnded", true },
        { 2, "MasterpieceGallery", Times(2, "press PreviousRoomButton; wait 2"), Times(5, "tap; wait 1") + "wait 2", "event Artist Hatch; wait 1; event Artist OutroEnded", true },
        { 3, "RoboLab", Times(3, "press PreviousRoomButton; wait 2"), Times(3, "tap; wait 3"), "event RoboEngineer OutroEnded", true },
        { 5, "CityArchitect", Times(5, "press PreviousRoomButton; wait 2"),
            Times(2, "tap RedBase; wait 2.5") + Times(2, "tap BlueBase; wait 2.5") + Times(2, "tap YellowSign; wait 2.5") + Times(2, "tap GreenBase; wait 2.5") + "wait 2.5",
            "event Architect ShowCity; wait 7", false },
        { 6, "StoryLab", Times(6, "press PreviousRoomButton; wait 2"), Times(3, "tap; wait 1") + "wait 4", "event Director Turn; wait 1; event Director OutroEnded", false },
        { 7, "CharacterCreator", Times(7, "press PreviousRoomButton; wait 2"), "event CatwalkModel EnableInput; " + Times(28, "tap; wait 0.3") + Times(4, "tap; wait 1"),
            "event Photographer ShowPhoto; wait 3", true },
        { 9, "FishDesigner", Times(9, "press PreviousRoomButton; wait 2"), Times(3, "tap; wait 3"), "event ScubaDiver Splash; event ScubaDiver OutroEnded", true },
        { 10, "CritterCreator", Times(10, "press PreviousRoomButton; wait 2"), Times(3, "tap; wait 3"), "event CritterKeeper OutroEnded", true },
        { 11, "Garden", Times(3, "press NextRoomButton; wait 2"), Times(3, "tap; wait 3"), "event FlowerArtist Sneeze; event FlowerArtist OutroEnded", true },
        { 12, "History", Times(2, "press NextRoomButton; wait 2"), Times(3, "tap; wait 1") + "wait 3", "event Librarian OutroEnded", false },
        { 13, "Library", Times(1, "press NextRoomButton; wait 2"), Times(3, "tap; wait 3"), "event Librarian DominoStart; event Librarian OutroEnded", true },
    };

    [Theory]
    [MemberData(nameof(Rooms))]
    public void ARoomIsBuiltCompletedShownReplayedAndLeftForHome(int room, string key, string carousel, string build, string outro, bool zoomHidesBackButton)
    {
        // The build's trailing "; " is trimmed so that "; screen; " does not add an empty command.
        // The same play string runs twice, once for the first visit and once after the replay.
        string play = build.TrimEnd(' ', ';') + "; screen; " + outro + "; wait 8; ";
        // Dumps in order: [1] built and before the outro, followed by the prefs printed after it;
        // [2] the post-room info; [3] six seconds into the replay; [4] built again; [5] home,
        // followed by the final pref.
        string[] screens = Player.Run(Player.NewDataFolder(), "press ExitIntroButton; wait 3; " + carousel + "press EnterRoomButton; wait 6; " + play
            + $"pref RoomCompleted_{room}; pref FirstTimeCompletion; pref AnimateColorRoom; pref AllRoomsCompleted; press PostRoomInfoButton; wait 1; screen; "
            + "press PostRoomReplayButton; wait 6; screen; " + play + "press PostRoomContinueButton; wait 5; screen; pref AnimateColorRoom").Split("== SC_LoadScreen ==");

        // Built: the outro's camera zoom hides the back button (the three rooms without the zoom keep it).
        Assert.Equal(!zoomHidesBackButton, screens[1].Contains("RoomBackButton"));
        // After the outro the room reads 1, the first-completion flag is set, the room's index is
        // stored for the colour animation, and all-rooms-complete is still absent because only one
        // room has been done.
        Assert.Contains($"RoomCompleted_{room} = 1\nFirstTimeCompletion = 1\nAnimateColorRoom = {room}\nAllRoomsCompleted = (none)\n", screens[1]);
        Assert.Contains($"Headline: \"{Text($"rooms.{key}.Headline")}\"", screens[2]);
        Assert.Contains($"Wow: \"{Text($"rooms.{key}.Wow")}\"", screens[2]);
        Assert.Contains($"PostRoomInfoText: \"{Text($"rooms.{key}.RoomInfo")}\"", screens[2]);
        // The replay plays the room again instead of going straight to the post-room screen.
        Assert.Contains("RoomBackButton", screens[3]);
        Assert.DoesNotContain("PostRoomContinueButton", screens[3]);
        // The replayed build follows the same back-button rule as the first one.
        Assert.Equal(!zoomHidesBackButton, screens[4].Contains("RoomBackButton"));
        // Home: the colour animation is taken and the first completion opens the progress screen.
        Assert.Contains("ProgressPanel", screens[5]);
        // -1 once home: the stored colour animation has been taken.
        Assert.Contains("AnimateColorRoom = -1", screens[5]);
    }

    [Fact]
    public void TheBackButtonLeavesARoomEarlyWithoutACompletion()
    {
        // One tap and then back: the room is left before it is built.
        string output = Player.Run(Player.NewDataFolder(), "press ExitIntroButton; wait 3; press PreviousRoomButton; wait 2; press EnterRoomButton; wait 8; "
            + "tap; wait 1; press RoomBackButton; wait 6; screen; pref RoomCompleted_1; pref FirstTimeCompletion");
        Assert.Contains("EnterRoomButton", Player.LastScreen(output));
        // "(none)" is how pref prints a key that was never set, so no completion was written.
        Assert.Contains("RoomCompleted_1 = (none)\nFirstTimeCompletion = (none)", output);
    }

    [Fact]
    public void ACompletedRoomEnteredAgainGoesStraightToThePostRoomScreen()
    {
        string screen = Player.LastScreen(Player.Run(Player.NewDataFolder(), "press ExitIntroButton; wait 3; " + FirstCompletionOfBrickBuilder
            + "press ProgressBackButton; wait 2; press EnterRoomButton; wait 8; screen"));
        // The room scene loads straight onto its post-room screen, with no build and no back
        // button.
        Assert.Contains("== SC_BrickBuilder ==", screen);
        Assert.Contains("PostRoomContinueButton", screen);
        Assert.DoesNotContain("RoomBackButton", screen);
    }

    [Fact]
    public void OnlyTheFirstCompletionOpensTheProgressScreen()
    {
        string output = Player.Run(Player.NewDataFolder(), "press ExitIntroButton; wait 3; " + FirstCompletionOfBrickBuilder
            + "press ProgressBackButton; wait 2; press NextRoomButton; wait 2; press EnterRoomButton; wait 8; "
            + "event Professor OutroEnded; wait 8; press PostRoomContinueButton; wait 10; screen; pref RoomCompleted_0");
        Assert.Contains("EnterRoomButton", Player.LastScreen(output));
        Assert.DoesNotContain("ProgressPanel", Player.LastScreen(output));
        // LastScreen includes the text after the last dump, so the final pref line is found there.
        Assert.Contains("RoomCompleted_0 = 1", Player.LastScreen(output));
    }

    [Fact]
    public void TheTestDriverAndWorldExplorerReturnHomeWithTheirBackButton()
    {
        // Four Previous presses are used each time: the first entry reaches the test-drive scene
        // and the second, starting from where the first one left off, the world-explorer scene.
        string turn = Times(4, "press PreviousRoomButton; wait 2");
        string output = Player.Run(Player.NewDataFolder(), "press ExitIntroButton; wait 3; " + turn + "press EnterRoomButton; wait 6; scenes; press BackButton; wait 6; scenes; "
            + turn + "press EnterRoomButton; wait 6; scenes; press BackButton; wait 6; scenes; screen");
        const string Home = "Scenes: SC_LoadScreen, SC_GlobalScene, SC_TransitionsScene, SC_PersonalScreen, SC_HomeScreen";
        // Only the "Scenes:" lines are compared, in order: room, home, the other room, home.
        Assert.Equal(new[] { "Scenes: SC_LoadScreen, SC_GlobalScene, SC_TransitionsScene, SC_TestDriver", Home, "Scenes: SC_LoadScreen, SC_GlobalScene, SC_TransitionsScene, SC_WorldExplorer", Home },
            output.Split('\n').Where(line => line.StartsWith("Scenes: ")));
        Assert.Contains("EnterRoomButton", Player.LastScreen(output));
    }
}

/// <summary>
/// The completion rules the start program cannot reach (SC_TestDriver and SC_WorldExplorer hold no
/// room, so not every room can be completed there), in the game of this process. Each test puts
/// back the preferences it changes and reloads the home screen.
/// </summary>
[Collection("game")]
public sealed class RoomCompletionRuleTests : IDisposable
{
    /// <summary>
    /// The seven named prefs plus the completion key of every room from 0 to 13: everything the
    /// tests here may change.
    /// </summary>
    static readonly string[] Keys = new[] { "FirstLaunch", "AllRoomsCompleted", "OutroWatched", "OutroCancelled", "AnimateColorRoom", "LastRoomEntered", "FirstTimeCompletion" }
        .Concat(Enumerable.Range(0, 14).Select(i => HomeScreenController.ROOM_COMPLETE_STRING + i)).ToArray();
    readonly GameFixture m_Game;
    /// <summary>
    /// A null value records a key that was absent, so Dispose deletes it instead of writing 0.
    /// </summary>
    readonly Dictionary<string, int?> m_Saved;
    /// <summary>
    /// A field initializer, so the current room is captured before each test; xUnit makes a new
    /// instance for every test.
    /// </summary>
    readonly HomeScreenRoom m_SavedRoom = UnityUtilities.CurrentRoomSettings;

    public RoomCompletionRuleTests(GameFixture game)
    {
        m_Game = game;
        // GetInt is only called for keys that exist, so an absent key stays distinct from a stored
        // 0.
        m_Saved = Keys.ToDictionary(k => k, k => PlayerPrefs.HasKey(k) ? PlayerPrefs.GetInt(k) : (int?)null);
    }

    public void Dispose()
    {
        foreach (KeyValuePair<string, int?> saved in m_Saved)
        {
            if (saved.Value == null)
                PlayerPrefs.DeleteKey(saved.Key);
            else
                PlayerPrefs.SetInt(saved.Key, saved.Value.Value);
        }
        UnityUtilities.CurrentRoomSettings = m_SavedRoom;
        // Reloading lets the home screen pick up the restored prefs before the next test in the
        // collection.
        ReloadHome();
    }

    static void ReloadHome()
    {
        // No callback is needed; three seconds of engine time cover the load.
        SceneController.GoToHomeScreen(() => { });
        Engine.Run(3f);
    }

    [Fact]
    public void AllRoomsCompletedIsSetOnlyOnceRooms0To13AreAllComplete()
    {
        // missing runs from 0 to 14, and 14 is no room index, so the last pass completes all
        // rooms. For example, missing = 5 leaves room 5 unset and the pref stays 0, while missing
        // = 14 sets rooms 0 to 13 and the pref becomes 1.
        for (int missing = 0; missing <= 14; missing++)
        {
            // Reset on every pass so that a 1 from an earlier pass cannot carry over.
            PlayerPrefs.SetInt("AllRoomsCompleted", 0);
            for (int i = 0; i < 14; i++)
                PlayerPrefs.DeleteKey(HomeScreenController.ROOM_COMPLETE_STRING + i);
            for (int i = 0; i < 14; i++)
            {
                if (i != missing)
                    HomeScreenController.SetRoomCompleteState(i, true);
            }
            Assert.Equal(missing == 14 ? 1 : 0, PlayerPrefs.GetInt("AllRoomsCompleted"));
        }
    }

    [Fact]
    public void ContinueWithAllRoomsCompleteAndTheOutroUnwatchedPlaysTheOutroMovieThenShowsTheOutro()
    {
        // These three prefs set up the case under test: past the first launch, every room
        // complete, and the outro not yet watched.
        PlayerPrefs.SetInt("FirstLaunch", 0);
        PlayerPrefs.SetInt("AllRoomsCompleted", 1);
        PlayerPrefs.SetInt("OutroWatched", 0);
        // Room 1's settings are made current, as if that room were being left.
        UnityUtilities.CurrentRoomSettings = HomeScreenController.Instance.roomSettings[1];

        PostRoomController.Instance.GoToHomeScreen();
        // Two seconds in, the movie scene is loaded. Four seconds later home is back, the outro is
        // marked as watched, and its exit button is shown.
        Engine.Run(2f);
        Assert.Contains("SC_MoviePlayerScene", Engine.LoadedSceneNames());
        Engine.Run(4f);
        Assert.Contains("SC_HomeScreen", Engine.LoadedSceneNames());
        Assert.Equal(1, PlayerPrefs.GetInt("OutroWatched"));
        Assert.Contains("ExitOutroButton", Program.Screen());

        m_Game.Do("press ExitOutroButton; wait 3");
        Assert.Contains("EnterRoomButton", Program.Screen());
    }

    [Fact]
    public void BackHomeACompletedRoomHasItsColourAndItsCardIsUnlocked()
    {
        PlayerPrefs.SetInt("FirstLaunch", 0);
        PlayerPrefs.SetInt("FirstTimeCompletion", 0);
        // Rooms 2 and 3 are complete and room 4 is not. Room 3, the last one entered, is the
        // carousel's middle card after the reload.
        HomeScreenController.SetRoomCompleteState(2, true);
        HomeScreenController.SetRoomCompleteState(3, true);
        PlayerPrefs.SetInt("LastRoomEntered", 3);
        ReloadHome();

        HomeScreenController home = HomeScreenController.Instance;
        // Compared with Unity's == operator, which allows small float differences, unlike the
        // exact Equals that Assert.Equal would use.
        Assert.True(home.roomSettings[2].roomPieces[0].material.color == home.roomSettings[2].colors.wallColors.normal);
        // Room 4 was never completed, so its wall does not take the normal colour.
        Assert.False(home.roomSettings[4].roomPieces[0].material.color == home.roomSettings[4].colors.wallColors.normal);
        // The unlocked card shows the minifig picture untinted (a locked one takes the room's colour).
        Assert.True(home.imageScroller.middleObj.GetComponentsInChildren<Image>()[4].color == Color.white);
    }
}

/// <summary>
/// The parts of the rooms that the start program's rooms do not reach (the story lab's figure and
/// lights, the ray rotator, the weighted pick, build steps the rooms do not hold), made in the game
/// of this process. What a test makes is destroyed after it.
/// </summary>
[Collection("game")]
public sealed class RoomPartTests : IDisposable
{
    /// <summary>
    /// The roots that exist before the test; Dispose destroys every root that is not in this set.
    /// </summary>
    readonly HashSet<GameObject> m_Before = new HashSet<GameObject>(Engine.LoadedRoots());
    readonly HomeScreenRoom m_SavedRoom = UnityUtilities.CurrentRoomSettings;

    public RoomPartTests(GameFixture game)
    {
        // Room 1's settings are made current for the parts that read the current room.
        UnityUtilities.CurrentRoomSettings = HomeScreenController.Instance.roomSettings[1];
    }

    public void Dispose()
    {
        UnityUtilities.CurrentRoomSettings = m_SavedRoom;
        foreach (GameObject go in Engine.LoadedRoots().Where(go => !m_Before.Contains(go)).ToArray())
            UnityEngine.Object.Destroy(go);
        // Destroy takes effect at the end of the frame, so one step finishes it before the next
        // test.
        Engine.Step();
    }

    /// <summary>A room's manager that lets a test start its construction shake.</summary>
    sealed class TestRoom : BrickManager
    {
        /// <summary>
        /// Exposes the protected build step counter so that tests can check it.
        /// </summary>
        public int BuildStep => m_BuildStep;
        public void Shake() => StartCoroutine(ShakeConstruction());
    }

    /// <summary>A room as RoomKit makes one, with these build steps and no touch indicator.</summary>
    static TestRoom Room(params int[] steps)
    {
        // The camera, sound effects, minifig, manager and bricks are made in this order, with the
        // build steps passed through to the bricks.
        RoomKit.Camera();
        RoomKit.Sfx();
        TestRoom room = RoomKit.Manager<TestRoom>(RoomKit.Minifig<Minifig>("Minifig", Vector3.zero).gameObject);
        RoomKit.Bricks("Bricks", null, BrickManager.BuildMode.Normal, steps);
        return room;
    }

    static ActorMinifig Actor()
    {
        ActorMinifig actor = RoomKit.Minifig<ActorMinifig>("Actor", Vector3.zero);
        // Each prop gets its own x position: the rope to the left, the spooky prop to the right,
        // and the heart at x = 2, which is checked after a reset.
        actor.m_Camera = Build.Object("FilmCamera");
        actor.m_Rope = Build.Object("Rope", null, new Vector3(-10f, 0f, 0f));
        actor.m_SpookyProp = Build.Object("Spooky prop", null, new Vector3(10f, 0f, 0f));
        actor.m_Heart = Build.Object("Heart", null, new Vector3(2f, 0f, 0f));
        // One step runs the actor's Start before it is given an action.
        Engine.Step();
        return actor;
    }

    [Fact]
    public void ATitleBrickFliesInFromTheSideTheLastRowOfItsPatternNamesAndIsThenDrawnBehind()
    {
        // One slice as the start program's title reads them; the last row is white under the 6x1 only.
        Texture2D pattern = new Texture2D(12, 9);
        // at holds one x, y pair per colour: colour b goes to (at[2b], at[2b+1]), so red lands at
        // (5, 4) and the last yellow at (10, 2).
        int[] at = { 5, 4, 6, 6, 7, 3, 3, 3, 9, 5, 2, 2, 10, 2 };
        Color[] colors = { Color.red, Color.blue, Color.green, Color.magenta, Color.cyan, new Color(1f, 1f, 0f, 1f), new Color(1f, 1f, 0f, 1f) };
        for (int b = 0; b < colors.Length; b++)
            pattern.SetPixel(at[b * 2], at[b * 2 + 1], colors[b]);
        pattern.SetPixel(1, 8, Color.white);
        // Apply uploads the set pixels before the title reads the texture.
        pattern.Apply();
        ASLBrickAnimation title = UnityEngine.Object.Instantiate(PostRoomController.Instance.titlePrefab).GetComponent<ASLBrickAnimation>();
        title.brickPositionImg = pattern;
        // One step lets the title lay out its bricks from the pattern.
        Engine.Step();

        Assert.Same(title.sixByOne, title.transform.GetChild(0));
        Assert.Same(title.smileyBrick, title.transform.GetChild(title.transform.childCount - 1));
    }

    [Fact]
    public void ResettingTheStoryFigureStopsItsWalkAndTheRisingHeartAndTakesTheNextAction()
    {
        ActorMinifig actor = Actor();
        Animator animator = actor.GetComponent<Animator>();
        // FindLove starts the heart rising, and MoveLeft then starts a walk; the reset must stop
        // both.
        actor.Act(StoryLab.FilmAction.FindLove);
        Engine.Run(1f);
        actor.Act(StoryLab.FilmAction.MoveLeft);
        Engine.Run(0.5f);

        actor.Reset();
        Engine.Run(1f);
        // The heart is back at its starting position.
        Assert.Equal(new Vector3(2f, 0f, 0f), actor.m_Heart.transform.position);
        // None of the three movement parameters is left true after the reset.
        Assert.DoesNotContain(true, new[] { "Walk", "Turn Left", "Turn Right" }.Select(k => animator.parameters[k]));
        actor.Act(StoryLab.FilmAction.Jump);
        // The trigger is recorded, so the figure accepts a new action after the reset.
        Assert.Contains("Jump", animator.triggers);
    }

    [Fact]
    public void TheStoryFigureReachesTheHeartAgainAfterItHasRisen()
    {
        ActorMinifig actor = Actor();
        actor.Act(StoryLab.FilmAction.FindLove);
        // After nine seconds the heart has risen to y = 20, checked to two decimals.
        Engine.Run(9f);
        Assert.Equal(20f, actor.m_Heart.transform.position.y, 2);

        // A second FindLove after the heart has risen must not block the figure: the Jump that
        // follows is still taken.
        actor.Act(StoryLab.FilmAction.FindLove);
        actor.Act(StoryLab.FilmAction.Jump);
        Assert.Contains("Jump", actor.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void TheStoryFigureKeepsThePropsOfTheGenreTheLabPicked()
    {
        ActorMinifig actor = Actor();
        GameObject[] props = { actor.m_Rope, actor.m_SpookyProp, actor.m_Heart };
        StoryLab lab = RoomKit.Manager<StoryLab>(actor.gameObject);
        RoomKit.Sfx();
        Engine.Step();
        int played = PlayerPrefs.GetInt("StoryLabTimesPlayed");
        // m_Genre is private and is read through reflection after each Start.
        System.Reflection.FieldInfo genre = typeof(StoryLab).GetField("m_Genre", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        // The genre is picked at random each start: six starts give each genre a fair chance.
        for (int i = 0; i < 6; i++)
        {
            // All props are shown again before each Start, so the check sees only what that Start
            // hides.
            Array.ForEach(props, p => p.SetActive(true));
            lab.SendMessage("Start");
            StoryLab.FilmGenre picked = (StoryLab.FilmGenre)genre.GetValue(lab);
            // Only the picked genre's prop stays active: the rope for Action, the spooky prop for
            // Horror, the heart for Love.
            Assert.Equal(new[] { StoryLab.FilmGenre.Action, StoryLab.FilmGenre.Horror, StoryLab.FilmGenre.Love }.Select(g => g == picked), props.Select(p => p.activeSelf));
        }
        // StoryLabTimesPlayed is put back to its value from before the six starts.
        PlayerPrefs.SetInt("StoryLabTimesPlayed", played);
    }

    [Fact]
    public void AStepThatIsNeitherABrickNorAGroupIsSkippedForTheNextOne()
    {
        TestRoom room = Room(1, 1);
        // A plain object is placed first among the bricks' children: a step that is neither a
        // brick nor a group.
        Build.Object("Marker", GameObject.Find("Bricks").transform).transform.SetSiblingIndex(0);
        Engine.Step();

        // One call skips the marker and builds the first real step, which leaves the counter at 2.
        Assert.True(room.BuildBricks(Vector3.zero));
        Assert.Equal(2, room.BuildStep);
    }

    [Fact]
    public void TheConstructionShakesAfterASingleBrickStep()
    {
        TestRoom room = Room(1, 2);
        Engine.Step();
        // The first step holds a single brick, which this call builds.
        room.BuildBricks(Vector3.zero);
        Transform brick = GameObject.Find("Bricks").transform.GetChild(0);
        float y = brick.localPosition.y;

        room.Shake();
        // StartCoroutine runs the shake up to its first yield at once, so the brick is already 0.3
        // lower with no engine step.
        Assert.Equal(y - 0.3f, brick.localPosition.y, 4);
    }

    [Fact]
    public void ARoomCompletesWithoutATouchIndicator()
    {
        TestRoom room = Room(1);
        Engine.Step();
        // The room completes with no touch indicator in the scene. 2.5 seconds let the minifig's
        // trigger fire and the camera zoom run.
        room.Completed();
        Engine.Run(2.5f);

        Assert.Contains("Completed", GameObject.Find("Minifig").GetComponent<Animator>().triggers);
        // The camera's orthographic size has zoomed to 8, checked to three decimals.
        Assert.Equal(8f, GameObject.Find("Camera").GetComponent<Camera>().orthographicSize, 3);
    }

    [Fact]
    public void ALightGoesDarkWhenItsControllerDropsToAQuarter()
    {
        Transform controller = Build.Object("LightController").transform;
        // The controller's z scale is the amount the light reads: 0.9 to begin with.
        controller.localScale = new Vector3(1f, 1f, 0.9f);
        GameObject projector = Build.Object("LightProjector");
        projector.AddComponent<Projector>().material = Build.Material(Color.white);
        lightning light = Build.Object("Lightning").AddComponent<lightning>();
        light.controllerAmount = controller;
        light.objOne = Build.Object("LightObject").transform;
        light.lightProj = projector;
        Engine.Run(0.5f);
        System.Reflection.FieldInfo timerActive = typeof(lightning).GetField("timerActive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // Steps until the private timerActive counter reads 0 before the first check.
        while ((int)timerActive.GetValue(light) != 0)
            Engine.Step();
        Assert.NotEqual(Color.black, projector.GetComponent<Projector>().material.color);

        // Dropping the z scale to 0.25 turns the projector black and shrinks the light object to
        // zero scale.
        controller.localScale = new Vector3(1f, 1f, 0.25f);
        Engine.Run(0.5f);
        Assert.Equal(Color.black, projector.GetComponent<Projector>().material.color);
        Assert.Equal(Vector3.zero, light.objOne.localScale);
    }

    [Fact]
    public void TheRaysTurnAFullCircleASecondTheWayTheyGo()
    {
        RayRotator rays = Build.Object("Rays").AddComponent<RayRotator>();
        // At 360 degrees a second, half a second turns about 180 degrees; the ranges allow for
        // frame timing.
        rays.speed = 360f;
        Engine.Run(0.5f);
        Assert.InRange(rays.transform.eulerAngles.z, 170f, 190f);
        Engine.Run(0.5f);
        Assert.InRange(rays.transform.eulerAngles.z, 350f, 370f);
    }

    [Fact]
    public void TheWeightedPickKeepsTakingEachValueOverManyPicks()
    {
        ListWeightedRandom<string> pick = new ListWeightedRandom<string>("a", "b");
        // 300 picks; the last 100 must still contain each value, so neither value drops out over
        // many picks.
        string[] picks = Enumerable.Range(0, 300).Select(i => pick.GetRandomValue()).ToArray();
        Assert.Contains("a", picks.Skip(200));
        Assert.Contains("b", picks.Skip(200));
    }

    [Fact]
    public void ThePostRoomScreensNewDotFadesInAtEachPictureRoundToTheFirst()
    {
        PostRoomController post = PostRoomController.Instance;
        // Two pictures give two paginator dots.
        post.Activate(Build.BlankSprite(), new[] { Build.BlankSprite(), Build.BlankSprite() }, true);
        Engine.Run(1f);
        // Dot 1 is reached when the brick intro animation ends, and a background click then goes
        // round to dot 0.
        foreach (int dot in new[] { 1, 0 })
        {
            if (dot == 1)
                post.BrickIntroAnimationDone();
            else
                post.ClickBackground();
            Engine.Run(0.7f);
            // Only the current dot is active. After 0.7 seconds it is partway through its fade,
            // and after another 0.5 seconds it is fully shown.
            Assert.Equal((true, false), (post.paginator[dot].gameObject.activeSelf, post.paginator[1 - dot].gameObject.activeSelf));
            Assert.InRange(post.paginator[dot].color.a, 0.1f, 0.9f);
            Engine.Run(0.5f);
            Assert.Equal(1f, post.paginator[dot].color.a);
        }
        // The post-room controller is reset so the next test finds it unchanged.
        post.Reset();
    }
}
