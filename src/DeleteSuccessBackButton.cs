/*
 * Returns to the users screen through the personal screen controller after a given delay.
 */
using UnityEngine;

public class DeleteSuccessBackButton : MonoBehaviour
{
    public GameObject m_SuccessMenu;

    public void GoToUsersDelayed(float delay)
    {
        this.ExecuteAfterDelay(delay, () => PersonalScreenController.Instance.GoToUsers());
    }
}
