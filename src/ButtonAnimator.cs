/*
 * Plays a button's press animation and a size-dependent click sound, then the matching release
 * sound 0.2 s later. Sounds go to a scene object named "SFXController", found by name and reached
 * through SendMessage, so that object must exist; its PlayGUISFX picks the clip.
 */
using UnityEngine;

public class ButtonAnimator : MonoBehaviour
{
    public void Pressed(int i_Size = 0)
    {
        GetComponentInChildren<Animator>().SetTrigger("Pressed");

        // i_Size 0, 1 and 2 select the small, medium and large clips; any other value plays no
        // sound but still animates and schedules Released.
        if (i_Size == 0) {
            GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.SmallButtonPressed);
        } else if (i_Size == 1) {
            GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.MediumButtonPressed);
        } else if (i_Size == 2) {
            GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.LargeButtonPressed);
        }

        UnityUtilities.ExecuteAfterDelay(this, 0.2f, () => {
            Released(i_Size);
        });
    }

    public void Released(int i_Size = 0) {
        if (i_Size == 0) {
            GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.SmallButtonReleased);
        } else if (i_Size == 1) {
            GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.MediumButtonReleased);
        } else if (i_Size == 2) {
            GameObject.Find("SFXController").SendMessage("PlayGUISFX", SFXController.GUISFXClip.LargeButtonReleased);
        }
    }
}
