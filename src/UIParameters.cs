using DG.Tweening;

/// <summary>
/// Shared tween timings and eases for the brick title (ASLBrickAnimation) and the UI items (UIItemAnimation).
/// </summary>
public static class UIParameters
{
    public static float durationIn = 0.5f;
    public static float durationOut = 0.4f;
    // Stagger between two bricks flying in
    public static float delay = 0.1f;

    public static Ease easeIn = Ease.InQuad;
    public static Ease easeOut = Ease.OutQuad;
    public static Ease easeFastOut = Ease.OutCubic;
    public static Ease easeRotatorIn = Ease.InOutSine;
    public static Ease easeUIPhase1 = Ease.Linear;
    public static Ease easeUIPhase2 = Ease.OutBack;
}
