// SC_TransitionsScene, loaded with the home screen and kept while a room plays (GoToRoom unloads
// only the home and personal scenes): the post-room screen with its brick wall, backgrounds, brick
// title and buttons; the room's back button; the full-screen fade; the room loading overlay; and
// the "Transition SFX Controller" the title bricks play through.
using Assets.Scripts.Utility;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

public static class TransitionsScene
{
    const float W = 1920f;
    const float H = 1080f;

    // Marker colours of the brick wall; their red channel tells RecolorBricks main, secondary or tertiary.
    static readonly Color Main = new Color(0.14f, 0.5f, 0.5f, 1f);
    static readonly Color Secondary = new Color(0.2f, 0.5f, 0.5f, 1f);
    static readonly Color Tertiary = new Color(0.37f, 0.5f, 0.5f, 1f);

    public static void Build()
    {
        RoomKit.Sfx("Transition SFX Controller");
        PostRoom();
        BackButton();
        Fade();
        Overlay();
    }

    static void PostRoom()
    {
        GameObject root = Make.Canvas("PostRoomCanvas");
        root.AddComponent<AudioSource>().clip = new AudioClip { name = "PostRoomMusic" };
        PostRoomController post = root.AddComponent<PostRoomController>();

        // The brick wall that builds up over the room, recoloured in the room's colours.
        GameObject wall = Make.UI("PostRoomBrickWall", root.transform, 0f, 0f, W, H);
        post.brickObject = wall.AddComponent<Animator>();
        Color[] markers = { Main, Secondary, Tertiary };
        for (int i = 0; i < 9; i++)
            Make.Image("WallBrick" + i, wall.transform, -600f + (i % 3) * 600f, -300f + (i / 3) * 300f, 560f, 260f).color = markers[i % 3];
        post.blackFadeImage = Make.Image("PostRoomBlackFade", root.transform, 0f, 0f, W, H);
        post.blackFadeImage.color = new Color(0f, 0f, 0f, 0f);

        // The screen itself: shown from Activate until Reset.
        GameObject screen = Make.UI("PostRoomScreen", root.transform, 0f, 0f, W, H);
        post.roomInfoParent = (RectTransform)screen.transform;
        post.backgroundImageBack = Make.Image("PostRoomBackgroundBack", screen.transform, 0f, 0f, W, H);
        post.backgroundImageFront = Make.Image("PostRoomBackgroundFront", screen.transform, 0f, 0f, W, H);
        Button background = Make.Button("PostRoomBackground", screen.transform, post, "ClickBackground");
        ((RectTransform)background.transform).sizeDelta = new Vector2(W, H);
        background.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        post.backgroundBlackFadeImage = Make.Image("PostRoomBackgroundDarken", screen.transform, 0f, 0f, W, H);

        post.paginatorBack = Make.Image("PostRoomPaginator", screen.transform, 0f, -480f, 200f, 40f);
        post.paginator = new Image[3];
        for (int i = 0; i < 3; i++)
            post.paginator[i] = Make.Image("PostRoomPage" + i, post.paginatorBack.transform, -60f + i * 60f, 0f, 30f, 30f);

        // The title goes in at sibling index 3, after the three buttons.
        GameObject title = Make.UI("PostRoomTitleParent", screen.transform, 0f, 0f, W, H);
        post.titleParent = (RectTransform)title.transform;
        post.titleInfoOpenButton = TitleButton("PostRoomInfoButton", title.transform, post, "ShowInfoBox", "Info", 700f, -400f);
        post.titleReplayButton = TitleButton("PostRoomReplayButton", title.transform, post, "ReplayRoom", "Replay", -700f, -400f);
        post.titleContinueButton = TitleButton("PostRoomContinueButton", title.transform, post, "GoToHomeScreen", "Continue", 0f, -400f);

        Image info = Make.Image("PostRoomInfoBox", title.transform, 0f, 0f, 1000f, 600f);
        post.titleInfoObject = info.gameObject;
        post.titleInfoBackground = info;
        post.titleInfoText = Make.Text("PostRoomInfoText", info.transform, "", 0f, 0f);
        post.titleInfoCloseButton = TitleButton("PostRoomInfoCloseButton", info.transform, post, "HideInfoBox", "Close", 450f, 250f);
        info.gameObject.SetActive(false);

        post.titlePrefab = TitlePrefab();
    }

    /// <summary>A post-room button: its graphics are child 0, whose children 0 and 1 are the images Activate colours.</summary>
    static Image TitleButton(string name, Transform parent, Object target, string method, string label, float x, float y)
    {
        Button button = Make.Button(name, parent, target, method, null, x, y);
        GameObject graphics = Make.UI(name + "Graphics", button.transform, 0f, 0f, 160f, 80f);
        Make.Image(name + "Base", graphics.transform, 0f, 0f, 160f, 80f);
        Make.Image(name + "Icon", graphics.transform, 0f, 0f, 60f, 60f);
        Make.Text(name + "Label", button.transform, label);
        return button.GetComponent<Image>();
    }

    /// <summary>
    /// The brick title (ASLBrickAnimation): the named bricks PostRoomController colours, the
    /// smiley brick with its two yellow bricks, and the image of brick layouts the script reads.
    /// Clicking it (OnClick) ends the intro and lets the backgrounds move on.
    /// </summary>
    static GameObject TitlePrefab()
    {
        GameObject go = Make.UI("PostRoomTitle", null, 0f, 0f, 1080f, 1920f);
        go.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        ASLBrickAnimation title = go.AddComponent<ASLBrickAnimation>();
        go.AddComponent<Button>().onClick.AddPersistentListener(title, "OnClick");
        title.brickPositionImg = BrickPositions();

        title.fourByThree = Brick("fourByThree", go.transform, 384f, 345f);
        Make.Image("Icon", title.fourByThree, 0f, 0f, 200f, 200f);
        title.sixByOne = Brick("sixByOne", go.transform, 576f, 115f);
        Make.Text("Headline", title.sixByOne, "");
        title.fourByOne = Brick("fourByOne", go.transform, 384f, 115f);
        Make.Text("Wow", title.fourByOne, "");
        title.twoByOne1 = Brick("twoByOne1", go.transform, 192f, 115f);
        title.twoByOne2 = Brick("twoByOne2", go.transform, 192f, 115f);

        // The smiley block: the big yellow brick sits on it, the small one floats free.
        title.smileyBrick = Brick("SmileyBrick", go.transform, 192f, 115f);
        ASLYellowBrickController yellow = title.smileyBrick.gameObject.AddComponent<ASLYellowBrickController>();
        yellow.big = YellowBrick("BigYellowBrick", title.smileyBrick, 192f);
        yellow.small = YellowBrick("SmallYellowBrick", title.smileyBrick, 76f);
        title.smileyBricController = yellow;

        // Only its sprite and size are read, for the rooms with a two-row headline brick.
        title.extendedBrick = Brick("ExtendedBrick", go.transform, 576f, 230f);
        title.extendedBrick.gameObject.SetActive(false);
        return Make.Prefab(go);
    }

    static RectTransform Brick(string name, Transform parent, float width, float height)
    {
        return Make.Image(name, parent, 0f, 0f, width, height).rectTransform;
    }

    static YellowBrick YellowBrick(string name, Transform parent, float width)
    {
        Image image = Make.Image(name, parent, 0f, 90f, width, 115f);
        image.color = new Color(1f, 0.85f, 0f);
        image.gameObject.AddComponent<Animator>();
        return image.gameObject.AddComponent<YellowBrick>();
    }

    /// <summary>
    /// The brick layouts, as ASLBrickAnimation reads them: 12x9 slices side by side, each with one
    /// pixel per brick (red 4x3, blue 6x1, green 4x1, magenta and cyan the 2x1s) and two yellow ones
    /// (the smiley brick's two spots). Row 8 is left clear: the fly-in side is sampled there.
    /// </summary>
    static Texture2D BrickPositions()
    {
        int[][] layouts =
        {
            //          red     blue    green   magenta cyan    yellow  yellow
            new[] { 5, 4,  6, 6,  7, 3,  3, 3,  9, 5,  2, 2,  10, 2 },
            new[] { 6, 4,  5, 6,  5, 2,  8, 3,  2, 5,  3, 2,   9, 2 },
        };
        Color[] colors = { Color.red, Color.blue, Color.green, Color.magenta, Color.cyan, new Color(1f, 1f, 0f, 1f), new Color(1f, 1f, 0f, 1f) };
        Texture2D texture = new Texture2D(12 * layouts.Length, 9);
        texture.name = "BrickPositions";
        for (int s = 0; s < layouts.Length; s++)
            for (int b = 0; b < colors.Length; b++)
                texture.SetPixel(s * 12 + layouts[s][b * 2], layouts[s][b * 2 + 1], colors[b]);
        texture.Apply();
        return texture;
    }

    static void BackButton()
    {
        GameObject canvas = Make.Canvas("RoomBackCanvas");
        GameObject holder = Make.UI("RoomBack", canvas.transform, -850f, 450f, 160f, 160f);
        RoomBackButton back = holder.AddComponent<RoomBackButton>();
        Button button = Make.Button("RoomBackButton", holder.transform, back, "OnPress");
        button.gameObject.AddComponent<Animator>();
        GameObject graphics = Make.UI("RoomBackButtonGraphics", button.transform, 0f, 0f, 160f, 80f);
        Make.Image("RoomBackButtonBase", graphics.transform, 0f, 0f, 160f, 80f);
        Make.Image("RoomBackButtonIcon", graphics.transform, 0f, 0f, 60f, 60f);
        back.button = button.gameObject;
    }

    static void Fade()
    {
        GameObject canvas = Make.Canvas("FadeCanvas");
        FadeTransitionController fade = canvas.AddComponent<FadeTransitionController>();
        fade.fadeColor = Color.white;
        fade.fadeImage = Make.Image("FadeImage", canvas.transform, 0f, 0f, W, H);
        fade.fadeImage.color = new Color(1f, 1f, 1f, 0f);
        fade.fadeImage.enabled = false;
    }

    static void Overlay()
    {
        // Starts active; LoadingOverlay hides itself in Awake.
        GameObject go = Make.Canvas("LoadingOverlay");
        LoadingOverlay overlay = go.AddComponent<LoadingOverlay>();
        overlay.audioSource = go.AddComponent<AudioSource>();
        overlay.loadingSound = new AudioClip { name = "LoadingSound" };
        overlay.fade = Make.Image("LoadingFade", go.transform, 0f, 0f, W, H).gameObject;
        overlay.fade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
        overlay.text = Make.Text("LoadingText", go.transform, "", 0f, -200f);
        overlay.legoBricks = Make.UI("LoadingBricks", go.transform, 0f, 0f, 600f, 200f);
        overlay.brickImages = new Image[3];
        for (int i = 0; i < 3; i++)
            overlay.brickImages[i] = Make.Image("LoadingBrick" + i, overlay.legoBricks.transform, -200f + i * 200f, 0f, 180f, 120f);
    }
}
