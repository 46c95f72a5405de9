/// <summary>
/// none is first, so an unset SwipeDirection field reads as none.
/// </summary>
public enum SwipeDirection
{
    none,
    left,
    right,
    up,
    down
}
