/*
 * Handles a mouse click by reporting the assigned yellow brick to the brick manager.
 */
using UnityEngine;

public class CityArchitectSpecialBrick : MonoBehaviour
{
    public GameObject m_YellowBrick;

    void OnMouseDown()
    {
        SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
        Brick brick = m_YellowBrick.GetComponent<Brick>();
        // Logs instead of reporting when that object has no Brick component.
        if (brick == null)
        {
            Debug.Log("Something went wrong when clicking special brick!");
        }
        else
        {
            BrickManager.Instance.BrickClicked(m_YellowBrick.GetComponent<Brick>());
        }
    }
}
