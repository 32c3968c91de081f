/*
 * Runs the robot-building room. Each visit shows one robot from m_Robots, rotated by a play
 * counter kept in PlayerPrefs, and the last build step triggers that robot's completion animation.
 * A new room or a replay starts building; a completed room goes straight to the post-room screen
 * without the brick wall.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoboLab : BrickManager {
    [Header("RoboLab")]
    public List<GameObject> m_Robots;

    private GameObject m_ActiveRobot;

    protected override void Start()
    {
        // With an empty list the loop does nothing, so the modulo is never reached.
        for (int i = 0; i < m_Robots.Count; i++)
        {
            // For example, three robots with a counter of 4 give 4 % 3 = 1, which activates the
            // second robot.
            if (i == PlayerPrefs.GetInt("RoboLabTimesPlayed") % m_Robots.Count)
            {
                m_Robots[i].SetActive(true);
                m_ActiveRobot = m_Robots[i];
            }
            else
            {
                m_Robots[i].SetActive(false);
            }
        }

        base.Start();

        if (UnityUtilities.CurrentRoomSettings != null && (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay))
        {
            // The counter only rises when the room is actually played, after the robot has been
            // chosen.
            PlayerPrefs.SetInt("RoboLabTimesPlayed", PlayerPrefs.GetInt("RoboLabTimesPlayed") + 1);
            Activate();

            return;
        }

        // A completed room takes no building input.
        m_DisableInput = true;
        if (PostRoomController.Instance != null)
        {
            PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);
        }

        if(RoomBackButton.Instance != null)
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

        // The build is complete once the step count equals the number of children of m_SuperGroup.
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
        base.Completed();

        m_ActiveRobot.GetComponent<AnimatedConstruction>().m_Skeleton.GetComponent<Animator>().SetTrigger("Completed");
    }
}
