/*
 * Shows and hides the in-room back button through a static instance. A press stops room tracking,
 * disables BrickManager input, and plays the press animation and sounds. After 0.25 s it then
 * hides the button and returns home, while m_Pressed blocks repeat navigation for 3 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomBackButton : MonoBehaviour {
    public static RoomBackButton Instance;

    public GameObject button;

    private bool m_Pressed;

    private void Awake()
    {
        Instance = this;
        m_Pressed = false;
        button.SetActive(false);
    }

    [ContextMenu("Show")]
    public void Show()
    {
        // The icon is tinted with the room's tertiary color, so CurrentRoomSettings must be set
        // before the button is shown.
        button.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = UnityUtilities.CurrentRoomSettings.colors.titleColors.tertiary;
        button.SetActive(true);
    }

    void Update()
    {
    }

    [ContextMenu("Hide")]
    public void Hide()
    {
        button.SetActive(false);
    }

    public void OnPress()
    {
        Tracking.TimedActionStop(Tracking.TimedActionType.PlayingRoom);
        Tracking.CatalogRoomExited(UnityUtilities.CurrentRoomSettings.sceneName);

        BrickManager.Instance.m_DisableInput = true;
        transform.GetComponentInChildren<Animator>().SetTrigger("Pressed");
        GameObject.Find("SFXController").GetComponent<SFXController>().SendMessage("PlayGUISFX", SFXController.GUISFXClip.SmallButtonPressed);
        UnityUtilities.ExecuteAfterDelay(this, 0.2f, () => {
            GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.SmallButtonReleased);
        });

        // The guard comes after the tracking, input lock, animation and sounds, so those run on
        // every press while only the navigation is blocked.
        if(m_Pressed) { return; }

        m_Pressed = true;

        UnityUtilities.ExecuteAfterDelay(this, 0.25f, () => {
            button.SetActive(false);
            SceneController.GoToHomeScreenSmooth(() => {
            });
        });

        // Pressing works again 3 s later.
        UnityUtilities.ExecuteAfterDelay(this, 3f, () => {
            m_Pressed = false;
        });
    }
}
