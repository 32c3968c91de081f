// Build scenes 0 and 1: the bootstrap scene with ObbLoader, and the persistent loading scene with
// LoadScreenController's full-screen image and the event system.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class BootScenes
{
    public static void BuildObbLoader()
    {
        Build.Object("ObbLoader").AddComponent<ObbLoader>();
    }

    public static void BuildLoadScreen()
    {
        Build.Object("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = Build.Canvas("LoadScreenCanvas");
        Image image = Build.Image("LoadScreen", canvas.transform, 0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
        image.color = Color.black;
        image.gameObject.AddComponent<LoadScreenController>();
    }
}
