/*
 * PointerEventData subtype that adds nothing to its base constructor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class GearEventData : PointerEventData
{

    public GearEventData(EventSystem eventSystem) : base(eventSystem)
    {
    }

}
