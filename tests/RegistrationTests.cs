using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Player commands of the personal menu, shared by its tests (codes from stubs/VisitorServer/visitors.json).</summary>
static class Visit
{
    public const string Anna = "W3B8N5R1C S6D2F8H4J", Bo = "W9C7V2X5D S3G5J7K9E", Clara = "W2H4U6I8F S8M6N4B2G";

    /// <summary>From the start: leave the intro and open the first visitor's code entry.</summary>
    public const string Instructions = "press ExitIntroButton; wait 4; press PersonalMenuButton; wait 1.5; press InstructionsStartButton; wait 1; ";

    /// <summary>One code typed into a code field.</summary>
    public static string Code(string field, string code) => $"down {field}; type {field} {code}; wait 1; ";

    /// <summary>The wristband and six-brick codes typed into the fields of the code entry First or New.</summary>
    public static string Codes(string entry, string codes)
    {
        string[] c = codes.Split(' ');
        return Code(entry + "WristbandCode", c[0]) + Code(entry + "BrickCode", c[1]);
    }

    /// <summary>A first visitor registered from the start; ends on the users list.</summary>
    public static string First(string codes) => Instructions + Codes("First", codes) + "press FirstRegisterButton; wait 6; ";

    /// <summary>Another visitor added from the users list; ends 4 s after the register press.</summary>
    public static string New(string codes) => "press AddUserButton; wait 1; " + Codes("New", codes) + "press NewRegisterButton; wait 4; ";

    /// <summary>From a restart: the users list, then the memories screen of the first visitor listed.</summary>
    public const string OpenFirstUser = "press PersonalMenuButton; wait 1.5; press UserRow(Clone); wait 3; ";

    /// <summary>The printed screens of a run, in order (each begins with the loading scene).</summary>
    public static string[] Screens(string output) => output.Split("== SC_LoadScreen ==").Skip(1).ToArray();

    public static string Profiles(string folder) => File.ReadAllText(Path.Combine(folder, "RENVALIO", "Profiles.json"));
}

public class RegistrationTests
{
    [Fact]
    public void AKnownVisitorBecomesAStoredProfileAndTheUsersListShowsThem()
    {
        string folder = Player.NewDataFolder();
        string[] screens = Visit.Screens(Player.Run(folder, Visit.Instructions + "screen; " + Visit.Codes("First", Visit.Anna)
            + "screen; press FirstRegisterButton; wait 3; screen; wait 3; screen"));

        Assert.Contains("FirstRegisterNotReadyText: \"Enter two codes\"", screens[0]);
        Assert.Contains("FirstRegisterButtonText: \"Access memories\"", screens[1]);
        Assert.Contains("FirstRegistrationCardText: \"Welcome! Your memories are ready.\"", screens[2]);
        Assert.Contains("DateText: \"12 Jun 2026\"", screens[3]);
        Assert.Contains("UserName: \"Anna\"", screens[3]);
        Assert.Contains("\"NAME\":\"Anna\",\"PIN_ORDER\":\"XXXXXXXXX\",\"PIN_VISITOR\":\"W3B8N5R1C\"", Visit.Profiles(folder));
    }

    [Fact]
    public void UnknownCodesAndAVisitorAlreadyStoredGetTheFailureCard()
    {
        string folder = Player.NewDataFolder();
        string output = Player.Run(folder, Visit.First(Visit.Anna) + Visit.New("AAAAAAAAA BBBBBBBBB")
            + "screen; press NewBackFromFailureButton; wait 1.5; screen; " + Visit.Codes("New", Visit.Anna) + "press NewRegisterButton; wait 4; screen");
        string[] screens = Visit.Screens(output);

        Assert.Contains("NewRegistrationCardText: \"Sorry, we could not find those codes.\"", screens[0]);
        Assert.DoesNotContain("NewRegistrationCard", screens[1]);
        Assert.Contains("NewWristbandCode: [input: XXXXXXXXX]", screens[1]);
        // The server knew Anna the second time too, and the game refused her.
        Assert.Equal(2, output.Split("\"VisitorName\":\"Anna\"").Length - 1);
        Assert.Contains("NewRegistrationCardText: \"Sorry, we could not find those codes.\"", screens[2]);
        Assert.Single(Visit.Profiles(folder).Split("\"NAME\"").Skip(1));
    }

    [Fact]
    public void TheTicketRowUnfoldsSoTheTicketCodeRegistersAVisitorInBothEntries()
    {
        string folder = Player.NewDataFolder();
        string Ticket(string entry, string ticket, string field, string code) => $"press {entry}ShowTicketButton; wait 1; "
            + Visit.Code(entry + "TicketCode", ticket) + Visit.Code(entry + field, code) + $"press {entry}RegisterButton; ";
        Player.Run(folder, Visit.Instructions + Ticket("First", "T1P4L6Z8B", "WristbandCode", "W9C7V2X5D") + "wait 6; press AddUserButton; wait 1; "
            + Ticket("New", "T7K2M9Q4A", "BrickCode", "S6D2F8H4J") + "wait 4");
        string profiles = Visit.Profiles(folder);

        Assert.Contains("\"NAME\":\"Bo\",\"PIN_ORDER\":\"T1P4L6Z8B\",\"PIN_VISITOR\":\"W9C7V2X5D\"", profiles);
        Assert.Contains("\"NAME\":\"Anna\",\"PIN_ORDER\":\"T7K2M9Q4A\"", profiles);
    }
}

[Collection("game")]
public class RegistrationInputTests
{
    public RegistrationInputTests(GameFixture game) { }

    [Fact]
    public void ACodeCountsAtNineCharactersThatAreNotThePlaceholder()
    {
        RegistrationController entry = SceneManager.GetSceneByName("SC_PersonalScreen").GetRootGameObjects()
            .SelectMany(r => r.GetComponentsInChildren<RegistrationController>(true)).First(c => c.name == "NewRegistration");
        RegistrationInput[] fields = entry.GetComponentsInChildren<RegistrationInput>(true);
        string Enter(int field, string code)
        {
            fields[field].GetComponent<RegistrationInputFormatter>().rawInput = code;
            fields[field].CheckValidity(entry);
            return entry.notCompleteText.text;
        }

        Assert.Equal("Enter one more code", Enter(0, "W3B8N5R1C"));
        Assert.Equal("Enter one more code", Enter(1, "S6D2F8H4"));
        Assert.Equal("Enter one more code", Enter(2, "XXXXXXXXX"));
        Assert.Equal("Access memories", Enter(2, "T7K2M9Q4A"));
        Assert.Equal("Enter one more code", Enter(0, "XXXXXXXXX"));
        entry.ResetScreen();
    }

    [Fact]
    public void ACodeThatArrivesInSeveralChangesInOneFrameIsTakenWhole()
    {
        RegistrationController entry = SceneManager.GetSceneByName("SC_PersonalScreen").GetRootGameObjects()
            .SelectMany(r => r.GetComponentsInChildren<RegistrationController>(true)).First(c => c.name == "FirstRegistration");
        InputField field = entry.GetComponentsInChildren<InputField>(true).First(f => f.name == "FirstWristbandCode");
        Engine.Step();

        // A pasted code, or a keyboard that hands over several characters at once.
        field.text = "W3B8";
        field.text = "W3B8N5R1C";
        Assert.Equal("W3B8N5R1C", field.GetComponent<RegistrationInputFormatter>().rawInput);
        Assert.Equal("Enter one more code", entry.notCompleteText.text);
        entry.ResetScreen();
    }
}
