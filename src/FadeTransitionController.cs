using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers the whole screen with a colour while scenes change. The image is switched off while
/// the screen is clear, so it does not catch touches.
/// </summary>
public class FadeTransitionController : MonoBehaviour
{
    public static FadeTransitionController Instance;

    public Image fadeImage;
    public Color fadeColor = Color.white;

    private Coroutine m_FadeRoutine;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Fades the screen to the fade colour, then calls onComplete.
    /// </summary>
    public void FadeIn(Action onComplete)
    {
        Fade(fadeColor, 1f, onComplete);
    }

    /// <summary>
    /// Fades the screen to black, then calls onComplete.
    /// </summary>
    public void FadeInBlack(Action onComplete)
    {
        Fade(Color.black, 1f, onComplete);
    }

    /// <summary>
    /// Fades the cover away, then calls onComplete.
    /// </summary>
    public void FadeOut(Action onComplete)
    {
        Fade(fadeImage.color, 0f, onComplete);
    }

    private void Fade(Color color, float alpha, Action onComplete)
    {
        // The hue is set at once and only the alpha is animated from where it is now.
        Color startColor = new Color(color.r, color.g, color.b, fadeImage.color.a);
        Color endColor = new Color(color.r, color.g, color.b, alpha);

        if (m_FadeRoutine != null)
        {
            StopCoroutine(m_FadeRoutine);
        }

        fadeImage.enabled = true;

        m_FadeRoutine = UnityUtilities.StartTimedRoutine(this, UnityUtilities.TransitionFadeDuration, (progress) =>
        {
            fadeImage.color = Color.Lerp(startColor, endColor, progress);

            if (progress == 1)
            {
                fadeImage.enabled = alpha > 0;
                m_FadeRoutine = null;

                onComplete();
            }
        });
    }
}
