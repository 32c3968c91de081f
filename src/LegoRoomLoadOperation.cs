/*
 * Tracks one load of a profile's rooms. CheckLoadedFiles walks every room's files, hands those
 * already downloaded to OnFileLoad at once and queues the rest. Callers then take the queued files
 * one at a time from the front with GetNext, which also records the file in currentlyLoading.
 * MoveFileToFront lets a caller pull a waiting file ahead of the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LegoRoomLoadOperation
{
		public Action<ILegoRoomDataFile> OnFileLoad;

		public Action<LegoProfile> OnComplete;

		public Action<ILegoRoomDataFile> OnThumbnailFound;

		public Action OnDownloadStart;

		public string pinOrder;

		public string pinVisitor;

		public string pinBrick;

		public LegoProfile profile;

		public ILegoRoomDataFile currentlyLoading;

		public List<LegoRoomData> roomList = new List<LegoRoomData>();

		private List<ILegoRoomDataFile> toLoad = new List<ILegoRoomDataFile>();

		public LegoRoomDataFileTypes[] typeFilter;

		public int filesToLoad = 0;

		public Coroutine fileLoadRoutine;

		public LegoRoomLoadOperation(Action<LegoProfile> OnComplete, Action<ILegoRoomDataFile> OnFileLoad, string pinOrder = "", string pinVisitor = "VISITOR_PIN", string pinBrick = "BRICK_PIN")
		{
				this.OnComplete = OnComplete;
				this.OnFileLoad = OnFileLoad;
				this.pinOrder = pinOrder;
				this.pinVisitor = pinVisitor;
				this.pinBrick = pinBrick;
		}

		public void CallOnLoad()
		{
				foreach (LegoRoomData room in roomList)
				{
						foreach (ILegoRoomDataFile file in room.files)
						{
								OnFileLoad(file);
						}
				}
		}

		/// <summary>
		/// Null entries are skipped. Files are appended to whatever the queue already holds, and
		/// the result is true when any file is waiting.
		/// </summary>
		public bool CheckLoadedFiles()
		{
				foreach (LegoRoomData room in roomList)
				{
						foreach (ILegoRoomDataFile file in room.files)
						{
								if (file == null)
										continue;

								if (file.IsDownloaded)
								{
										OnFileLoad(file);
								}
								else
								{
										toLoad.Add(file);
								}
						}
				}

				if (toLoad.Count > 0)
				{
						return true;
				}

				return false;
		}

		/// <summary>
		/// A file that is not queued, such as one already taken by GetNext, is ignored rather than
		/// added.
		/// </summary>
		public void MoveFileToFront(ILegoRoomDataFile file)
		{
				if (!toLoad.Contains(file))
						return;

				toLoad.Remove(file);
				toLoad.Insert(0, file);
		}

		/// <summary>
		/// Returns null once the queue is empty, and currentlyLoading then keeps the last file
		/// taken.
		/// </summary>
		public ILegoRoomDataFile GetNext()
		{
				if (toLoad.Count == 0)
						return null;

				ILegoRoomDataFile next = toLoad[0];
				toLoad.RemoveAt(0);

				currentlyLoading = next;
				return next;
		}
}
