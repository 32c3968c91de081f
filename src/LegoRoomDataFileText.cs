/*
 * Holds one text file of a room. LoadRemote fetches the text from URL through LegoAPI.LoadString
 * and keeps it in textData. SaveLocal and LoadLocal store it in PlayerPrefs and read it back under
 * the key the profile's GetProfileFilePath gives for this file. SaveReference writes the type,
 * experience name, URL and download flag as JSON properties. Unload drops the text and leaves the
 * other properties as they are.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class LegoRoomDataFileText : ILegoRoomDataFile
{
	public LegoRoomData Parent { get; set; }

	public LegoRoomDataFileTypes Type { get; set; }
	public string FileID { get; set; }
	public DateTime ExpireDate { get; set; }

	public string ExperienceName { get; set; }
	public string URL { get; set; }
	public string textData;

	public LegoRoomDataFileText(LegoProfile profile, string fileID, string url, LegoRoomDataFileTypes brickType, string experienceName)
	{

		Type = brickType;
		URL = url;
		ExperienceName = experienceName;
		FileID = fileID;
		IsDownloaded = false;

		Debug.Log("Text file created");
	}

	/// <summary>
	/// Sets only the type and the experience name; URL, FileID and IsDownloaded keep their
	/// defaults.
	/// </summary>
	public LegoRoomDataFileText(LegoRoomDataFileTypes brickType, string experienceName)
	{
		Type = brickType;
		ExperienceName = experienceName;
	}

	public bool IsDownloaded { get; set; }

	public UnityWebRequest DownloadTask { get; set; }

	public float LoadProgress
	{
		get
		{
			// Progress reads as complete at all times, whether or not the text has been fetched.
			return 1f;
		}
	}

	public void LoadLocal(LegoProfile profile)
	{
		string textKey = profile.GetProfileFilePath(this);
		// A missing key gives an empty string rather than null.
		textData = PlayerPrefs.GetString(textKey, string.Empty);
	}

	public void LoadRemote(Action OnComplete)
	{
		LegoAPI.Instance.LoadString(URL, (data) =>
		{
			// textData is set before OnComplete runs, so the callback can already read the text.
			textData = data;

			OnComplete();
		});
	}

	public void SaveLocal(LegoProfile profile, Action onComplete)
	{
		string fileKey = profile.GetProfileFilePath(this);
		// This uses the same key as LoadLocal, so text saved here reads back there.
		PlayerPrefs.SetString(fileKey, textData);
		PlayerPrefs.Save();

		onComplete();
	}
	public void SaveToGallery()
	{
	}

	public void SaveReference(JsonWriter writer)
	{
		writer.WritePropertyName("type");
		writer.Write(Type.ToString());

		writer.WritePropertyName("experience_name");
		writer.Write(ExperienceName);

		writer.WritePropertyName("url");
		writer.Write(URL);

		writer.WritePropertyName("is_loaded");
		writer.Write(IsDownloaded);
	}

	public void Delete()
	{
	}

	public void Unload()
	{
		textData = null;
	}
}
