/*
 * Covers a visitor's memories at two levels. GalleryTests drives the start program through the
 * Visit helpers: the memories are downloaded to the Gallery folder, with a pause and resume, and
 * the profile file records which file ids were saved, so a later visit finds nothing new.
 * MemoryFileTests runs inside the shared in-process game and calls the room data file classes
 * directly. Fetch asks the API singleton for chosen result ids and steps the engine until the
 * completion callback fires, and File picks one file of a type from the fetched rooms; each test
 * then saves, unloads, loads, copies to the gallery or deletes that file. Because the game and its
 * data folder are shared, tests count gallery files before and after instead of expecting an empty
 * folder, and they remove what they write to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = MediaPlayerCtrl.MEDIAPLAYER_STATE;

public class GalleryTests
{
    [Fact]
    public void AVisitorsImagesAndVideosAreSavedToTheGalleryWithPauseAndNothingIsNewAfterwards()
    {
        string folder = Player.NewDataFolder();
        // The visitor's memories are opened, the download is started, paused after 1.3 seconds,
        // resumed and given 8 seconds to finish, and then the memories are opened again; each step
        // is followed by a dump.
        string[] screens = Visit.Screens(Player.Run(folder, Visit.First(Visit.Anna) + "press UserRow(Clone); wait 3; screen; "
            + "press StartDownloadButton; wait 1.3; press PauseDownloadButton; wait 1; screen; press PauseDownloadButton; wait 8; screen; "
            + "press DownloadDoneButton; wait 1.5; press UserRow(Clone); wait 3; screen"));

        Assert.Contains("ImagesToDownloadText: \"You have 5 memories ready to download.\"", screens[0]);
        // Pausing 1.3 seconds in leaves the download on file 3 of 5 and turns the pause button's
        // label into "Resume".
        Assert.Contains("DownloadingText: \"Downloading 3 of 5", screens[1]);
        Assert.Contains("PauseDownloadText: \"Resume\"", screens[1]);
        Assert.Contains("MemoriesPhase4Text: \"Your memories are saved in your gallery.\"", screens[2]);
        Assert.Contains("\"All your memories are already in your gallery.\"", screens[3]);
        // The names are sorted so the order of saving does not matter. Four images and one video
        // get numbered gallery names.
        string gallery = string.Join(" ", Directory.GetFiles(Path.Combine(folder, "Gallery")).Select(Path.GetFileName).OrderBy(f => f));
        Assert.Equal("IMG_0001.png IMG_0002.png IMG_0003.png IMG_0004.png VID_0001.mp4", gallery);
        // Each downloaded entry is the result id, an underscore and the file's index within that
        // result, and the entries are joined by semicolons.
        Assert.Contains("\"DOWNLOADED_FILES\":\"A-ROBOLAB-1_0;A-ROBOLAB-1_2;A-MINIFIG-1_0;A-TESTLAB-1_0;A-GARDEN-1_0\"", Visit.Profiles(folder));

        // A restart still finds nothing new, and download-again offers all five memories again.
        screens = Visit.Screens(Player.Run(folder, Visit.OpenFirstUser + "screen; press DownloadAgainButton; wait 3; screen"));
        Assert.Contains("\"All your memories are already in your gallery.\"", screens[0]);
        Assert.Contains("\"You have 5 memories ready to download.\"", screens[1]);
    }

    [Fact]
    public void AVisitorWithoutMemoriesIsToldSoAlsoAfterARestart()
    {
        string folder = Player.NewDataFolder();
        Player.Run(folder, Visit.First(Visit.Clara));
        string output = Player.Run(folder, Visit.OpenFirstUser + "screen");
        Assert.Contains("MemoriesPhase2NoMemoriesText: \"There are no memories for this visitor yet.\"", Player.LastScreen(output));
    }
}

[Collection("game")]
public class MemoryFileTests
{
    readonly GameFixture game;
    /// <summary>
    /// Static and shared by every test. Fetch sends its three codes, and the local file names and
    /// PlayerPrefs keys below are built from them.
    /// </summary>
    static readonly LegoProfile Anna = new LegoProfile("Anna", "T7K2M9Q4A", "W3B8N5R1C", "S6D2F8H4J", DateTime.Now);

    public MemoryFileTests(GameFixture game)
    {
        this.game = game;
        PersonalScreenController.Instance.ActivateBar(); // as the home screen does after its intro: the memories screen wakes
    }

    /// <summary>Anna's results of these ids, fetched by id, each file loaded from the server.</summary>
    static LegoRoomLoadOperation Fetch(params string[] resultIds)
    {
        // The completion callback sets this flag. The loop steps the engine at most 500 frames,
        // and the assert fails the test instead of letting it hang.
        bool done = false;
        // The per-file callback is ignored here; only the end of the whole fetch matters.
        LegoRoomLoadOperation op = new LegoRoomLoadOperation(p => done = true, f => { }, Anna.pinOrder, Anna.pinVisitor, Anna.pinBrick);
        LegoAPI.Instance.SendActivitiesMessage(op, resultIds);
        for (int i = 0; i < 500 && !done; i++)
            Engine.Step();
        Assert.True(done, "the fetch did not complete");
        return op;
    }

    static T File<T>(LegoRoomLoadOperation op, LegoRoomDataFileTypes type) where T : ILegoRoomDataFile
    {
        // First throws when no fetched file has that type, so a missing file fails the test at
        // this point.
        return op.roomList.SelectMany(r => r.files).OfType<T>().First(f => f.Type == type);
    }

    static int InGallery(string pattern)
    {
        string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
        // Zero when the gallery folder has never been made, so before and after counts also work
        // in a fresh data folder.
        return Directory.Exists(gallery) ? Directory.GetFiles(gallery, pattern).Length : 0;
    }

    [Fact]
    public void FetchingByResultIdLoadsTheFilesOfOnlyThoseResults()
    {
        LegoRoomLoadOperation op = Fetch("A-ROBOLAB-1", "A-MINIFIG-1");

        // The rooms come back in the order the ids were asked for, one room per id.
        Assert.Equal(new[] { "A-ROBOLAB-1", "A-MINIFIG-1" }, op.roomList.Select(r => r.resultId));
        // The two results hold seven files between them.
        Assert.Equal(7, op.roomList.Sum(r => r.files.Count));
        Assert.NotNull(File<LegoRoomDataFileImage>(op, LegoRoomDataFileTypes.THUMBNAIL).image);
        Assert.StartsWith("<?xml", File<LegoRoomDataFileText>(op, LegoRoomDataFileTypes.BRICK_DATA).textData);
    }

    [Fact]
    public void AnImageFileIsSavedUnloadedLoadedPutInTheGalleryAndDeleted()
    {
        LegoRoomDataFileImage image = File<LegoRoomDataFileImage>(Fetch("A-ROBOLAB-1"), LegoRoomDataFileTypes.IMAGE);
        // The expected local name is the profile's fourth, second and third constructor codes in
        // that order, followed by the room key and the file type.
        string local = FileUtilities.GetLocalSaveLocation("S6D2F8H4JT7K2M9Q4AW3B8N5R1CRoboLab_IMAGE.png", false);
        bool saved = false;
        // No engine step is made before the assert, so for an image the callback has already run
        // when SaveLocal returns; the video test below has to wait.
        image.SaveLocal(Anna, () => saved = true);
        Assert.True(saved && System.IO.File.Exists(local));

        // Unload drops the texture, and LoadLocal must read it back from the file just saved.
        image.Unload();
        Assert.Null(image.image);
        image.LoadLocal(Anna);
        // Checking the width shows that a real texture was read back from the file.
        Assert.Equal(4, image.image.texture.width);
        int before = InGallery("IMG_*.png");
        image.SaveToGallery();
        Assert.Equal(before + 1, InGallery("IMG_*.png"));
        image.Delete();
        Assert.False(System.IO.File.Exists(local));
    }

    [Fact]
    public void AVideoFileIsPutInTheGalleryDeletedAndSavedAgain()
    {
        LegoRoomDataFileVideo video = File<LegoRoomDataFileVideo>(Fetch("A-ROBOLAB-1"), LegoRoomDataFileTypes.VIDEO);
        // The local function scans again on each call. SingleOrDefault gives null once the file is
        // deleted and throws if two copies exist.
        string Local() => Directory.GetFiles(FileUtilities.GetLocalLocation(), "*RoboLab_MOVIE_*.mp4").SingleOrDefault();
        // The fetch already left the clip on disk, at the size the server sends.
        Assert.Equal(296, new FileInfo(Local()).Length);

        int before = InGallery("VID_*.mp4");
        video.SaveToGallery();
        Assert.Equal(before + 1, InGallery("VID_*.mp4"));
        video.Delete();
        Assert.Null(Local());
        bool saved = false;
        video.SaveLocal(Anna, () => saved = true);
        // Unlike the image, the video's SaveLocal finishes later, so the game runs for 0.2 seconds
        // before the check.
        game.Do("wait 0.2");
        Assert.True(saved && Local() != null);
        // Deleted again so that the next scan for this pattern, in this or another test, finds
        // nothing left over.
        video.Delete();
    }

    [Fact]
    public void ABrickDataFileKeepsItsTextInThePlayerPrefs()
    {
        LegoRoomDataFileText text = File<LegoRoomDataFileText>(Fetch("A-MINIFIG-1"), LegoRoomDataFileTypes.BRICK_DATA);
        string brickData = text.textData;
        bool saved = false;
        text.SaveLocal(Anna, () => saved = true);
        Assert.True(saved);
        // Brick data goes to PlayerPrefs, not to a file, under a key built from the profile's
        // index, the model's room and the file type.
        Assert.Equal(brickData, PlayerPrefs.GetString("LHOUSE_PROFILE_0_Model_MinifigCreator_BRICK_DATA"));

        text.Unload();
        Assert.Null(text.textData);
        text.LoadLocal(Anna);
        Assert.Equal(brickData, text.textData);
        // PlayerPrefs outlive the test in the shared game, so the key is removed.
        PlayerPrefs.DeleteKey("LHOUSE_PROFILE_0_Model_MinifigCreator_BRICK_DATA");
    }

    [Fact]
    public void ADownloadWhoseFilesAreAllInTheGalleryCompletesAtOnce()
    {
        // A profile with its own order code, registered for this test only and deleted again
        // below.
        LegoProfile anna = new LegoProfile("Anna", "XXXXXXXXX", "W3B8N5R1C", "S6D2F8H4J", DateTime.Now);
        // All five ids are already marked as downloaded, so updating images and videos finds
        // nothing to fetch.
        anna.downloadedFiles.AddRange(new[] { "A-ROBOLAB-1_0", "A-ROBOLAB-1_2", "A-MINIFIG-1_0", "A-TESTLAB-1_0", "A-GARDEN-1_0" });
        LegoProfileManager.Instance.RegisterProfile(anna);
        LegoProfile completed = null;
        int files = 0;
        LegoRoomLoadOperation op = new LegoRoomLoadOperation(p => completed = p, f => files++, anna.pinOrder, anna.pinVisitor, anna.pinBrick);
        anna.UpdateRoomData(op, LegoRoomDataFileTypes.IMAGE, LegoRoomDataFileTypes.VIDEO);
        game.Do("wait 0.5");
        LegoProfileManager.Instance.DeleteProfile(anna);

        Assert.Same(anna, completed);
        // No file is still pending and no per-file callback has fired, so both counts add up to
        // zero.
        Assert.Equal(0, op.filesToLoad + files);
    }

    [Fact]
    public void AVideoWhoseDownloadFailsStillReportsItsEnd()
    {
        // Nothing listens on port 1 of this machine: the request ends in a network error.
        LegoRoomDataFileVideo video = new LegoRoomDataFileVideo(Anna, "A-ROBOLAB-1_9", "http://127.0.0.1:1/robolab_clip.mp4", LegoRoomDataFileTypes.VIDEO, "RoboLab", 9);
        bool done = false;
        // The done callback must run on failure too; otherwise a download waiting for this video
        // would never end.
        video.LoadRemote(() => done = true);
        game.Do("wait 1");
        Assert.True(done);
    }

    [Fact]
    public void AReplyThatIsNotJsonReachesBothLookUpsAsAFailure()
    {
        // An error page in place of the server's reply, for both look-ups.
        string page = Path.Combine(game.DataFolder, "error.html");
        System.IO.File.WriteAllText(page, "<html><body>502 Bad Gateway</body></html>");
        IDictionary<string, string> endpoints = UnityUtilities.LegoAppConfig.Endpoints;
        // A copy of every endpoint, so the finally block can put them back for the other tests in
        // the shared game.
        Dictionary<string, string> saved = new Dictionary<string, string>(endpoints);
        // Both look-ups point at the local HTML file through a file URI. The request succeeds, but
        // the body cannot be parsed as JSON.
        endpoints["getactivitiesbyid"] = endpoints["getallactivitiesforvisitor"] = new Uri(page).AbsoluteUri;
        List<LegoProfile> answers = new List<LegoProfile>();
        try
        {
            LegoAPI.Instance.SendActivitiesMessage(new LegoRoomLoadOperation(answers.Add, f => { }, Anna.pinOrder, Anna.pinVisitor, Anna.pinBrick), new[] { "A-ROBOLAB-1" });
            game.Do("wait 0.5");
            // The all-activities look-up is sent with no per-file callback.
            LegoAPI.Instance.SendAllActivitiesMessage(new LegoRoomLoadOperation(answers.Add, null, Anna.pinOrder, Anna.pinVisitor, Anna.pinBrick));
            game.Do("wait 0.5");
        }
        finally
        {
            foreach (KeyValuePair<string, string> e in saved)
                endpoints[e.Key] = e.Value;
        }
        // Each look-up reports exactly once, with a null profile as its failure.
        Assert.Equal(new LegoProfile[] { null, null }, answers);
        // No request coroutine is left running after the two failures.
        Assert.Null(LegoAPI.CurrentRoutine);
    }

    /// <summary>As the old memories screen did: the video of RoboLab opened in the full-screen view.</summary>
    FullscreenMemory OpenVideo()
    {
        // One room, RoboLab, whose files include exactly one video.
        LegoRoomData room = Fetch("A-ROBOLAB-1").roomList[0];
        LegoRoomDataFileVideo video = room.files.OfType<LegoRoomDataFileVideo>().Single();
        FullscreenMemory view = SceneManager.GetSceneByName("SC_PersonalScreen").GetRootGameObjects()
            .SelectMany(r => r.GetComponentsInChildren<FullscreenMemory>(true)).Single();
        // Both fields are set to the video, just as the memories screen records the item it has
        // opened.
        MemoriesScreenController.Instance.openLargeImage = MemoriesScreenController.Instance.largeObject = video;
        // The room is resolved first because the view takes its colours and header from it.
        room.FindAssociatedRoom();
        view.SetColorScheme(room);
        video.LoadToDestination(view.m_MediaPlayer);
        view.gameObject.SetActive(true);
        // Recorded triggers are cleared so that later asserts see only those caused by the test's
        // presses.
        view.GetComponent<Animator>().triggers.Clear();
        game.Do("wait 0.5");
        return view;
    }

    [Fact]
    public void TheFullScreenViewDropsAndRaisesItsMenuShowsTheSaveDialogAndClosesUnloadingTheVideo()
    {
        FullscreenMemory view = OpenVideo();
        Assert.Equal("Robo Lab", view.header.text);
        Assert.Equal(State.READY, view.m_MediaPlayer.State);

        // Three toggle presses give only "drop" and "up": the press made with no wait after the
        // first adds no trigger. The save button then shows the dialog.
        game.Do("press FullscreenToggleMenuButton; press FullscreenToggleMenuButton; wait 0.8; press FullscreenToggleMenuButton; wait 0.8; press FullscreenSaveButton; wait 0.6");
        Assert.Equal(new[] { "drop", "up" }, view.GetComponent<Animator>().triggers);
        // The dialog box's alpha of 1 means it is fully shown.
        Assert.Equal(1f, view.m_DialoxBox.alpha);
        Assert.Equal("Saved to your gallery!", view.m_DialogText.text);

        // After 2.5 seconds the dialog has faded out. Closing fires "outro", hides the view and
        // unloads the player back to NOT_READY.
        game.Do("wait 2.5; press FullscreenCloseButton; wait 0.6");
        Assert.Equal(0f, view.m_DialoxBox.alpha);
        Assert.Equal("outro", view.GetComponent<Animator>().triggers.Last());
        Assert.False(view.gameObject.activeSelf);
        Assert.Equal(State.NOT_READY, view.m_MediaPlayer.State);
    }

    [Fact]
    public void TheFullScreenVideoPausesPlaysAndReplaysFromItsButtons()
    {
        FullscreenMemory view = OpenVideo();
        MediaPlayerCtrl player = view.m_MediaPlayer;
        // The names of the visible transport buttons, joined by spaces; an empty string when all
        // three are hidden.
        string Shown() => string.Join(" ", new[] { view.m_PlayButton, view.m_PauseButton, view.m_ReplayButton }.Where(b => b.activeSelf).Select(b => b.name));

        view.Play();
        game.Do("wait 0.2");
        // State and visible buttons are compared as one tuple, so a failure shows both.
        Assert.Equal((State.PLAYING, "FullscreenPauseButton"), (player.State, Shown()));
        game.Do("press FullscreenPauseButton; wait 0.2");
        Assert.Equal((State.PAUSED, "FullscreenPlayButton"), (player.State, Shown()));
        // 3.2 seconds of playback reach the clip's end, where only the replay button is shown.
        game.Do("press FullscreenPlayButton; wait 3.2");
        Assert.Equal((State.END, "FullscreenReplayButton"), (player.State, Shown()));
        // Playing through drops the menu once and never raises it.
        Assert.Equal(new[] { "drop" }, view.GetComponent<Animator>().triggers);
        game.Do("press FullscreenReplayButton; wait 0.2");
        Assert.Equal((State.PLAYING, "FullscreenPauseButton"), (player.State, Shown()));
        game.Do("wait 2.1");
        // After about two seconds of playback, all the controls are hidden.
        Assert.Equal("", Shown());
        // Closing unloads the video before the next test opens it again.
        game.Do("press FullscreenCloseButton; wait 0.6");
    }
}
