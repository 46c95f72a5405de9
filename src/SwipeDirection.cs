/// <summary>
/// None is the enum's default value, so new HeadEventData starts with no direction.
/// </summary>
public enum SwipeDirection
{
    None, 
    Up, 
    Down, 
    Left, 
    Right
}
