/*
 * Drives the home screen: a ring of rooms around a camera pivot, the intro and outro overlays, the
 * settings, progress, registration and policy panels, and the hand-off into a room scene. Awake
 * and Start read PlayerPrefs flags (first launch, rooms completed, outro watched, last room), and
 * InitializeScreens picks one of three entry states from them. GoToNextRoom and GoToPreviousRoom
 * call SetActiveRoom to turn the pivot and pulse the room's colour, then ask the image scroller to
 * slide in a card; input that arrives while the scroller is busy is queued and replayed in Update.
 * Panel changes share cameraMoveRoutine and uiMoveRoutine, and each new transition stops the one
 * stored there. EnterRoom chains delayed callbacks that fly the camera in, fade to a loading
 * overlay and finally call LoadRoom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Linq;
using Assets.Scripts.Localization;
using Assets.Scripts.Utility;

public class HomeScreenController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recent instance; other scripts reach the controller through it.
	/// </summary>
	public static HomeScreenController Instance = null;

	[Header("Objects")]
	public GameObject houseObject;
	public GameObject charactersObject;
	public CameraController camController;
	public HomeScreenCharacterScroller_New imageScroller;
	public SlidableUI slideObject;
	public SlidableUIElement homeSlideObject;
	public SlidableUIElement settingsSlideObject;
	public SlidableUIElement progressSlideObject;
	public SlidableUIElement introSlideObject;
	public SlidableUIElement outroSlideObject;
	public SlidableUI verticalSlideObject;
	public SlidableUIElement verticalHomeScreenSlideObject;
	public SlidableUIElement verticalRegistrationSlideObject;
	public Transform camFocusPoint;
	public Transform camFocusPointSide;
	public Transform camFocusPointUp;
	public Transform camFocusPointAnimation;

	public RectTransform navigationParent;
	public GameObject navigateLeftButton;
	public GameObject navigateRightButton;
	public GameObject settingsButton;
	public GameObject progressButton;
	public GameObject closeIntroButton;
	public GameObject closeOutroButton;

	public Image introLogo;
	public Text introText;
	public Image outroLogo;
	public Text outroText;

	public Button onButton;
	public Button offButton;

	public GameObject floorQuad;
	public GameObject beveledPlane;

	public GameObject cameraBackground;
	public GameObject cloudBackground;

	public SlidableUIElement policiesSlideObject;
	public GameObject policiesEnglish;
	public GameObject policiesDanish;

	[Header("Room controls")]
	public string defaultRoomScene = "SC_ConsistentScene";

	[Header("Transition control")]
	public float touchScrollSpeed = 10.0f;
	public float sceneTransitionDuration = 1.5f;
	public float levelImageTransitionScale = 0.75f;
	public float levelImageTransitionSpeed = 0.9f;

	[Header("Prefabs")]
	public GameObject levelImagePrefab;
	public ParticleSystem fairyDust;

	/// <summary>
	/// Rooms in ring order. A position in this list is the room number used by currentRoom, the
	/// PlayerPrefs completion keys and the scroller.
	/// </summary>
	public List<HomeScreenRoom> roomSettings;

	/// <summary>
	/// StartAudio recolours these bricks when a group of three rooms is complete: red for rooms
	/// 0-2, blue for 3-5, green for 6-8 and yellow for 9-11.
	/// </summary>
	public List<GameObject> yellowExtraBricks;
	public List<GameObject> greenExtraBricks; 
	public List<GameObject> blueExtraBricks; 
	public List<GameObject> redExtraBricks;

	public Sprite roomLockedMinifig;

	/// <summary>
	/// Static, so it outlives this component; Start overwrites it with the last room saved in
	/// PlayerPrefs.
	/// </summary>
	public static int currentRoom;
	
	/// <summary>
	/// Height of camFocusPoint at Awake. EnterRoom uses it as the start height of the zoom.
	/// </summary>
	private float defaultCamFocusHeight;

	/// <summary>
	/// Each slot keeps at most one running routine; starting a new transition stops the one stored
	/// there first.
	/// </summary>
	private Coroutine cameraMoveRoutine;
	private Coroutine uiMoveRoutine;
	private Coroutine roomPulseRoutine;

	/// <summary>
	/// Set when a horizontal drag passes touchScrollSpeed and cleared once no finger touches the
	/// screen. While it is set, EnterRoom refuses to start, so a swipe does not open a room.
	/// </summary>
	private bool waitForTouchRelease;
	/// <summary>
	/// EnterRoom sets this once and nothing here clears it; while true it blocks room navigation
	/// and further EnterRoom calls.
	/// </summary>
	public bool enteringRoom;
	/// <summary>
	/// Shared by both scaling routines, which skip the call when the UI is already in the requested
	/// state.
	/// </summary>
	private bool uiHidden;
	private bool onSettingsMenu;
	private bool onProgressMenu;
	/// <summary>
	/// True while EnterRoom moves the camera directly instead of through its look target.
	/// </summary>
	public bool cameraOverride;

	/// <summary>
	/// Holds one pending direction, "Left", "Right" or "None"; a newer press replaces an older one.
	/// </summary>
	private string queuedInput = "None";

	/// <summary>
	/// Prefix of the per-room completion keys; room 3, for example, is stored under
	/// "RoomCompleted_3".
	/// </summary>
	public const string ROOM_COMPLETE_STRING = "RoomCompleted_";

	private const string LAST_ROOM_STRING = "LastRoomEntered";
	/// <summary>
	/// Index of a room that was just completed and should be coloured in on the next home screen;
	/// -1 means none.
	/// </summary>
	private const string ANIMATE_COLOR_ROOM_STRING = "AnimateColorRoom";

	void Awake()
	{
		Instance = this;

		// Setup color scheme in rooms
		for (int i = 0; i < roomSettings.Count; i++)
		{
			HomeScreenRoom roomGraphics = roomSettings[i];
			// Rooms start greyed (strength 0) unless their completion flag is set, in which case
			// they are fully coloured at once.
			roomGraphics.Prepare(i);
			roomGraphics.SetColorStrenght(GetRoomCompleteState(i) ? 1 : 0);
		}
		
		defaultCamFocusHeight = camFocusPoint.position.y;

		// The progress button's visibility carries across launches through this flag; ResetGame
		// clears it.
		progressButton.SetActive(PlayerPrefs.GetInt("ProgressButtonActive", 0) == 1);

		// Any language code that does not contain "en" shows the Danish policies text.
		if (!Localization.Instance.selectedLanguage.code.Contains("en"))
		{
			policiesDanish.SetActive(true);
		}
		else
		{
			policiesEnglish.SetActive(true);
		}
	}

	// Use this for initialization
	void Start()
	{
		// Restores the saved room with instant set to true, so the pivot snaps instead of turning.
		SetActiveRoom(PlayerPrefs.GetInt(LAST_ROOM_STRING, 0), true);

		// The scroller is scaled to zero below so that the room-browser branch of
		// InitializeScreens can grow it to full size.
		RectTransform scrollerTransform = imageScroller.GetComponent<RectTransform>();
		CanvasGroup group = slideObject.GetComponent<RectTransform>().GetComponent<CanvasGroup>();

		// Scale centered image to nothing
		scrollerTransform.localScale = Vector3.zero;

		// Initialize centered image and UI
		InitializeScreens();
		// Runs after InitializeScreens. It restores the mute state and colours the extra bricks.
		StartAudio();
	}

	/// <summary>
	/// Chooses one of three entry states from PlayerPrefs: the intro on first launch, the outro
	/// once every room is complete and it has not been shown, and otherwise the room browser.
	/// ExitIntro and ExitOutro call this again when their animations end, and by then the flags
	/// lead to the room browser.
	/// </summary>
	private void InitializeScreens()
	{
		RectTransform scrollerTransform = imageScroller.GetComponent<RectTransform>();
		CanvasGroup group = slideObject.GetComponent<RectTransform>().GetComponent<CanvasGroup>();

		// FirstLaunch defaults to 1, so a fresh install shows the intro until ExitIntro stores 0.
		if (PlayerPrefs.GetInt("FirstLaunch", 1) == 1)
		{
			Tracking.NavigationState("SC_HomeScreen:Intro");

			// Hide intro overlay
			LoadScreenController.Instance.FadeToTransparent();

			// Move slide object to intro
			slideObject.SnapTo(introSlideObject);

			// Look at intro object
			camFocusPointAnimation.transform.position = camController.targetLookAt.position;
			// The animation point first takes the current look position and is then moved to the
			// upper focus point, so the camera turns up toward the intro panel.
			camController.targetLookAt = camFocusPointAnimation;
			camFocusPointAnimation.position = camFocusPointUp.position;
			camController.targetLookAt = camFocusPointAnimation;

			// Move background up
			cameraBackground.transform.localPosition += new Vector3(0, -2000, 0);

			// Delay to wait for transition
			UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
			{
				// Enable button
				closeIntroButton.SetActive(true);

				// After the 0.1 s wait, the logo and text fade from alpha 0 to full over 0.5 s.
				Color transparentBlack = new Color(0, 0, 0, 0);
				Color transparentWhite = new Color(1, 1, 1, 0);

				UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
				{
					introLogo.color = Color.Lerp(transparentWhite, Color.white, progress);
					introText.color = Color.Lerp(transparentBlack, Color.black, progress);
				});
			});
		}
		else if (PlayerPrefs.GetInt("AllRoomsCompleted", 0) == 1 && PlayerPrefs.GetInt("OutroWatched", 0) == 0)
		{
			// Shown only once: OutroWatched is stored at the end of this branch, so the next
			// launch falls through to the room browser.
			Tracking.NavigationState("SC_HomeScreen:Outro");

			// Hide intro overlay
			LoadScreenController.Instance.FadeToTransparent();

			// Move slide object to intro
			slideObject.SnapTo(outroSlideObject);
			
			camFocusPointAnimation.transform.position = camController.targetLookAt.position;
			camController.targetLookAt = camFocusPointAnimation;
			camFocusPointAnimation.position = camFocusPointUp.position;
			camController.targetLookAt = camFocusPointAnimation;

			// Move background up
			cameraBackground.transform.localPosition += new Vector3(0, -2000, 0);

			// Change to the last frame of the cinematic
			cloudBackground.GetComponent<Image>().sprite = cloudBackground.GetComponent<HomeScreenCinematicLastFrame>().m_OutroImage;

			// Delay to wait for transition
			UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
			{
				// Enable button
				closeOutroButton.SetActive(true);

				Color transparentBlack = new Color(0, 0, 0, 0);
				Color transparentWhite = new Color(1, 1, 1, 0);

				UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
				{
					outroLogo.color = Color.Lerp(transparentWhite, Color.white, progress);
					outroText.color = Color.Lerp(transparentBlack, Color.black, progress);
				});
			});

			PlayerPrefs.SetInt("OutroWatched", 1);
		}
		else
		{
			Tracking.NavigationState("SC_HomeScreen:Rooms");

			// Hide intro overlay
			LoadScreenController.Instance.FadeToTransparent();

			// Enable personal screen uI
			PersonalScreenController.Instance.ActivateBar();

			// Disable bg clouds 
			cloudBackground.SetActive(false);

			// Disable top bar
			if (TopBarUtils.Instance != null)
			{
				TopBarUtils.Instance.gameObject.SetActive(false);
			}

			// Quickly turn the cam so it is at the correct rotation
			float normalAdjustSpeed = camController.adjustSpeed;
			// An adjust speed of 1 makes the camera reach its target almost at once; the stored
			// speed comes back 0.01 s later.
			camController.adjustSpeed = 1;

			UnityUtilities.ExecuteAfterDelay(this, 0.01f, () =>
			{
				camController.adjustSpeed = normalAdjustSpeed;
			});

			// Create centered image at current room
			imageScroller.SpawnMiddle(roomSettings[currentRoom], PlayerPrefs.GetInt("FirstTimeCompletion", 0) != 0);

			// CompleteRoomSequence reads AnimateColorRoom before the next line resets it to -1, so
			// a completed room animates only once.
			CompleteRoomSequence();

			PlayerPrefs.SetInt(ANIMATE_COLOR_ROOM_STRING, -1);

			// Clean up unused graphics
			Resources.UnloadUnusedAssets();

			// Scale in the middle image
			Vector3 targetScale = Vector3.one;
			float targetDarken = 1.0f;
			// The scroller grows from the zero scale set in Start to full size over 0.75 s.
			Vector3 startScale = scrollerTransform.localScale;
			float startDarken = group.alpha;

			// Cancel existing transition routine
			if (uiMoveRoutine != null)
			{
				StopCoroutine(uiMoveRoutine);
			}

			// Create new routine
			uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.75f, (progress) =>
			{
				// CurveS eases the linear 0..1 progress before interpolation.
				float easedProgress = UnityUtilities.CurveS.Evaluate(progress);
				scrollerTransform.localScale = Vector2.Lerp(startScale, targetScale, easedProgress);

				// End routine
				if (progress == 1)
				{
					uiMoveRoutine = null;
				}
			});
		}
	}

	/// <summary>
	/// Fades this object's AudioSource from 0 to 1 over one second and applies the stored mute
	/// state to the listener. It then colours or greys each group of extra bricks according to
	/// whether its three rooms are complete.
	/// </summary>
	private void StartAudio()
	{
		Coroutine fadeIn = UnityUtilities.StartTimedRoutine(this, 1, (progress) =>
		{
			GetComponent<AudioSource>().volume = progress;
		});

		// ToggleAudio writes MutedAudio as 0 or 1; any other value leaves the listener volume
		// unchanged.
		if (PlayerPrefs.GetInt ("MutedAudio", 0) == 0) 
		{
			AudioListener.volume = 1;
		} 
		else if (PlayerPrefs.GetInt ("MutedAudio", 0) == 1) 
		{
			AudioListener.volume = 0;
			// The scene's buttons show sound on; show the stored off instead.
			SetAudioOff();
		}

		// Each brick receives Colorize or DeColorize through SendMessage with default options,
		// which expects a receiver for that name on every brick.
		if (GetRoomCompleteState(0) && GetRoomCompleteState(1) && GetRoomCompleteState(2)) 
		{
			foreach (GameObject brick in redExtraBricks) 
			{
				brick.SendMessage ("Colorize");
			}
		} 
		else 
		{
			foreach (GameObject brick in redExtraBricks) 
			{
				brick.SendMessage ("DeColorize");
			}
		}

		if (GetRoomCompleteState(3) && GetRoomCompleteState(4) && GetRoomCompleteState(5)) 
		{
			foreach (GameObject brick in blueExtraBricks) 
			{
				brick.SendMessage ("Colorize");
			}
		} 
		else 
		{
			foreach (GameObject brick in blueExtraBricks) 
			{
				brick.SendMessage ("DeColorize");
			}
		}

		if (GetRoomCompleteState(6) && GetRoomCompleteState(7) && GetRoomCompleteState(8)) 
		{ 
			foreach (GameObject brick in greenExtraBricks) 
			{
				brick.SendMessage ("Colorize");
			}
		} 
		else 
		{
			foreach (GameObject brick in greenExtraBricks) 
			{
				brick.SendMessage ("DeColorize");
			}
		}

		if (GetRoomCompleteState(9) && GetRoomCompleteState(10) && GetRoomCompleteState(11)) 
		{
			foreach (GameObject brick in yellowExtraBricks) 
			{
				brick.SendMessage ("Colorize");
			}
		} 
		else 
		{
			foreach (GameObject brick in yellowExtraBricks) 
			{
				brick.SendMessage ("DeColorize");
			}
		}
	}

	/// <summary>
	/// Checks the arrow keys, then a queued swipe direction, then touch drags. The else-if chain
	/// allows only one navigation per frame, and nothing runs while the settings panel is open.
	/// </summary>
	void Update()
	{
		if (onSettingsMenu)
			return;
		
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			GoToPreviousRoom();
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			GoToNextRoom();
		}
		else if (!imageScroller.isBusy && queuedInput == "Left")
		{
			GoToPreviousRoom();
			queuedInput = "None";
		}
		else if (!imageScroller.isBusy && queuedInput == "Right")
		{
			GoToNextRoom();
			queuedInput = "None";
		}

		// After a swipe, all touches are ignored until every finger has been lifted.
		if (waitForTouchRelease)
		{
			// Await release of finger
			if (Input.touchCount == 0)
			{
				waitForTouchRelease = false;
			}

			return;
		}

		// Check if screen is being dragged, and not just touched
		if (Input.touchCount == 0)
		{
			return;
		}

		// Only the first touch is checked. A per-frame horizontal movement of at least
		// touchScrollSpeed pixels in either direction counts as a drag; with the default of 10, a
		// delta of -12 sets the flag.
		Touch touch = Input.touches[0];
		Debug.Log(touch.deltaPosition.x);

		if (touch.deltaPosition.x >= touchScrollSpeed){
			waitForTouchRelease = true;
		}else if(touch.deltaPosition.x <= -touchScrollSpeed){
			waitForTouchRelease = true;
		}
	}
	
	/// <summary>
	/// Forwards the duration unchanged to GameInitializer.
	/// </summary>
	public void LockInput(float duration)
	{
		GameInitializer.Instance.LockInput(duration);
	}

	[ContextMenu("Next room")]
	public void GoToNextRoom()
	{
		if (enteringRoom)
			return;

		// While the scroller is animating, the request is queued for Update instead of dropped.
		if (imageScroller.isBusy)
		{
			queuedInput = "Right";
			return;
		}

		// Get next room
		int nextRoom = currentRoom - 1;

		if (nextRoom == -1)
		{
			nextRoom = roomSettings.Count - 1;
		}

		SetActiveRoom(nextRoom);
		imageScroller.SpawnFromRight(roomSettings[nextRoom]);
	}

	[ContextMenu("Previous room")]
	public void GoToPreviousRoom()
	{
		if (enteringRoom)
			return;

		if (imageScroller.isBusy)
		{
			queuedInput = "Left";
			return;
		}

		// Get next room
		int nextRoom = currentRoom + 1;

		if (nextRoom == roomSettings.Count)
		{
			nextRoom = 0;
		}

		SetActiveRoom(nextRoom);
		imageScroller.SpawnFromLeft(roomSettings[nextRoom]);
	}	

	public void SetActiveRoom(int i)
	{
		SetActiveRoom(i, false);
	}

	/// <summary>
	/// Pulses the new room's colour only in the room-browser state, then stores the index and aims
	/// the camera pivot at the room's centre. PulseRoom runs before currentRoom is overwritten, so
	/// it still receives the old room to restore.
	/// </summary>
	public void SetActiveRoom(int i, bool instant)
	{
		// If first launch do nothing
		if (PlayerPrefs.GetInt("FirstLaunch", 1) == 1)
		{
			
		}
		else if (PlayerPrefs.GetInt("AllRoomsCompleted", 0) == 1 && PlayerPrefs.GetInt("OutroWatched", 0) == 0)
		{

		}
		else
		{
			PulseRoom(i, currentRoom);
		}

		currentRoom = i;

		// Determine the rotation we want for the target room
		Quaternion rotationGoal = Quaternion.LookRotation(roomSettings[i].roomCenter.position, Vector3.down);
		rotationGoal = new Quaternion(0, rotationGoal.y, 0, rotationGoal.w);

		// Set room target pivot rotation
		HomeScreenCameraPivot.Instance.rotationGoal = rotationGoal;

		// If instant move, move pivot instantly
		if (instant)
		{
			// In instant mode the pivot's rotation is also written directly, so it snaps in this
			// frame.
			HomeScreenCameraPivot.Instance.transform.localRotation = rotationGoal;
		}
	}

	/// <summary>
	/// Starts the hand-off to the current room's scene. It saves the room as the last one entered
	/// and as UnityUtilities.CurrentRoomSettings, fades the home audio out between 0.5 s and 1.5 s,
	/// and hides the UI. With camera movement, after 0.4 s the camera flies toward the room for 1.2
	/// s while the field of view narrows to 5. 0.2 s into that flight the screen fades and the
	/// loading overlay appears, and 0.15 s later LoadRoom is called. With skipCameraMovement, the
	/// fade starts after 0.2 s.
	/// </summary>
	public void EnterRoom(bool skipCameraMovement = false)
	{
		// Abort action if the player just opened the room by accident or if we are already entering
		if (waitForTouchRelease || enteringRoom)
			return;

		// Set before any delayed work, so repeated taps during the delays are ignored.
		enteringRoom = true;

		// Click sound
		GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.ButtonDisappear);

		// Fade out home screen and turn down audio
		UnityUtilities.ExecuteAfterDelay(this, 0.5f, () =>
		{
			// Home screen audio fade out
			Coroutine fadeOut = UnityUtilities.StartTimedRoutine(this, 1, (progress) =>
			{
				GetComponent<AudioSource>().volume = (1 - progress);
			});
		});

		// Saved so that Start restores this room the next time the home screen loads.
		PlayerPrefs.SetInt(LAST_ROOM_STRING, currentRoom);

		// Set current loaded room
		UnityUtilities.CurrentRoomSettings = roomSettings[currentRoom];

		// Restore camera when moving into first room
		if (!skipCameraMovement)
		{
			// Stays true until just before LoadRoom is called.
			cameraOverride = true;

			// Zoom camera into room and rotate it towards center
			Vector3 focusPointStartPos = new Vector3(0, defaultCamFocusHeight, 0);
			Vector3 focusPointEndPos = roomSettings[currentRoom].roomCenter.position;

			Vector3 cameraStartPos = camController.transform.position;
			Vector3 cameraEndPos = new Vector3(focusPointEndPos.x, camController.transform.position.y, focusPointEndPos.z);

			UnityUtilities.ExecuteAfterDelay(this, 0.4f, () =>
			{
				// Look-at is turned off so that the manual LookAt below sets the rotation each
				// frame.
				camController.useLookAt = false;
				camFocusPointAnimation.position = focusPointStartPos;

				UnityUtilities.StartTimedRoutine(this, 1.2f, (progress) =>
				{
					progress = UnityUtilities.CurveS.Evaluate(progress);

					// The position uses CurveS of the squared eased progress, so the camera moves
					// later than the focus point and field of view; at eased progress 0.5 the
					// squared input is only 0.25.
					camController.transform.position = Vector3.Lerp(cameraStartPos, cameraEndPos, UnityUtilities.CurveS.Evaluate(Mathf.Pow(progress, 2)));
					camController.transform.LookAt(camFocusPointAnimation.transform);
					camController.cam.fieldOfView = Mathf.Lerp(camController.defaultFoV, 5, progress);
					camFocusPointAnimation.position = Vector3.Lerp(focusPointStartPos, focusPointEndPos, progress);
				});

				UnityUtilities.ExecuteAfterDelay(this, 0.2f, () =>
				{
					FadeTransitionController.Instance.FadeIn(() =>
					{
						LoadingOverlay.Instance.SetActive(true);
						LoadingOverlay.Instance.legoBricks.SetActive(false);
						LoadingOverlay.Instance.PlaySound();
						LoadingOverlay.Instance.EnableFade(false);

						UnityUtilities.ExecuteAfterDelay(this, 0.15f, () =>
						{
							LoadingOverlay.Instance.SetText(Localization.Instance.GetString("rooms.loading"));
							LoadingOverlay.Instance.legoBricks.SetActive(true);

							HomeScreenRoomColors colorScheme = UnityUtilities.CurrentRoomSettings.GetColorScheme();
							// The loading bricks take the room's title colours in the order
							// secondary, main, tertiary.
							LoadingOverlay.Instance.SetBrickColors(colorScheme.titleColors.secondary, colorScheme.titleColors.main, colorScheme.titleColors.tertiary);						

							cameraOverride = false;

							LoadRoom();
						});
					});
				});
			});

			// Start hide animation and move for image scroller
			UIUtilities.AnimateScale(imageScroller, imageScroller.GetComponent<RectTransform>(), imageScroller.GetComponent<RectTransform>().localScale, Vector3.zero, UnityUtilities.TransitionFadeDuration / 2, null);

			// Hide glow UI
			UIUtilities.AnimateScale(this, navigationParent, navigationParent.localScale, Vector3.zero, UnityUtilities.TransitionFadeDuration / 2, null);
		}
		else
		{
			UnityUtilities.ExecuteAfterDelay(this, 0.2f, () =>
			{
				FadeTransitionController.Instance.FadeIn(() =>
				{
					LoadingOverlay.Instance.SetActive(true);
					LoadingOverlay.Instance.legoBricks.SetActive(false);
					LoadingOverlay.Instance.PlaySound();
					LoadingOverlay.Instance.EnableFade(false);

					UnityUtilities.ExecuteAfterDelay(this, 0.15f, () =>
					{
						LoadingOverlay.Instance.SetText(Localization.Instance.GetString("rooms.loading"));
						LoadingOverlay.Instance.legoBricks.SetActive(true);

						HomeScreenRoomColors colorScheme = UnityUtilities.CurrentRoomSettings.GetColorScheme();
						LoadingOverlay.Instance.SetBrickColors(colorScheme.titleColors.secondary, colorScheme.titleColors.main, colorScheme.titleColors.tertiary);						

						LoadRoom();
					});
				});
			});
		}

		// Runs in both branches right away, not after the delays.
		TopBarAnimator.Instance.Hide();

		// UI scaling routine
		IndividualUIScalingRoutine(true);
	}

	/// <summary>
	/// Stops any running pulse and, if one was running, blends the previous room's pieces back to
	/// their dark colour over 0.5 s; for the history room the target is that colour moved 67%
	/// toward white. It then starts an endless pulse for the next room if that room has pieces.
	/// </summary>
	private void PulseRoom(int nextRoom, int previousRoom)
	{
		if (roomPulseRoutine != null)
		{
			StopCoroutine(roomPulseRoutine);	

			// Snap current room to base color
			if (roomSettings[previousRoom].roomPieces.Count != 0)
			{
				List<Material> mat = new List<Material>();

				foreach (MeshRenderer piece in roomSettings[previousRoom].roomPieces)
				{
					mat.Add(piece.material);
				}

				// Every piece starts from the first piece's current colour, so all pieces end on
				// the same colour.
				Color startColor = mat[0].color;
				Color endColor = roomSettings[previousRoom].GetColor(true);

				if (roomSettings[previousRoom].sceneName == "SC_History")
				{
					endColor = Color.Lerp(roomSettings[previousRoom].GetColor(true), Color.white, 0.67f);
				}

				UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>               
				{
					foreach (Material material in mat)
					{
						material.color = Color.Lerp(startColor, endColor, UnityUtilities.CurveS.Evaluate(progress));
					}
				});
			}
		}

		// Rooms without pieces get no pulse.
		if (roomSettings[nextRoom].roomPieces.Count == 0)
			return;

		roomPulseRoutine = StartCoroutine(PulseRoomRoutine(nextRoom));
	}

	/// <summary>
	/// Runs until PulseRoom stops it. Each frame it eases every piece's material 10% of the way
	/// toward a colour that swings between a dark shade and a light shade.
	/// </summary>
	private IEnumerator PulseRoomRoutine(int nextRoom)
	{
		HomeScreenRoom room = roomSettings[nextRoom];

		List<Material> matToPulse = new List<Material>();

		foreach (MeshRenderer piece in room.roomPieces)
		{
			// Renderer.material gives each piece its own material instance, so the pulse does not
			// change shared materials.
			matToPulse.Add(piece.material);
		}

		Color darkColor = room.GetColor(true);

		// The gallery's dark end is moved 55% toward black. The light end is moved toward white by
		// 75% for a completed room and by 40% otherwise.
		if (room.sceneName == "SC_MasterPieceGallery")
		{
			darkColor = Color.Lerp(room.GetColor(true), Color.black, 0.55f);
		}

		Color lightColor = Color.LerpUnclamped(room.GetColor(), Color.white, room.IsCompleted() ? 0.75f : 0.4f);

		float timeOffset = Time.time;

		while (true)
		{
			// sin(t*4)/4 + 0.5 stays within 0.25..0.75 and has a period of about 1.57 s; for the
			// history room the range becomes 0..0.5. At t = 0 the target is midway between dark
			// and light.
			float sinValue = (Mathf.Sin((Time.time - timeOffset) * 4) / 4) + 0.5f;

			// Hotfix for history room
			if (room.sceneName == "SC_History")
			{
				sinValue -= 0.25f;
			}

			foreach (Material material in matToPulse)
			{
				// Blending 10% per frame from the current colour smooths the start, and the speed
				// of approach depends on the frame rate.
				material.color = Color.Lerp(material.color, Color.Lerp(darkColor, lightColor, sinValue), 0.1f);
			}

			yield return null;
		}
	}

	/// <summary>
	/// Loads the current room's scene. When SceneController reports completion, the loading overlay
	/// is hidden, its text is set for the next use, and the fade transition fades out.
	/// </summary>
	public void LoadRoom()
	{
		HomeScreenRoom room = roomSettings[currentRoom];
		string roomSceneToGoTo = room.sceneName;

		// EnterRoom set CurrentRoomSettings to this same room; the replay flag is cleared for a
		// normal entry.
		UnityUtilities.CurrentRoomSettings.isReplay = false;

		SceneController.GoToRoom(roomSceneToGoTo, () =>
		{
			LoadingOverlay.Instance.SetActive(false);
			LoadingOverlay.Instance.SetText(Localization.Instance.GetString("memories.loading"));
			FadeTransitionController.Instance.FadeOut(() =>
			{

			});
		});
	}

	/// <summary>
	/// Colours in the room recorded by SetRoomCompleteState, 1.5 s after the home screen opens. It
	/// does nothing when the stored index is -1, and InitializeScreens resets the index right after
	/// calling it.
	/// </summary>
	public void CompleteRoomSequence()
	{
		int completedRoom = PlayerPrefs.GetInt(ANIMATE_COLOR_ROOM_STRING, -1);

		// Only run when coming back from a memory run
		if (completedRoom == -1)
		{
			return;
		}

		UnityUtilities.ExecuteAfterDelay(this, 1.5f, () =>
		{
			roomSettings[completedRoom].SetColorStrenght(1f, 1f);
		});
	}

	/// <summary>
	/// Continues one step further in the direction from currentRoom to nextRoom: 3 then 4 gives 5.
	/// Wrapping only applies when the result lands exactly one step outside the list; for example,
	/// 1 then 0 gives -1, which becomes the last room.
	/// </summary>
	private int GetNextAfterRoom(int currentRoom, int nextRoom)
	{
		int distanceFromCurrentRoom = nextRoom - currentRoom;
		int roomAfterNext = nextRoom + distanceFromCurrentRoom;

		// Wrap around logic
		if (roomAfterNext == -1)
		{
			return roomSettings.Count - 1;
		}
		else if (roomAfterNext == roomSettings.Count)
		{
			return 0;
		}

		return roomAfterNext;
	}

	/// <summary>
	/// Stores FirstLaunch as 0, then after 0.5 s hides the close button and fades the intro logo
	/// and text out. 0.1 s later, the camera focus glides from the upper point back to
	/// camFocusPoint over 1.5 s while the background rises by the 2000 it was lowered. When the
	/// background arrives, the home slide is shown and InitializeScreens runs again, now taking the
	/// room-browser branch unless the outro is due.
	/// </summary>
	public void ExitIntro()
	{
		PlayerPrefs.SetInt("FirstLaunch", 0);

		// Delay
		UnityUtilities.ExecuteAfterDelay(this, 0.5f, () =>
		{
			// Disable button
			closeIntroButton.SetActive(false);

			// Transition text and logo
			Color transparentBlack = new Color(0, 0, 0, 0);
			Color transparentWhite = new Color(1, 1, 1, 0);

			UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
			{
				introLogo.color = Color.Lerp(Color.white, transparentWhite, progress);
				introText.color = Color.Lerp(Color.black, transparentBlack, progress);
			});

			UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
			{
				// Move camera back down
				camFocusPointAnimation.transform.position = camController.targetLookAt.position;
				camController.targetLookAt = camFocusPointAnimation;

				Vector3 lookAtPos = camFocusPoint.position;

				if (cameraMoveRoutine != null)
				{
					StopCoroutine(cameraMoveRoutine);
				}

				Vector3 camFocusStartPos = camFocusPointAnimation.position;
				cameraMoveRoutine = UnityUtilities.StartTimedRoutine (this, 1.5f, (progress) => 
					{
						// Look at camFocus so it can potentially animate to the side
						camFocusPointAnimation.position = Vector3.LerpUnclamped (camFocusStartPos, lookAtPos, UnityUtilities.CurveS.Evaluate (progress)); 

						// End routine
						if (progress == 1) 
						{
							// The camera goes back to the fixed focus point only at the end, so a
							// stopped glide leaves it on the animation point.
							camController.targetLookAt = camFocusPoint; 
							cameraMoveRoutine = null;
						}
					});

				Vector3 bgStartPos = cameraBackground.transform.localPosition;
				Coroutine bgMovementRoutine = UnityUtilities.StartTimedRoutine (this, 1.5f, (progress) => 
					{
						cameraBackground.transform.localPosition = Vector3.LerpUnclamped (bgStartPos, bgStartPos + new Vector3 (0, 2000, 0), UnityUtilities.CurveS.Evaluate (progress)); 

						// End routine
						if (progress == 1)
						{
							slideObject.SnapTo(homeSlideObject);

							InitializeScreens();
						}
					});
			});
		});
	}

	/// <summary>
	/// Runs the same sequence as ExitIntro for the outro panel. It stores no flag, because
	/// InitializeScreens already wrote OutroWatched when it showed the outro.
	/// </summary>
	public void ExitOutro()
	{
		// Delay
		UnityUtilities.ExecuteAfterDelay(this, 0.5f, () =>
		{
			// Disable button
			closeOutroButton.SetActive(false);

			// Transition text and logo
			Color transparentBlack = new Color(0, 0, 0, 0);
			Color transparentWhite = new Color(1, 1, 1, 0);

			UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
			{
				outroLogo.color = Color.Lerp(Color.white, transparentWhite, progress);
				outroText.color = Color.Lerp(Color.black, transparentBlack, progress);
			});

			UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
			{
				// Move camera back down
				camFocusPointAnimation.transform.position = camController.targetLookAt.position;
				camController.targetLookAt = camFocusPointAnimation;

				Vector3 lookAtPos = camFocusPoint.position;

				if (cameraMoveRoutine != null)
				{
					StopCoroutine(cameraMoveRoutine);
				}

				Vector3 camFocusStartPos = camFocusPointAnimation.position;
				cameraMoveRoutine = UnityUtilities.StartTimedRoutine(this, 1.5f, (progress) =>
				{
					// Look at camFocus so it can potentially animate to the side
					camFocusPointAnimation.position = Vector3.LerpUnclamped(camFocusStartPos, lookAtPos, UnityUtilities.CurveS.Evaluate(progress));

					// End routine
					if (progress == 1)
					{
						camController.targetLookAt = camFocusPoint;
						cameraMoveRoutine = null;
					}
				});

				Vector3 bgStartPos = cameraBackground.transform.localPosition;
				Coroutine bgMovementRoutine = UnityUtilities.StartTimedRoutine(this, 1.5f, (progress) =>
				{
					cameraBackground.transform.localPosition = Vector3.LerpUnclamped(bgStartPos, bgStartPos + new Vector3(0, 2000, 0), UnityUtilities.CurveS.Evaluate(progress));

					// End routine
					if (progress == 1)
					{
						slideObject.SnapTo(homeSlideObject);

						InitializeScreens();
					}
				});
			});
		});
	}

	[ContextMenu("To Settings")]
	public void MoveToSettings()
	{
		if (onSettingsMenu)
		{
			return;
		}

		Tracking.NavigationState("SC_HomeScreen:Settings");

		// Set at once, before the delay, so Update stops reacting to arrow keys immediately.
		onSettingsMenu = true;

		UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
		{
			if (slideObject.activeElement == homeSlideObject)
			{
				CameraMoveRoutine(camFocusPointSide, camFocusPointAnimation);
			}

			slideObject.SlideTo(settingsSlideObject);
			// Passing false shows the slide UI; the call does nothing if the UI is already shown.
			UIScalingRoutine(false);
		});
	}

	public void MoveToProgress(bool automatic = false)
	{
		if (!automatic && onProgressMenu)
		{
			return;
		}

		Tracking.NavigationState("SC_HomeScreen:Progress");

		onProgressMenu = true;

		// Place progress button
		progressButton.SetActive(true);

		UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
		{
			CameraMoveRoutine(camFocusPointUp, camFocusPointAnimation);
			slideObject.SlideTo(progressSlideObject);
			UIScalingRoutine(false);

			Vector3 bgStartPos = cameraBackground.transform.localPosition;
			Coroutine bgMovementRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
			{
				cameraBackground.transform.localPosition = Vector3.LerpUnclamped(bgStartPos, bgStartPos + new Vector3(0, -2000, 0), UnityUtilities.CurveS.Evaluate(progress));

				// End routine
				if (progress == 1)
				{
					cameraMoveRoutine = null;
				}
			});

			// First time indicator animation
			if (PlayerPrefs.GetInt("FirstProgressIndicatorAnimation", 0) == 0)
			{
				// Delay to wait for slide transition
				UnityUtilities.ExecuteAfterDelay(this, 1, () =>
				{
					// GetComponentsInChildren skips inactive objects by default, so only active
					// indicators under the progress panel are found.
					foreach (HomeScreenProgressIndicator indicator in progressSlideObject.GetComponentsInChildren<HomeScreenProgressIndicator>())
					{
						indicator.FirstCompletion();
					}
				});
			}
		});
	}

	[ContextMenu("To Home")]
	public void MoveToRooms()
	{
		Tracking.NavigationState("SC_HomeScreen:Rooms");

		CameraMoveRoutine(camFocusPoint, camFocusPoint);

		UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
		{        
			slideObject.SlideTo(homeSlideObject);
			verticalSlideObject.SlideTo(verticalHomeScreenSlideObject);

			// Clearing the busy flag keeps the scroller from blocking navigation after the return.
			imageScroller.isBusy = false;

			if (!onSettingsMenu && !RegistrationController.isRegistered)
			{
				Vector3 bgStartPos = cameraBackground.transform.localPosition;
				Coroutine bgMovementRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
				{
					cameraBackground.transform.localPosition = Vector3.LerpUnclamped(bgStartPos, bgStartPos + new Vector3(0, 2000, 0), UnityUtilities.CurveS.Evaluate(progress));

					// End routine
					if (progress == 1)
					{
						UIScalingRoutine(false);
						cameraMoveRoutine = null;
					}
				});
			}
			else if (onProgressMenu)
			{
				Vector3 bgStartPos = cameraBackground.transform.localPosition;
				Coroutine bgMovementRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
				{
					cameraBackground.transform.localPosition = Vector3.LerpUnclamped(bgStartPos, bgStartPos + new Vector3(0, 2000, 0), UnityUtilities.CurveS.Evaluate(progress));

					// End routine
					if (progress == 1)
					{
						UIScalingRoutine(false);
						cameraMoveRoutine = null;
					}
				});
			}
			else 
			{
				UnityUtilities.ExecuteAfterDelay(this, 0.5f, () =>
				{
					UIScalingRoutine(false);
				});
			}
				
			// The menu flags are cleared only after the branches above have read them.
			onSettingsMenu = false;
			onProgressMenu = false;
		});
	}

	/// <summary>
	/// Raises the background by 2000 over 0.5 s, undoing the drop from MoveToRegistration, and
	/// leaves the camera and UI unchanged.
	/// </summary>
	public void PanBackgroundAfterRegistration()
	{
		Vector3 bgStartPos = cameraBackground.transform.localPosition;
		Coroutine bgMovementRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
		{
			cameraBackground.transform.localPosition = Vector3.LerpUnclamped(bgStartPos, bgStartPos + new Vector3(0, 2000, 0), UnityUtilities.CurveS.Evaluate(progress));

			// End routine
			if (progress == 1)
			{
				cameraMoveRoutine = null;
			}
		});
	}

	[ContextMenu("To Registration")]
	public void MoveToRegistration()
	{
		if (!onProgressMenu && !RegistrationController.isRegistered)
		{
			CameraMoveRoutine(camFocusPointUp, camFocusPointAnimation);

			Vector3 bgStartPos = cameraBackground.transform.localPosition;
			Coroutine bgMovementRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
			{
				cameraBackground.transform.localPosition = Vector3.LerpUnclamped(bgStartPos, bgStartPos + new Vector3(0, -2000, 0), UnityUtilities.CurveS.Evaluate(progress));

				// End routine
				if (progress == 1)
				{
					cameraMoveRoutine = null;
				}
			});
		}
		else
		{
			onProgressMenu = false;
		}

		onSettingsMenu = false;

		UIScalingRoutine(false);

		verticalSlideObject.SlideTo(verticalRegistrationSlideObject);
	}

	/// <summary>
	/// Returns the camera to camFocusPoint and shows the UI; it does not move the background.
	/// </summary>
	public void ExitRegistration()
	{
		CameraMoveRoutine(camFocusPoint, camFocusPoint);
		UIScalingRoutine(false);
	}

	/// <summary>
	/// Glides the camera's look target from where it points now to lookAtGoal over 0.5 s using
	/// camFocusPointAnimation, then gives the camera finalLookAtGoal. Passing
	/// camFocusPointAnimation as the final goal keeps the camera on the animation point, now
	/// resting at the goal; passing camFocusPoint hands control back to the fixed point.
	/// </summary>
	private void CameraMoveRoutine(Transform lookAtGoal, Transform finalLookAtGoal)
	{
		// Copying the current look position first avoids a jump when the look target switches.
		camFocusPointAnimation.transform.position = camController.targetLookAt.position;
		camController.targetLookAt = camFocusPointAnimation;

		Vector3 lookAtPos = lookAtGoal.position;

		if (cameraMoveRoutine != null)
		{
			// A stopped glide leaves the animation point wherever it was, and the new glide starts
			// from there.
			StopCoroutine(cameraMoveRoutine);
		}

		Vector3 camFocusStartPos = camFocusPointAnimation.position;
		cameraMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (progress) =>
		{
			// Look at camFocus so it can potentially animate to the side
			camFocusPointAnimation.position = Vector3.LerpUnclamped(camFocusStartPos, lookAtPos, UnityUtilities.CurveS.Evaluate(progress));

			// End routine
			if (progress == 1)
			{
				camController.targetLookAt = finalLookAtGoal;
				cameraMoveRoutine = null;
			}
		});
	}

	/// <summary>
	/// Moves, scales and fades the slide object's panel together over 0.75 s, starting from its
	/// current values. Hiding sends it two screen heights down with scale 0 and alpha 0; showing
	/// returns it to the origin with scale 1 and alpha 1.
	/// </summary>
	private void UIScalingRoutine(bool hide)
	{
		// Seems we dont need two gameobjects in order to get the homescreen gui to scale down while scaling in the levelselector gui
		if (uiHidden == hide)
			return;

		uiHidden = hide;

		RectTransform targetTransform = slideObject.GetComponent<RectTransform>();
		CanvasGroup canvasGroup = targetTransform.GetComponent<CanvasGroup>();

		// Determine if we are hiding or showing, and set target values
		Vector3 targetScale = hide ? Vector3.zero : Vector3.one;
		// With a ScreenHeight of 1080, for example, the hidden position is y = -2160.
		Vector3 targetPosition = hide ? new Vector3(0f, UnityUtilities.ScreenHeight * -2.0f, 0f) : Vector3.zero;
		float targetAlpha = hide ? 0 : 1;

		// Cache start values
		Vector3 startScale = targetTransform.localScale;
		Vector3 startPosition = targetTransform.localPosition;
		float startAlpha = canvasGroup.alpha;

		// Cancel existing transition routine
		if (uiMoveRoutine != null)
		{
			StopCoroutine(uiMoveRoutine);
		}

		// Create new routine
		uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.75f, (progress) =>
		{
			float easedProgress = UnityUtilities.CurveS.Evaluate(progress);

			targetTransform.localPosition = Vector3.Lerp(startPosition, targetPosition, easedProgress);
			// The value passes through Vector2.Lerp and back to Vector3, so the z scale becomes 0.
			targetTransform.localScale = Vector2.Lerp(startScale, targetScale, easedProgress);
			canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, easedProgress);

			// End routine
			if (progress == 1)
			{
				uiMoveRoutine = null;
			}
		});
	}

	/// <summary>
	/// Called by EnterRoom. Instead of moving the panel, it scales the scroller over 0.3 s and the
	/// left, right and settings buttons over 0.15 s each, and fades the panel's alpha over 0.3 s.
	/// All four scale changes start from the slide object's cached scale, and uiMoveRoutine ends up
	/// holding only the alpha fade, the last routine started.
	/// </summary>
	private void IndividualUIScalingRoutine(bool hide)
	{
		// Seems we dont need two gameobjects in order to get the homescreen gui to scale down while scaling in the levelselector gui
		if (uiHidden == hide)
			return;

		uiHidden = hide;

		RectTransform slideableTransform = slideObject.GetComponent<RectTransform>();

		CanvasGroup canvasGroup = slideableTransform.GetComponent<CanvasGroup>();

		// Determine if we are hiding or showing, and set target values
		Vector3 targetScale = hide ? Vector3.zero : Vector3.one;
		float targetAlpha = hide ? 0 : 1;

		// Cache start values
		Vector3 startScale = slideableTransform.localScale;
		float startAlpha = canvasGroup.alpha;

		// Cancel existing transition routine
		if (uiMoveRoutine != null)
			StopCoroutine(uiMoveRoutine);

		// Create new routine
		uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.3f, (progress) =>
		{
			float easedProgress = UnityUtilities.CurveS.Evaluate(progress);

			imageScroller.GetComponent<RectTransform>().localScale = Vector2.Lerp(startScale, targetScale, easedProgress);

			// End routine
			if (progress == 1)
				uiMoveRoutine = null;
		});
		// HOTFIX: 3 different routines are added to avoid a bug that removes the glowing buttons!
		uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.15f, (progress) =>
		{
			float easedProgress = UnityUtilities.CurveS.Evaluate(progress);

			navigateLeftButton.GetComponent<RectTransform>().localScale = Vector2.Lerp(startScale, targetScale, easedProgress);

			// End routine
			if (progress == 1)
				uiMoveRoutine = null;
		});
		uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.15f, (progress) =>
		{
			float easedProgress = UnityUtilities.CurveS.Evaluate(progress);

			navigateRightButton.GetComponent<RectTransform>().localScale = Vector2.Lerp(startScale, targetScale, easedProgress);

			// End routine
			if (progress == 1)
				uiMoveRoutine = null;
		});
		uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.15f, (progress) =>
		{
			float easedProgress = UnityUtilities.CurveS.Evaluate(progress);

			settingsButton.GetComponent<RectTransform>().localScale = Vector2.Lerp(startScale, targetScale, easedProgress);

			// End routine
			if (progress == 1)
				uiMoveRoutine = null;
		});

		uiMoveRoutine = UnityUtilities.StartTimedRoutine(this, 0.3f, (progress) =>
		{
			float easedProgress = UnityUtilities.CurveS.Evaluate(progress);

			canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, easedProgress);

			// End routine
			if (progress == 1)
				uiMoveRoutine = null;
		});
	}

	/// <summary>
	/// Sets FirstLaunch back to 1 so the home screen opens on the intro again afterward, then fades
	/// to black and switches to the movie screen, playing the intro in SceneController's callback.
	/// </summary>
	public void PlayIntroMovie()
	{
		// Delay to wait for button transition
		UnityUtilities.ExecuteAfterDelay(this, 0.1f, () =>
		{
			PlayerPrefs.SetInt("FirstLaunch", 1);

			FadeTransitionController.Instance.FadeInBlack(() =>
			{
				SceneController.GoToIntroMovieScreen(() =>
				{
					MoviePlayer.Instance.Play(MoviePlayer.MovieType.Intro);
				});
			});
		});
	}

	/////// ROOM COMPLETION BLOCK

	public static bool GetRoomCompleteState(int room)
	{
		// A missing key reads as 0, so a room that was never marked counts as incomplete.
		return PlayerPrefs.GetInt(ROOM_COMPLETE_STRING + room, 0) == 1;
	}

	/// <summary>
	/// Writes the room's flag; marking a room complete also queues it for the colour animation on
	/// the next home screen. AllRoomsCompleted is set once rooms 0 to 13 are all complete; this
	/// method never clears it, but ResetGame does.
	/// </summary>
	public static void SetRoomCompleteState(int room, bool completed)
	{
		PlayerPrefs.SetInt(ROOM_COMPLETE_STRING + room, completed ? 1 : 0);

		if (completed) 
		{
			PlayerPrefs.SetInt (ANIMATE_COLOR_ROOM_STRING, room);
		}

		if (GetRoomCompleteState (0) && GetRoomCompleteState (1) && GetRoomCompleteState (2) &&
		    GetRoomCompleteState (3) && GetRoomCompleteState (4) && GetRoomCompleteState (5) && 
		    GetRoomCompleteState (6) && GetRoomCompleteState (7) && GetRoomCompleteState (8) &&
			GetRoomCompleteState (9) && GetRoomCompleteState (10) && GetRoomCompleteState (11) &&
			GetRoomCompleteState (12) && GetRoomCompleteState (13)) 
		{
			PlayerPrefs.SetInt ("AllRoomsCompleted", 1);
		}
	}

	/// <summary>
	/// Clears the completion keys for rooms 0 to 14 and resets the launch, outro and progress
	/// flags, so the next home screen load shows the intro. Because every call passes false, the
	/// loop never writes AnimateColorRoom, and AllRoomsCompleted is not set once room 0 is cleared.
	/// It also deletes all profiles and respawns the centre card.
	/// </summary>
	public void ResetGame()
	{
		// Complete state
		for (int i = 0; i < 15; i++)
		{
			SetRoomCompleteState(i, false);
		}

		PlayerPrefs.SetInt("FirstLaunch", 1);
		PlayerPrefs.SetInt("FirstRoomCompletion", 1);
		PlayerPrefs.SetInt("AllRoomsCompleted", 0);
		PlayerPrefs.SetInt("ProgressButtonActive", 0);

		PlayerPrefs.SetInt("FirstProgressIndicatorAnimation", 0);

		PlayerPrefs.SetInt("OutroCancelled", 1);
		PlayerPrefs.SetInt("OutroWatched", 0);

		// Update reset game room centered image
		imageScroller.SpawnMiddle(roomSettings[currentRoom]);

		// Delete LEGO profiles
		LegoProfileManager.Instance.DeleteAllProfiles();

		// Remove progress button
		progressButton.SetActive(false);
	}

	/// <summary>
	/// Makes the on button clickable and the off button not, and swaps the text and image colours
	/// between the two. Each call swaps them, so the colours match the state only when off and on
	/// calls alternate. Volume is changed by ToggleAudio, not here.
	/// </summary>
	public void SetAudioOff ( )
	{
		Tracking.CatalogEvent("SoundOff");

		// Disable the off button since it is active by default
		onButton.interactable = true;
		offButton.interactable = false;

		// Color swap
		Color c;
		c = onButton.GetComponentInChildren<Text>().color;
		onButton.GetComponentInChildren<Text>().color = offButton.GetComponentInChildren<Text>().color;
		offButton.GetComponentInChildren<Text>().color = c;

		c = onButton.GetComponentInChildren<Image>().color;
		onButton.GetComponentInChildren<Image>().color = offButton.GetComponentInChildren<Image>().color;
		offButton.GetComponentInChildren<Image>().color = c;

	}

	/// <summary>
	/// Mirror of SetAudioOff: it makes the off button clickable and swaps the same colours back.
	/// </summary>
	public void SetAudioOn ( ) 
	{
		Tracking.CatalogEvent("SoundOn");

		// Disable the on button since it is active by default
		onButton.interactable = false;
		offButton.interactable = true;

		// Color swap
		Color c;
		c = onButton.GetComponentInChildren<Text>().color;
		onButton.GetComponentInChildren<Text>().color = offButton.GetComponentInChildren<Text>().color;
		offButton.GetComponentInChildren<Text>().color = c;

		c = onButton.GetComponentInChildren<Image>().color;
		onButton.GetComponentInChildren<Image>().color = offButton.GetComponentInChildren<Image>().color;
		offButton.GetComponentInChildren<Image>().color = c;
	}

	/// <summary>
	/// Numbers the rooms 0, 1, 2 and so on in their current list order; running it before
	/// ReorderRooms leaves the order unchanged.
	/// </summary>
	[ContextMenu("Set default room IDs")]
	private void SetDefaultRoomIDs() 
	{
		int i = 0;

		foreach (HomeScreenRoom room in roomSettings) {
			room.sceneOrderNumber = i;
			i++;
		}
	}

	/// <summary>
	/// Flips MutedAudio and the global listener volume together; the button states are left to
	/// SetAudioOff and SetAudioOn.
	/// </summary>
	public void ToggleAudio() 
	{
		if (PlayerPrefs.GetInt ("MutedAudio", 0) == 0) 
		{
			AudioListener.volume = 0;
			PlayerPrefs.SetInt ("MutedAudio", 1);
		} 
		else if (PlayerPrefs.GetInt ("MutedAudio", 0) == 1) 
		{
			AudioListener.volume = 1;
			PlayerPrefs.SetInt ("MutedAudio", 0);
		}
	}

	public void PlayFairyDust()
	{
		fairyDust.Play();
	}

	/// <summary>
	/// Clears onSettingsMenu, so arrow keys work again while the policies page is shown.
	/// </summary>
	public void ShowPolicies()
	{
		Tracking.NavigationState("SC_HomeScreen:Policies");

		slideObject.SlideTo(policiesSlideObject);

		// Hotfix to stop vertical layout group from resizing content
		VerticalLayoutGroup vertLayoutGroup = policiesSlideObject.GetComponentInChildren<VerticalLayoutGroup>();
		// Each call adds 0.001 to the spacing; the changed value makes the layout group lay out
		// again.
		vertLayoutGroup.spacing = vertLayoutGroup.spacing + 0.001f;

		onSettingsMenu = false;
	}

	/// <summary>
	/// Maps an experience name, with or without the StaffCapture_ prefix, to a room scene name and
	/// returns the first room with that scene. "StaffCapture_RoboLab" gives SC_RoboLab, while names
	/// with no case, such as "StaffCapture_WorldExplorer", fall back to the gallery. List.Find
	/// returns null if no room has the scene.
	/// </summary>
	public HomeScreenRoom GetRoomFromExperienceName(string expName)
	{
		string sceneName = string.Empty;

		switch (expName)
		{
		case "StoryStudio":
			sceneName = "SC_StoryLab";
			break;
		case "StaffCapture_StoryLab":
			sceneName = "SC_StoryLab";
			break;
		case "RoboLab":
			sceneName = "SC_RoboLab";
			break;
		case "StaffCapture_RoboLab":
			sceneName = "SC_RoboLab";
			break;
		case "Model_MinifigCreator":
			sceneName = "SC_CharacterCreator";
			break;
		case "StaffCapture_MinifigCreator":
			sceneName = "SC_CharacterCreator";
			break;
		case "Model_CityArchitect":
			sceneName = "SC_CityArchitect";
			break;
		case "StaffCapture_CityArchitect":
			sceneName = "SC_CityArchitect";
			break;
		case "Model_CritterCreator":
			sceneName = "SC_CritterCreator";
			break;
		case "StaffCapture_CritterCreator":
			sceneName = "SC_CritterCreator";
			break;
		case "MeAndModel_TestLab":
			sceneName = "SC_TestDriver";
			break;
		case "StaffCapture_TestLab":
			sceneName = "SC_TestDriver";
			break;
		case "MeAndModel_TinkeringLab":
			sceneName = "SC_CreativeLab";
			break;
		case "StaffCapture_CreativeLab":
			sceneName = "SC_CreativeLab";
			break;
		case "MeAndModel_BrickBuilder":
			sceneName = "SC_BrickBuilder";
			break;
		case "StaffCapture_BrickBuilder":
			sceneName = "SC_BrickBuilder";
			break;
		case "MeAndModel_Garden":
			sceneName = "SC_Garden";
			break;
		case "StaffCapture_Garden":
			sceneName = "SC_Garden";
			break;
		case "FishTank":
			sceneName = "SC_FishDesigner";
			break;
		case "StaffCapture_FishTank":
			sceneName = "SC_FishDesigner";
			break;
		case "Farewell":
		    sceneName = "SC_MasterPieceGallery";
		    break;
		case "StaffCapture_Farewell":
		    sceneName = "SC_MasterPieceGallery";
		    break;
		case "HistoryCollection":
		    sceneName = "SC_History";
		    break;
		case "StaffCapture_HistoryCollection":
		    sceneName = "SC_History";
		    break;
		case "WorldExplorer":
		    sceneName = "SC_WorldExplorer";
		    break;
		default:
		    sceneName = "SC_MasterPieceGallery";
		    break;
		}

		return roomSettings.Find(room => room.sceneName.Equals(sceneName));
	}

	/// <summary>
	/// Sorts the list by sceneOrderNumber; OrderBy is stable, so rooms with equal numbers keep
	/// their relative order. Room indices saved in PlayerPrefs refer to list positions, so
	/// reordering changes which room they name.
	/// </summary>
	[ContextMenu("Reorder rooms")]
	private void ReorderRooms()
	{
		roomSettings = roomSettings.OrderBy(room => room.sceneOrderNumber).ToList();
	}
}
