/*
 * Keeps one visitor profile (name, three PINs, last-update time, the IDs of downloaded files and
 * room data) and converts it to and from the JSON that LegoProfileManager stores. Save and Load
 * must stay in step: Load reads the "base_data" and "experiences" keys that Save writes. The
 * downloaded-file list travels as a single ';'-joined string through SerializeDownloadedFiles and
 * DeserializeDownloadedFiles. FilterRoomFiles and SortRoomList prepare fetched room lists for
 * loading, using the profile's downloaded IDs to skip files already held.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Text;

[System.Serializable]
public class LegoProfile {

	const string PLAYER_PREFS_NAME = "NAME";
	const string PLAYER_PREFS_PIN_ORDER = "PIN_ORDER";
	const string PLAYER_PREFS_PIN_VISITOR = "PIN_VISITOR";
	const string PLAYER_PREFS_PIN_BRICK = "PIN_BRICK";
	const string PLAYER_PREFS_LAST_UPDATE = "LAST_UPDATE";
	const string PLAYER_PREFS_DOWNLOADED_FILES = "DOWNLOADED_FILES";

	/// <summary>
	/// Not written by Save or read by Load, so a loaded profile keeps 0 here unless the caller sets
	/// it; it feeds the storage key prefix from GetPlayerPrefsBase.
	/// </summary>
	public int profileNumber;
	public string name;
	public string pinOrder;
	public string pinVisitor;
	public string pinBrick;
	public DateTime lastUpdate;
	public List<string> downloadedFiles = new List<string>();

	public List<LegoRoomData> roomData = new List<LegoRoomData>();

	public LegoProfile(string name, string pinOrder, string pinVisitor, string pinBrick, DateTime lastUpdate) {
		this.name = name;
		this.pinOrder = pinOrder;
		this.pinVisitor = pinVisitor;
		this.pinBrick = pinBrick;
		this.lastUpdate = lastUpdate;
	}

	/// <summary>
	/// True once at least one file ID has been recorded for this profile.
	/// </summary>
	public bool HasMemories { get { return downloadedFiles.Count != 0;
	} }

	/// <summary>
	/// Writes a single object with "base_data" and the rooms under "experiences"; the last-update
	/// time is stored as raw ticks and the file list as one ';'-joined string.
	/// </summary>
	public void Save(LitJson.JsonWriter writer) {
		writer.WriteObjectStart();
		writer.WritePropertyName("base_data");
		writer.WriteObjectStart();
		writer.WritePropertyName(PLAYER_PREFS_NAME);
		writer.Write(name);
		writer.WritePropertyName(PLAYER_PREFS_PIN_ORDER);
		writer.Write(pinOrder);
		writer.WritePropertyName(PLAYER_PREFS_PIN_VISITOR);
		writer.Write(pinVisitor);
		writer.WritePropertyName(PLAYER_PREFS_LAST_UPDATE);
		writer.Write(lastUpdate.Ticks);
		writer.WritePropertyName(PLAYER_PREFS_PIN_BRICK);
		writer.Write(pinBrick);
		writer.WritePropertyName(PLAYER_PREFS_DOWNLOADED_FILES);
		writer.Write(SerializeDownloadedFiles(downloadedFiles));
		writer.WriteObjectEnd();
		writer.WritePropertyName("experiences");
		writer.WriteArrayStart();
		foreach (var room in roomData) {
			writer.WriteObjectStart();
			room.Save(writer);
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();
	}

	/// <summary>
	/// Expects the object shape Save produces; the ticks value is cast back to long to rebuild the
	/// DateTime, and each "experiences" entry is handed to LegoRoomData.Load in array order.
	/// </summary>
	public static LegoProfile Load(LitJson.JsonData data) {
		var maindata = data["base_data"];
		var extraData = data["experiences"];
		var profile = new LegoProfile((string)maindata[PLAYER_PREFS_NAME], (string)maindata[PLAYER_PREFS_PIN_ORDER], (string)maindata[PLAYER_PREFS_PIN_VISITOR], (string)maindata[PLAYER_PREFS_PIN_BRICK], new DateTime((long)maindata[PLAYER_PREFS_LAST_UPDATE])) {
			downloadedFiles = DeserializeDownloadedFiles((string)maindata[PLAYER_PREFS_DOWNLOADED_FILES])
		};
		for (int i = 0; i < extraData.Count; i++) {
			profile.roomData.Add(LegoRoomData.Load(extraData[i]));
		}

		return profile;
	}

	/// <summary>
	/// The filter is stored on the operation before it is sent so that later filtering can read it.
	/// A save-on-every-file handler is added only when the operation already carries an OnFileLoad
	/// handler.
	/// </summary>
	public void UpdateRoomData(LegoRoomLoadOperation op, params LegoRoomDataFileTypes[] typeFilter) {
		Debug.Log("Updating profile...");
		op.typeFilter = typeFilter;
		LegoAPI.Instance.SendAllActivitiesMessage(op);
		if (op.OnFileLoad != null) {
			op.OnFileLoad += (f) => {
				LegoProfileManager.Instance.SaveProfiles();    //saves profile data every load of a file
			};
		}
	}

	/// <summary>
	/// For example, profile 3 with experience "Castle" and type T gives
	/// "LHOUSE_PROFILE_3_Castle_T".
	/// </summary>
	public string GetProfileFilePath(ILegoRoomDataFile file) {
		return GetPlayerPrefsBase(profileNumber) + file.ExperienceName + "_" + file.Type;
	}

	public static string GetPlayerPrefsBase(int profileNumber) {
		return "LHOUSE_PROFILE_" + profileNumber + "_";
	}

	/// <summary>
	/// Edits the rooms' file lists in place and returns the same list; with no type filter, the
	/// list comes back untouched and filesToLoad is left as it was.
	/// </summary>
	public static List<LegoRoomData> FilterRoomFiles(LegoProfile profile,List<LegoRoomData> l, LegoRoomLoadOperation op) {
		if (op.typeFilter == null) {
			return l;
		}

		int filesFound = 0;
		foreach (LegoRoomData r in l) {
			if (r == null) {
				continue;
			}
			// Walks backwards so that removing the current file does not shift the files still to
			// be visited.
			for (int i = r.files.Count - 1; i >= 0; i--) {
				{
					var file = r.files [i];
					if (file == null) {
						continue;
					}
					// Drops files of an unwanted type, and files whose room became available less
					// than two hours ago. For example, availableTimestamp 10:00 plus 2 h gives
					// 12:00, which is later than a current time of 11:30, so the file is removed.
					if (!op.typeFilter.Contains(file.Type) || file.Parent.availableTimestamp.AddHours(2).Ticks > DateTime.Now.Ticks) {
						r.files.Remove(file);
					} else {

						// A file whose ID is already in the profile's downloaded list is flagged
						// and dropped, so it is neither loaded again nor counted.
						foreach (var memory in profile.downloadedFiles) {
							if (file.FileID.Equals(memory)) {
								file.IsDownloaded = true;
								r.files.Remove(file);
								break;
							}
						}
						if (file.IsDownloaded == false) {
							filesFound++;
						}
					}
				}
			}
		}
		// Counts only kept files not flagged as downloaded; a file that was already flagged before
		// this call stays in the list but is not counted.
		op.filesToLoad = filesFound;
		return l;
	}

	public static List<LegoRoomData> SortRoomList(List<LegoRoomData> l) {
		// Returns a new list, earliest availability first; rooms with equal timestamps keep their
		// relative order because OrderBy is stable.
		l = l.OrderBy(r1 => r1.availableTimestamp.Ticks).ToList();
		return l;
	}

	public static List<string> DeserializeDownloadedFiles(string fileString) {
		var entryList = new List<String>();
		// Empty pieces are discarded, so "a;;b;" gives ["a","b"] and an empty string gives an
		// empty list; an ID containing ';' would come back as two entries.
		foreach (string entry in fileString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
			entryList.Add(entry);
		}
		return entryList;
	}

	/// <summary>
	/// ["a","b"] gives "a;b", and an empty list gives "".
	/// </summary>
	public static string SerializeDownloadedFiles(List<string> fileList) {
		var entryList = new StringBuilder();
		for (int i = 0; i < fileList.Count; i++) {
			entryList.Append(fileList[i]);
			// Every entry but the last one is followed by a ';'.
			if (i != fileList.Count - 1)
			{
				entryList.Append(";");
			}
		}
		return entryList.ToString();
	}
}
