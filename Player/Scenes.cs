// The scenes of the build, each made by its builder when the game loads it.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("SC_ObbLoader", 0, BootScenes.BuildObbLoader);
        Engine.RegisterScene("SC_LoadScreen", 1, BootScenes.BuildLoadScreen);
        Engine.RegisterScene("SC_GlobalScene", -1, GlobalScene.Build);
        Engine.RegisterScene(SceneController.HOME_SCREEN_SCENE, -1, HomeScene.Build);
        Engine.RegisterScene(SceneController.PERSONAL_SCENE, -1, PersonalScene.Build);
        Engine.RegisterScene(SceneController.TRANSITION_SCENE, -1, TransitionsScene.Build);
        Engine.RegisterScene(SceneController.INTRO_MOVIE_SCENE, -1, MovieScene.Build);
        RoomScenes.Register();
    }
}
