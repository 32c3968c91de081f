using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Lives in SC_GlobalScene, which is never unloaded, so scene loads and other long waits run
/// their coroutines here. It brings up the home screen once the global scene is in.
/// </summary>
public class GameInitializer : MonoBehaviour
{
    public static GameInitializer Instance;

    [Header("Screens")]
    public Image splashScreen;
    public Image startupLoadScreen;

    // The event system is kept while input is locked, since a disabled one is no longer current.
    private EventSystem m_LockedEventSystem;
    private float m_UnlockTime;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The load that brought in this scene still runs two 0.1 s steps on this object, so the
        // home scenes are requested after those.
        UnityUtilities.ExecuteAfterDelay(this, 0.5f, () =>
        {
            SceneController.LoadScenes(new string[] { SceneController.HOME_SCREEN_SCENE, SceneController.PERSONAL_SCENE, SceneController.TRANSITION_SCENE }, new string[0]);
        });
    }

    void Update()
    {
        if (m_LockedEventSystem != null && Time.time >= m_UnlockTime)
        {
            m_LockedEventSystem.enabled = true;
            m_LockedEventSystem = null;
        }
    }

    /// <summary>
    /// Blocks UI input for the given seconds. A lock already running is extended, never shortened.
    /// </summary>
    public void LockInput(float seconds)
    {
        m_UnlockTime = Mathf.Max(m_UnlockTime, Time.time + seconds);

        if (m_LockedEventSystem == null)
        {
            m_LockedEventSystem = EventSystem.current;
            m_LockedEventSystem.enabled = false;
        }
    }
}
