/*
 * Plays the intro or outro movie through the MediaPlayerCtrl on this object, then returns to the
 * home screen. Play records which movie runs and wires the controller's callbacks. The
 * controller's ready event starts playback. Its first-frame event fades the splash screen out over
 * half a second. Its end event runs PlaybackEnded, and PlaybackInterrupted takes the same exit
 * path after stopping the player. For the outro, both exits write a PlayerPrefs flag and swap the
 * startup load screen to the outro image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoviePlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened player replaces it.
    /// </summary>
    public static MoviePlayer Instance;

    private string introMovie = "Lego House Intro.mp4";
    private string outroMovie = "Lego House Outro.mp4";

    private MediaPlayerCtrl MediaPlayerController;

    public enum MovieType
    {
        Intro, Outro
    }

    private MovieType currentMovie;

    private void Awake()
    {
        Instance = this;

        MediaPlayerController = GetComponent<MediaPlayerCtrl>();
    }

    public void Play(MovieType movie)
    {
        LoadScreenController.Instance.FadeToTransparentInstant();

        // Kept so PlaybackEnded and PlaybackInterrupted know whether to write the outro flag.
        currentMovie = movie;

        if (movie == MovieType.Intro)
        {
            PlayIntro();
        }
        else if (movie == MovieType.Outro)
        {
            PlayOutro();
        }
    }

    void PlayIntro()
    {
        // Only the file name and callbacks are assigned here; OnReady is pointed at Play so
        // playback begins once the controller reports ready.
        MediaPlayerController.m_strFileName = introMovie;
        MediaPlayerController.OnEnd = PlaybackEnded;
        MediaPlayerController.OnReady = MediaPlayerController.Play;
        MediaPlayerController.OnVideoFirstFrameReady = PlaybackBegan;
    }

    void PlayOutro()
    {
        MediaPlayerController.m_strFileName = outroMovie;
        MediaPlayerController.OnEnd = PlaybackEnded;
        MediaPlayerController.OnReady = MediaPlayerController.Play;
        MediaPlayerController.OnVideoFirstFrameReady = PlaybackBegan;
    }

    void PlaybackBegan()
    {
        Color splashScreenBlue = GameInitializer.Instance.splashScreen.color;
        Color transparentBlue = new Color(splashScreenBlue.r, splashScreenBlue.g, splashScreenBlue.b, 0f);

        UnityUtilities.StartTimedRoutine(this, 0.5f, delegate (float progress)
        {
            GameInitializer.Instance.splashScreen.color = Color.Lerp(splashScreenBlue, transparentBlue, progress);

            // The splash is deactivated only on the step where progress equals exactly 1.
            if (progress == 1f)
            {
                GameInitializer.Instance.splashScreen.gameObject.SetActive(false);
            }
        });
    }

    public void PlaybackEnded()
    {
        if (currentMovie == MovieType.Outro)
        {
            // 0 marks the outro as watched to the end; PlaybackInterrupted writes 1 instead.
            PlayerPrefs.SetInt("OutroCancelled", 0);
            GameInitializer.Instance.startupLoadScreen.sprite = GameInitializer.Instance.startupLoadScreen.GetComponent<HomeScreenCinematicLastFrame>().m_OutroImage;
        }

        gameObject.SetActive(false);
        GameInitializer.Instance.startupLoadScreen.gameObject.SetActive(true);

        // The load screen covers the scene change and is hidden again in the completion callback.
        SceneController.GoToHomeScreen(delegate
        {
            GameInitializer.Instance.startupLoadScreen.gameObject.SetActive(false);
        });
    }

    public void PlaybackInterrupted()
    {
        MediaPlayerController.Stop();

        if (currentMovie == MovieType.Outro)
        {
            PlayerPrefs.SetInt("OutroCancelled", 1);
            GameInitializer.Instance.startupLoadScreen.sprite = GameInitializer.Instance.startupLoadScreen.GetComponent<HomeScreenCinematicLastFrame>().m_OutroImage;
        }

        gameObject.SetActive(false);
        GameInitializer.Instance.startupLoadScreen.gameObject.SetActive(true);

        SceneController.GoToHomeScreen(delegate
        {
            GameInitializer.Instance.startupLoadScreen.gameObject.SetActive(false);
        });
    }
}
