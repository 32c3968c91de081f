/*
 * Runs the screen shown after a room is played. It plays a recolored brick-wall intro, then a
 * crossfading slideshow of two or three background images with page dots, and then a title card
 * with continue, replay and info buttons. Activate resets the state and either times the
 * brick-wall fades and audio or skips straight to the finished state. Update or clicks call
 * ForwardBackground to step the slideshow; the first time it reaches the last image,
 * BackgroundIsFinished darkens the view and builds the title. GoToHomeScreen and ReplayRoom fade
 * the audio out, restore the base brick colors and call Reset once the scene change completes.
 */
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PostRoomController : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the most recently awakened controller is the one other scripts reach.
	/// </summary>
	public static PostRoomController Instance;

	[Header("Objects")]
	public GameObject uiParent;
	public RectTransform roomInfoParent;
	public Animator brickObject;
	public Image backgroundImageFront;
	public Image backgroundImageBack;
	/// <summary>
	/// A copy of the sprites given to Activate, indexed by backgroundState; Activate goes on only
	/// with two or three of them.
	/// </summary>
	private Sprite[] backgroundImages;
	/// <summary>
	/// Index of the image on the front layer; it wraps to 0 after the last image.
	/// </summary>
	private int backgroundState;
	/// <summary>
	/// Scrolling gates every advance; auto-scrolling enables the three-second timer and is cleared
	/// at the last image; busy blocks clicks during a crossfade; finished makes
	/// BackgroundIsFinished run once until Reset clears it, since Activate does not.
	/// </summary>
	private bool backgroundIsScrolling;
	private bool backgroundIsAutoScrolling;
	private bool backgroundIsBusy;
	private bool backgroundIsFinished;
	private bool backgroundIsDarkened;
	private float backgroundScrollCounter;

	public Image blackFadeImage;
	public Image backgroundBlackFadeImage;

	public Image[] paginator;
	public Image paginatorBack;

	[Header("Endroom")]
	public RectTransform titleParent;
	public Image titleInfoOpenButton;
	public Image titleContinueButton;
	public Image titleReplayButton;
	public Image titleInfoBackground;
	public GameObject titleInfoObject;
	public Image titleInfoCloseButton;
	public Text titleInfoText;

	public GameObject titlePrefab;
	[Header("Mock objects")]
	public bool useMockInfoObject;
	private GameObject titleInstance;

	private const float BrickAnimationSpeed = 1.5f;
	/// <summary>
	/// Activate derives its timeline from this: with 5.5533333, a quarter is about 1.39 s, a half
	/// about 2.78 s, and the audio starts at about 4.80 s.
	/// </summary>
	private float brickAnimationTime = 5.5533333f;
	private float titleAnimationTime = 9f;

	/// <summary>
	/// Blocks repeated GoToHomeScreen presses until the delayed step 0.1 s later clears it.
	/// </summary>
	private bool titleAnimOutroPlaying = false;
	/// <summary>
	/// Until this is set, ForwardBackground runs only while auto-scrolling, and the page dots are
	/// not animated.
	/// </summary>
	private bool brickIntroAnimationDone = false;

	void Awake() {
		Instance = this;
		// Hides the brick wall and room info at startup, before any Activate.
		Reset();
	}

	[ContextMenu("Test Recolor")]
	void Mock() {
		// Lets the recolor be tried from the editor's context menu using the current room
		// settings.
		RecolorBricks(UnityUtilities.CurrentRoomSettings.GetColorScheme(), UnityUtilities.CurrentRoomSettings.GetIcon());
	}

	// Update is called once per frame
	public void Update () {
		if (backgroundIsScrolling && backgroundIsAutoScrolling) {
			backgroundScrollCounter += Time.deltaTime;

			// At 60 fps this fires about every 180 frames; the counter is set to 0 rather than
			// reduced by 3, so any overshoot is dropped.
			if (backgroundScrollCounter >= 3.0f) {
				ForwardBackground();
				backgroundScrollCounter = 0.0f;
			}
		}
	}

    public void LockInput(float duration)
    {
        GameInitializer.Instance.LockInput(duration);
    }

    public void ClickBackground () {
		// Manual steps are ignored while a crossfade is busy, and the timer restarts so the auto
		// step comes a full three seconds after the click.
		if (backgroundIsScrolling && !backgroundIsBusy) {
			ForwardBackground();
			backgroundScrollCounter = 0.0f;
		}
	}

	void ForwardBackground () {
		// With skipBrickWall, auto-scroll stays off, so clicks do nothing until
		// BrickIntroAnimationDone sets the flag.
		if (!backgroundIsAutoScrolling && !brickIntroAnimationDone) {
			return;
		}

		int lastState = backgroundState;
		backgroundState += 1;

		// With three images the state goes 0, 1, 2; auto-scroll stops at 2 so the last image
		// stays, and a later click goes to 3, which wraps to 0.
		if (backgroundState == backgroundImages.Length - 1) {
			backgroundIsAutoScrolling = false;
		}

		if (backgroundState >= backgroundImages.Length) {
			backgroundState = 0;
		}

		backgroundImageFront.sprite = backgroundImages[backgroundState];
		backgroundImageBack.sprite = backgroundImages[lastState];

		// The new image starts fully transparent on the front layer above the previous image, then
		// fades in over 0.5 s.
		backgroundImageFront.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		backgroundImageBack.color = Color.white;
		
		Coroutine backgroundImageFrontRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (float progress) => {
			backgroundImageFront.color = new Color(1.0f, 1.0f, 1.0f, progress);
		});

		// Page dots use the same index as the images, so paginator needs at least as many entries
		// as there are images.
		if (brickIntroAnimationDone) {
			Color transparent = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			Coroutine paginatorRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (float progress) => {
				// Fades out the old page dot, then swaps which dot is active and fades the new one
				// in.
				paginator[lastState].color = Color.Lerp(Color.white, transparent, progress);

				// The dot swap runs only when progress equals exactly 1.0, so it depends on the
				// timed routine reporting that value on its last step.
				if (progress == 1.0f) {
					paginator[lastState].gameObject.SetActive(false);
					paginator[backgroundState].gameObject.SetActive(true);
					paginatorRoutine = UnityUtilities.StartTimedRoutine(this, 0.5f, (float progress2) => {
						paginator[backgroundState].color = Color.Lerp(transparent, Color.white, progress2);
					});
				}
			});
		}

		backgroundIsBusy = true;
		// The 0.6 s lock outlasts the 0.5 s fades, so clicks cannot start overlapping crossfades.
		UnityUtilities.ExecuteAfterDelay(this, 0.6f, () => {
			backgroundIsBusy = false;
		});

		// Reached on the first arrival at the last index; after a wrap to 0 the flag keeps it from
		// running again.
		if (!backgroundIsFinished && backgroundState >= backgroundImages.Length - 1) {
			BackgroundIsFinished();
		}
	}

	void BackgroundIsFinished() {
		backgroundIsFinished = true;

		Color invisibleBlackColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		Color slightlyTransparentBlackColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);

		UIUtilities.AnimateColor(this, backgroundBlackFadeImage, invisibleBlackColor, slightlyTransparentBlackColor, 0.5f, null);
		backgroundIsDarkened = true;

		titleContinueButton.gameObject.SetActive(true);
		titleReplayButton.gameObject.SetActive(true);
		titleInfoOpenButton.gameObject.SetActive(true);

		titleInstance = GameObject.Instantiate(titlePrefab, titleParent, false);
		// Fixes the title's draw order among titleParent's children, where later siblings draw on
		// top.
		titleInstance.transform.SetSiblingIndex(3);

		// The six-by-one sprite and size are read before the loop, which may swap that brick's
		// sprite, so the History case below still gets the original values.
		var sixByOneBrickImage = titleInstance.GetComponent<ASLBrickAnimation>().sixByOne.GetComponent<Image>().sprite;

		var sixByOneBrickImageSize = titleInstance.GetComponent<ASLBrickAnimation>().sixByOne.GetComponent<RectTransform>().sizeDelta;

		foreach (var image in titleInstance.GetComponentsInChildren<Image>()) {
			// Title parts are matched by GameObject name; any child with another name keeps its
			// prefab look.
			if (image.gameObject.name == "twoByOne1") {
				image.color = UnityUtilities.CurrentRoomSettings.colors.titleColors.tertiary;
			}
			else if (image.gameObject.name == "twoByOne2") {
				image.color = UnityUtilities.CurrentRoomSettings.colors.titleColors.tertiary;
			}
			else if (image.gameObject.name == "fourByThree") {
				image.color = UnityUtilities.CurrentRoomSettings.colors.titleColors.main;
			}
			else if (image.gameObject.name == "sixByOne") {
				image.color = UnityUtilities.CurrentRoomSettings.colors.titleColors.secondary;
				// The headline comes from the localization key rooms.<roomKey>.Headline.
				var prefix = "rooms." + UnityUtilities.CurrentRoomSettings.roomKey;
				image.gameObject.GetComponentInChildren<Text>().text = Localization.Instance.GetString(prefix + ".Headline");
				image.gameObject.GetComponentInChildren<Text>().color = UnityUtilities.CurrentRoomSettings.colors.titleColors.text;

				// In these three scenes the headline brick takes the extended brick's sprite and
				// size.
				if (UnityUtilities.CurrentRoomSettings.sceneName == "SC_History" || UnityUtilities.CurrentRoomSettings.sceneName == "SC_MasterPieceGallery" || UnityUtilities.CurrentRoomSettings.sceneName == "SC_BrickBuilder") {
					var sixByTwoBrickImage = titleInstance.GetComponent<ASLBrickAnimation>().extendedBrick.GetComponent<Image>().sprite;
					image.sprite = sixByTwoBrickImage;
					image.GetComponent<RectTransform>().sizeDelta = titleInstance.GetComponent<ASLBrickAnimation>().extendedBrick.sizeDelta;
				}
			}
			else if (image.gameObject.name == "fourByOne") {
				image.color = UnityUtilities.CurrentRoomSettings.colors.titleColors.contrast;
				var prefix = "rooms." + UnityUtilities.CurrentRoomSettings.roomKey;
				image.gameObject.GetComponentInChildren<Text>().text = Localization.Instance.GetString(prefix + ".Wow");
				image.gameObject.GetComponentInChildren<Text>().color = UnityUtilities.CurrentRoomSettings.colors.titleColors.secondaryText;

				// In SC_History the fourByOne brick takes the six-by-one sprite and width but
				// keeps its own height.
				if (UnityUtilities.CurrentRoomSettings.sceneName == "SC_History") {
					var fourByOneBrickSize = image.GetComponent<RectTransform>().sizeDelta;
					var titleBrickSize = sixByOneBrickImageSize;

					image.sprite = sixByOneBrickImage;
					image.GetComponent<RectTransform>().sizeDelta = new Vector2(titleBrickSize.x, fourByOneBrickSize.y);
				}
			}
			else if (image.gameObject.name == "Icon") {
				image.sprite = UnityUtilities.CurrentRoomSettings.smallIcon;
			}
		}
	}

	public void BrickIntroAnimationDone () {
		Color invisibleBlackColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		Color slightlyTransparentBlackColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);

		// Removes the half-black overlay, which may still be clear if BackgroundIsFinished has not
		// run yet.
		UIUtilities.AnimateColor(this, backgroundBlackFadeImage, slightlyTransparentBlackColor, invisibleBlackColor, 0.5f, null);
		backgroundIsDarkened = false;

		brickIntroAnimationDone = true;
		paginatorBack.gameObject.SetActive(true);
		// This first advance passes the gate in ForwardBackground and fades dot 0 into dot 1.
		ForwardBackground();
	}

	[ContextMenu("Test Recolor")]
	public void Activate (Sprite infoSprite, Sprite[] backgroundSprites, bool skipBrickWall = false) {
		// Recoloring runs before validation, so it has already happened when the sprite count is
		// rejected.
		Tracking.NavigationState("SC_TransitionsScene:Main");

		RecolorBricks(UnityUtilities.CurrentRoomSettings.GetColorScheme(), UnityUtilities.CurrentRoomSettings.GetIcon());

		backgroundImages = new Sprite[backgroundSprites.Length];
		for (int i = 0; i < backgroundSprites.Length; i++) {
			backgroundImages[i] = backgroundSprites[i];
		}
		
		// Rejected counts return before any slideshow state or view is reset.
		if (backgroundImages.Length < 2) {
			Debug.Log("Not enough background images! Add at least two!");
			return;
		}
		if (backgroundImages.Length > 3) {
			Debug.Log("Too many background images! Add no more than three!");
			return;
		}

		// The front shows image 0 at full opacity; image 1 waits on the back layer.
		backgroundImageFront.sprite = backgroundImages[0];
		backgroundImageBack.sprite = backgroundImages[1];

		for (int i = 0; i < paginator.Length; i++) {
			paginator[i].gameObject.SetActive(false);
		}
		paginatorBack.gameObject.SetActive(false);

		backgroundImageFront.color = Color.white;
		backgroundImageBack.color = Color.white;

		backgroundState = 0;
		backgroundIsScrolling = false;
		backgroundIsAutoScrolling = false;
		backgroundIsBusy = false;
		backgroundScrollCounter = 0.0f;
		brickIntroAnimationDone = false;

		// Removes the title of any earlier activation so a new one can be built.
		if (titleInstance != null) {
			GameObject.Destroy(titleInstance);
		}
		titleInstance = null;

		Color mainColor = UnityUtilities.CurrentRoomSettings.colors.titleColors.main;
		// The master piece gallery tints the buttons with its secondary color in place of main.
		if (UnityUtilities.CurrentRoomSettings.sceneName == "SC_MasterPieceGallery") {
			mainColor = UnityUtilities.CurrentRoomSettings.colors.titleColors.secondary;
		}

		// Button parts are reached by child index (child 0, then child 0 or 1), so the button
		// hierarchy must keep that layout.
		titleInfoOpenButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
		titleInfoOpenButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = mainColor;
		titleContinueButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = mainColor;
		titleReplayButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
		titleReplayButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = mainColor;
		titleInfoCloseButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = mainColor;

		// The buttons stay hidden until BackgroundIsFinished shows them.
		titleInfoOpenButton.gameObject.SetActive(false);
        titleContinueButton.gameObject.SetActive(false);
		titleReplayButton.gameObject.SetActive(false);

		var blackColorFaded = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		var blackColorNormal = new Color(0.0f, 0.0f, 0.0f, 0.75f);

		// Skipping shows the room info, the title and the buttons at once, and fades the audio in
		// over 0.75 s; auto-scroll stays off.
		if (skipBrickWall) {
			brickObject.gameObject.SetActive(false);
			roomInfoParent.gameObject.SetActive(true);
			
			backgroundIsScrolling = true;

			GetComponent<AudioSource>().Play();
			Coroutine audioRoutine = UnityUtilities.StartTimedRoutine(this, 0.75f, (float progress) => {
				GetComponent<AudioSource>().volume = progress;
			});

			BackgroundIsFinished();
		} else {
			brickObject.gameObject.SetActive(true);

			// Timeline with 5.5533333: the overlay darkens to 0.75 alpha over about 2.78 s; at
			// about 1.39 s the room info appears and a fade back to clear starts over 5.55 s; at
			// about 2.78 s auto-scrolling begins.
			UIUtilities.AnimateColor(this, blackFadeImage, blackColorFaded, blackColorNormal, brickAnimationTime / 2, null);
			UnityUtilities.ExecuteAfterDelay(this, brickAnimationTime / 4, () => {
				roomInfoParent.gameObject.SetActive(true);
				UIUtilities.AnimateColor(this, blackFadeImage, blackColorNormal, blackColorFaded, brickAnimationTime, null);

				UnityUtilities.ExecuteAfterDelay(this, brickAnimationTime / 4, () => {
					backgroundIsScrolling = true;
					backgroundIsAutoScrolling = true;
				});
			});

			// Starting the audio 0.75 s early, at about 4.80 s, lets its fade-in end with the
			// brick animation.
			UnityUtilities.ExecuteAfterDelay(this, brickAnimationTime - 0.75f, () => {
				GetComponent<AudioSource>().Play();
				
				Coroutine audioRoutine = UnityUtilities.StartTimedRoutine(this, 0.75f, (float progress) => {
					GetComponent<AudioSource>().volume = progress;
				});
			});
		}
	}

	public void ShowInfoBox () {
        Tracking.NavigationState("SC_TransitionsScene:Info");
        // After a 0.25 s delay the box is tinted and filled from rooms.<roomKey>.RoomInfo.
        UnityUtilities.ExecuteAfterDelay(this, 0.25f, () => {
            titleInfoBackground.color = UnityUtilities.CurrentRoomSettings.colors.titleColors.contrast;
			titleInfoObject.SetActive(true);
			titleInfoText.color = UnityUtilities.CurrentRoomSettings.colors.titleColors.secondaryText;

			var prefix = "rooms." + UnityUtilities.CurrentRoomSettings.roomKey;
			titleInfoText.text = Localization.Instance.GetString(prefix + ".RoomInfo");
		});
	}

	public void HideInfoBox () {
        Tracking.NavigationState("SC_TransitionsScene:Main");
        UnityUtilities.ExecuteAfterDelay(this, 0.25f, () => {
			titleInfoObject.SetActive(false);
			// Restores the close button to a scale of 1.44 before the box is shown again.
			titleInfoCloseButton.transform.localScale = new Vector3(1.44f, 1.44f, 1.44f);
		});
	}

	public void GoToHomeScreen () {
		if (titleAnimOutroPlaying) {
			return;
		}

		titleAnimOutroPlaying = true;

		Coroutine audioRoutine = UnityUtilities.StartTimedRoutine(this, 0.75f, (float progress) => {
			GetComponent<AudioSource>().volume = 1.0f - progress;
			if (progress == 1.0f) {
				GetComponent<AudioSource>().Stop();
			}
		});

		UnityUtilities.ExecuteAfterDelay(this, 0.1f, () => {
			brickObject.gameObject.SetActive(false);
			titleAnimOutroPlaying = false;

    		ResetBrickColorR(UnityUtilities.CurrentRoomSettings.GetColorScheme());

			// Once every room is complete and the outro has not been watched, the outro movie
			// plays after a black fade; otherwise it returns home smoothly and resets on arrival.
			if (PlayerPrefs.GetInt("AllRoomsCompleted", 0) == 1 && PlayerPrefs.GetInt("OutroWatched", 0) == 0) {
				Reset();
				FadeTransitionController.Instance.FadeInBlack(() => {
					SceneController.GoToIntroMovieScreen(() => {
						MoviePlayer.Instance.Play(MoviePlayer.MovieType.Outro);
					});
				});
			}
			else {
				SceneController.GoToHomeScreenSmooth(() => {
					Reset();
				});
			}
		});
	}

	public void ReplayRoom () {
		Debug.Log("Replay");

		Coroutine audioRoutine = UnityUtilities.StartTimedRoutine(this, 0.75f, (float progress) => {
			GetComponent<AudioSource>().volume = 1.0f - progress;
			if (progress == 1.0f) {
				GetComponent<AudioSource>().Stop();
			}
		});

		// The replay flag makes the room start building again even when it is already completed.
		UnityUtilities.CurrentRoomSettings.isReplay = true;
    	ResetBrickColorR(UnityUtilities.CurrentRoomSettings.GetColorScheme());

		FadeTransitionController.Instance.FadeIn(() => {
			UnityUtilities.ExecuteAfterDelay(this, 0.1f, () => {
				// The room's own scene is both unloaded and loaded, so it restarts from scratch.
				var scenesToLoad = new string[] { UnityUtilities.CurrentRoomSettings.sceneName };
				var scenesToUnload = new string[] { UnityUtilities.CurrentRoomSettings.sceneName };

				SceneController.LoadScenes(scenesToLoad, scenesToUnload, () => {
					FadeTransitionController.Instance.FadeOut(() => { });
					Reset();
				});
			});
		});
	}

	public void Reset() {
		brickObject.gameObject.SetActive(false);
		roomInfoParent.gameObject.SetActive(false);
		// Destroy also accepts null here, which happens when no title was built.
		GameObject.Destroy(titleInstance);
		titleInstance = null;

		backgroundState = 0;
		backgroundIsScrolling = false;
		backgroundIsAutoScrolling = false;
		backgroundIsFinished = false;
		backgroundIsBusy = false;
		backgroundScrollCounter = 0.0f;
		backgroundIsDarkened = false;

		backgroundBlackFadeImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	}

	void RecolorBricks(HomeScreenRoomColors colorScheme, Sprite icon) {
		foreach (Image colorableImage in brickObject.GetComponentsInChildren<Image>()) {
			// Bricks are grouped by the red channel of their base colors: below 0.15 is main, from
			// 0.15 to below 0.36 is secondary, and 0.36 or more is tertiary. This works only on
			// the base colors set by ResetBrickColorR, whose red values are 0.14, 0.2 and 0.37.
			if (colorableImage.color.r < 0.15f) {
				colorableImage.color = colorScheme.titleColors.main;
				continue;
			}
			else if (colorableImage.color.r >= 0.15f && colorableImage.color.r < 0.36f) {
				colorableImage.color = colorScheme.titleColors.secondary;
				continue;
			}
			else if (colorableImage.color.r >= 0.36f) {
				colorableImage.color = colorScheme.titleColors.tertiary;
				continue;
			}
		}
	}
	/// <summary>
	/// Undoes RecolorBricks by comparing each brick with the scheme colors. If two scheme colors
	/// are equal, the first matching branch wins, and any image that matches none is left as it is.
	/// </summary>
	void ResetBrickColorR(HomeScreenRoomColors colorScheme) {
		foreach (Image colorableImage in brickObject.GetComponentsInChildren<Image>()) {
			if (colorableImage.color == colorScheme.titleColors.main) {
				colorableImage.color = new Color(0.14f, 0.5f, 0.5f, 1.0f);  // main 
			}
			else if (colorableImage.color == colorScheme.titleColors.secondary) {
				colorableImage.color = new Color(0.2f, 0.5f, 0.5f, 1.0f); // secondary
			}
			else if (colorableImage.color == colorScheme.titleColors.tertiary) {
				colorableImage.color = new Color(0.37f, 0.5f, 0.5f, 1.0f); // tertiary
			}
		}
	}
}
