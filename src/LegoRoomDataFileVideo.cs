/*
 * Downloads a room's video from URL and writes its bytes to a local file. The profile constructor
 * builds that file's path from the profile's pins, the experience name and a video count.
 * LoadRemote and SaveLocal both start the same coroutine on LegoProfileManager. While the request
 * runs, the coroutine keeps it in DownloadTask so LoadProgress can report on it, then clears it
 * and calls the callback. Playback goes through LegoAPI.LoadMovie into a media player, which
 * Unload later releases, and Delete removes the written file.
 */
using LitJson;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class LegoRoomDataFileVideo : ILegoRoomDataFile
{
	public LegoRoomData Parent { get; set; }

	public LegoRoomDataFileTypes Type { get; set; }
	public string FileID { get; set; }
	public DateTime ExpireDate { get; set; }

	public string ExperienceName { get; set; }
	public string URL { get; set; }

	MediaPlayerCtrl mediaPlayer;

	string writePath;

	public LegoRoomDataFileVideo(LegoProfile profile, string fileID, string url, LegoRoomDataFileTypes videoType, string experienceName, int vidCount)
	{
		Type = videoType;
		URL = url;
		ExperienceName = experienceName;
		FileID = fileID;
		IsDownloaded = false;
		// The parts are joined with no separator: brick "B", order "O", visitor "V", experience
		// "Room" and count 2 give "BOVRoom_MOVIE_2.mp4".
		var endRoute = profile.pinBrick + profile.pinOrder + profile.pinVisitor + ExperienceName + "_MOVIE_" + vidCount + ".mp4";
		writePath = FileUtilities.GetLocalSaveLocation(endRoute, false);
		Debug.Log("write path = " + writePath);
	}

	/// <summary>
	/// Sets only the type and the URL; writePath is left unset.
	/// </summary>
	public LegoRoomDataFileVideo(LegoRoomDataFileTypes videoType, string url)
	{
		Type = videoType;
		URL = url;
	}

	public bool IsDownloaded { get; set; }

	public float LoadProgress
	{
		get
		{
			// A finished file reports 1 and a file with no request running reports 0. A running
			// request reports its own download progress, from 0 to 1.
			if (IsDownloaded)
					return 1.0f;
			else if (DownloadTask == null)
					return 0f;
			return DownloadTask.downloadProgress;
		}
	}


	public UnityWebRequest DownloadTask { get; set; }


	public void LoadLocal(LegoProfile profile)
	{}

	public void LoadRemote(Action onComplete)
	{
		LegoProfileManager.Instance.StartCoroutine(SaveVideoRoutine(onComplete));
	}

	public void SaveLocal(LegoProfile profile, Action onComplete)
	{
		Debug.Log("Save vid local");
		LegoProfileManager.Instance.StartCoroutine(SaveVideoRoutine(onComplete));
	}
	private IEnumerator SaveVideoRoutine(Action onComplete)
	{
		// The trimmed URL replaces the stored one, so later calls and SaveReference see it without
		// surrounding whitespace.
		URL = URL.Trim();
		using (UnityWebRequest www = UnityWebRequest.GetTexture(URL))
		{
				DownloadTask = www;
				yield return www.Send();

				// The loop ends once the bytes are read, or on a request error or a failed write,
				// which are logged; onComplete runs in every case.
				while (true)
				{
					if (!www.isError)
					{
						try
						{
							var data = www.downloadHandler.data;
							// A non-empty error text skips the write and is logged instead.
							if (String.IsNullOrEmpty(www.error))
							{
								File.WriteAllBytes(writePath, data);
							}
							else
							{
								Debug.Log(www.error);
							}
							break;
						}catch (Exception)
						{
							Debug.Log("Vid load went wrong");
							break;
						}

					}
					else
					{
						Debug.Log(www.error);
						break;
					}

					yield return null;
				}
		}
		// Clearing the task makes LoadProgress drop back to 0 unless IsDownloaded has been set.
		DownloadTask = null;
		onComplete();
	}

	public void LoadToDestination(MediaPlayerCtrl destination)
	{
		LegoAPI.Instance.LoadMovie(URL, destination);
		// The player is kept so Unload can release it.
		mediaPlayer = destination;
	}

	public void SaveToGallery()
	{
		Debug.Log("Saving movie to gallery");
		// Copies whatever file the download coroutine wrote at writePath.
		UnityUtilities.CaptureAndSaveInstance.CopyVideoToCameraRoll(writePath);
	}

	public void SaveReference(JsonWriter writer)
	{
		writer.WritePropertyName("type");
		writer.Write(Type.ToString());

		writer.WritePropertyName("url");
		writer.Write(URL);

		writer.WritePropertyName("is_loaded");
		writer.Write(IsDownloaded);
	}

	public void Delete()
	{
		File.Delete(writePath);
	}

	public void Unload()
	{
		if (mediaPlayer != null)
		{
			mediaPlayer.UnLoad();
		}
	}
}
