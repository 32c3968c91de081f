/*
 * Declares the contract for one file owned by a LegoRoomData parent. The file carries its kind,
 * ID, expiry, experience name, URL, and download state held in a UnityWebRequest with a read-only
 * progress value. It loads from a profile or remotely, and saves locally, to the gallery or as a
 * JSON reference. It can also be deleted or unloaded.
 */
using System;
using UnityEngine.Networking;

public interface ILegoRoomDataFile
{
    LegoRoomData           Parent            { get; set; }

    LegoRoomDataFileTypes   Type              { get; set; }
    string                  FileID            { get; set; }
    DateTime                ExpireDate        { get; set; }
    string                  ExperienceName    { get; set; }
    string                  URL               { get; set; }
	bool                    IsDownloaded      { get; set; }
    UnityWebRequest         DownloadTask      { get; set; }
    float                   LoadProgress      { get; }

    void LoadLocal(LegoProfile profile);
    void LoadRemote(Action OnComplete);
    void SaveLocal(LegoProfile profile, Action onComplete);
    void SaveReference(LitJson.JsonWriter writer);
    void SaveToGallery();
    void Delete();
    void Unload();
}
