using UnityEngine;

/// <summary>
/// Slides its own position so that the chosen child element sits where this object's origin
/// would be. An inverted element slides back to the origin, which closes it.
/// </summary>
public class SlidableUI : MonoBehaviour
{
    public float slideDuration = 0.5f;

    [HideInInspector]
    public SlidableUIElement activeElement;

    private Coroutine m_SlideRoutine;

    public void SlideTo(SlidableUIElement element)
    {
        activeElement = element;

        Vector3 startPosition = transform.localPosition;
        Vector3 targetPosition = GetPosition(element);

        if (m_SlideRoutine != null)
        {
            StopCoroutine(m_SlideRoutine);
        }

        m_SlideRoutine = UnityUtilities.StartTimedRoutine(this, slideDuration, (progress) =>
        {
            transform.localPosition = Vector3.Lerp(startPosition, targetPosition, UnityUtilities.CurveS.Evaluate(progress));

            if (progress == 1)
            {
                m_SlideRoutine = null;
            }
        });
    }

    /// <summary>
    /// The same as SlideTo, without the animation.
    /// </summary>
    public void SnapTo(SlidableUIElement element)
    {
        activeElement = element;

        if (m_SlideRoutine != null)
        {
            StopCoroutine(m_SlideRoutine);
            m_SlideRoutine = null;
        }

        transform.localPosition = GetPosition(element);
    }

    private Vector3 GetPosition(SlidableUIElement element)
    {
        if (element.inverted)
        {
            return Vector3.zero;
        }

        return -element.transform.localPosition;
    }
}
