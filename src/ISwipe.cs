using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Interface to derive from when wanting also to receive swipes.
/// </summary>
public interface ISwipeHorizontal : IEventSystemHandler
{
    void OnSwipeHorizontal(HeadEventData eventData);
}

/// <summary>
/// Interface to derive from when wanting also to receive swipes.
/// </summary>
public interface ISwipeVertical : IEventSystemHandler
{
    void OnSwipeVertical(HeadEventData eventData);
}

/// <summary>
/// Interface to derive from when wanting also to receive swipes.
/// </summary>
public interface ISwipeDiscrete : IEventSystemHandler
{
    void OnSwipeDiscrete(HeadEventData eventData);
}
