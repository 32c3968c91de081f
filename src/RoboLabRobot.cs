/*
 * Handles the robot's animation-end events. After a move it can snap x and z to a 4-unit grid, and
 * after a turn it can snap the yaw to 90 degrees. Every handler then sends UpdateRobot to
 * BrickManager.
 */
using UnityEngine;

public class RoboLabRobot : MonoBehaviour
{
    public bool m_SnapPosition = true;
    public bool m_SnapRotation = true;

    private float nfmod(float a, float b)
    {
        // A floor-based modulo that, unlike %, stays non-negative for a positive b: nfmod(-1, 4) =
        // 3.
        return a - b * Mathf.Floor(a / b);
    }

    private float SnapValue(float i_Value, float i_Snap)
    {
        float valueRest = nfmod(i_Value, i_Snap);
        float snapValue = i_Value - valueRest;

        // Rounds to the nearest multiple, and an exact half rounds down: 6 with a step of 4 gives
        // 4, 6.1 gives 8, and 136 degrees with a step of 90 gives 180.
        if (valueRest > i_Snap / 2)
        {
            snapValue += i_Snap;
        }

        return snapValue;
    }

    public void MoveRobotAnimationEnd()
    {
        if (m_SnapPosition)
        {
            float xPos = SnapValue(transform.position.x, 4);
            float zPos = SnapValue(transform.position.z, 4);

            transform.position = new Vector3(xPos, transform.position.y, zPos);
        }

        BrickManager.Instance.SendMessage("UpdateRobot");
    }

    public void RotateRobotAnimationEnd()
    {
        if (m_SnapRotation)
        {
            float yRotation = SnapValue(transform.rotation.eulerAngles.y, 90);

            // Rebuilds the rotation from yaw alone, so any pitch or roll is dropped.
            transform.rotation = Quaternion.AngleAxis(yRotation, Vector3.up);
        }

        BrickManager.Instance.SendMessage("UpdateRobot");
    }

    public void BumpRobotAnimationEnd()
    {
        BrickManager.Instance.SendMessage("UpdateRobot");
    }
}
