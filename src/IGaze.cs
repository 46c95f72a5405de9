/*
 * Declares an event-system handler interface for gaze events that carries gaze and cooldown timing
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public interface IGaze : IEventSystemHandler
{
    float GazeTriggerTime { get; set; }
    float CurrentGazeTime { get; set; }
    float CooldownTime { get; set; }
    void OnGaze(HeadEventData eventData);
}
