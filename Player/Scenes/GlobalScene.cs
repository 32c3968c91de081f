// SC_GlobalScene, loaded by the loading scene and never unloaded: GameInitializer (the host of
// SceneController's routines, which brings up the home scenes) with its splash and start-up load
// screens, the visitor API, the stored profiles and the localization with its two languages. What
// must outlive only the home scenes (fades, loading overlay) is in SC_TransitionsScene.
using System.Collections.Generic;
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

public static class GlobalScene
{
    public static void Build()
    {
        GameInitializer initializer = Make.Object("GameInitializer").AddComponent<GameInitializer>();

        GameObject canvas = Make.Canvas("GlobalCanvas");
        // Only MoviePlayer hides the splash screen, so it starts hidden.
        Image splash = Make.Image("SplashScreen", canvas.transform, 0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
        splash.color = new Color(0f, 0.33f, 0.65f, 1f);
        splash.gameObject.SetActive(false);
        // Shown by MoviePlayer while the home screen loads after a movie.
        Image startup = Make.Image("StartupLoadScreen", canvas.transform, 0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
        HomeScreenCinematicLastFrame lastFrame = startup.gameObject.AddComponent<HomeScreenCinematicLastFrame>();
        lastFrame.m_OutroImage = Make.BlankSprite();
        startup.gameObject.SetActive(false);
        initializer.splashScreen = splash;
        initializer.startupLoadScreen = startup;

        Make.Object("LegoAPI").AddComponent<LegoAPI>();
        Make.Object("LegoProfileManager").AddComponent<LegoProfileManager>();

        Localization localization = Make.Object("Localization").AddComponent<Localization>();
        localization.languages = new List<LocalizationLanguage>
        {
            new LocalizationLanguage { code = "en", englishName = "English" },
            new LocalizationLanguage { code = "dk", englishName = "Danish" },
        };
    }
}
