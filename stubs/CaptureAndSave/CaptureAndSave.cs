// Stand-in for the CaptureAndSave plugin (saves pictures and videos to the device's photo gallery).
// The gallery is the folder "Gallery" under Application.persistentDataPath. SaveTextureToGallery
// writes the bytes the texture was loaded from (Texture2D.EncodedBytes) as the next numbered file
// IMG_0001, IMG_0002, ...; CopyVideoToCameraRoll copies a video file there as VID_0001, ... Both
// report through CaptureAndSaveEventListener: onSuccess with the new file's path, or onError with
// a message when there are no bytes or no file. Not done here: screen capture, encoding (a PNG
// texture saved as JPG stays PNG and gets the .png extension) and the platform's gallery itself.
using System;
using System.IO;
using UnityEngine;

public enum ImageType
{
    JPG,
    PNG
}

public class CaptureAndSave : MonoBehaviour
{
    /// <summary>The folder that plays the photo gallery.</summary>
    internal static string GalleryPath
    {
        get { return Path.Combine(Application.persistentDataPath, "Gallery"); }
    }

    public void SaveTextureToGallery(Texture2D texture, ImageType imageType)
    {
        byte[] bytes = texture == null ? null : texture.EncodedBytes;
        if (bytes == null || bytes.Length == 0)
        {
            CaptureAndSaveLib.CaptureAndSaveEventListener.RaiseError("The texture has no image data to save.");
            return;
        }
        string extension = IsPng(bytes) ? ".png" : IsJpeg(bytes) ? ".jpg" : imageType == ImageType.PNG ? ".png" : ".jpg";
        Save("IMG_", extension, path => File.WriteAllBytes(path, bytes));
    }

    public void CopyVideoToCameraRoll(string path)
    {
        string source = path;
        if (source != null && source.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            source = new Uri(source).LocalPath;
        if (string.IsNullOrEmpty(source) || !File.Exists(source))
        {
            CaptureAndSaveLib.CaptureAndSaveEventListener.RaiseError("No video file at " + path);
            return;
        }
        string extension = Path.GetExtension(source);
        Save("VID_", string.IsNullOrEmpty(extension) ? ".mp4" : extension, target => File.Copy(source, target));
    }

    static void Save(string prefix, string extension, Action<string> write)
    {
        string path;
        try
        {
            Directory.CreateDirectory(GalleryPath);
            path = Path.Combine(GalleryPath, prefix + NextNumber(prefix).ToString("0000") + extension);
            write(path);
        }
        catch (Exception e)
        {
            CaptureAndSaveLib.CaptureAndSaveEventListener.RaiseError(e.Message);
            return;
        }
        CaptureAndSaveLib.CaptureAndSaveEventListener.RaiseSuccess(path);
    }

    /// <summary>One more than the highest number among the gallery's files with this prefix.</summary>
    static int NextNumber(string prefix)
    {
        int highest = 0;
        foreach (string file in Directory.GetFiles(GalleryPath, prefix + "*"))
        {
            int n;
            string digits = Path.GetFileNameWithoutExtension(file).Substring(prefix.Length);
            if (int.TryParse(digits, out n) && n > highest)
                highest = n;
        }
        return highest + 1;
    }

    static bool IsPng(byte[] b)
    {
        return b.Length >= 4 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
    }

    static bool IsJpeg(byte[] b)
    {
        return b.Length >= 2 && b[0] == 0xFF && b[1] == 0xD8;
    }
}

namespace CaptureAndSaveLib
{
    /// <summary>The plugin's results: the saved file's path, or an error message.</summary>
    public static class CaptureAndSaveEventListener
    {
        public static event Action<string> onError;
        public static event Action<string> onSuccess;

        internal static void RaiseError(string message)
        {
            onError?.Invoke(message);
        }

        internal static void RaiseSuccess(string path)
        {
            onSuccess?.Invoke(path);
        }
    }
}
