using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shared helpers: delayed and timed coroutines, easing curves, the room being played and the
/// app configuration.
/// </summary>
public static class UnityUtilities
{
    /// <summary>
    /// Seconds a full-screen fade takes.
    /// </summary>
    public const float TransitionFadeDuration = 1f;

    /// <summary>
    /// Height of the UI in canvas units.
    /// </summary>
    public const float ScreenHeight = 1080f;

    /// <summary>
    /// The room being played. It is set when a room is entered and outlives the home screen.
    /// </summary>
    public static HomeScreenRoom CurrentRoomSettings;

    public static LEGO.ApplicationConfiguration LegoAppConfig;

    // Every curve is read over the time 0 to 1, starts at 0 and ends at exactly 1.
    public static readonly AnimationCurve CurveS = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    // Overshoots once, then settles.
    public static readonly AnimationCurve CurveBouncy = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 3f),
        new Keyframe(0.6f, 1.1f, 0f, 0f),
        new Keyframe(1f, 1f, 0f, 0f));

    // Overshoots further and swings back and forth before it settles.
    public static readonly AnimationCurve CurveSuperBouncy = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 5f),
        new Keyframe(0.4f, 1.2f, 0f, 0f),
        new Keyframe(0.65f, 0.92f, 0f, 0f),
        new Keyframe(0.85f, 1.03f, 0f, 0f),
        new Keyframe(1f, 1f, 0f, 0f));

    // Pulls back first, then speeds away.
    public static readonly AnimationCurve CurveSuperBouncyOut = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 0f),
        new Keyframe(0.3f, -0.2f, 0f, 0f),
        new Keyframe(1f, 1f, 3f, 0f));

    public static readonly AnimationCurve animCurveSuperBouncyIn = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 0f),
        new Keyframe(0.25f, -0.25f, 0f, 0f),
        new Keyframe(1f, 1f, 2.5f, 0f));

    private static CaptureAndSave m_CaptureAndSave;

    /// <summary>
    /// The gallery plugin's component, found in the scene or made on first use.
    /// </summary>
    public static CaptureAndSave CaptureAndSaveInstance
    {
        get
        {
            if (m_CaptureAndSave == null)
            {
                m_CaptureAndSave = UnityEngine.Object.FindObjectOfType<CaptureAndSave>();
            }

            if (m_CaptureAndSave == null)
            {
                m_CaptureAndSave = new GameObject("CaptureAndSave").AddComponent<CaptureAndSave>();
            }

            return m_CaptureAndSave;
        }
    }

    /// <summary>
    /// Runs action once after delay seconds, in a coroutine on host.
    /// </summary>
    public static Coroutine ExecuteAfterDelay(this MonoBehaviour host, float delay, Action action)
    {
        return host.StartCoroutine(DelayRoutine(delay, action));
    }

    private static IEnumerator DelayRoutine(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);

        action();
    }

    /// <summary>
    /// Calls onProgress once a frame, in a coroutine on host, with a progress rising from 0 to 1
    /// over duration seconds. The last call passes exactly 1, once.
    /// </summary>
    public static Coroutine StartTimedRoutine(this MonoBehaviour host, float duration, Action<float> onProgress)
    {
        return host.StartCoroutine(TimedRoutine(duration, onProgress));
    }

    private static IEnumerator TimedRoutine(float duration, Action<float> onProgress)
    {
        float time = 0f;

        while (time < duration)
        {
            onProgress(time / duration);

            yield return null;

            time += Time.deltaTime;
        }

        onProgress(1f);
    }

    /// <summary>
    /// Parses a server timestamp such as "2017-09-28T14:05:00". A missing one gives DateTime.MinValue.
    /// </summary>
    public static DateTime ParseTime(string time)
    {
        if (string.IsNullOrEmpty(time))
        {
            return DateTime.MinValue;
        }

        return DateTime.ParseExact(time, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
    }

    public static Sprite CreateSpriteFromTex2D(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Returns count shades of color, from the color itself toward black.
    /// </summary>
    public static Color[] GetColorShades(Color color, int count)
    {
        Color[] shades = new Color[count];

        for (int i = 0; i < count; i++)
        {
            Color shade = Color.Lerp(color, Color.black, (float)i / count);
            shade.a = color.a;
            shades[i] = shade;
        }

        return shades;
    }
}
