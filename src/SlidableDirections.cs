/// <summary>
/// Enumerates four slide directions plus a NEUTRAL value.
/// </summary>
public enum SlidableDirections
{
    LEFT,
    RIGHT,
    UP,
    DOWN,
    NEUTRAL
}
