/*
 * Holds one room's server result, its timestamps and its list of downloadable files, and writes
 * them to or reads them from JSON. Save writes a "base_data" object and a "files" array, handing
 * each file its own object to fill through SaveReference. Load reads that same shape back,
 * rebuilds each file through LegoRoomDataFile.CreateFileInstance and points each file's Parent
 * back at the new room data. The associated home-screen room is not stored in JSON; it is looked
 * up by experience name on demand.
 */
using System;
using System.Collections.Generic;
using LitJson;

//LegoRoomData holds a room's result data and files, as well as data saving/loading
public class LegoRoomData {

    public LegoRoomData ( string resultId, string experienceName, DateTime timestamp, DateTime availableTimestamp ) {
        this.resultId = resultId;
        this.experienceName = experienceName;
        this.timestamp = timestamp;
        this.availableTimestamp = availableTimestamp;
    }

    public void SetFiles ( List<ILegoRoomDataFile> files ) {
        this.files = files;

    }
    /// <summary>
    /// Looks the room up only while the field is still null, so a lookup that returns null is tried
    /// again on the next call.
    /// </summary>
    public void FindAssociatedRoom () {
        if ( associatedRoom == null ) {
            associatedRoom = HomeScreenController.Instance.GetRoomFromExperienceName ( experienceName );
        }
    }

    #region saving
    /// <summary>
    /// Writes two properties and no enclosing braces, so the caller must already have an object
    /// open on the writer.
    /// </summary>
    public void Save(JsonWriter writer)
    {
        writer.WritePropertyName("base_data");
        writer.WriteObjectStart();
        writer.WritePropertyName("result_id");
        writer.Write(resultId);
        writer.WritePropertyName("experience_name");
        writer.Write(experienceName);

        writer.WritePropertyName("timestamp");
        // Both timestamps go through DateTime.ToString and come back through DateTime.Parse in
        // Load, and both use the current culture, so the strings read back only under the same
        // culture settings.
        writer.Write(timestamp.ToString());

        writer.WritePropertyName("available_timestamp");
        writer.Write(availableTimestamp.ToString());
        writer.WriteObjectEnd();

        writer.WritePropertyName("files");
        writer.WriteArrayStart();
        // Null entries are skipped, so the saved array can be shorter than the list.
        foreach (var file in files) {
            if (file == null) {
                continue;

            }
            writer.WriteObjectStart();
            file.SaveReference(writer);
            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();

    }

    public static LegoRoomData Load(JsonData data)
    {
        JsonData baseData = data["base_data"];
        JsonData fileData = data["files"];
        // Reads the strings that Save wrote; a missing key or bad date string throws here before
        // any file is read.
        LegoRoomData loader = new LegoRoomData((string) baseData["result_id"], (string) baseData["experience_name"], DateTime.Parse((string) baseData["timestamp"]), DateTime.Parse((string) baseData["available_timestamp"]));
        for ( var i = 0; i < fileData.Count; i++) {
            var file = LegoRoomDataFile.CreateFileInstance(fileData[i]);
            // Parent is set for each loaded file so it can reach this room data.
            file.Parent = loader;
            loader.files.Add(file);
        }
        return loader;
    }
    #endregion

    public string resultId;              // Server result ID
    public string experienceName;        
    public DateTime timestamp;           // Timestamp of experience start
    public DateTime availableTimestamp;  // Timestamp for when the room data will be available on the server

    public HomeScreenRoom associatedRoom;
    public List<ILegoRoomDataFile> files = new List<ILegoRoomDataFile>();
}
