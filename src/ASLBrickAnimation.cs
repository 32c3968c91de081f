using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Events;
using SimpleJSON;

/// <summary>
/// This class communicates with all the yellow bricks
/// </summary>
public class ASLBrickAnimation : MonoBehaviour
{
    private const int BRICK_WIDTH = 96; // the width of a stud
    private const int BRICK_HEIGHT_NOSTUD = 115; // the height of a brick
    private const int BRICK_STUD_HEIGHT = 25; // the height of a stud
    private const int SMALLBRICK_WIDTH = 76; // the smaller yelllow brick's width

    [Header("Screen Info")]
    [Tooltip("Don't forget to set the Rectransform Width and Height to the right size!")]
    public int ScreenWidth = 1080; // the width of the screen
    public int ScreenHeight = 1920; // the height of the screen

    [Header("Asset links")]
    public Texture2D brickPositionImg; // the image containing all the brick animation positions

    // references to all the brick objects
    public RectTransform fourByThree;
    public RectTransform sixByOne;
    public RectTransform fourByOne;
    public RectTransform twoByOne1;
    public RectTransform twoByOne2;
    public RectTransform smileyBrick;
    public ASLYellowBrickController smileyBricController; // the class that controls the animation of the smiley brick (also yellow brick)

    public RectTransform extendedBrick;

    [Header("Event Handling")]
    public bool fireCompleteHalfway = false; // flag that determines whether the UnityEvent OnComplete should be fired htalfway through the animation, or after
    public UnityEvent onComplete; // the UnityEvent that the PostRoomController uses to begin a new scene transition

    private List<List<ASLBrickObject>> locList = new List<List<ASLBrickObject>>(); // list of lists containing the brick positions for all brick patterns
    private List<RectTransform> brickList = new List<RectTransform>(); // the blocks sprites

    private RectTransform brickScreen; // reference to this object' RectTransform

    private bool initDone = false; // flag for storing whether Init() has been called yet
    private int idx = 0; // index of which brick animation pattern to use
    private float brickScale = 1f;
    private Vector3 initialBrickScreenPosition; // reference to the original position of the Screen object, can be used for resetting
    private ASLBrickObject smileyBrickPosition1; // reference to a possible goal position for the smileyBrick
    private ASLBrickObject smileyBrickPosition2; // reference to a possible goal position for the smileyBrick

    private GameObject sfxController;
    private int jumps = 0; // stores how many times the big yellow brick has jumped
    private bool introDone = false; // flag for display if the introductionanimation is done

    /// <summary>
    /// Unity call, game is finished loading
    /// </summary>
    public void Start()
    {
        SetNewPositions();
        sfxController = GameObject.Find("Transition SFX Controller");
    }

    /// <summary>
    /// Unity call, intervene with animations (used for debugging)
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            // pause all tweens to see the pattern
            brickScreen.DOPause();
            smileyBrick.DOPause();
            foreach (RectTransform brick in brickList)
            {
                brick.DOPause();
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            // play RenewBricks
            Invoke("RenewBricks", 0);
        }
    }

    /// <summary>
    /// Public function to reset the animation
    /// </summary>
    public void ResetASL()
    {
        SetNewPositions();
        // The screen starts slightly squashed and tweens back to its full size.
        brickScreen.localScale = new Vector3(0.85f, 0.9f, 1f);
        brickScreen.DOScale(1f, UIParameters.durationOut).SetEase(UIParameters.easeUIPhase2);

    }

    /// <summary>
    /// Initializes the class
    /// </summary>
    private void Init()
    {
        // Init is idempotent, so both Start and ResetASL can call SetNewPositions without parsing
        // the image twice or adding bricks to brickList again.
        if (!initDone)
        {
            brickScreen = GetComponent<RectTransform>(); // store a reference to this object' RectTransform
            initialBrickScreenPosition = brickScreen.localPosition; // store a reference to the initial position of the brickScreen
            
            smileyBricController.SetActiveBrick("big"); // he class that controls the animation of the smiley brick (also yellow brick) is set to big yellow brick

            ParsePositionTextures(); // parse the image containing data for all different brick animations into brick animation lists

            //Store all brick GameObject references in a list
            brickList.Add(fourByThree);
            brickList.Add(sixByOne);
            brickList.Add(fourByOne);
            brickList.Add(twoByOne1);
            brickList.Add(twoByOne2);

            brickList.Add(smileyBrick);

            brickScale = 144f/114f;

            initDone = true;
        }
    }

    /// <summary>
    /// Resets the animation, and start the next one
    /// </summary>
    private void SetNewPositions()
    {
        Init();
        ResetAnimation();

        if (smileyBricController != null)
        {
            smileyBricController.Happy(); // animate the yellow brick residing on the smiley blocky in state Happy;
        }

        // These scenes always use the first pattern. Other scenes pick one at random, and if the
        // image holds no patterns, locList is empty and indexing fails.
        if (UnityUtilities.CurrentRoomSettings.sceneName == "SC_History" || UnityUtilities.CurrentRoomSettings.sceneName == "SC_MasterPieceGallery" || UnityUtilities.CurrentRoomSettings.sceneName == "SC_BrickBuilder") // if scene has varitation 1
        {
            idx = 0; // set index of aswll brick animation lists to 0
        }
        else
        {
            idx = Random.Range(0, locList.Count); // select randomly among the different options
        }

        for (int i = 0; i < brickList.Count; i++)
        {
            brickList[i].localPosition = new Vector2(locList[idx][i].x, locList[idx][i].y); // set x and y coordinates for brick

            // animate brick coming into screen
            if (i > 0)
            {
                float offset;
                if(brickList[i] == smileyBrick)
                {
                    // Wider bricks shake the screen more. A brick 384 wide moving in with movement
                    // 1 drops the screen by 2*(384/96) = 8 before the yoyo brings it back.
                    offset = initialBrickScreenPosition.y + -locList[idx][i].movement * (2f * (brickList[i].rect.width / BRICK_WIDTH));
                    // From() makes the brick start a full screen height above or below its target
                    // and tween in. The smiley brick uses the full delay, while the others use
                    // half.
                    brickList[i].DOLocalMoveY(ScreenHeight * locList[idx][i].movement, UIParameters.durationIn).SetEase(UIParameters.easeIn).From().SetDelay(i * UIParameters.delay).OnComplete(PlaySound);

                    brickScreen.DOLocalMoveY(offset, UIParameters.durationOut / 4).SetDelay(i * UIParameters.delay + UIParameters.durationIn).SetLoops(2, LoopType.Yoyo);
                }
                else
                {
                    offset = initialBrickScreenPosition.y + -locList[idx][i].movement * (2f * (brickList[i].rect.width / BRICK_WIDTH));
                    brickList[i].DOLocalMoveY(ScreenHeight * locList[idx][i].movement, UIParameters.durationIn).SetEase(UIParameters.easeIn).From().SetDelay(i * UIParameters.delay / 2).OnComplete(PlaySound);

                    brickScreen.DOLocalMoveY(offset, UIParameters.durationOut / 4).SetDelay(i * UIParameters.delay / 2 + UIParameters.durationIn).SetLoops(2, LoopType.Yoyo);
                }

                // Bricks flying in with negative movement are drawn behind the others, and the
                // rest are drawn on top.
                if(locList[idx][i].movement < 0)
                {
                    brickList[i].SetAsFirstSibling();
                }
                else
                {
                    brickList[i].SetAsLastSibling();
                }
            }
        }

        // Yellow positions 1 and 2 were appended last by ParsePositionTextures. Index Count-2 is
        // the smiley brick's start, because brickList has six entries and the brick at index 5 was
        // placed from it.
        smileyBrickPosition1 = locList[idx][locList[idx].Count - 2];
        smileyBrickPosition2 = locList[idx][locList[idx].Count - 1];

        jumps = 0;

        // The first jump starts one delay step after the last brick's entry delay.
        Invoke("YellowJumpPrepare", UIParameters.delay * (brickList.Count + 1));
    }

    /// <summary>
    /// function to execute squeezing animation part of smiley block
    /// </summary>
    private void YellowJumpPrepare()
    {
        // introDone becomes true only when the first jump is prepared, and OnClick ignores taps
        // until then.
        if(!introDone)
        {
            introDone = true;
        }

        jumps++;
        // Three jump cycles happen, and the fourth call ends the loop on the Cheesy face.
        if (jumps < 4)
        {
            smileyBricController.Squeeze();

            Invoke("YellowJumpUp", UIParameters.durationOut / 2);
        }
        else
        {
            smileyBricController.Cheesy();
        }
    }

    /// <summary>
    /// function to jump with smiley brick
    /// </summary>
    private void YellowJumpUp()
    {
        smileyBrick.DOKill();
        smileyBrick.rotation = Quaternion.Euler(Vector3.zero);

        // brickList.Count-1 is the smiley brick's index in the pattern. A pattern with movement 0
        // or -1 there never jumps, and because no further Invoke is scheduled, the jump loop
        // stops.
        if(locList[idx][brickList.Count - 1].movement > 0) // check if this animation can be played (only true if the chosen pattern is for the big yellow brick)
        {
            smileyBricController.Jump(); // animate the yellow brick residing on the smiley block to jump

            float rotation = 16; // rotational offset for smiley block
            if (smileyBrickPosition1.x > smileyBrickPosition2.x)
            {
                rotation = -16;
            }

            // The apex sits halfway between the two spots horizontally and 230 above the higher
            // spot.
            Vector3 peak = new Vector3((smileyBrickPosition1.x + smileyBrickPosition2.x) / 2, Mathf.Max(smileyBrickPosition2.y, smileyBrickPosition1.y) + 230, 0);

            // animate jump with rotational components
            smileyBrick.DORotate(new Vector3(0, 0, rotation), UIParameters.durationOut / 4).SetEase(UIParameters.easeRotatorIn).SetLoops(2, LoopType.Yoyo);
            smileyBrick.DOLocalMoveY(peak.y, UIParameters.durationOut / 2).SetEase(UIParameters.easeOut).OnComplete(YellowJumpDown);
            smileyBrick.DOLocalMoveX(peak.x, UIParameters.durationOut / 4).SetDelay(UIParameters.durationOut / 4).SetEase(UIParameters.easeIn);
        }
    }

    /// <summary>
    /// function to land on the other side, and switch positions for jump
    /// </summary>
    private void YellowJumpDown()
    {
        Vector3 landing = new Vector3(smileyBrickPosition2.x, smileyBrickPosition2.y, 0);
        smileyBrick.DOLocalMoveY(landing.y, UIParameters.durationOut / 4).SetEase(UIParameters.easeIn).OnComplete(PlaySound);
        smileyBrick.DOLocalMoveX(landing.x, UIParameters.durationOut / 4).SetEase(UIParameters.easeOut);

        // Uses the 2x1 brick's width for the screen dip. With a width of 192 this gives an offset
        // of initial y minus 4.
        float offset = initialBrickScreenPosition.y + -1f * (2f * (twoByOne1.rect.width / BRICK_WIDTH));

        brickScreen.DOLocalMoveY(offset, UIParameters.durationOut / 2).SetLoops(2, LoopType.Yoyo).SetDelay(UIParameters.durationOut/4);

        // switch positions for both points
        ASLBrickObject temp = smileyBrickPosition2;
        smileyBrickPosition2 = smileyBrickPosition1;
        smileyBrickPosition1 = temp;

        Invoke("YellowJumpPrepare", UIParameters.durationOut);
    }

    /// <summary>
    /// play a sound
    /// </summary>
    private void PlaySound()
    {
        if (sfxController != null)
        {
            Debug.Log("Playing a sound");
            sfxController.GetComponent<SFXController>().PlaySFX(SFXController.SFX.Join, SFXController.SpecialClip.CAGreen);
        }
    }

    /// <summary>
    /// animate out all bricks
    /// </summary>
    private void RenewBricks()
    {
        // stop ongoing tweens
        ResetAnimation();

        smileyBricController.Scream();

        brickScreen.DOPunchRotation(new Vector3(0, 0, 30), UIParameters.durationIn * 2, 10, 1);

        // animate out all bricks, except for the 4x3 brick
        for (int i = 0; i < brickList.Count; i++)
        {
            // The 4x3 brick stays in place while the others fly out.
            if(brickList[i] != fourByThree) // 4x3 brick should not be moved, rest should wortk just fine
            {
                Vector3 posOffset = new Vector3(brickList[i].rect.width / 2, 0, 0);
                // Scaling the right-shifted position by 15 pushes each brick far off screen in the
                // direction of its own offset from the centre.
                Vector3 scl = new Vector3(15, 15, 1);

                Vector3 goal = brickList[i].localPosition + posOffset;
                goal.Scale(scl);

                brickList[i].DOLocalMove(goal, UIParameters.durationOut).SetEase(UIParameters.easeIn);
            }
        }
    }

    /// <summary>
    /// Force restart all the bricks
    /// </summary>
    public void ForceRenew()
    {
        // Pending jump callbacks are cancelled so that none restart tweens after the bricks have
        // been thrown out.
        CancelInvoke("RenewBricks");
        CancelInvoke("YellowJumpPrepare");
        CancelInvoke("YellowJumpUp");
        CancelInvoke("YellowJumpDown");

        RenewBricks();
    }

    /// <summary>
    /// Call from OnClick event of trigger component attached to this game object
    /// </summary>
	public void OnClick()
    {
        if(introDone==false) // don't listen to clicks during intro animation to prevent going to a different room
        {
            return;
        }

        // The room controller is notified before the bricks are thrown out. CleanUp later destroys
        // this object after the exit duration.
        PostRoomController.Instance.BrickIntroAnimationDone();

        ForceRenew();

        Invoke("CleanUp", UIParameters.durationOut);
    }

    /// <summary>
    /// Destroy this script's game object
    /// </summary>
    private void CleanUp()
    {
        Debug.Log("Destroyed ASL object");
        Destroy(gameObject);
    }

    /// <summary>
    /// Animate a bigger size yellow brick
    /// </summary>
    private void ScaleBrick()
    {
        smileyBricController.Cheesy();

        smileyBrick.DOScale(1f, UIParameters.durationOut).SetEase(UIParameters.easeOut);
        smileyBrick.DOLocalMove(new Vector3(0 - SMALLBRICK_WIDTH, 0, 0), UIParameters.durationOut).SetEase(UIParameters.easeOut);
    }

    /// <summary>
    /// kill all bricks and reset their positions
    /// </summary>
    private void ResetAnimation()
    {
        CancelInvoke("RenewBricks");
        CancelInvoke("SetNewPositions");
        CancelInvoke("YellowJumpPrepare");
        CancelInvoke("YellowJumpUp");

        // The big brick is made active before Reset, so the reset reaches the smiley block.
        smileyBricController.SetActiveBrick("big");
        smileyBricController.Reset();

        // Killing tweens before restoring the position, rotation and scale keeps a running tween
        // from overwriting these values.
        brickScreen.DOKill();
        brickScreen.rotation = Quaternion.Euler(Vector3.zero);

        brickScreen.localPosition = initialBrickScreenPosition;
        brickScreen.localScale = Vector3.one;

        smileyBrick.DOKill();
        smileyBrick.localRotation = Quaternion.Euler(Vector3.zero);

        foreach (RectTransform brick in brickList)
        {
            brick.DOKill();
        }
    }

    /// <summary>
    /// Convert the png image into texture slices, which contain the positioning data for the bricks
    /// </summary>
    private void ParsePositionTextures()
    {
        List<Texture2D> anims = new List<Texture2D>();

        for (int i = 0; i < brickPositionImg.width / 12; i++) // each pattern in the brickPosition img is 12 wide and 9 tall
        {
            for (int j = 0; j < brickPositionImg.height / 9; j++)
            {
                // Each 12x9 slice is copied into its own texture, so GetColorLocation can scan one
                // pattern with local pixel coordinates starting at 0,0.
                Color[] colors = brickPositionImg.GetPixels(i * 12, j * 9, 12, 9);
                Texture2D texture = new Texture2D(12, 9);
                texture.SetPixels(colors);
                texture.Apply();
                anims.Add(texture);
            }
        }

        for (int i = 0; i < anims.Count; i++)
        {
            List<ASLBrickObject> positions = new List<ASLBrickObject>();
            // red belongs to 4x3
            positions.Add(GetColorLocation(Color.red, anims[i], 0, "4x3")[0]);

            // blue belongs to 6x1
            positions.Add(GetColorLocation(Color.blue, anims[i], 1, "6x1")[0]);

            // Green belongs to 4x1
            positions.Add(GetColorLocation(Color.green, anims[i], 2, "4x1")[0]);

            // magenta belongs to 2x1
            positions.Add(GetColorLocation(Color.magenta, anims[i], 3, "2x1")[0]);

            // cyan belongs to 2x1
            positions.Add(GetColorLocation(Color.cyan, anims[i], 4, "2x1")[0]);

            // yellow belongs to the two possible positions of the yellow brick

            List<ASLBrickObject> yellowPositions = GetColorLocation(new Color(1f, 1f, 0f, 1f), anims[i], 5, "2x1");

            // The two yellow pixels are shuffled so that the first jump goes one way or the other
            // at random. Fewer than two yellow pixels in a slice throws here.
            if (Random.value < 0.5f)
            {
                positions.Add(yellowPositions[0]);
                positions.Add(yellowPositions[1]);
            }
            else
            {
                positions.Add(yellowPositions[1]);
                positions.Add(yellowPositions[0]);
            }


            locList.Add(positions);
            Destroy(anims[i]);
        }

    }

    /// <summary>
    /// decipher the texture slice into brick positioning data
    /// </summary>
    private List<ASLBrickObject> GetColorLocation(Color clr, Texture2D img, int id, string type)
    {
        List<ASLBrickObject> ret = new List<ASLBrickObject>();

        for (int i = 0; i < img.width; i++)
        {
            for (int j = 0; j < img.height; j++)
            {
                if (img.GetPixel(i, j) == clr)
                {
                    // The grid is centred on the screen origin, so a pixel at column 6, row 4
                    // lands at x 0, y 25 (one stud height). Column 0 gives x -576, and row 0 gives
                    // y -435.
                    ASLBrickObject obj = new ASLBrickObject(i * BRICK_WIDTH - (6f * BRICK_WIDTH), j * BRICK_HEIGHT_NOSTUD - (4 * BRICK_HEIGHT_NOSTUD) +  BRICK_STUD_HEIGHT, 0, type); // store pattern position

                    // Row 8 is the last row of the 9-pixel slice. Its red value in column id picks
                    // the fly-in side: below 0.5 gives movement 1 and above 0.5 gives -1. Exactly
                    // 0.5 leaves movement at 0.
                    if (img.GetPixel(id, 8).r < 0.5f)
                    {
                        obj.movement = 1;
                    }
                    else if (img.GetPixel(id, 8).r > 0.5f)
                    {
                        obj.movement = -1;
                    }

                    ret.Add(obj);
                }
            }
        }

        return ret; // return list with all brick positions
    }

    
}

/// <summary>
/// Data holder for extracted textured data
/// </summary>
public class ASLBrickObject
{
    public float x; // x coordinate
    public float y; // y coordinate
    public float movement; // movement direction
    public string type; // type of brick;

    /// <summary>
    /// class constructor function
    /// </summary>
    /// <param name="_x">x coordinate</param>
    /// <param name="_y">y coordinate</param>
    /// <param name="_movement">movement direction</param>
    /// <param name="_type">brick type</param>
    public ASLBrickObject(float _x, float _y, float _movement, string _type)
    {
        this.x = _x;
        this.y = _y;
        this.movement = _movement;
        this.type = _type;
    }

    /// <summary>
    /// Outputs the data as a JSONNode
    /// </summary>
    public JSONNode ToJSON()
    {
        JSONNode ret = new JSONClass();

        ret["type"] = type;
        ret["x"].AsFloat = x;
        ret["y"].AsFloat = y;
        ret["movement"].AsFloat = movement;

        return ret;
    }
}
