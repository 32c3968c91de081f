using UnityEngine;
using UnityEngine.UI;

public class UserScreenUser : MonoBehaviour
{
    public LegoProfile          linkedProfile;
    public Text                 text;

    /// <summary>
    /// Stores this row statically before switching screens so the memories screen can read the
    /// chosen profile.
    /// </summary>
    public void OnClick()
    {
        //assign myself
        UserScreenController.ClickedUser = this;

        //move on to memories
        PersonalScreenController.Instance.GoToMemories();

        //lock input so people don't double-click
        GameInitializer.Instance.LockInput(0.75f);
    }
}
