/*
 * Builds paths under a fixed folder in the app's persistent data directory, naming files directly
 * or from the last segment of a URL, and checks for or deletes files there.
 */
using System;
using System.IO;
using UnityEngine;

public class FileUtilities
{
	public static string GetLocalLocation()
	{
		return UnityEngine.Application.persistentDataPath + "/RENVALIO/";
	}

    public static string GetLocalSaveLocation(string name, bool isURL) {
		if (isURL) {
            name = GetNameFromURL(name);
        }

        return GetLocalLocation().Replace("//", "/") + name;
    }

    public static string GetLocalLoadLocation(string name, bool isURL) {
        return "file://" + GetLocalSaveLocation(name, isURL);
    }

	public static bool IsFileSaved(string name, bool isURL)
    {
		// Checking also creates the folder when it is missing, so this call writes to disk.
		if (!Directory.Exists(GetLocalLocation())) {
            Directory.CreateDirectory(GetLocalLocation());
		}

        if (File.Exists(GetLocalSaveLocation(name, isURL))) {
            return true;
		}

        return false;
	}

	private static string GetNameFromURL(string URL)
	{
		// The substring keeps the last slash and the split drops any query: "a/b/c.png?x=1" gives
		// "/c.png".
		return URL.Substring(URL.LastIndexOf("/")).Split('?')[0];
	}

    public static void DeleteFileAt(string path) {
        try {
            File.Delete(path);
        } catch {
            Debug.LogWarning("Failed to delete file at " + path);
        }
    }
}
