/*
 * Drives the memories screen for the clicked user through phases: fetch the room listing, show how
 * many files are pending, download them while animating each one away, and finish. GoToPhase1 runs
 * a LegoRoomLoadOperation without a per-file handler to learn filesToLoad. GoToPhase2 then picks
 * which phase-2 panel to show. StartDownload runs a second operation whose per-file handler
 * OnFileLoad saves each image or video to the gallery, records its id on the profile and advances
 * the progress bar. Update, ToggleDownload, StopDownload and OnFileLoad all branch on
 * downloadState, and lastOp is the operation being run or last run.
 */
using Assets.Scripts.Localization;
using CaptureAndSaveLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewMemoriesScreenController : MonoBehaviour
{
    public Text headerText;

    [Header("Phase 1")]
    public GameObject phase1Parent;
    public GameObject phase1FailParent;
    public GameObject phase1LowSpec;
    public LocalizationLabel lowSpecDownloadText;

    [Header("Phase 2")]
    public GameObject phase2Parent;
    public LocalizationLabel imagesToDownloadText;

    [Header("Phase 2 - Alternatives")]
    public GameObject phase2NoMemoriesParent;
    public GameObject phase2AllDownloadedParent;
    public GameObject phase2NoPermission;

    [Header("Phase 3")]
    public GameObject phase3Parent;
    public Image placeholderImage;
    public LocalizationLabel downloadingText;
    public LocalizationLabel downloadButtonText;
    public RectTransform downloadProgressBar;

    [Header("Phase 4")]
    public GameObject phase4Parent;
    public Sprite testImage;

    /// <summary>
    /// Count reported by the phase 1 operation; also the denominator of the progress bar fraction
    /// and the shown maximum.
    /// </summary>
    private int filesToLoad;
    private LegoRoomLoadOperation lastOp;
    private GameObject currentPhaseParent;
    private DownloadState downloadState;
    /// <summary>
    /// Files handled in this run, reset only in GoToPhase2 and by RestartDownload(true), so a
    /// paused download resumes its count.
    /// </summary>
    private int downloadProgress;
    /// <summary>
    /// Percent of the file currently loading, kept between frames so the label holds its last value
    /// while not running.
    /// </summary>
    private int fileDownloadProgress;
    /// <summary>
    /// Target scale that Update eases the bar toward; only x carries progress.
    /// </summary>
    private Vector3 progressBarGoal = Vector3.one;

    /// <summary>
    /// Every phase panel, filled in Start; when SetPhaseActive switches panels it only animates
    /// ones found in this list.
    /// </summary>
    public List<GameObject> parentList = new List<GameObject>();
    /// <summary>
    /// Panels spawned per loaded file, mapped to their shrink coroutine so StopDownload(true) can
    /// cancel and destroy them.
    /// </summary>
    Dictionary<GameObject, Coroutine> animatingImages = new Dictionary<GameObject, Coroutine>();
    /// <summary>
    /// Videos saved during the download, deleted later by ClearVidsToDownload.
    /// </summary>
    List<LegoRoomDataFileVideo> vidsToDelete = new List<LegoRoomDataFileVideo>();

    enum DownloadState
    {
        /// <summary>
        /// STARTING covers the gap from StartDownload until the operation's OnDownloadStart sets
        /// RUNNING; OnFileLoad ignores files arriving before then.
        /// </summary>
        NOT_STARTED, PAUSED, RUNNING, STARTING
    }

    void Start()
    {
        parentList.Add(phase1Parent);
        parentList.Add(phase2Parent);
        parentList.Add(phase3Parent);
        parentList.Add(phase1FailParent);
        parentList.Add(phase1LowSpec);
        parentList.Add(phase4Parent);
        parentList.Add(phase2NoMemoriesParent);
        parentList.Add(phase2AllDownloadedParent);
        parentList.Add(phase2NoPermission);

        placeholderImage.gameObject.SetActive(false);

        downloadingText.SetDynamicValue("progress", "" + 0);

        CaptureAndSaveEventListener.onError += OnCaptureAndSaveError;
        CaptureAndSaveEventListener.onSuccess += OnCaptureAndSaveSuccess;
    }

    void OnDestroy()
    {
        CaptureAndSaveEventListener.onError -= OnCaptureAndSaveError;
        CaptureAndSaveEventListener.onSuccess -= OnCaptureAndSaveSuccess;
    }

    void Update()
    {
        // Eases 10% of the remaining distance each frame, so going from 0 to 0.5 the first frame
        // reaches 0.05 and the bar glides rather than jumps.
        downloadProgressBar.localScale = Vector3.Lerp(downloadProgressBar.localScale, progressBarGoal, 0.1f);

        // While not running, the label repeats the stored percent; while running, it is refreshed
        // from the file currently loading, so 0.42 load progress shows 42.
        if (downloadState != DownloadState.RUNNING)
        {
            downloadingText.SetDynamicValue("progress", "" + fileDownloadProgress);
        }
        else if (lastOp != null)
        {
            if (lastOp.currentlyLoading != null)
            {
                fileDownloadProgress = (int)(lastOp.currentlyLoading.LoadProgress * 100);
                downloadingText.SetDynamicValue("progress", "" + fileDownloadProgress);
            }
        }
    }

    void OnCaptureAndSaveError(string error)
    {
        Debug.Log("CaS ERROR = " + error);
    }

    void OnCaptureAndSaveSuccess(string path)
    {
        Debug.Log("CaS SUCCESS = " + path);
    }

    public void GoToPhase1()
    {
        Debug.Log("Phase 1...");
        LegoProfile _profile = UserScreenController.ClickedUser.linkedProfile;
        headerText.text = _profile.name;

        // With no network the fetch is skipped outright.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            GoToPhase1Fail();
            return;
        }

        //If this is the same user and we're paused, go straight to phase 3
        if (lastOp != null)
        {
            if (lastOp.profile == _profile && downloadState == DownloadState.PAUSED)
            {
                GoToPhase3();
                return;
            }
        }

        SetPhaseActive(phase1Parent);

        // lastOp is replaced only after this half-second delay, so until then the paused-resume
        // check above still sees the previous operation.
        UnityUtilities.ExecuteAfterDelay(GameInitializer.Instance, 0.5f, delegate
        {
            Tracking.CatalogEvent(_profile.name + "_Memories_Accessed");
            Tracking.TimedActionStart(Tracking.TimedActionType.LatencyFetchMemories);
            Tracking.TimedActionStart(Tracking.TimedActionType.LatencyFileDownload);

            // Unlike StartDownload, no per-file handler is passed; the completion handler reads
            // filesToLoad from the finished operation.
            lastOp = new LegoRoomLoadOperation(delegate(LegoProfile p)
            {
                //Room could not be loaded
                if (p == null)
                {
                    GoToPhase1Fail();
                    return;
                }

                Tracking.TimedActionStop(Tracking.TimedActionType.LatencyFileDownload);
                Tracking.TimedActionStop(Tracking.TimedActionType.LatencyFetchMemories);

                filesToLoad = lastOp.filesToLoad;

                //Success
                GoToPhase2();
            }, null, _profile.pinOrder, _profile.pinVisitor, _profile.pinBrick);

            //Check the profile
            _profile.UpdateRoomData(lastOp, LegoRoomDataFileTypes.IMAGE, LegoRoomDataFileTypes.VIDEO);
        });
    }

    public void GoToPhase1Fail()
    {
        Debug.Log("Phase 1 fail...");
        SetPhaseActive(phase1FailParent);
    }

    public void GoToPhase1LowSpec()
    {
        Debug.Log("Phase 1 low spec...");

        // The low-spec path leaves the download unstarted and only shows how many files wait.
        downloadState = DownloadState.NOT_STARTED;

        lowSpecDownloadText.SetDynamicValue("number", "" + filesToLoad);
        SetPhaseActive(phase1LowSpec);
    }

    public void GoToPhase2()
    {
        Debug.Log("Phase 2 precheck...");

        //Make sure we have permission
		if (!AndroidPermissionsManager.IsPermissionGranted("android.permission.WRITE_EXTERNAL_STORAGE"))
		{
			SetPhaseActive(phase2NoPermission);
			return;
		}

        //Else, we init progress here, because we're ready to start loading
        downloadProgress = 0;
        // Both goal and current scale are collapsed to zero width so the bar does not ease down
        // from a previous run.
        progressBarGoal = new Vector3(0, 1, 1);
        downloadProgressBar.localScale = progressBarGoal;

        //Check if we're on ipad2
        if (SystemInfo.deviceModel.ToLower().IndexOf("ipad2") > -1)
        {
            Debug.Log("Phase 1 low spec model...");
            GoToPhase1LowSpec();
        }
        //Has memories, but we've already downloaded all of them
        else if (filesToLoad == 0 && UserScreenController.ClickedUser.linkedProfile.HasMemories)
        {
            Debug.Log("Phase 2 all downloaded...");
            SetPhaseActive(phase2AllDownloadedParent);
        }
        //Has no memories
        else if (filesToLoad == 0)
        {
            Debug.Log("Phase 2 no memories...");
            SetPhaseActive(phase2NoMemoriesParent);
        }
        //Has memories
        else
        {
            Debug.Log("Phase 2...");
            SetPhaseActive(phase2Parent);
            imagesToDownloadText.SetDynamicValue("number", "" + filesToLoad);
        }
    }

    public void GoToPhase3()
    {
        Debug.Log("Phase 3...");
        SetPhaseActive(phase3Parent);

        StartDownload();
    }

    public void GoToPhase4()
    {
        Debug.Log("Phase 4...");
        SetPhaseActive(phase4Parent);

        // Resetting to NOT_STARTED makes ToggleDownload do nothing after completion.
        downloadState = DownloadState.NOT_STARTED;
    }

    public void StartDownload()
    {
        // ToggleDownload ignores presses while STARTING, until OnDownloadStart fires.
        downloadState = DownloadState.STARTING;

        downloadButtonText.SetKey("memoriesnew.pause_download_button");

        LegoProfile _profile = UserScreenController.ClickedUser.linkedProfile;

        // current shows the next file's ordinal, so after 3 of 10 it reads 4.
        downloadingText.SetDynamicValue("current", "" + (downloadProgress + 1));
        downloadingText.SetDynamicValue("max", "" + filesToLoad);

        UnityUtilities.ExecuteAfterDelay(GameInitializer.Instance, 0.5f, delegate
        {
            // A fresh operation is built on each call; its completion handler moves to phase 4
            // after 1.5 seconds regardless of the profile passed in.
            lastOp = new LegoRoomLoadOperation(delegate (LegoProfile p)
            {
                Tracking.TimedActionStop(Tracking.TimedActionType.LatencyFileDownload);
                Tracking.TimedActionStop(Tracking.TimedActionType.LatencyFetchMemories);

                UnityUtilities.ExecuteAfterDelay(this, 1.5f, delegate
                {
                    GoToPhase4();
                });

            }, OnFileLoad, _profile.pinOrder, _profile.pinVisitor, _profile.pinBrick);

            // The switch to RUNNING waits for the operation to report its download start.
            lastOp.OnDownloadStart = delegate { downloadState = DownloadState.RUNNING; };

            _profile.UpdateRoomData(lastOp, LegoRoomDataFileTypes.IMAGE, LegoRoomDataFileTypes.VIDEO);
        });
    }

    private void OnFileLoad(ILegoRoomDataFile file)
    {
        Debug.Log("First file loaded");

        // Only image and video files count, and only while running; other types, or files arriving
        // while paused or starting, add no progress.
        if (!(file is LegoRoomDataFileImage || file is LegoRoomDataFileVideo) || downloadState != DownloadState.RUNNING)
        {
            return;
        }

        // Clones the hidden placeholder under its own parent; for videos the clone keeps the
        // placeholder's sprite.
        GameObject newImageObj = Instantiate(placeholderImage.gameObject, placeholderImage.transform.parent, false);
        newImageObj.SetActive(true);

        if (file is LegoRoomDataFileImage)
        {
            LegoRoomDataFileImage castedFile = file as LegoRoomDataFileImage;

            newImageObj.GetComponent<Image>().sprite = castedFile.image;

            castedFile.SaveToGallery();
        }
        else if (file is LegoRoomDataFileVideo)
        {
            LegoRoomDataFileVideo castedFile = file as LegoRoomDataFileVideo;

            castedFile.SaveToGallery();

            vidsToDelete.Add(castedFile);
        }

        // Shrinks the clone to zero over 2 seconds, then destroys it, unloads the file and drops
        // it from animatingImages.
        Coroutine scaleRoutine = UIUtilities.AnimateScale(newImageObj.GetComponent<Image>(), newImageObj.GetComponent<RectTransform>(), newImageObj.transform.localScale, Vector3.zero, 2f, UnityUtilities.animCurveSuperBouncyIn, delegate
        {
            Destroy(newImageObj);
            file.Unload();

            animatingImages.Remove(newImageObj);
        });

        animatingImages.Add(newImageObj, scaleRoutine);

        downloadProgress++;

        // The guard keeps the profile's downloaded id list free of duplicates.
        if (!UserScreenController.ClickedUser.linkedProfile.downloadedFiles.Contains(file.FileID))
        {
            UserScreenController.ClickedUser.linkedProfile.downloadedFiles.Add(file.FileID);
        }

        // Clamp holds the label at the max after the last file: with 10 files, the tenth gives 11,
        // clamped to 10.
        downloadingText.SetDynamicValue("current", "" + Mathf.Clamp(downloadProgress + 1, 0, filesToLoad));

        // The float cast avoids integer division: 3 of 10 gives an x goal of 0.3.
        progressBarGoal = new Vector3((float)downloadProgress / filesToLoad, 1, 1);
    }

    public void ToggleDownload()
    {
        if (downloadState == DownloadState.PAUSED)
        {
            RestartDownload(false);
        }
        else if (downloadState == DownloadState.RUNNING)
        {
            StopDownload(false);
        }
    }

    public void StopDownload(bool destroyImages)
    {
        // A running file coroutine is stopped on LegoAPI's instance, after aborting the current
        // file's download task.
        if (lastOp.fileLoadRoutine != null)
        {
            if (lastOp.currentlyLoading.DownloadTask != null)
            {
                lastOp.currentlyLoading.DownloadTask.Abort();
            }

            LegoAPI.Instance.StopCoroutine(lastOp.fileLoadRoutine);
        }

        // State changes only from RUNNING: destroyImages cancels every shrinking panel and resets
        // to NOT_STARTED; otherwise the download becomes PAUSED and can resume.
        if (downloadState == DownloadState.RUNNING)
        {
            if (destroyImages)
            {
                foreach (var imgObj in animatingImages.Keys)
                {
                    imgObj.GetComponent<Image>().StopCoroutine(animatingImages[imgObj]);

                    Destroy(imgObj);
                }

                animatingImages.Clear();
                downloadState = DownloadState.NOT_STARTED;
            }
            else
            {
                downloadState = DownloadState.PAUSED;
            }
        }

        downloadButtonText.SetKey("memoriesnew.resume_download");

        Debug.Log("Download stopped");
    }

    public void RestartDownload(bool resetProgress)
    {
        // Resetting clears the count and the profile's downloaded list and saves profiles, but
        // starts no download; only the false path calls StartDownload.
        if (resetProgress)
        {
            downloadProgress = 0;
            UserScreenController.ClickedUser.linkedProfile.downloadedFiles.Clear();

            LegoProfileManager.Instance.SaveProfiles();
        }
        else
        {
            StartDownload();
        }
    }

    void SetPhaseActive(GameObject parent)
    {
        // The first call only grows the new panel in; later calls shrink the current panel, hide
        // it when its animation ends, and grow the new one.
        if (currentPhaseParent == null)
        {
            parent.SetActive(true);

            UIUtilities.AnimateScale(this, parent.GetComponent<RectTransform>(), Vector3.zero, Vector3.one, 1f, delegate { });

            currentPhaseParent = parent;
        }
        else
        {
            // Asking for the same panel again is ignored so it is not re-animated.
            if (parent == currentPhaseParent) return;

            foreach (GameObject o in parentList)
            {
                if (currentPhaseParent == o)
                {
                    UIUtilities.AnimateScale(this, o.GetComponent<RectTransform>(), Vector3.one, Vector3.zero, 1f, delegate { o.SetActive(false); });
                }

                if (parent == o)
                {
                    o.SetActive(true);

                    UIUtilities.AnimateScale(this, o.GetComponent<RectTransform>(), Vector3.zero, Vector3.one, 1f, delegate { });
                }
            }

            currentPhaseParent = parent;
        }
    }

    public void RemoveCurrentUser()
    {
        LegoProfile _profile = UserScreenController.ClickedUser.linkedProfile;

        LegoProfileManager.Instance.DeleteProfile(_profile);

        PersonalScreenController.Instance.GoToUsers();
    }

    public void ClearVidsToDownload()
    {
        // Deletes each queued video, then empties the queue so a second call does nothing.
        foreach (var item in vidsToDelete)
        {
            item.Delete();
        }
        vidsToDelete.Clear();
    }

    public void OpenImagesApp()
    {
        Application.OpenURL("content://media/internal/images/media");
    }
}
