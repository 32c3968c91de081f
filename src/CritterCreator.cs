/*
 * Runs the critter room: one critter from m_Critters is shown per visit, chosen by a PlayerPrefs
 * play count, and is built brick by brick on left clicks. Each moved brick is attached to its
 * animation parent. Once the build step reaches the super group's child count, input is disabled
 * and the active critter's skeleton animator gets the Completed trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using LEGOTracking;

public class CritterCreator : BrickManager
{
    [Header("CritterCreator")]
    public List<GameObject> m_Critters;

    /// <summary>
    /// Set only when m_Critters is non-empty, and Completed depends on it.
    /// </summary>
    private GameObject m_ActiveCritter;

    protected override void Start()
    {
        // The choice reads the play count before it is incremented below, so visits cycle through
        // the list. For example, with a count of 5 and 3 critters, index 2 is shown and the next
        // visit shows index 0.
        for (int i = 0; i < m_Critters.Count; i++)
        {
            if (i == PlayerPrefs.GetInt("CritterCreatorTimesPlayed") % m_Critters.Count)
            {
                m_Critters[i].SetActive(true);
                m_ActiveCritter = m_Critters[i];
            }
            else
            {
                m_Critters[i].SetActive(false);
            }
        }
        base.Start();
        if (UnityUtilities.CurrentRoomSettings != null)
        {
            if (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay)
            {
                PlayerPrefs.SetInt("CritterCreatorTimesPlayed", PlayerPrefs.GetInt("CritterCreatorTimesPlayed") + 1);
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
        if(Input.GetMouseButtonDown(0))
        {
            BuildBricks(Input.mousePosition);
        }
        base.Update();
    }

    protected override void BuildComplete()
    {
        base.BuildComplete();
        if(m_BuildStep == m_SuperGroup.transform.childCount)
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
        m_ActiveCritter.GetComponent<AnimatedConstruction>().m_Skeleton.GetComponent<Animator>().SetTrigger("Completed");
        base.Completed();
    }
}
