/*
 * Runs a library building room. On start it shows one library layout, picked by a saved play count
 * modulo the layout count. If the room is already complete and is not a replay, it shows the
 * post-room screen instead of starting play. Each mouse press builds bricks at the cursor. Once
 * enough groups finish building, Completed plays the outro animations and camera zoom.
 */
using UnityEngine;

public class Library : BrickManager
{
    [Header("Library")]
    public int m_AutoBuildGroups;
    public GameObject m_Book;
    public GameObject m_LibrarySkeleton;
    public System.Collections.Generic.List<GameObject> m_Libraries;
    private int m_BuiltGroups = 0;
    private GameObject m_ActiveLibrary;

    protected override void Start()
    {
        for (int i = 0; i < m_Libraries.Count; i++)
        {
            // With three layouts and a stored count of 4, index 1 is shown. An unset count reads
            // as 0, so the first play shows index 0.
            if (i == (PlayerPrefs.GetInt("LibraryTimesPlayed") % m_Libraries.Count))
            {
                m_Libraries[i].SetActive(true);
                m_ActiveLibrary = m_Libraries[i];
            }
            else
                m_Libraries[i].SetActive(false);
        }
        base.Start();

        if (UnityUtilities.CurrentRoomSettings != null && (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay))
        {
            // The counter only advances on plays that actually start, so the next playable visit
            // shows the next layout.
            PlayerPrefs.SetInt("LibraryTimesPlayed", PlayerPrefs.GetInt("LibraryTimesPlayed") + 1);
            Activate();
        }
        else
        {
            m_DisableInput = true;
            if (PostRoomController.Instance != null)
                PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);
            if (RoomBackButton.Instance != null)
                RoomBackButton.Instance.Hide();
        }
    }

    public override void Activate()
    {
        base.Activate();
    }

	protected override void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            BuildBricks(Input.mousePosition);
        }
        base.Update();
	}

    protected override void GroupBuildComplete()
    {
        m_BuiltGroups++;
        if (m_BuiltGroups >= m_AutoBuildGroups)
            Invoke("Completed", 0.15f);
    }

    protected override void MoveEnd(GameObject i_Brick)
    {
        AttachToAnimationParent(i_Brick.GetComponent<Brick>());
        base.MoveEnd(i_Brick);
    }

    void DominoStart()
    {
        foreach (Rigidbody t_Wall in m_ActiveLibrary.GetComponent<Bookshelf>().m_PhysicsableBricks)
        {
            // Shrinks each collider by 1.2 (a 1.2-unit side becomes 1.0) and turns off kinematic
            // mode so physics moves the shelf bricks.
            t_Wall.GetComponent<BoxCollider>().size = t_Wall.GetComponent<BoxCollider>().size / 1.2f;
            t_Wall.isKinematic = false;
        }
    }

    public override void Completed()
    {
        // Find returns null if no active object has this name; the indicator is then left alone.
        GameObject t_TouchIndicator = GameObject.Find("Touch Indicator");
        if (t_TouchIndicator != null)
        {
            t_TouchIndicator.SetActive(false);
        }
        m_Minifig.GetComponent<Animator>().SetTrigger("Completed");
        // The skeleton animator comes from the layout chosen in Start, so m_ActiveLibrary must
        // already be set.
        m_ActiveLibrary.GetComponent<AnimatedConstruction>().m_Skeleton.GetComponent<Animator>().SetTrigger("Completed");
        m_Book.GetComponent<Animator>().SetTrigger("Completed");
        OutroCameraZoom();
    }
}
