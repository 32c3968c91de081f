// SC_MoviePlayerScene: the intro/outro movie player (MoviePlayer with the MediaPlayerCtrl video
// plugin) and its skip button.
using UnityEngine;
using Make = Build;

public static class MovieScene
{
    public static void Build()
    {
        GameObject canvas = Make.Canvas("MovieCanvas");
        GameObject player = Make.UI("MoviePlayer", canvas.transform, 0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
        player.AddComponent<MediaPlayerCtrl>();
        MoviePlayer movie = player.AddComponent<MoviePlayer>();
        Make.Button("SkipMovieButton", player.transform, movie, "PlaybackInterrupted", null, 800f, -450f);
    }
}
