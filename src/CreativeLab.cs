/*
 * Runs the creative lab room: each left click asks the base class to build, and each finished move
 * attaches the brick to its animation parent. When the build step equals the super group's child
 * count, the room completes. Completion disables input, fires the skeleton and hand animations,
 * and activates the rolling brick 14 seconds later.
 */
using UnityEngine;
using LEGOTracking;

public class CreativeLab : BrickManager {

    [Header("Creative Lab")]
    public GameObject m_AnimSkeleton;
	public GameObject m_ProfessorHand;
	public GameObject m_RollingBrick;

    /// <summary>
    /// Plays only with room settings that are unfinished or a replay, and bumps
    /// CreativeLabTimesPlayed in that case. Otherwise input is disabled and the post-room screen is
    /// shown.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (UnityUtilities.CurrentRoomSettings != null)
        {
            if (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay)
            {
                PlayerPrefs.SetInt("CreativeLabTimesPlayed", PlayerPrefs.GetInt("CreativeLabTimesPlayed") + 1);
                Activate();
                return;
            }
        }
        m_DisableInput = true;
        if (PostRoomController.Instance != null)
        {
            PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);
        }
        if (RoomBackButton.Instance != null)
        {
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

    protected override void BuildComplete()
    {
        base.BuildComplete();
        if (m_BuildStep == m_SuperGroup.transform.childCount)
        {
            Completed();
        }
    }

    protected override void MoveEnd(GameObject i_Brick)
    {
        AttachToAnimationParent(i_Brick.GetComponent<Brick>());
        base.MoveEnd(i_Brick);
    }

	public override void Completed()
	{
		m_DisableInput = true;
		Invoke("AliceCompleted", 0f);
        base.Completed();
	}

	private void AliceCompleted()
	{
		m_AnimSkeleton.GetComponent<Animator>().SetTrigger("Completed");
		m_ProfessorHand.GetComponent<Animator>().SetTrigger("Completed");
		// m_RollingBrick needs an Activate receiver, because ActivateRollingBrick sends that
		// message without DontRequireReceiver.
		Invoke("ActivateRollingBrick", 14f);
	}

	private void ActivateRollingBrick()
	{
		m_RollingBrick.SendMessage("Activate");
		Debug.Log("Activated!");
	}
}
