/*
 * Checks the profile and request rules against fixed examples: which files survive filtering, how
 * downloaded file ids are stored, whether a saved profile loads back with its rooms and files, how
 * the request body is built, and when a reply counts as loaded. The Room helper builds RoboLab
 * results whose files share one profile and point back at their room. The filter test and the
 * round-trip test both rely on that. Anna's update time is a fixed date rather than DateTime.Now,
 * so the round trip can compare it exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using Xunit;
using static LegoRoomDataFileTypes;

public class DataRuleTests
{
    /// <summary>
    /// Anna's order code is "XXXXXXXXX", the value the request-body test shows BuildPostJson leaves
    /// out.
    /// </summary>
    static readonly LegoProfile Anna = new LegoProfile("Anna", "XXXXXXXXX", "W3B8N5R1C", "S6D2F8H4J", new DateTime(2026, 6, 12, 16, 5, 0));

    /// <summary>A RoboLab result with files of these types, ids resultId_0, resultId_1, ...</summary>
    static LegoRoomData Room(string resultId, DateTime available, params LegoRoomDataFileTypes[] types)
    {
        // The result's timestamp is five minutes before it became available, so the round trip can
        // tell the two apart.
        LegoRoomData room = new LegoRoomData(resultId, "RoboLab", available.AddMinutes(-5), available);
        room.SetFiles(types.Select((type, i) => type == BRICK_DATA
            ? (ILegoRoomDataFile)new LegoRoomDataFileText(Anna, resultId + "_" + i, "http://media/" + i, type, "RoboLab")
            : new LegoRoomDataFileImage(Anna, resultId + "_" + i, "http://media/" + i, type, "RoboLab")).ToList());
        // Sets each file's back-reference by hand; the loaded copy in the round-trip test must get
        // the same links from Load.
        room.files.ForEach(f => f.Parent = room);
        return room;
    }

    [Fact]
    public void FilteringKeepsTheWantedTypesOfResultsTwoHoursOldThatAreNotYetDownloaded()
    {
        LegoProfile visitor = new LegoProfile("Bo", "XXXXXXXXX", "W9C7V2X5D", "S3G5J7K9E", DateTime.Now);
        visitor.downloadedFiles.Add("OLD_1");
        // OLD_0 and OLD_3 are kept: OLD_1 is already in Bo's downloaded list and OLD_2 is a
        // THUMBNAIL, outside the filter. RECENT, at 1.9 hours, is under two hours old and loses
        // its file, which leaves filesToLoad at 2.
        LegoRoomData old = Room("OLD", DateTime.Now.AddHours(-2.1), IMAGE, IMAGE, THUMBNAIL, IMAGE);
        LegoRoomData recent = Room("RECENT", DateTime.Now.AddHours(-1.9), IMAGE);
        // The null arguments show that filtering reads only typeFilter from the operation and
        // writes its count of files to load.
        LegoRoomLoadOperation op = new LegoRoomLoadOperation(null, null) { typeFilter = new[] { IMAGE, VIDEO } };

        LegoProfile.FilterRoomFiles(visitor, new List<LegoRoomData> { old, recent }, op);
        Assert.Equal(new[] { "OLD_0", "OLD_3" }, old.files.Select(f => f.FileID));
        Assert.Empty(recent.files);
        Assert.Equal(2, op.filesToLoad);
    }

    [Fact]
    public void TheDownloadedFileIdsAreKeptAsOneStringAndReadBack()
    {
        List<string> ids = new List<string> { "A-ROBOLAB-1_0", "A-ROBOLAB-1_2", "A-GARDEN-1_0" };
        Assert.Equal("A-ROBOLAB-1_0;A-ROBOLAB-1_2;A-GARDEN-1_0", LegoProfile.SerializeDownloadedFiles(ids));
        Assert.Equal(ids, LegoProfile.DeserializeDownloadedFiles("A-ROBOLAB-1_0;A-ROBOLAB-1_2;A-GARDEN-1_0"));
        // An empty list must round-trip to an empty list, not to a list holding one empty id.
        Assert.Empty(LegoProfile.DeserializeDownloadedFiles(LegoProfile.SerializeDownloadedFiles(new List<string>())));
    }

    [Fact]
    public void AStoredProfileIsReadBackWithItsRoomsAndFiles()
    {
        LegoProfile anna = new LegoProfile(Anna.name, Anna.pinOrder, Anna.pinVisitor, Anna.pinBrick, Anna.lastUpdate);
        anna.downloadedFiles.Add("A-ROBOLAB-1_0");
        LegoRoomData room = Room("A-ROBOLAB-1", new DateTime(2026, 6, 12, 10, 20, 0), IMAGE, BRICK_DATA);
        // Only the first file is flagged, so the later check proves the flag is stored per file
        // rather than per room.
        room.files[0].IsDownloaded = true;
        anna.roomData.Add(room);
        StringBuilder json = new StringBuilder();
        // Save writes through LitJson's JsonWriter into the builder, and Load reads the parsed
        // JsonData back.
        anna.Save(new JsonWriter(json));

        LegoProfile back = LegoProfile.Load(JsonMapper.ToObject(json.ToString()));
        Assert.Equal(("Anna", "XXXXXXXXX", "W3B8N5R1C", "S6D2F8H4J", Anna.lastUpdate), (back.name, back.pinOrder, back.pinVisitor, back.pinBrick, back.lastUpdate));
        Assert.Equal(anna.downloadedFiles, back.downloadedFiles);
        LegoRoomData r = back.roomData.Single();
        Assert.Equal(("A-ROBOLAB-1", "RoboLab", room.timestamp, room.availableTimestamp), (r.resultId, r.experienceName, r.timestamp, r.availableTimestamp));
        Assert.Equal(new[] { (IMAGE, "http://media/0", true), (BRICK_DATA, "http://media/1", false) }, r.files.Select(f => (f.Type, f.URL, f.IsDownloaded)));
        Assert.All(r.files, f => Assert.Same(r, f.Parent));
    }

    [Fact]
    public void TheRequestBodyNamesTheTwoCodesGivenAndTheResultIds()
    {
        // A code equal to "XXXXXXXXX" is left out, keys keep the order pinOrder, pinVisitor,
        // pinVisitor6Brick, and a null id list adds no resultIds key.
        Assert.Equal("{\"pinVisitor\":\"W3B8N5R1C\",\"pinVisitor6Brick\":\"S6D2F8H4J\"}", LegoAPI.BuildPostJson("XXXXXXXXX", "W3B8N5R1C", "S6D2F8H4J", null));
        Assert.Equal("{\"pinOrder\":\"T7K2M9Q4A\",\"pinVisitor6Brick\":\"S6D2F8H4J\"}", LegoAPI.BuildPostJson("T7K2M9Q4A", "XXXXXXXXX", "S6D2F8H4J", null));
        Assert.Equal("{\"pinOrder\":\"T7K2M9Q4A\",\"pinVisitor\":\"W3B8N5R1C\",\"resultIds\":[\"A-ROBOLAB-1\",\"A-GARDEN-1\"]}",
            LegoAPI.BuildPostJson("T7K2M9Q4A", "W3B8N5R1C", "XXXXXXXXX", new[] { "A-ROBOLAB-1", "A-GARDEN-1" }));
    }

    [Fact]
    public void AReplyIsLoadedUnlessItIsMissingOrNamesAnError()
    {
        // A missing reply and one carrying errorMessage both fail; any other JSON, even an empty
        // array, counts as loaded.
        Assert.False(LegoAPI.IsSuccesfullyLoaded(null));
        Assert.False(LegoAPI.IsSuccesfullyLoaded(JsonMapper.ToObject("{\"errorMessage\":\"No visitor matches the given codes.\"}")));
        Assert.True(LegoAPI.IsSuccesfullyLoaded(JsonMapper.ToObject("{\"VisitorName\":\"Anna\"}")));
        Assert.True(LegoAPI.IsSuccesfullyLoaded(JsonMapper.ToObject("[]")));
    }
}
