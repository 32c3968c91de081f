using UnityEngine;

/// <summary>
/// The bar at the top of the home screen. It opens downward into the personal menu and closes
/// back to a bar.
/// </summary>
public class TopBarAnimator : MonoBehaviour
{
    public static TopBarAnimator Instance;

    public float closedHeight = 200f;
    public float openHeight = 1080f;
    public float duration = 0.5f;

    private Coroutine m_HeightRoutine;

    void Awake()
    {
        Instance = this;
    }

    public void Open()
    {
        AnimateHeight(openHeight);
    }

    public void Close()
    {
        AnimateHeight(closedHeight);
    }

    /// <summary>
    /// Scales the bar away when a room is entered, together with the rest of the home screen UI.
    /// </summary>
    public void Hide()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        UIUtilities.AnimateScale(this, rectTransform, rectTransform.localScale, Vector3.zero, UnityUtilities.TransitionFadeDuration / 2, null);
    }

    private void AnimateHeight(float height)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        float startHeight = rectTransform.sizeDelta.y;

        if (m_HeightRoutine != null)
        {
            StopCoroutine(m_HeightRoutine);
        }

        m_HeightRoutine = UnityUtilities.StartTimedRoutine(this, duration, (progress) =>
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, Mathf.Lerp(startHeight, height, UnityUtilities.CurveS.Evaluate(progress)));

            if (progress == 1)
            {
                m_HeightRoutine = null;
            }
        });
    }
}
