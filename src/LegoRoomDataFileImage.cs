/*
 * An image that belongs to a room and moves between the server, local storage, the device gallery
 * and a saved JSON reference. LoadRemote fetches a sprite by URL and keeps the in-flight request
 * so LoadProgress can report on it. SaveLocal writes the sprite as a PNG under a name built from
 * the profile, and LoadLocal reads that PNG back into a reused texture. Unload frees the texture
 * and sprite but keeps the name and URL, so the image can be loaded again later.
 */
using System;
using System.IO;
using DG.Tweening;
using UnityEngine.Networking;
using LitJson;
using UnityEngine;

/* Room data file holding an image, loaded from the server or from local storage
 */
public class LegoRoomDataFileImage : ILegoRoomDataFile
{

    private string localName;
    private Texture2D tex;
    public Sprite image;
    byte[] pngData;
    public LegoRoomDataFileImage(LegoProfile profile, string fileID, string url, LegoRoomDataFileTypes imageType, string experienceName)
    {
        Type = imageType;
        URL = url;
        ExperienceName = experienceName;
        FileID = fileID;
        IsDownloaded = false;
        // The name joins the profile's three pin fields, the experience name and the enum name;
        // for example, pins "A", "1" and "B" with experience "Room" and type IMAGE give
        // "A1BRoom_IMAGE.png".
        localName = profile.pinBrick + profile.pinOrder + profile.pinVisitor + ExperienceName + "_" + Type + ".png";
    }

    /// <summary>
    /// Used when rebuilding from a saved reference; the factory sets URL and IsDownloaded
    /// afterwards.
    /// </summary>
    public LegoRoomDataFileImage(LegoRoomDataFileTypes imageType, string localName) {
        Type = imageType;
        this.localName = localName;
    }


    public LegoRoomData Parent
    {
        get;
        set;
    }

    public LegoRoomDataFileTypes Type
    {
        get;
        set;
    }
    public string FileID
    {
        get;
        set;
    }
    public DateTime ExpireDate
    {
        get;
        set;
    }

    public string ExperienceName
    {
        get; set;
    }

    public string URL
    {
        get;
        set;
    }

    public bool IsDownloaded
    {
        get;
        set;
    }

    public float LoadProgress
    {
        get
        {
            // Reports full progress once the image is marked downloaded or when there is no
            // request to poll.
            if (this.IsDownloaded || this.DownloadTask == null)
            {
                return 1.0f;
            } else
            {
                try
                {
                    return this.DownloadTask.downloadProgress;
                } catch ( Exception e)
                {
                    // If reading the request throws, the request is dropped and 0 is reported
                    // once; the next read finds no request and reports 1.0.
                    this.DownloadTask = null;
                    return 0;
                }
            }
        }
    }
    // Saves local image file to the appropriate location.
    public void SaveLocal(LegoProfile profile, Action onComplete)
    {
        string fileName = profile.GetProfileFilePath(this);
        string localPath = FileUtilities.GetLocalSaveLocation(localName, false);
       
        // Needs a loaded sprite; the PNG is written synchronously before onComplete runs.
        File.WriteAllBytes(localPath, image.texture.EncodeToPNG());
        onComplete();
    }

    public void SaveToGallery()
    {
        // The sprite takes the local name before its texture is saved to the gallery as a JPG.
        image.name = localName;
        Debug.Log("image name: " + image.name);
        UnityUtilities.CaptureAndSaveInstance.SaveTextureToGallery(image.texture, ImageType.JPG);
    }
    public void SaveReference(JsonWriter writer)
    {
        writer.WritePropertyName("type");
        writer.Write(Type.ToString());
        writer.WritePropertyName("local_name");
        writer.Write(localName);
        writer.WritePropertyName("url");
        writer.Write(URL);
        writer.WritePropertyName("is_loaded");
        writer.Write(IsDownloaded);
    }

    ///Deletes saved image file
    public void Delete()
    {
        // A null or empty name means there is no file path to delete, so the method returns
        // without touching storage.
        if (string.IsNullOrEmpty(localName)) {
            return;
        }
        var file = FileUtilities.GetLocalSaveLocation(localName, false);
        File.Delete(file);
    }

    // Loads sprite from UnityWebRequest response
    public void LoadRemote(Action OnComplete)
    {
        LegoAPI.Instance.LoadSprite(URL, (request) =>
        {
            // The request is stored as soon as it starts, so LoadProgress can poll it while the
            // download runs.
            DownloadTask = request;
        }, (sprite) =>
        {
            image = sprite;
            image.name = Type.ToString();
            // Clearing the request makes LoadProgress report 1.0 from now on.
            DownloadTask = null;
            OnComplete();
        });
    }

    // Loads an image file from the saved location and stores it as a sprite. 
    public void LoadLocal(LegoProfile profile)
    {
        // If no saved file exists, the method returns and the current image is left unchanged.
        if (!FileUtilities.IsFileSaved(localName, false))
        {
            return;
        }

        string localPath = FileUtilities.GetLocalSaveLocation(localName, false);

        pngData = File.ReadAllBytes(localPath);
        // After Unload destroys the texture, Unity compares it equal to null, so a fresh one is
        // made here. The 1×1 size is resized by LoadImage.
        if (tex == null)
        {
            tex = new Texture2D(1, 1);
        }
        tex.LoadImage(pngData);
        image = UnityUtilities.CreateSpriteFromTex2D(tex);
    }

    /// Clears out image data, leaving URI data only
    public void Unload()
    {
        pngData = null;
        image = null;
        UnityEngine.Object.Destroy(tex);
        // Unused assets are released after the texture is destroyed, so the memory can actually be
        // reclaimed.
        Resources.UnloadUnusedAssets();
    }

    public UnityWebRequest DownloadTask
    {
        get; set;
    }
}
