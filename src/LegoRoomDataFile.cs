/*
 * Builds room data file objects from one of two sources: the fields of a server listing, or a JSON
 * reference written earlier by a file's SaveReference. Both routes map a type to the image, video
 * or text file class. Several types share one class: both thumbnail kinds and both decorated kinds
 * become image files, and both video kinds become video files. Server-side type names are fixed
 * strings, while saved references hold the enum name itself.
 */
using System;
using DG.Tweening;
using UnityEngine.Networking;
using LitJson;

public class LegoRoomDataFile{

   public static ILegoRoomDataFile CreateFileInstance(LegoProfile profile, string fileID, string fileType, string url, string expireDate, string experienceName, int fileCount)
   {
       ILegoRoomDataFile file = null;
       // An unknown server type name falls to the default branch and returns null, with no expiry
       // date set.
       switch (fileType)
       {
           case "Image":
               file = new LegoRoomDataFileImage(profile, fileID, url, LegoRoomDataFileTypes.IMAGE, experienceName);
               break;
           case "Video":
               // Only the video files are given the file count.
               file = new LegoRoomDataFileVideo(profile, fileID, url, LegoRoomDataFileTypes.VIDEO, experienceName, fileCount);
               break;
           case "Thumbnail":
               file = new LegoRoomDataFileImage(profile, fileID, url, LegoRoomDataFileTypes.THUMBNAIL, experienceName);
               break;
           case "ImageWithDecoration":
               file = new LegoRoomDataFileImage(profile, fileID, url, LegoRoomDataFileTypes.IMAGE_WITH_DECORATION, experienceName);
               break;
           case "ThumbnailWithDecoration":
               file = new LegoRoomDataFileImage(profile, fileID, url, LegoRoomDataFileTypes.THUMBNAIL_WITH_DECORATION, experienceName);
               break;
           case "MobileVideo":
               file = new LegoRoomDataFileVideo(profile, fileID, url, LegoRoomDataFileTypes.VIDEO_MOBILE, experienceName, fileCount);
               break;
           case "Lxfml":
               file = new LegoRoomDataFileText(profile, fileID, url, LegoRoomDataFileTypes.BRICK_DATA, experienceName);
               break;
           default:
               file = null;
               break;
       }

       if (file != null) { 
           // The expiry date string is parsed only for a recognized type.
           file.ExpireDate = UnityUtilities.ParseTime(expireDate);

       }

       return file;
   }

    public static ILegoRoomDataFile CreateFileInstance(JsonData json) { 
        ILegoRoomDataFile file = null;

        // The saved "type" is the enum name written by SaveReference through Type.ToString, so
        // Enum.Parse reads it back by name and throws on a name the enum lacks.
        LegoRoomDataFileTypes type = (LegoRoomDataFileTypes)Enum.Parse(typeof(LegoRoomDataFileTypes), (string)json["type"]);
        switch ( type) { 
            case LegoRoomDataFileTypes.BRICK_DATA: 
                file = new LegoRoomDataFileText(type, (string) json["experience_name"]);
                break;
            case LegoRoomDataFileTypes.THUMBNAIL: 
            case LegoRoomDataFileTypes.IMAGE: 
            case LegoRoomDataFileTypes.IMAGE_WITH_DECORATION: 
            case LegoRoomDataFileTypes.THUMBNAIL_WITH_DECORATION:
                // Image files keep their local file name so LoadLocal can find the saved PNG
                // again.
                file = new LegoRoomDataFileImage(type, (string) json["local_name"]);
                break;
            case LegoRoomDataFileTypes.VIDEO: 
            case LegoRoomDataFileTypes.VIDEO_MOBILE: 
                file = new LegoRoomDataFileVideo(type, (string)json["url"]);
                break;
        }
        // Download state and URL are restored after construction, because the short constructors
        // do not take them.
        file.IsDownloaded = (bool)json["is_loaded"];
        file.URL = (string) json["url"];
        return file;
    }

}
