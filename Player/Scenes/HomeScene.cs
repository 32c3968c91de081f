// SC_HomeScreen: the house with its fourteen rooms, the camera on its pivot, the carousel of room
// pins, the extra bricks, and the home UI: a SlidableUI whose panels are home, settings, policies,
// progress, intro and outro, with a vertical one (home / registration) in the home panel.
//
// Room order (HomeScreenController.roomSettings index = RoomCompleted_<index>; the extra bricks of
// each colour light up when their three rooms are done):
//   0 SC_CreativeLab, 1 SC_BrickBuilder, 2 SC_MasterPieceGallery          (red bricks)
//   3 SC_RoboLab, 4 SC_TestDriver, 5 SC_CityArchitect                     (blue bricks)
//   6 SC_StoryLab, 7 SC_CharacterCreator, 8 SC_WorldExplorer              (green bricks)
//   9 SC_FishDesigner, 10 SC_CritterCreator, 11 SC_Garden                 (yellow bricks)
//   12 SC_History, 13 SC_Library
using System.Collections.Generic;
using Assets.Scripts.Utility;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// Build creates the home scene in one pass and stores each part in a public field of
/// HomeScreenController. The helpers below each build one part and return what the controller
/// keeps.
/// </summary>
public static class HomeScene
{
    /// <summary>
    /// Reference screen size. UI panels are placed at whole multiples of it, so the ones not shown
    /// lie off the screen.
    /// </summary>
    const float W = 1920f;
    const float H = 1080f;

    /// <summary>
    /// Each entry is { scene name, room key }. The array index becomes sceneOrderNumber, sets the
    /// room's angle on the ring and picks its colour in RoomColors, so the two arrays must have the
    /// same length and order.
    /// </summary>
    static readonly string[][] Rooms =
    {
        new[] { "SC_CreativeLab", "CreativeLab" },
        new[] { "SC_BrickBuilder", "BrickBuilder" },
        new[] { "SC_MasterPieceGallery", "MasterpieceGallery" },
        new[] { "SC_RoboLab", "RoboLab" },
        new[] { "SC_TestDriver", "TestDriver" },
        new[] { "SC_CityArchitect", "CityArchitect" },
        new[] { "SC_StoryLab", "StoryLab" },
        new[] { "SC_CharacterCreator", "CharacterCreator" },
        new[] { "SC_WorldExplorer", "WorldExplorer" },
        new[] { "SC_FishDesigner", "FishDesigner" },
        new[] { "SC_CritterCreator", "CritterCreator" },
        new[] { "SC_Garden", "Garden" },
        new[] { "SC_History", "History" },
        new[] { "SC_Library", "Library" },
    };

    /// <summary>
    /// One main colour per room, in Rooms order. Room derives the dark, light and text shades from
    /// it.
    /// </summary>
    static readonly Color[] RoomColors =
    {
        new Color(0.85f, 0.10f, 0.10f), new Color(0.90f, 0.25f, 0.15f), new Color(0.75f, 0.05f, 0.25f),
        new Color(0.10f, 0.35f, 0.85f), new Color(0.15f, 0.55f, 0.90f), new Color(0.20f, 0.25f, 0.70f),
        new Color(0.10f, 0.60f, 0.25f), new Color(0.35f, 0.70f, 0.15f), new Color(0.05f, 0.50f, 0.45f),
        new Color(0.95f, 0.80f, 0.10f), new Color(0.95f, 0.65f, 0.05f), new Color(0.80f, 0.85f, 0.15f),
        new Color(0.55f, 0.45f, 0.35f), new Color(0.45f, 0.30f, 0.55f),
    };

    public static void Build()
    {
        // ---- the controller, with its ambience and its sounds ----
        GameObject homeGo = Make.Object("HomeScreenController");
        // The ambience source gets an AudioClip object named HomeAmbience.
        AudioSource ambience = homeGo.AddComponent<AudioSource>();
        ambience.clip = new AudioClip { name = "HomeAmbience" };
        HomeScreenController home = homeGo.AddComponent<HomeScreenController>();
        // Parents the object that RoomKit.Sfx returns under the controller. It keeps its local
        // position rather than its world position.
        RoomKit.Sfx().transform.SetParent(homeGo.transform, false);

        // ---- the camera on its pivot, and the points it looks at ----
        GameObject pivot = Make.Object("CameraPivot");
        // The focus points and the camera are children of the pivot, so they all move with it.
        pivot.AddComponent<HomeScreenCameraPivot>();
        // Focus points relative to the pivot: the default one is 2 up, the side one is 8 to the
        // side, the top one is 25 up, and the animation one starts at the default spot.
        home.camFocusPoint = Make.Object("CamFocusPoint", pivot.transform, new Vector3(0f, 2f, 0f)).transform;
        home.camFocusPointSide = Make.Object("CamFocusPointSide", pivot.transform, new Vector3(8f, 2f, 0f)).transform;
        home.camFocusPointUp = Make.Object("CamFocusPointUp", pivot.transform, new Vector3(0f, 25f, 0f)).transform;
        home.camFocusPointAnimation = Make.Object("CamFocusPointAnimation", pivot.transform, new Vector3(0f, 2f, 0f)).transform;
        // The camera sits 12 up and 30 back from the pivot and looks at camFocusPoint.
        GameObject cameraGo = Make.Object("Main Camera", pivot.transform, new Vector3(0f, 12f, -30f));
        // The MainCamera tag lets Camera.main find this camera.
        cameraGo.tag = "MainCamera";
        cameraGo.AddComponent<Camera>();
        CameraController camController = cameraGo.AddComponent<CameraController>();
        camController.targetLookAt = home.camFocusPoint;
        home.camController = camController;

        // ---- the house: a piece and a centre per room, and the extra bricks ----
        GameObject house = Make.Object("House");
        home.houseObject = house;
        // Rooms are added in Rooms order, so each room's index in roomSettings equals its
        // sceneOrderNumber.
        home.roomSettings = new List<HomeScreenRoom>();
        for (int i = 0; i < Rooms.Length; i++)
            home.roomSettings.Add(Room(i, house.transform));
        GameObject extra = Make.Object("ExtraBricks", house.transform);
        // The four groups of three bricks sit 2 apart along x, at 0, 2, 4 and 6, so they don't
        // overlap.
        home.redExtraBricks = ExtraBricks("Red", extra.transform, Color.red, 0f);
        home.blueExtraBricks = ExtraBricks("Blue", extra.transform, Color.blue, 2f);
        home.greenExtraBricks = ExtraBricks("Green", extra.transform, Color.green, 4f);
        home.yellowExtraBricks = ExtraBricks("Yellow", extra.transform, new Color(1f, 0.9f, 0f), 6f);
        // The fairy-dust particle system floats 6 above the house centre.
        home.fairyDust = Make.Object("FairyDust", house.transform, new Vector3(0f, 6f, 0f)).AddComponent<ParticleSystem>();

        // ---- the background behind the house (it pans up and down by 2000) ----
        GameObject backCanvas = Make.Canvas("HomeBackgroundCanvas");
        // The background is one screen wide and three screens tall (1080 × 3 = 3240), so it can
        // pan vertically.
        GameObject background = Make.Image("CameraBackground", backCanvas.transform, 0f, 0f, W, H * 3f).gameObject;
        home.cameraBackground = background;
        Image clouds = Make.Image("CloudBackground", background.transform, 0f, 0f, W, H);
        // The cloud image's HomeScreenCinematicLastFrame gets a blank sprite as its outro image.
        HomeScreenCinematicLastFrame cloudFrames = clouds.gameObject.AddComponent<HomeScreenCinematicLastFrame>();
        cloudFrames.m_OutroImage = Make.BlankSprite();
        home.cloudBackground = clouds.gameObject;

        // ---- the UI ----
        // The horizontal SlidableUI is the root of the UI, so that only its panels move out of
        // view; the vertical one (home / registration) sits in the home panel and takes the
        // carousel and the navigation out of view while registration shows.
        GameObject slide = Make.Canvas("HomeSlide");
        // A CanvasGroup at the root lets the whole home UI fade as one. Program.Hidden treats it
        // as hidden at an alpha of 0.01 or less.
        slide.AddComponent<CanvasGroup>();
        home.slideObject = slide.AddComponent<SlidableUI>();

        // The panels sit at: home (0, 0), settings (W, 0), policies (2W, 0), progress (0, H),
        // intro (0, 2H) and outro (0, 3H).
        HomePanel(home, slide.transform);
        SettingsPanel(home, slide.transform);
        PoliciesPanel(home, slide.transform);
        ProgressPanel(home, slide.transform);
        IntroPanel(home, slide.transform);
        OutroPanel(home, slide.transform);
    }

    static HomeScreenRoom Room(int index, Transform house)
    {
        // Spreads the fourteen rooms evenly round a ring, about 25.7° apart. Room 0 faces +z, and
        // room 7 (7 × 360 / 14 = 180°) faces directly behind.
        float angle = index * 360f / Rooms.Length;
        Vector3 direction = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
        GameObject roomGo = Make.Object("Room_" + Rooms[index][1], house);
        // The room centre is at radius 8 and the walls at radius 9, both 1 above the house. The
        // centre lies just inside its walls.
        Transform center = Make.Object("RoomCenter", roomGo.transform, direction * 8f + new Vector3(0f, 1f, 0f)).transform;
        GameObject piece = Make.Solid("RoomWalls", roomGo.transform, direction * 9f + new Vector3(0f, 1f, 0f), Color.white);

        Color main = RoomColors[index];
        // The walls' MeshRenderer is the only room piece. All three sprites are blank.
        HomeScreenRoom room = new HomeScreenRoom
        {
            sceneName = Rooms[index][0],
            roomKey = Rooms[index][1],
            sceneOrderNumber = index,
            roomCenter = center,
            roomPieces = new List<MeshRenderer> { piece.GetComponent<MeshRenderer>() },
            smallIcon = Make.BlankSprite(),
            icon = Make.BlankSprite(),
            minifigImage = Make.BlankSprite(),
        };
        // The dark shade is 35% of the way to black and the light shade 45% of the way to white.
        // For room 0, (0.85, 0.10, 0.10) gives a dark of about (0.55, 0.07, 0.07) and a light of
        // about (0.92, 0.51, 0.51).
        room.colors.wallColors.normal = main;
        room.colors.wallColors.dark = Color.Lerp(main, Color.black, 0.35f);
        room.colors.wallColors.light = Color.Lerp(main, Color.white, 0.45f);
        room.colors.titleColors.main = main;
        room.colors.titleColors.secondary = Color.Lerp(main, Color.black, 0.35f);
        room.colors.titleColors.tertiary = Color.Lerp(main, Color.white, 0.45f);
        room.colors.titleColors.text = Color.white;
        room.colors.titleColors.contrast = Color.white;
        // The secondary text is halfway to black: for room 0, (0.425, 0.05, 0.05).
        room.colors.titleColors.secondaryText = Color.Lerp(main, Color.black, 0.5f);
        return room;
    }

    static List<GameObject> ExtraBricks(string name, Transform parent, Color color, float x)
    {
        List<GameObject> bricks = new List<GameObject>();
        // Three bricks per colour, stacked at heights 10, 11 and 12 at z = 12, named for example
        // RedExtraBrick0 to RedExtraBrick2.
        for (int i = 0; i < 3; i++)
        {
            GameObject brick = Make.Solid(name + "ExtraBrick" + i, parent, new Vector3(x, 10f + i, 12f), color);
            // Every brick carries a HomeScreenMaterialContainer.
            brick.AddComponent<HomeScreenMaterialContainer>();
            bricks.Add(brick);
        }
        return bricks;
    }

    static Text Label(Component button, string text)
    {
        // The label is a child of the button named "<button>Label". SettingsPanel reads it back as
        // the button's first child.
        Text label = Make.Text(button.name + "Label", button.transform, text);
        return label;
    }

    /// <summary>
    /// Here Object is UnityEngine.Object. Target, method and the optional argument go to
    /// Make.Button. A null label leaves the button without text, as the navigation buttons are.
    /// </summary>
    static Button Button(string name, Transform parent, Object target, string method, string label, float x, float y, object argument = null)
    {
        Button button = Make.Button(name, parent, target, method, argument, x, y);
        if (label != null)
            Label(button, label);
        return button;
    }

    static void HomePanel(HomeScreenController home, Transform slide)
    {
        // The home panel sits at the origin of the slide, so it is the panel shown first.
        GameObject panel = Make.UI("HomePanel", slide, 0f, 0f, W, H);
        home.homeSlideObject = panel.AddComponent<SlidableUIElement>();

        // The vertical slide holds two elements: the home element at the origin and the
        // registration element one screen below (y = -H).
        GameObject vertical = Make.UI("VerticalSlide", panel.transform, 0f, 0f, W, H);
        home.verticalSlideObject = vertical.AddComponent<SlidableUI>();
        GameObject verticalHome = Make.UI("VerticalHomePanel", vertical.transform, 0f, 0f, W, H);
        home.verticalHomeScreenSlideObject = verticalHome.AddComponent<SlidableUIElement>();
        // The registration itself is in SC_PersonalScreen; this element only moves the home UI away.
        home.verticalRegistrationSlideObject = Make.UI("VerticalRegistrationPanel", vertical.transform, 0f, -H, W, H).AddComponent<SlidableUIElement>();

        // The carousel of room pins (the minifig pictures).
        GameObject characters = Make.UI("Characters", verticalHome.transform, 0f, 0f, W, H);
        // The carousel and the navigation are children of the vertical home element, so they leave
        // the screen when the vertical slide moves to registration.
        home.charactersObject = characters;
        // The carousel is 600 × 800 and sits 100 below centre.
        GameObject scroller = Make.UI("RoomCarousel", characters.transform, 0f, -100f, 600f, 800f);
        HomeScreenCharacterScroller_New carousel = scroller.AddComponent<HomeScreenCharacterScroller_New>();
        // The carousel gets a new pin prefab, two fading side pins and four blank mask sprites.
        carousel.roomPrefab = RoomPin();
        carousel.leftFade = FadePin("CarouselLeftFade", scroller.transform);
        carousel.rightFade = FadePin("CarouselRightFade", scroller.transform);
        carousel.unlockedMask = Make.BlankSprite();
        carousel.lockedMask = Make.BlankSprite();
        carousel.unlockedMaskBorder = Make.BlankSprite();
        carousel.lockedMaskBorder = Make.BlankSprite();
        home.imageScroller = carousel;

        GameObject navigation = Make.UI("HomeNavigation", verticalHome.transform, 0f, 0f, W, H);
        home.navigationParent = (RectTransform)navigation.transform;
        // Previous and next sit 700 either side of centre.
        home.navigateLeftButton = Button("PreviousRoomButton", navigation.transform, home, "GoToPreviousRoom", null, -700f, 0f).gameObject;
        home.navigateRightButton = Button("NextRoomButton", navigation.transform, home, "GoToNextRoom", null, 700f, 0f).gameObject;
        // EnterRoom is called with false. Make.Button passes the argument on.
        Button("EnterRoomButton", navigation.transform, home, "EnterRoom", null, 0f, -420f, false);
        // Settings sits at the top right and progress at the top left. The progress button also
        // passes false.
        home.settingsButton = Button("SettingsButton", navigation.transform, home, "MoveToSettings", null, 850f, 450f).gameObject;
        home.progressButton = Button("ProgressButton", navigation.transform, home, "MoveToProgress", null, -850f, 450f, false).gameObject;
    }

    /// <summary>A pin of the carousel: the images CreateNewObject reaches by index, a canvas group and the reveal animator.</summary>
    static GameObject RoomPin()
    {
        // Creation order fixes the image indices that the pin's comments number. Inserting or
        // moving an image here shifts every index after it.
        GameObject pin = Make.Image("RoomPin", null, 0f, 0f, 500f, 700f).gameObject;       // image 0
        pin.AddComponent<CanvasGroup>();
        pin.AddComponent<Animator>();
        Make.Image("PinBackground", pin.transform, 0f, 0f, 500f, 700f);                  // image 1
        Make.Image("PinIcon", pin.transform, 0f, 300f, 120f, 120f);                      // image 2
        Image mask = Make.Image("PinMask", pin.transform, 0f, 0f, 480f, 680f);           // image 3
        // The minifig image is a child of the mask image, not of the pin.
        Make.Image("PinMinifig", mask.transform, 0f, 35f, 469f, 494f);                   // image 4
        Make.Image("PinMaskBorder", pin.transform, 0f, 0f, 500f, 700f);                  // image 5
        // The pin is built at the root, with no parent, and then handed to Make.Prefab.
        return Make.Prefab(pin);
    }

    /// <summary>The placeholder pins either side of the middle, rotated out by the first spin.</summary>
    static RectTransform FadePin(string name, Transform parent)
    {
        GameObject go = Make.UI(name, parent, 0f, 0f, 500f, 700f);
        // The side pins start at alpha 0, so they are not shown, and Program.Hidden leaves them
        // out.
        go.AddComponent<CanvasGroup>().alpha = 0f;
        return (RectTransform)go.transform;
    }

    static void SettingsPanel(HomeScreenController home, Transform slide)
    {
        // The settings panel sits one screen to the right of home.
        GameObject panel = Make.UI("SettingsPanel", slide, W, 0f, W, H);
        home.settingsSlideObject = panel.AddComponent<SlidableUIElement>();
        Make.Text("SettingsTitle", panel.transform, "Settings", 0f, 420f);

        // Sound is on by default, so the on button starts selected (not interactable).
        home.onButton = Button("AudioOnButton", panel.transform, home, "ToggleAudio", "On", -150f, 200f);
        // The set call added here comes after the ToggleAudio listener that Make.Button wires, so
        // each click runs ToggleAudio first.
        home.onButton.onClick.AddPersistentListener(home, "SetAudioOn");
        home.onButton.interactable = false;
        // The selected state is green with white text. The unselected off button is white with
        // black text.
        home.onButton.GetComponent<Image>().color = new Color(0.1f, 0.6f, 0.2f);
        // This relies on the label from Label being the button's first child.
        home.onButton.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        home.offButton = Button("AudioOffButton", panel.transform, home, "ToggleAudio", "Off", 150f, 200f);
        home.offButton.onClick.AddPersistentListener(home, "SetAudioOff");
        home.offButton.GetComponent<Image>().color = Color.white;
        home.offButton.transform.GetChild(0).GetComponent<Text>().color = Color.black;

        // Policies, the intro movie and reset are stacked 150 apart down the middle of the panel.
        Button("PoliciesButton", panel.transform, home, "ShowPolicies", "Policies", 0f, 50f);
        Button("PlayIntroMovieButton", panel.transform, home, "PlayIntroMovie", "Play intro movie", 0f, -100f);
        Button("ResetGameButton", panel.transform, home, "ResetGame", "Reset game", 0f, -250f);
        // Back goes to MoveToRooms, from the top-left corner.
        Button("SettingsBackButton", panel.transform, home, "MoveToRooms", "Back", -850f, 450f);
    }

    static void PoliciesPanel(HomeScreenController home, Transform slide)
    {
        // The policies panel sits two screens to the right of home.
        GameObject panel = Make.UI("PoliciesPanel", slide, W * 2f, 0f, W, H);
        home.policiesSlideObject = panel.AddComponent<SlidableUIElement>();
        // The layout fills 80% of the screen, 1536 × 864, and stacks both texts vertically.
        GameObject layout = Make.UI("PoliciesLayout", panel.transform, 0f, 0f, W * 0.8f, H * 0.8f);
        layout.AddComponent<VerticalLayoutGroup>();
        // Awake switches on the one of the selected language.
        home.policiesEnglish = Make.Text("PoliciesEnglish", layout.transform, "Privacy policy: your codes and memories are kept on this device only.").gameObject.Inactive();
        // Both language texts are created inactive.
        home.policiesDanish = Make.Text("PoliciesDanish", layout.transform, "Privatlivspolitik: dine koder og minder gemmes kun på denne enhed.").gameObject.Inactive();
        // Policies back returns to settings, not to the rooms.
        Button("PoliciesBackButton", panel.transform, home, "MoveToSettings", "Back", -850f, 450f);
    }

    static void ProgressPanel(HomeScreenController home, Transform slide)
    {
        // The progress panel sits one screen above home.
        GameObject panel = Make.UI("ProgressPanel", slide, 0f, H, W, H);
        home.progressSlideObject = panel.AddComponent<SlidableUIElement>();
        Make.Text("ProgressTitle", panel.transform, "Your progress", 0f, 420f);
        // One indicator per room, in Rooms order, 100 wide and 120 apart. They run from x = -780
        // for room 0 to -780 + 13 × 120 = 780 for room 13.
        for (int i = 0; i < Rooms.Length; i++)
        {
            Image indicator = Make.Image("ProgressIndicator_" + Rooms[i][1], panel.transform, -780f + i * 120f, 0f, 100f, 100f);
            // Each indicator has an Animator and a HomeScreenProgressIndicator.
            indicator.gameObject.AddComponent<Animator>();
            indicator.gameObject.AddComponent<HomeScreenProgressIndicator>();
        }
        Button("ProgressBackButton", panel.transform, home, "MoveToRooms", "Back", -850f, 450f);
    }

    static void IntroPanel(HomeScreenController home, Transform slide)
    {
        // The intro panel sits two screens above home.
        GameObject panel = Make.UI("IntroPanel", slide, 0f, H * 2f, W, H);
        home.introSlideObject = panel.AddComponent<SlidableUIElement>();
        // Logo and text fade in when the intro opens.
        home.introLogo = Make.Image("IntroLogo", panel.transform, 0f, 250f, 400f, 200f);
        // The logo and the text start fully transparent.
        home.introLogo.color = new Color(1f, 1f, 1f, 0f);
        home.introText = Make.Text("IntroText", panel.transform, "Welcome! Build in every room and collect your memories.", 0f, 0f);
        home.introText.color = new Color(0f, 0f, 0f, 0f);
        // The Start button begins inactive.
        home.closeIntroButton = Button("ExitIntroButton", panel.transform, home, "ExitIntro", "Start", 0f, -300f).gameObject.Inactive();
    }

    static void OutroPanel(HomeScreenController home, Transform slide)
    {
        // The outro panel sits three screens above home. Its logo, text and inactive Continue
        // button follow the same pattern as the intro.
        GameObject panel = Make.UI("OutroPanel", slide, 0f, H * 3f, W, H);
        home.outroSlideObject = panel.AddComponent<SlidableUIElement>();
        home.outroLogo = Make.Image("OutroLogo", panel.transform, 0f, 250f, 400f, 200f);
        home.outroLogo.color = new Color(1f, 1f, 1f, 0f);
        home.outroText = Make.Text("OutroText", panel.transform, "You have visited every room. Thank you for building with us!", 0f, 0f);
        home.outroText.color = new Color(0f, 0f, 0f, 0f);
        home.closeOutroButton = Button("ExitOutroButton", panel.transform, home, "ExitOutro", "Continue", 0f, -300f).gameObject.Inactive();
    }
}
