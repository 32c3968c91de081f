using UnityEngine;

/// <summary>
/// A panel inside a SlidableUI. When inverted, sliding to it slides it away again instead.
/// </summary>
public class SlidableUIElement : MonoBehaviour
{
    public bool inverted;
}
