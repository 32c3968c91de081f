/*
 * Runs a fullscreen memory viewer whose Animator drops, folds and closes a menu through the
 * "drop", "up" and "outro" triggers. Play, pause and replay overlays for a MediaPlayerCtrl flash
 * for two seconds through Invoke calls that name their methods as strings. m_LockMenu blocks
 * toggling and closing until a delayed UnlockMenu runs. Closing resumes the HomeScreenController
 * ambience and deactivates the object after the outro, and a separate fade routine shows a
 * localized save message.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Scripts.Localization;

public class FullscreenMemory : MonoBehaviour
{
    public static FullscreenMemory Instance;
    public Text header;
    public Image icon;
    public List<Graphic> tintNormalColor;
    public List<Graphic> tintDarkColor;
    public List<Graphic> tintLightColor;
    public List<Graphic> tintTextColor;

	public MediaPlayerCtrl m_MediaPlayer;

	public GameObject m_PlayButton;
	public GameObject m_PauseButton;
	public GameObject m_ReplayButton;

	public Text m_DialogText;
	public CanvasGroup m_DialoxBox;

	/// <summary>
	/// True from a menu toggle or close until its delayed UnlockMenu runs.
	/// </summary>
	private bool m_LockMenu;
    private bool m_MenuFolded = true;

	private bool m_VideoMode;
	private bool m_PlayingVideo;

	private Coroutine m_DialoxRoutine;
	private Coroutine m_DialoxHideRoutine;

    void Awake()
    {
        Instance = this;
		// Registers OnEnd as the player's end callback, which swaps the overlays to the replay
		// button and drops a folded menu.
		m_MediaPlayer.OnEnd = OnEnd;
    }

	// Use this for initialization
	void Start()
	{
		m_MenuFolded = true;
	}

	private void OnEnd()
	{
		// Pending show and hide invokes are cancelled first, so a two-second hide timer from an
		// earlier tap cannot fire after this state change.
		CancelInvoke("ShowPlayButton");
		CancelInvoke("HidePlayButton");
		HidePlayButton();
		CancelInvoke("ShowPauseButton");
		CancelInvoke("HidePauseButton");
		HidePauseButton();
		CancelInvoke("ShowReplayButton");
		CancelInvoke("HideReplayButton");
		ShowReplayButton();

		if (m_MenuFolded) {
			GetComponent<Animator>().SetTrigger("drop");
			m_MenuFolded = false;
		}
	}

    public void ToggleMenu()
    {
		// With a video open and no overlay button showing, a tap flashes the pause button (while
		// playing) or the play button (while paused) for two seconds, and this runs even while the
		// menu is locked.
		if (m_VideoMode && m_PlayButton.activeInHierarchy == false && m_PauseButton.activeInHierarchy == false && m_ReplayButton.activeInHierarchy == false) {
			if (m_PlayingVideo) {
				CancelInvoke("HidePauseButton");
				CancelInvoke("HidePlayButton");
				ShowPauseButton();
				Invoke("HidePauseButton", 2.0f);
			} else {
				CancelInvoke("HidePauseButton");
				CancelInvoke("HidePlayButton");
				ShowPlayButton();
				Invoke("HidePlayButton", 2.0f);
			}
		}

        if (m_LockMenu)
        {
            return;
        }

        if (m_MenuFolded)
        {
            GetComponent<Animator>().SetTrigger("drop");
            m_MenuFolded = false;
        }
        else
        {
            GetComponent<Animator>().SetTrigger("up");
            m_MenuFolded = true;
        }

        // Further toggles and CloseMemory return early until UnlockMenu runs 0.75 seconds later.
        m_LockMenu = true;
        this.ExecuteAfterDelay(0.75f, () =>
        {
            UnlockMenu();
        });
    }

    private void UnlockMenu()
    {
        m_LockMenu = false;
    }

    public void CloseMemory()
    {
        if (m_LockMenu)
        {
            return;
        }

        m_LockMenu = true;

		CancelInvoke("ShowPlayButton");
		CancelInvoke("HidePlayButton");
		HidePlayButton();
		CancelInvoke("ShowPauseButton");
		CancelInvoke("HidePauseButton");
		HidePauseButton();
		CancelInvoke("ShowReplayButton");
		CancelInvoke("HideReplayButton");
		HideReplayButton();

        // Play on an AudioSource restarts it, so the check keeps ambience that is already playing
        // from jumping back to its start.
        if (!HomeScreenController.Instance.GetComponent<AudioSource>().isPlaying)
        {
            HomeScreenController.Instance.GetComponent<AudioSource>().Play();
        }
        
        GetComponent<Animator>().SetTrigger("outro");

        // After 0.5 seconds the lock is released and the object is deactivated, and the large
        // object is unloaded unless the open image belongs to the "HistoryCollection" experience.
        this.ExecuteAfterDelay(0.5f, () =>
        {
            UnlockMenu();
            DisableObjects();
            if (!MemoriesScreenController.Instance.openLargeImage.Parent.experienceName.Equals("HistoryCollection"))
                MemoriesScreenController.Instance.largeObject.Unload();
        });
    }

    void DisableObjects()
    {
		m_PlayingVideo = false;
		m_VideoMode = false;
        m_MenuFolded = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies the room's name, small icon, wall colours (normal, dark and light) and title text
    /// colour onto the matching lists, and an empty list is simply skipped.
    /// </summary>
    public void SetColorScheme(LegoRoomData room)
    {
        header.text = room.associatedRoom.GetFormattedName();
        icon.sprite = room.associatedRoom.smallIcon;
        foreach (Graphic graphic in tintNormalColor)
        {
            graphic.color = room.associatedRoom.colors.wallColors.normal;
        }
        foreach (Graphic graphic in tintDarkColor)
        {
            graphic.color = room.associatedRoom.colors.wallColors.dark;
        }
        foreach (Graphic graphic in tintLightColor)
        {
            graphic.color = room.associatedRoom.colors.wallColors.light;
        }
        foreach (Graphic graphic in tintTextColor)
        {
            graphic.color = room.associatedRoom.colors.titleColors.text;
        }
    }

	private void SetVideoMode(bool i_VideoMode)
	{
		m_VideoMode = i_VideoMode;
		if (i_VideoMode)
		{
			m_PlayingVideo = true;
            // Pause HomeAmbience
			HomeScreenController.Instance.GetComponent<AudioSource>().Pause();
			// A "MutedAudio" value of 0 gives full volume and 1 gives silence, while any other
			// value leaves the player volume as it was.
			if (PlayerPrefs.GetInt("MutedAudio", 0) == 0)
				m_MediaPlayer.SetVolume(1.0f);
			else if(PlayerPrefs.GetInt("MutedAudio", 0) == 1)
				m_MediaPlayer.SetVolume(0.0f);
		}
	}

	private void ShowPlayButton()
	{
		m_PlayButton.SetActive(true);
	}
	
	private void HidePlayButton()
	{
		m_PlayButton.SetActive(false);
	}
	
	private void ShowPauseButton()
	{
		m_PauseButton.SetActive(true);
	}
	
	private void HidePauseButton()
	{
		m_PauseButton.SetActive(false);
	}

	private void ShowReplayButton()
	{
		m_ReplayButton.SetActive(true);
	}
	
	private void HideReplayButton()
	{
		m_ReplayButton.SetActive(false);
	}

	/// <summary>
	/// Play, Pause and Replay share one pattern: hide every overlay and cancel its timers, act on
	/// the player, then 0.1 seconds later flash the button for the new state for two seconds.
	/// </summary>
	public void Play()
	{
		CancelInvoke("ShowPlayButton");
		CancelInvoke("HidePlayButton");
		HidePlayButton();
		CancelInvoke("ShowPauseButton");
		CancelInvoke("HidePauseButton");
		HidePauseButton();
		CancelInvoke("ShowReplayButton");
		CancelInvoke("HideReplayButton");
		HideReplayButton();

		m_MediaPlayer.Play();
		m_PlayingVideo = true;
		this.ExecuteAfterDelay(0.1f, () =>
		{
			ShowPauseButton();
			Invoke("HidePauseButton", 2.0f);
		});
	}
	public void Pause()
	{
		CancelInvoke("ShowPlayButton");
		CancelInvoke("HidePlayButton");
		HidePlayButton();
		CancelInvoke("ShowPauseButton");
		CancelInvoke("HidePauseButton");
		HidePauseButton();
		CancelInvoke("ShowReplayButton");
		CancelInvoke("HideReplayButton");
		HideReplayButton();

		m_MediaPlayer.Pause();
		m_PlayingVideo = false;
		this.ExecuteAfterDelay(0.1f, () =>
		{
			ShowPlayButton();
			Invoke("HidePlayButton", 2.0f);
		});
	}
	public void Replay()
	{
		CancelInvoke("ShowPlayButton");
		CancelInvoke("HidePlayButton");
		HidePlayButton();
		CancelInvoke("ShowPauseButton");
		CancelInvoke("HidePauseButton");
		HidePauseButton();
		CancelInvoke("ShowReplayButton");
		CancelInvoke("HideReplayButton");
		HideReplayButton();

		m_MediaPlayer.SeekTo(0);
		m_MediaPlayer.Play();
		m_PlayingVideo = true;
		this.ExecuteAfterDelay(0.1f, () =>
		{
			ShowPauseButton();
			Invoke("HidePauseButton", 2.0f);
		});
	}


	/// <summary>
	/// Shows or hides the Dialox Box with the localized "saved" message
	/// </summary>
	public void SetDialoxBoxActive(bool active)
	{
		string message = "Saved!";
		message = Localization.Instance.GetString("memories.save.android");

		// Reset timer, if still running
		if (m_DialoxRoutine != null)
			StopCoroutine(m_DialoxRoutine);
		// Stopping the pending hide too means a repeated show restarts the full 2.5-second visible
		// period.
		if (m_DialoxHideRoutine != null)
			StopCoroutine(m_DialoxHideRoutine);

		m_DialogText.text = message;

		// Fading from the current alpha rather than from 0 or 1 lets a call made mid-fade carry on
		// smoothly, so at alpha 0.4 a hide call lerps from 0.4 to 0 over 0.5 seconds.
		float startAlpha = m_DialoxBox.alpha;
		float endAlpha = active ? 1 : 0;

		m_DialoxRoutine = this.StartTimedRoutine(0.5f, (float progress) =>
		{
			m_DialoxBox.alpha = Mathf.Lerp(startAlpha, endAlpha, progress);
	    });

		// If the dialox box should be activated, hide after 2.5 seconds
		if (active)
			m_DialoxHideRoutine = this.ExecuteAfterDelay(2.5f, () => { SetDialoxBoxActive(false); });
	}


}
