/*
 * Checks stored visitor profiles in two ways. ProfileTests adds two visitors in one data folder
 * through the start program, then checks the order of the users list, opening and removing a
 * profile, and the profile file rewritten after a restart. ProfileManagerTests calls the shared
 * game's profile manager directly, after emptying it in the constructor, to check look-up by the
 * three codes, duplicate registration, when the file is written and deleted, and how the users
 * list groups its rows by day.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void SeveralProfilesAreListedOldestFirstOpenedRemovedAndKeptWithTheirRoomsOverARestart()
    {
        string folder = Player.NewDataFolder();
        // Two visitors are added in one start, each with rooms stored in the profile file.
        Player.Run(folder, Visit.First(Visit.Bo) + Visit.New(Visit.Anna));
        Assert.Contains("\"result_id\":\"B-HISTORY-1\"", Visit.Profiles(folder));
        Assert.Contains("\"result_id\":\"A-GARDEN-1\"", Visit.Profiles(folder));

        // "#2" presses the second cloned user row; the removal is then confirmed and its success
        // screen left.
        string[] screens = Visit.Screens(Player.Run(folder, "press PersonalMenuButton; wait 1.5; screen; press UserRow(Clone)#2; wait 3; screen; "
            + "press RemoveUserButton; wait 1; press DeleteSuccessBackButton; wait 1; screen"));

        string[] list = { "DateText: \"12 Jun 2026\"", "UserName: \"Anna\"", "DateText: \"20 Jun 2026\"", "UserName: \"Bo\"" };
        // The expected rows are sorted by where they appear in the dump. A missing row is filtered
        // out, which shortens the sequence, so the assert passes only if all four rows are present
        // in this order.
        Assert.Equal(list, list.OrderBy(row => screens[0].IndexOf(row)).Where(row => screens[0].Contains(row)));
        Assert.Contains("MemoriesHeader: \"Bo\"", screens[1]);
        Assert.Contains("UserName: \"Anna\"", screens[2]);
        Assert.DoesNotContain("UserName: \"Bo\"", screens[2]);
        // The file is written again from the profiles read at the restart: Anna's rooms came back.
        Assert.DoesNotContain("\"Bo\"", Visit.Profiles(folder));
        Assert.Contains("\"result_id\":\"A-GARDEN-1\"", Visit.Profiles(folder));
    }
}

[Collection("game")]
public class ProfileManagerTests
{
    readonly LegoProfileManager manager = LegoProfileManager.Instance;

    public ProfileManagerTests(GameFixture game)
    {
        // Every test starts with no profiles, which also removes the profile file.
        manager.DeleteAllProfiles();
        PersonalScreenController.Instance.ActivateBar(); // as the home screen does after its intro: the users list wakes
    }

    static LegoProfile Profile(string name, string wristband, DateTime lastUpdate) => new LegoProfile(name, "XXXXXXXXX", wristband, "S6D2F8H4J", lastUpdate);

    [Fact]
    public void AProfileIsFoundByAllThreeCodesStoredOnceAndTheFileGoesWithTheLastOne()
    {
        string file = FileUtilities.GetLocalSaveLocation("Profiles.json", false);
        LegoProfile anna = Profile("Anna", "W3B8N5R1C", DateTime.Now), bo = Profile("Bo", "W9C7V2X5D", DateTime.Now);
        manager.RegisterProfile(anna);
        manager.RegisterProfile(bo);
        // Same three codes as the first profile: nothing is added, and the first object is kept
        // under its own name.
        manager.RegisterProfile(Profile("Anna again", "W3B8N5R1C", DateTime.Now));

        Assert.Equal(new[] { anna, bo }, manager.profiles);
        Assert.Same(anna, manager.GetProfile("XXXXXXXXX", "W3B8N5R1C", "S6D2F8H4J"));
        // Changing any one of the three codes finds no profile.
        Assert.Null(manager.GetProfile("T7K2M9Q4A", "W3B8N5R1C", "S6D2F8H4J"));
        Assert.Null(manager.GetProfile("XXXXXXXXX", "W3B8N5R1C", "S3G5J7K9E"));
        manager.DeleteProfile(anna);
        // Deleting one profile rewrites the file without it; deleting the last one removes the
        // file.
        Assert.DoesNotContain("Anna", File.ReadAllText(file));
        manager.DeleteProfile(bo);
        Assert.Empty(manager.profiles);
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void TheUsersListHasOneDateRowForEachDay()
    {
        // Added straight to the list, with no registration and no file written.
        manager.profiles.AddRange(new[] {
            Profile("Late", "W1", new DateTime(2026, 6, 12, 23, 59, 0)), Profile("Next day", "W2", new DateTime(2026, 6, 13, 0, 1, 0)),
            Profile("Early", "W3", new DateTime(2026, 6, 12, 9, 0, 0)) });
        UserScreenController users = SceneManager.GetSceneByName("SC_PersonalScreen").GetRootGameObjects()
            .SelectMany(r => r.GetComponentsInChildren<UserScreenController>(true)).Single();
        users.UpdateUsers();
        // One step so that the rebuilt rows are in place before they are read.
        Engine.Step();

        // Rows are grouped by calendar day and sorted by time within a day: 09:00 and 23:59 share
        // one date row with 09:00 first, and 00:01 the next day starts a new date row.
        Assert.Equal(new[] { "12 Jun 2026", "Early", "Late", "13 Jun 2026", "Next day" },
            users.userParent.Cast<Transform>().Where(t => t.name != "Header").Select(t => t.GetComponentInChildren<Text>().text));
        // Emptied and rebuilt so that no rows made here remain for the next test.
        manager.profiles.Clear();
        users.UpdateUsers();
    }
}
