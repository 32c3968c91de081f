using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small UI animations. Each runs as a coroutine on the host given and calls onComplete, if any,
/// when it ends.
/// </summary>
public static class UIUtilities
{
    public static Coroutine AnimateScale(MonoBehaviour host, RectTransform target, Vector3 from, Vector3 to, float duration, Action onComplete)
    {
        return AnimateScale(host, target, from, to, duration, AnimationCurve.Linear(0f, 0f, 1f, 1f), onComplete);
    }

    /// <summary>
    /// The curve may overshoot, so the scale can pass beyond to before it settles.
    /// </summary>
    public static Coroutine AnimateScale(MonoBehaviour host, RectTransform target, Vector3 from, Vector3 to, float duration, AnimationCurve curve, Action onComplete)
    {
        return UnityUtilities.StartTimedRoutine(host, duration, (progress) =>
        {
            target.localScale = Vector3.LerpUnclamped(from, to, curve.Evaluate(progress));

            if (progress == 1 && onComplete != null)
            {
                onComplete();
            }
        });
    }

    public static Coroutine AnimateColor(MonoBehaviour host, Graphic target, Color from, Color to, float duration, Action onComplete)
    {
        return UnityUtilities.StartTimedRoutine(host, duration, (progress) =>
        {
            target.color = Color.Lerp(from, to, progress);

            if (progress == 1 && onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Moves the pivot without moving the rect on screen, so only later rotations and scaling
    /// feel the change.
    /// </summary>
    public static void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = pivot - rectTransform.pivot;

        rectTransform.pivot = pivot;
        rectTransform.localPosition += new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y, 0f);
    }
}
