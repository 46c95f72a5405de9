/// <summary>
/// none is the enum's default value, so new HeadEventData starts with no direction.
/// </summary>
public enum SwipeDirection
{
    none,
    left,
    right,
    up,
    down
}
