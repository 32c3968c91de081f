/*
 * Holds every stored profile in memory and mirrors the list to a single JSON array file in local
 * storage. The static Instance is set in Awake, and the file is read in Start, so the list is
 * empty until Start has run. Each change (registering or deleting a profile) is followed by
 * SaveProfiles, which rewrites the whole file, or by deleting the file once no profile is left.
 * Profiles are told apart by their three PINs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;

public class LegoProfileManager : MonoBehaviour {

	public static LegoProfileManager Instance;

	const string PROFILES_JSON_NAME = "Profiles.json";

	public List<LegoProfile> profiles = new List<LegoProfile>();

	void Awake() {
		Instance = this;
	}

	void Start() {
		LoadProfiles();
	}

	/// <summary>
	/// A profile whose three PINs match an existing one is ignored, so duplicates are never stored
	/// or saved.
	/// </summary>
	public void RegisterProfile(LegoProfile profile) {
		LegoProfile p = GetProfile(profile.pinOrder, profile.pinVisitor, profile.pinBrick);
		if (p != null) {
			return;
		}

		p = profile;
		profiles.Add(p);
		SaveProfiles();
	}

	/// <summary>
	/// Every PIN must be non-empty on the stored profile and equal to the argument; a stored
	/// profile with any empty PIN never matches.
	/// </summary>
	public LegoProfile GetProfile(string pinOrder, string pinVisitor, string pinBrick) {
		foreach (LegoProfile p in profiles) {
			if (p.pinOrder != string.Empty && p.pinOrder == pinOrder
				&& p.pinVisitor != string.Empty && p.pinVisitor == pinVisitor
				&& p.pinBrick != string.Empty && p.pinBrick == pinBrick) {
				return p;
			}
		}

		return null;
	}

	/// <summary>
	/// Appends to the existing list rather than replacing it; the file is expected to hold a
	/// top-level array of objects written by LegoProfile.Save.
	/// </summary>
	void LoadProfiles() {
		string path = FileUtilities.GetLocalSaveLocation(PROFILES_JSON_NAME,false);

		if (FileUtilities.IsFileSaved(PROFILES_JSON_NAME,false)) {
			byte[] data = File.ReadAllBytes(path);
			string profileString = Encoding.UTF8.GetString(data);
			
			LitJson.JsonData profileData = LitJson.JsonMapper.ToObject(profileString);

			for (int i = 0, l = profileData.Count; i < l; i++) {
				LitJson.JsonData d = profileData[i];
				LegoProfile p = LegoProfile.Load(d);
				profiles.Add(p);
			}
		} else {
			Debug.Log("File not found!");
		}
	}

	/// <summary>
	/// With no profiles left, the file is removed rather than written as an empty array.
	/// </summary>
	public void SaveProfiles() {
		if (profiles.Count == 0) {
			DeleteProfilesJson();
			return;
		}

		StringBuilder sb = new StringBuilder();
		LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);

		writer.WriteArrayStart();

		foreach (LegoProfile p in profiles) {
			p.Save(writer);
		}

		writer.WriteArrayEnd();

		// The whole array is built in memory first, then the old file is removed and the new bytes
		// written.
		DeleteProfilesJson();
		byte[] byteData = Encoding.UTF8.GetBytes(sb.ToString());
		File.WriteAllBytes(FileUtilities.GetLocalSaveLocation(PROFILES_JSON_NAME,false), byteData);
	}

	public void DeleteProfile(LegoProfile profile) {
		if (!profiles.Contains(profile)) {
			return;
		}

		// Removing the only profile goes through DeleteAllProfiles, which clears the list and
		// deletes the file.
		if (profiles.Count == 1) {
			DeleteAllProfiles();
			return;
		}

		profiles.Remove(profile);
		SaveProfiles();
	}

	public void DeleteAllProfiles() {
		profiles.Clear();
		DeleteProfilesJson();
	}

	void DeleteProfilesJson() {
		string path = FileUtilities.GetLocalSaveLocation(PROFILES_JSON_NAME,false);
		if (FileUtilities.IsFileSaved(PROFILES_JSON_NAME,false)) {
			FileUtilities.DeleteFileAt(path);
		}
	}

}
