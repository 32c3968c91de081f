using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class BrickManager : MonoBehaviour
{
    public static BrickManager Instance = null;

    public GameObject m_Minifig;
    public GameObject m_MagicDustParticle;

    protected int m_BuildStep = 0;
    protected bool m_BuildingComplete = false;
    protected int m_BricksInAssembly = 0;
    private int m_Compressing = 0;

    protected bool m_MagicDustPlayed = false;

    protected static BrickSuperGroup m_SuperGroup;

    [HideInInspector]
    public bool m_DisableInput = false;

    protected SFXController m_SfxController;

    [Header("Post Room Objects")]
    public Sprite[] postRoomBackgrounds;
    public Sprite postRoomPicture;
    public Color postRoomBrickColor = Color.white;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    protected virtual void Start ()
    {
        m_SuperGroup = FindObjectOfType<BrickSuperGroup>();
        m_SfxController = GameObject.Find("SFXController").GetComponent<SFXController>();
    }

    public virtual void Activate()
    {
        Tracking.TimedActionStart(Tracking.TimedActionType.PlayingRoom);
        Tracking.CatalogRoomPlayed(UnityUtilities.CurrentRoomSettings.sceneName);

        if(RoomBackButton.Instance != null)
        {
            UnityUtilities.ExecuteAfterDelay(this, 1, RoomBackButton.Instance.Show);
        }
    }

    // Update is called once per frame
    protected virtual void Update ()
    {
        Tracking.CatalogRoomInput();
    }

    public virtual void BrickClicked(Brick i_ClickedBrick)
    {
        Debug.Log("Brick " + i_ClickedBrick.m_RefID + " was clicked");
    }

    public bool BuildBricks(Vector3 i_TouchPos)
    {
        if(m_DisableInput)
        {
            return true;
        }

        int t_ChildCount = m_SuperGroup.transform.childCount;

        if (m_BuildStep >= t_ChildCount)
        {
            return false;
        }
        if(m_BuildStep == t_ChildCount - 1)
        {
            m_DisableInput = true;
            m_BuildingComplete = true;

            if(!m_MagicDustPlayed)
            {
                i_TouchPos.z = 5f;
                Vector3 t_Position = Camera.main.ScreenToWorldPoint(i_TouchPos);

                GameObject.Instantiate(m_MagicDustParticle, t_Position, Quaternion.Euler(new Vector3(45, 225, 45)));
                m_SfxController.PlaySFX(SFXController.SFX.Sparkle, SFXController.SpecialClip.CAGreen);

                m_MagicDustPlayed = true;
            }

            Debug.Log("Input locked");
        }

        GameObject t_CurrentGO = m_SuperGroup.transform.GetChild(m_BuildStep).gameObject;
        if(t_CurrentGO.GetComponent<BrickGroup>() != null)
        {
            StartCoroutine(BuildGroup(t_CurrentGO.GetComponent<BrickGroup>()));
        }
        else if(t_CurrentGO.GetComponent<Brick>() != null)
        {
            StartMove(t_CurrentGO.GetComponent<Brick>().gameObject);
        }
        else
        {
            Debug.Log("Skipped child with neither brick nor group component");
            m_BuildStep++;
            return BuildBricks(Input.mousePosition);
        }
        m_BuildStep++;

        return true;
    }

    protected IEnumerator BuildGroup(BrickGroup i_Group)
    {
        Brick[] t_Bricks = i_Group.GetComponentsInChildren<Brick>();
        float t_TimePassed = 0;
        float t_BuildFrequency = m_SuperGroup.m_BuildFrequency;
        if(i_Group.m_OverrideBuildFrequency)
        {
            t_BuildFrequency = i_Group.m_BuildFrequency;
        }

        for (int i = 0; i < t_Bricks.Length; i++)
        {
            StartMove(t_Bricks[i].gameObject);

            while(t_TimePassed < t_BuildFrequency)
            {
                yield return new WaitForFixedUpdate();
                t_TimePassed += Time.fixedDeltaTime;
            }
            t_TimePassed -= t_BuildFrequency;
        }

        GroupBuildComplete();
    }

    protected void StartMove(GameObject i_GO)
    {
        switch (m_SuperGroup.m_BuildMode)
        {
            case BuildMode.Normal:
                StartCoroutine(MoveBrick(i_GO));
                break;
            case BuildMode.Alternate:
                StartCoroutine(MoveBrickAlternate(i_GO));
                break;
            case BuildMode.PopIn:
                StartCoroutine(PopInBrick(i_GO));
                break;
        }
    }

    protected virtual void BuildComplete()
    {
        // TO OVERRIDE BEHAVIOUR IN DERIVED CLASS i.e. PANZERHUND
        m_DisableInput = false;
    }

    protected virtual void GroupBuildComplete()
    {
        // TO OVERRIDE BEHAVIOUR IN DERIVED CLASS i.e. PANZERHUND
        m_DisableInput = false;
    }

    protected virtual void MoveEnd(GameObject i_Brick)
    {
        m_BricksInAssembly--;
        if(m_BricksInAssembly <= 0)
        {
            BuildComplete();
        }
    }

    protected IEnumerator MoveBrick(GameObject i_BrickGO)
    {
        m_BricksInAssembly++;
        Brick t_Brick = i_BrickGO.GetComponent<Brick>();
        Rigidbody rb = i_BrickGO.GetComponent<Rigidbody>();

        if (rb != null)
        {
            rb.isKinematic = true;
        }

        BrickGroup t_Group = i_BrickGO.transform.parent.GetComponent<BrickGroup>();
        float t_BuildTime = m_SuperGroup.m_BrickBuildTime;
        
        if (t_Group != null && t_Group.m_OverrideBuildTime)
        {
            t_BuildTime = t_Group.m_BrickBuildTime;
        }
        else if (t_Brick.m_OverrideBuildTime)
        {
            t_BuildTime = t_Brick.m_BuildTime;
        }

        float t_Height = m_SuperGroup.m_BrickHeight;
        if (t_Group != null && t_Group.m_OverrideHeight)
        {
            t_Height = t_Group.m_BrickHeight;
        }
        else if (t_Brick.m_OverrideParabolaHeight)
        {
            t_Height = t_Brick.m_BuildParabolaHeight;
        }

        float t_HeightDifference = m_SuperGroup.m_BrickHeightDifference;
        if (t_Group != null && t_Group.m_OverrideHeightDifference)
        {
            t_HeightDifference = t_Group.m_BrickHeightDifference;
        }
        else if (t_Brick.m_OverrideParabolaHeightDifferenceWeight)
        {
            t_HeightDifference = t_Brick.m_BuildParabolaHeightDifferenceWeight;
        }

        float t_MaxScale = m_SuperGroup.m_MaxScale;
        if (t_Group != null && t_Group.m_OverrideMaxScale)
        {
            t_MaxScale = t_Group.m_MaxScale;
        }
        else if (t_Brick.m_OverrideMaxScale)
        {
            t_MaxScale = t_Brick.m_MaxScale;
        }

        // -----------------------------------------------------------
        Vector3 t_MoveVector = i_BrickGO.transform.localPosition;
        Vector3 t_EndPoint = t_Brick.m_BlueprintPosition;

        float t_TotalDistance = Vector3.Distance(t_MoveVector, t_EndPoint);
        float t_TotalTravelTime = t_BuildTime;
        float t_TravelledDistance = 0;
        float t_Speed = t_TotalDistance / t_TotalTravelTime;

        //Parabola
        float t_ParabolaMaxHeight = ((t_EndPoint.y - t_MoveVector.y) * t_HeightDifference) + (t_Height * UnityEngine.Random.Range(0.9f, 1.1f));

        // -----------------------------------------------------------
        //Rotation
        float t_RotationDistance = Quaternion.Angle(i_BrickGO.transform.localRotation, t_Brick.m_BlueprintRotation);
        float t_RotationSpeed = t_RotationDistance / t_TotalTravelTime;

        //Shake
        bool t_Shaking = false;

        while (t_TravelledDistance < t_TotalDistance)
        {
            // Rotation
            float t_RotStep = t_RotationSpeed * Time.fixedDeltaTime;
            i_BrickGO.transform.localRotation = Quaternion.RotateTowards(i_BrickGO.transform.localRotation, t_Brick.m_BlueprintRotation, t_RotStep);

            // Position
            t_TravelledDistance = t_TotalDistance - Vector3.Distance(t_MoveVector, t_EndPoint);

            t_MoveVector = Vector3.MoveTowards(t_MoveVector, t_EndPoint, t_Speed * Time.fixedDeltaTime);

            // Parabola offset
            float t_YOffset = Mathf.Sin(Mathf.PI * (t_TravelledDistance / t_TotalDistance)) * t_ParabolaMaxHeight;

            // Final updates
            i_BrickGO.transform.localPosition = new Vector3(t_MoveVector.x, t_MoveVector.y + t_YOffset, t_MoveVector.z);
            i_BrickGO.transform.localScale = new Vector3(-1, 1, -1) * (1f + (Mathf.Sin(Mathf.PI * (t_TravelledDistance / t_TotalDistance)) * (t_MaxScale - 1)));

            // Shake
            if(!t_Shaking && t_TotalDistance - t_TravelledDistance <= t_TotalDistance / 20)
            {
                StartCoroutine(ShakeBrick(i_BrickGO));
                t_Shaking = true;
            }

            // ---------------------------------------------------------------
            yield return new WaitForFixedUpdate();
        }
        //Call again when reaching the end point with bounce
        StartCoroutine(BounceBrick(i_BrickGO));
        m_SfxController.PlaySFX(SFXController.SFX.Join, SFXController.SpecialClip.CAGreen);
    }

    protected IEnumerator MoveBrickAlternate(GameObject i_BrickGO)
    {
        m_BricksInAssembly++;
        Brick t_Brick = i_BrickGO.GetComponent<Brick>();
        BrickGroup t_Group = i_BrickGO.transform.parent.GetComponent<BrickGroup>();
        float t_BuildTime = m_SuperGroup.m_BrickBuildTime;
        
        if (t_Group != null && t_Group.m_OverrideBuildTime)
        {
            t_BuildTime = t_Group.m_BrickBuildTime;
        }
        else if (t_Brick.m_OverrideBuildTime)
        {
            t_BuildTime = t_Brick.m_BuildTime;
        }

        float t_Height = m_SuperGroup.m_BrickHeight;
        if (t_Group != null && t_Group.m_OverrideHeight)
        {
            t_Height = t_Group.m_BrickHeight;
        }
        else if (t_Brick.m_OverrideParabolaHeight)
        {
            t_Height = t_Brick.m_BuildParabolaHeight;
        }

        float t_HeightDifference = m_SuperGroup.m_BrickHeightDifference;
        if (t_Group != null && t_Group.m_OverrideHeightDifference)
        {
            t_HeightDifference = t_Group.m_BrickHeightDifference;
        }
        else if (t_Brick.m_OverrideParabolaHeightDifferenceWeight)
        {
            t_HeightDifference = t_Brick.m_BuildParabolaHeightDifferenceWeight;
        }

        float t_MaxScale = m_SuperGroup.m_MaxScale;
        if (t_Group != null && t_Group.m_OverrideMaxScale)
        {
            t_MaxScale = t_Group.m_MaxScale;
        }
        else if (t_Brick.m_OverrideMaxScale)
        {
            t_MaxScale = t_Brick.m_MaxScale;
        }

        // -----------------------------------------------------------
        //Start
        Vector3 t_MoveVector = i_BrickGO.transform.localPosition;
        Vector3 t_EndPoint = t_Brick.m_BlueprintPosition + new Vector3(0, 5, 0);

        float t_TotalDistance = Vector3.Distance(t_MoveVector, t_EndPoint);
        float t_TotalTravelTime = t_BuildTime;
        float t_TravelledDistance = 0;
        float t_Speed = t_TotalDistance / t_TotalTravelTime;

        //Parabola
        float t_ParabolaMaxHeight = ((t_EndPoint.y - t_MoveVector.y) * t_HeightDifference) + (t_Height * UnityEngine.Random.Range(0.9f, 1.1f));

        // -----------------------------------------------------------
        //Rotation
        float t_RotationDistance = Quaternion.Angle(i_BrickGO.transform.localRotation, t_Brick.m_BlueprintRotation);
        float t_RotationSpeed = t_RotationDistance / t_TotalTravelTime;

        while (t_TravelledDistance < t_TotalDistance)
        {
            // Rotation
            float t_RotStep = t_RotationSpeed * Time.fixedDeltaTime;
            i_BrickGO.transform.localRotation = Quaternion.RotateTowards(i_BrickGO.transform.localRotation, t_Brick.m_BlueprintRotation, t_RotStep);

            // Position
            t_TravelledDistance = t_TotalDistance - Vector3.Distance(t_MoveVector, t_EndPoint);

            t_MoveVector = Vector3.MoveTowards(t_MoveVector, t_EndPoint, t_Speed * Time.fixedDeltaTime);

            // Parabola offset
            float t_YOffset = Mathf.Sin(Mathf.PI * (t_TravelledDistance / t_TotalDistance)) * t_ParabolaMaxHeight;


            // Final updates
            i_BrickGO.transform.localPosition = new Vector3(t_MoveVector.x, t_MoveVector.y + t_YOffset, t_MoveVector.z);
            i_BrickGO.transform.localScale = new Vector3(-1, 1, -1) * (1f + (Mathf.Sin(Mathf.PI * (t_TravelledDistance / t_TotalDistance)) * (t_MaxScale - 1)));

            // ---------------------------------------------------------------
            yield return new WaitForFixedUpdate();
        }

        // Call animations when reaching the end point with shake
        StartCoroutine(ShakeBrick(i_BrickGO));
        StartCoroutine(DropBrick(i_BrickGO));
    }

    protected IEnumerator DropBrick(GameObject i_BrickGO)
    {
        Brick t_Brick = i_BrickGO.GetComponent<Brick>();
        BrickGroup t_Group = i_BrickGO.transform.parent.GetComponent<BrickGroup>();
        float t_BuildTime = m_SuperGroup.m_BrickBuildTime;
        
        if (t_Group != null && t_Group.m_OverrideBuildTime)
        {
            t_BuildTime = t_Group.m_BrickBuildTime;
        }
        else if (t_Brick.m_OverrideBuildTime)
        {
            t_BuildTime = t_Brick.m_BuildTime;
        }

        // -----------------------------------------------------------
        Vector3 t_MoveVector = i_BrickGO.transform.localPosition;
        Vector3 t_EndPoint = t_Brick.m_BlueprintPosition;

        float t_TotalDistance = Vector3.Distance(t_MoveVector, t_EndPoint);
        float t_TotalTravelTime = t_BuildTime;
        float t_TravelledDistance = 0;

        // Accel
        float t_Speed = t_TotalDistance / t_TotalTravelTime;
        float t_Acceleration = (t_Speed * 2) / t_TotalTravelTime;
        t_Speed -= (t_Acceleration * t_TotalTravelTime) / 2;

        //Calculation of a and v using the calculus formula for uniformly accelerated movement with the distance and total time as constant
        // a = At + a_0 | v = (1/2)At^2 + a_0 t + v_0 |t --> [0, t_0] ; a_0 -> initial acceleration ; v_0 -> initial velocity ; At -> Acceleration over time
        // a_0 = v / (t_0/2), v = dist / t_0

        while (t_TravelledDistance < t_TotalDistance)
        {
            t_TravelledDistance = t_TotalDistance - Vector3.Distance(t_MoveVector, t_EndPoint);

            t_MoveVector = Vector3.MoveTowards(t_MoveVector, t_EndPoint, t_Speed * Time.fixedDeltaTime);
            t_Speed += t_Acceleration * Time.fixedDeltaTime; 

            i_BrickGO.transform.localPosition = new Vector3(t_MoveVector.x, t_MoveVector.y, t_MoveVector.z);

            // ---------------------------------------------------------------
            yield return new WaitForFixedUpdate();
        }

        // Call animations when reaching the end point with bounce
        StartCoroutine(BounceBrick(i_BrickGO));
        m_SfxController.PlaySFX(SFXController.SFX.Join, SFXController.SpecialClip.CAGreen);
    }

    protected IEnumerator PopInBrick(GameObject i_Brick)
    {
        m_BricksInAssembly++;
        Brick t_Brick = i_Brick.GetComponent<Brick>();
        BrickGroup t_Group = i_Brick.transform.parent.GetComponent<BrickGroup>();
        float t_TotalTime = m_SuperGroup.m_PopInTime;

        if (t_Group != null && t_Group.m_OverridePopInTime)
        {
            t_TotalTime = t_Group.m_PopInTime;
        }
        else if (t_Brick.m_OverridePopInTime)
        {
            t_TotalTime = t_Brick.m_PopInTime;
        }

        // -----------
        float t_TimePassed = 0;
        while(t_TimePassed < t_TotalTime)
        {
            t_TimePassed += Time.fixedDeltaTime;

            //because the input is inversed in relation to z axis its rotation is also inversed
            float t_Scale = t_TimePassed / t_TotalTime;
            i_Brick.transform.localScale = new Vector3(-t_Scale, t_Scale, -t_Scale);

            yield return new WaitForFixedUpdate();
        }

        i_Brick.transform.localScale = new Vector3(-1, 1, -1);

        StartCoroutine(DropBrick(i_Brick));
    }

    protected IEnumerator ShakeBrick(GameObject i_Brick)
    {
        Brick t_Brick = i_Brick.GetComponent<Brick>();
        BrickGroup t_Group = i_Brick.transform.parent.GetComponent<BrickGroup>();
        float t_ShakeIntensity = m_SuperGroup.m_ShakeIntensity;

        if (t_Group != null && t_Group.m_OverrideShakeIntensity)
        {
            t_ShakeIntensity = t_Group.m_ShakeIntensity;
        }
        else if (t_Brick.m_OverrideShakeIntensity)
        {
            t_ShakeIntensity = t_Brick.m_ShakeIntensity;
        }

        // -------------------------------------------------------
        // Rotation
        Quaternion t_OriginalRotation = i_Brick.transform.localRotation;

        float t_TotalTime = 0.2f;
        float t_TimePassed = 0;

        while (t_TimePassed < t_TotalTime)
        {
            t_TimePassed += Time.fixedDeltaTime;
            float t_Angle = Mathf.Sin((2 * Mathf.PI * t_TimePassed) / t_TotalTime) * t_ShakeIntensity;

            i_Brick.transform.localRotation = Quaternion.Euler(t_OriginalRotation.eulerAngles.x + t_Angle, i_Brick.transform.localRotation.eulerAngles.y, i_Brick.transform.localRotation.eulerAngles.z);

            yield return new WaitForFixedUpdate();
        }

        i_Brick.transform.localRotation = i_Brick.GetComponent<Brick>().m_BlueprintRotation;
    }

    protected IEnumerator BounceBrick(GameObject i_Brick)
    {
        Brick t_Brick = i_Brick.GetComponent<Brick>();
        BrickGroup t_Group = i_Brick.transform.parent.GetComponent<BrickGroup>();
        float t_Bounciness = m_SuperGroup.m_Bounciness;

        if (t_Group != null && t_Group.m_OverrideBounciness)
        {
            t_Bounciness = t_Group.m_Bounciness;
        }
        else if (t_Brick.m_OverrideBounciness)
        {
            t_Bounciness = t_Brick.m_Bounciness;
        }

        // -----------------------------------------------------------------
        //Position
        Vector3 t_OriginalPosition = i_Brick.transform.localPosition;

        //This sums the value to obtain a parabola in the sen(x), doing the OG movement first at normal height and amplitude to then go back down to the position
        float t_TotalTime = 0.1f;
        float t_TimePassed = 0;
        while (t_TimePassed < t_TotalTime)
        {
            t_TimePassed += Time.fixedDeltaTime;

            // Parabola offset
            float t_YOffset = Mathf.Sin(Mathf.PI * (t_TimePassed / t_TotalTime)) * t_Bounciness * 0.5f;

            i_Brick.transform.localPosition = new Vector3(i_Brick.transform.localPosition.x, t_OriginalPosition.y + t_YOffset, i_Brick.transform.localPosition.z);

            yield return new WaitForFixedUpdate();
        }

        //Go again with half of the bounce amplitude to get the bounce effect
        t_Bounciness *= 0.5f;
        t_TotalTime *= 0.5f;

        t_TimePassed = 0;
        while (t_TimePassed < t_TotalTime)
        {
            t_TimePassed += Time.fixedDeltaTime;

            // Parabola offset
            float t_YOffset = Mathf.Sin(Mathf.PI * (t_TimePassed / t_TotalTime)) * t_Bounciness * 0.5f;

            i_Brick.transform.localPosition = new Vector3(i_Brick.transform.localPosition.x, t_OriginalPosition.y + t_YOffset, i_Brick.transform.localPosition.z);

            yield return new WaitForFixedUpdate();
        }

        i_Brick.transform.localPosition = i_Brick.GetComponent<Brick>().m_BlueprintPosition;

        // ----------------------------------------------------------
        // End
        MoveEnd(i_Brick);
    }

    protected IEnumerator ShakeConstruction()
    {
        float t_Amplitude = 0.15f;

        for(int i = 0; i < m_BuildStep; i++ )
        {
            Transform t_Group = m_SuperGroup.transform.GetChild(i);
            t_Group.transform.localPosition += new Vector3(0, -t_Amplitude * 2, 0);
        }
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < m_BuildStep; i++)
        {
            Transform t_Group = m_SuperGroup.transform.GetChild(i);
            t_Group.transform.localPosition += new Vector3(0, t_Amplitude * 2, 0);
        }
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < m_BuildStep; i++)
        {
            Transform t_Group = m_SuperGroup.transform.GetChild(i);
            t_Group.transform.localPosition += new Vector3(0, -t_Amplitude, 0);
        }
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < m_BuildStep; i++)
        {
            Transform t_Group = m_SuperGroup.transform.GetChild(i);
            t_Group.transform.localPosition += new Vector3(0, t_Amplitude, 0);
        }
    }

    protected IEnumerator CompressConstruction()
    {
        m_Compressing++;

        float t_Amplitude = 0.005f;

        //This sums the value to obtain a relaxation stress behaviour against the scale, a bit of sin(x) to smooth to reach the final position
        float t_TotalTime = 0.025f;
        float t_TimePassed = 0;

        while (t_TimePassed < t_TotalTime)
        {
            t_TimePassed += Time.fixedDeltaTime;

            // Parabola offset
            float t_YOffset = 1 - (Mathf.Sin(Mathf.PI * (t_TimePassed / (t_TotalTime * 2))) * t_Amplitude);

            m_SuperGroup.transform.localScale = new Vector3(
                m_SuperGroup.transform.localScale.x, 
                m_SuperGroup.transform.localScale.y * t_YOffset, 
                m_SuperGroup.transform.localScale.z
            );

            yield return new WaitForFixedUpdate();
        }

        m_Compressing--;
    }

    protected IEnumerator DecompressConstruction()
    {
        Vector3 t_OriginalScale = new Vector3(1, 1, 1);

        // While all bricks are moving let the super group decompress
        while(m_BricksInAssembly > 0 || m_Compressing > 0 || t_OriginalScale.magnitude - m_SuperGroup.transform.localScale.magnitude > 0.01f)
        {
            m_SuperGroup.transform.localScale = Vector3.Lerp(m_SuperGroup.transform.localScale, t_OriginalScale, 0.4f);

            yield return new WaitForFixedUpdate();
        }
        //then make sure it's back at it's original size
        m_SuperGroup.transform.localScale = t_OriginalScale;
    }

    protected void AttachToAnimationParent(Brick i_Brick)
    {
        if (i_Brick.m_AnimationParent != null)
        {
            if (i_Brick.transform.parent.GetComponent<BrickGroup>() == null)
            {
                m_BuildStep--;
            }
            i_Brick.transform.parent = i_Brick.m_AnimationParent;
        }
    }

    public virtual void Completed()
    {
        GameObject t_TouchIndicator = GameObject.Find("Touch Indicator");
        if (t_TouchIndicator != null)
        {
            t_TouchIndicator.SetActive(false);
        }

        if (RoomBackButton.Instance != null)
        {
            RoomBackButton.Instance.Show();
        }
        m_Minifig.SendMessage("Completed");

        if (!m_MagicDustPlayed)
        {
            GameObject.Instantiate(m_MagicDustParticle, new Vector3(10, 15, 10), Quaternion.Euler(new Vector3(45, 225, 45)));
            m_MagicDustPlayed = true;
            m_SfxController.PlaySFX(SFXController.SFX.Sparkle, SFXController.SpecialClip.CAGreen);
        }

        if (UnityUtilities.CurrentRoomSettings.sceneName != "SC_History" && UnityUtilities.CurrentRoomSettings.sceneName != "SC_CityArchitect" && UnityUtilities.CurrentRoomSettings.sceneName != "SC_StoryLab")
        {
            OutroCameraZoom();
        }
    }

    public virtual void Completed(Vector3 i_TouchPos)
    {
        GameObject t_TouchIndicator = GameObject.Find("Touch Indicator");
        if (t_TouchIndicator != null)
        {
            t_TouchIndicator.SetActive(false);
        }
        m_Minifig.SendMessage("Completed");

        i_TouchPos.z = 5f;
        Vector3 t_Position = Camera.main.ScreenToWorldPoint(i_TouchPos);

        if (!m_MagicDustPlayed)
        {
            GameObject.Instantiate(m_MagicDustParticle, t_Position, Quaternion.Euler(new Vector3(45, 225, 45)));
            m_MagicDustPlayed = true;
            m_SfxController.PlaySFX(SFXController.SFX.Sparkle, SFXController.SpecialClip.CAGreen);
        }

        if (UnityUtilities.CurrentRoomSettings.sceneName != "SC_History" && UnityUtilities.CurrentRoomSettings.sceneName != "SC_CityArchitect" && UnityUtilities.CurrentRoomSettings.sceneName != "SC_StoryLab")
        {
            OutroCameraZoom();
        }
    }

    public void OutroCameraZoom()
    {
        if (RoomBackButton.Instance != null)
        {
            RoomBackButton.Instance.Hide();
        }

        Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
        float startSize = cam.orthographicSize;
        float targetSize = startSize * 0.8f;

        UnityUtilities.StartTimedRoutine(this, 2, delegate (float progress)
        {
            progress = UnityUtilities.CurveS.Evaluate(progress);

            cam.orthographicSize = Mathf.Lerp(startSize, targetSize, progress);
        });
    }

    public void OutroEnded()
    {
        Tracking.TimedActionStop(Tracking.TimedActionType.PlayingRoom);
        Tracking.CatalogRoomCompleted(UnityUtilities.CurrentRoomSettings.sceneName);

        if (PlayerPrefs.GetInt("RoomCompleted_" + HomeScreenController.currentRoom, 0) != 1)
        {
            PlayerPrefs.SetInt("FirstTimeCompletion", 1);
            Debug.Log("First time completed!");
        }

        HomeScreenController.SetRoomCompleteState(HomeScreenController.currentRoom, true);
        
        PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, false);

        UnityUtilities.ExecuteAfterDelay(this, 0.3f, delegate {
            m_SfxController.PlayGUISFX(SFXController.GUISFXClip.BrickBuildUp);
        });

        if (RoomBackButton.Instance != null)
        {
            RoomBackButton.Instance.Hide();
        }
    }

    public enum BuildMode
    {
        Normal = 0,
        Alternate = 1,
        PopIn = 2,
    }
}
