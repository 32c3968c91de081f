// Stand-in for the MediaPlayerCtrl video plugin (a MonoBehaviour that plays a movie file). No
// decoder runs and nothing is drawn: a loaded video "plays" for ClipLength simulated seconds. Load
// (or a file name set in m_strFileName, seen at Start and on any later change) makes the player
// ready on the next frame and calls OnReady; Play runs the clock from the next frame, calling
// OnVideoFirstFrameReady on the first played frame of each load and OnEnd when the time has run
// out; Pause, Stop and SeekTo act on the play position. A rooted or file:// path must exist (else
// the player goes to ERROR and logs it); a bare name is one of the game's bundled movies, looked
// for under StreamingAssets but played for ClipLength even when it is not there. Not done here:
// reading the file's real length, pictures, sound (the volume is ignored), looping, streaming.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE
    {
        NOT_READY,
        READY,
        PLAYING,
        PAUSED,
        STOPPED,
        END,
        ERROR
    }

    public delegate void VideoEvent();

    /// <summary>The movie to play; a change is loaded on the next frame.</summary>
    public string m_strFileName;

    /// <summary>How long every video plays, in simulated seconds.</summary>
    public float ClipLength = 3f;

    public VideoEvent OnReady;
    public VideoEvent OnVideoFirstFrameReady;
    public VideoEvent OnEnd;

    MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
    string m_LoadedFile;
    string m_LastFileName;
    int m_ReadyFrame = -1;
    int m_PlayFrame;
    bool m_PlayWhenReady;
    bool m_FirstFrameShown;
    double m_PositionMs;

    public MEDIAPLAYER_STATE State { get { return m_State; } }

    public int DurationMs { get { return (int)Math.Round(ClipLength * 1000.0); } }

    void Start()
    {
        if (!string.IsNullOrEmpty(m_strFileName) && m_strFileName != m_LastFileName)
            Load(m_strFileName);
    }

    void Update()
    {
        if (!string.IsNullOrEmpty(m_strFileName) && m_strFileName != m_LastFileName)
            Load(m_strFileName);

        if (m_State == MEDIAPLAYER_STATE.NOT_READY && m_ReadyFrame >= 0 && Time.frameCount > m_ReadyFrame)
        {
            m_ReadyFrame = -1;
            m_State = MEDIAPLAYER_STATE.READY;
            Raise(OnReady);
            if (m_PlayWhenReady && m_State == MEDIAPLAYER_STATE.READY)
                Play();
        }

        if (m_State == MEDIAPLAYER_STATE.PLAYING && Time.frameCount > m_PlayFrame)
        {
            if (!m_FirstFrameShown)
            {
                m_FirstFrameShown = true;
                Raise(OnVideoFirstFrameReady);
                if (m_State != MEDIAPLAYER_STATE.PLAYING)
                    return;
            }
            m_PositionMs += Time.deltaTime * 1000.0;
            if (m_PositionMs >= DurationMs - 1e-3)
            {
                m_PositionMs = DurationMs;
                m_State = MEDIAPLAYER_STATE.END;
                Raise(OnEnd);
            }
        }
    }

    static void Raise(VideoEvent e)
    {
        if (e == null)
            return;
        try
        {
            e();
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>Loads a movie: ready (OnReady) on the next frame, or ERROR if its file is missing.</summary>
    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        m_LastFileName = strFileName;
        m_LoadedFile = null;
        m_PositionMs = 0;
        m_FirstFrameShown = false;
        m_PlayWhenReady = false;
        m_ReadyFrame = -1;
        if (string.IsNullOrEmpty(strFileName))
        {
            m_State = MEDIAPLAYER_STATE.NOT_READY;
            return;
        }
        string path = strFileName;
        if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            path = new Uri(path).LocalPath;
        bool bundled = !Path.IsPathRooted(path);
        if (bundled)
            path = Path.Combine(Application.streamingAssetsPath, path);
        if (!File.Exists(path) && !bundled)
        {
            m_State = MEDIAPLAYER_STATE.ERROR;
            Debug.LogError("MediaPlayerCtrl: no video file at " + path);
            return;
        }
        m_LoadedFile = path;
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_ReadyFrame = Time.frameCount;
    }

    /// <summary>Plays from the current position (from the start after the end); before ready, plays once ready.</summary>
    public void Play()
    {
        switch (m_State)
        {
            case MEDIAPLAYER_STATE.NOT_READY:
                if (m_ReadyFrame >= 0)
                    m_PlayWhenReady = true;
                return;
            case MEDIAPLAYER_STATE.ERROR:
            case MEDIAPLAYER_STATE.PLAYING:
                return;
            case MEDIAPLAYER_STATE.END:
                m_PositionMs = 0;
                break;
        }
        m_State = MEDIAPLAYER_STATE.PLAYING;
        m_PlayFrame = Time.frameCount;
    }

    public void Pause()
    {
        if (m_State == MEDIAPLAYER_STATE.PLAYING)
            m_State = MEDIAPLAYER_STATE.PAUSED;
        m_PlayWhenReady = false;
    }

    /// <summary>Stops and goes back to the start.</summary>
    public void Stop()
    {
        m_PlayWhenReady = false;
        if (m_State == MEDIAPLAYER_STATE.PLAYING || m_State == MEDIAPLAYER_STATE.PAUSED || m_State == MEDIAPLAYER_STATE.END)
        {
            m_State = MEDIAPLAYER_STATE.STOPPED;
            m_PositionMs = 0;
        }
    }

    /// <summary>Moves the play position (clamped to the video); after the end it leaves the player paused there.</summary>
    public void SeekTo(int iSeek)
    {
        if (m_LoadedFile == null || m_State == MEDIAPLAYER_STATE.ERROR)
            return;
        m_PositionMs = Math.Min(Math.Max(iSeek, 0), DurationMs);
        if (m_State == MEDIAPLAYER_STATE.END && m_PositionMs < DurationMs)
            m_State = MEDIAPLAYER_STATE.PAUSED;
    }

    public void SetVolume(float fVolume)
    {
    }

    /// <summary>Forgets the loaded movie (m_strFileName is kept, so it is not loaded again by itself).</summary>
    public void UnLoad()
    {
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_LoadedFile = null;
        m_ReadyFrame = -1;
        m_PlayWhenReady = false;
        m_FirstFrameShown = false;
        m_PositionMs = 0;
    }

    /// <summary>Downloads the movie into persistentDataPath (named after the URL's last part), then loads it.</summary>
    public IEnumerator DownloadStreamingVideoAndLoad(string strURL)
    {
        string name = Path.GetFileName(new Uri(strURL).LocalPath);
        if (string.IsNullOrEmpty(name))
            name = "video.mp4";
        string path = Path.Combine(Application.persistentDataPath, name);
        WWW www = new WWW(strURL);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            m_State = MEDIAPLAYER_STATE.ERROR;
            Debug.LogError("MediaPlayerCtrl: download of " + strURL + " failed: " + www.error);
            yield break;
        }
        File.WriteAllBytes(path, www.bytes);
        Load("file://" + path);
    }
}
