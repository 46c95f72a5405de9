/*
 * Each Update casts a ray along the head transform and turns the hit object and its ancestors into
 * the hovered chain. It sends pointer exit and enter for objects that left or joined the chain,
 * advances the gaze gauge of the deepest hovered IGaze, then reads the mouse button as a touchpad.
 * One shared HeadEventData carries every event, and Click is the one place that starts a cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValroLin.Input
{
    /// <summary>
    /// Head gaze and touchpad input. Each frame the object the head points at, and its parents,
    /// get pointer enter and exit; the first IGaze among them fills its gauge (gazeTime 0..1) until
    /// its GazeTriggerTime, is clicked, then rests for its CooldownTime. A touchpad tap clicks at
    /// once; a swipe goes to the receivers registered for it.
    /// </summary>
    public class InputHandler : MonoSingletone<InputHandler>
    {
        /// <summary>
        /// Pixels the pointer must move along one axis for a release to count as a swipe.
        /// </summary>
        private const float SWIPE_THRESHOLD = 50f;

        /// <summary>
        /// Swipe listeners keyed by handler interface; only SendToReceivers reads it.
        /// </summary>
        private readonly Dictionary<Type, List<GameObject>> receivers = new Dictionary<Type, List<GameObject>>();
        /// <summary>
        /// Ordered from the hit object up to the root, so FindHandler returns the deepest match.
        /// </summary>
        private List<GameObject> hovered = new List<GameObject>();
        private HeadEventData eventData;
        private GameObject gazeObject;
        private float gazeTime;
        private float cooldown;
        private Vector3 touchStart;

        public void Register<T>(GameObject receiver) where T : IEventSystemHandler
        {
            if (!receivers.ContainsKey(typeof(T)))
            {
                receivers.Add(typeof(T), new List<GameObject>());
            }
            receivers[typeof(T)].Add(receiver);
        }

        void Update()
        {
            // One instance is reused for every event, so fields set earlier, such as swipeDelta,
            // stay on it.
            if (eventData == null)
            {
                eventData = new HeadEventData(EventSystem.current);
            }

            Transform head = MonoSingletone<HeadsetManager>.Instance.RotatingChild;
            RaycastHit hit;
            GameObject target = null;
            // A Physics raycast hits only 3D colliders; a miss leaves target null and empties the
            // chain.
            if (Physics.Raycast(new Ray(head.position, head.forward), out hit))
            {
                target = hit.transform.gameObject;
            }

            UpdateHover(target);
            UpdateGaze();
            UpdateTouchpad();
        }

        private void UpdateHover(GameObject target)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }

            eventData.pointerEnter = target;
            // Exits go out before enters; an object in both the old and new chain, such as a
            // shared parent, gets neither.
            foreach (GameObject go in hovered)
            {
                if (go != null && !chain.Contains(go))
                {
                    Send<IPointerExitHandler>(go, h => h.OnPointerExit(eventData));
                }
            }
            foreach (GameObject go in chain)
            {
                if (!hovered.Contains(go))
                {
                    Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(eventData));
                }
            }
            hovered = chain;
        }

        private void UpdateGaze()
        {
            GameObject go = FindHandler<IGaze>();
            if (go != gazeObject)
            {
                // Coming back to a target resumes from what is left of its gauge (a 0..1 fill).
                gazeObject = go;
                // Seconds are rebuilt from the stored fill: fill 0.5 with a 2 s trigger resumes at
                // 1 s.
                gazeTime = go != null ? Mathf.Max(0, go.GetComponent<IGaze>().CurrentGazeTime) * go.GetComponent<IGaze>().GazeTriggerTime : 0;
                cooldown = 0;
            }
            if (go == null)
            {
                return;
            }
            // While cooling down the gauge stays put and OnGaze is not sent.
            if (cooldown > 0)
            {
                cooldown -= Time.deltaTime;
                return;
            }

            IGaze gaze = go.GetComponent<IGaze>();
            gazeTime += Time.deltaTime;
            // The stored fill is not clamped, while the event's gazeTime is kept to 0..1.
            gaze.CurrentGazeTime = gazeTime / gaze.GazeTriggerTime;
            eventData.maxGazeTime = gaze.GazeTriggerTime;
            eventData.gazeTime = Mathf.Clamp01(gazeTime / gaze.GazeTriggerTime);
            gaze.OnGaze(eventData);

            // Click resets the gauge to zero and starts the cooldown.
            if (gazeTime >= gaze.GazeTriggerTime)
            {
                Click(go);
            }
        }

        private void UpdateTouchpad()
        {
            // The touchpad is read as mouse button 0; the press position is kept until release.
            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                touchStart = UnityEngine.Input.mousePosition;
            }
            if (!UnityEngine.Input.GetMouseButtonUp(0))
            {
                return;
            }

            float dx = UnityEngine.Input.mousePosition.x - touchStart.x;
            float dy = UnityEngine.Input.mousePosition.y - touchStart.y;
            // Both axes under 50 pixels is a tap: dx 30, dy -10 taps; dx 80, dy 20 swipes right.
            if (Mathf.Abs(dx) < SWIPE_THRESHOLD && Mathf.Abs(dy) < SWIPE_THRESHOLD)
            {
                // A tap clicks the deepest hovered click handler, and through Click also empties
                // and cools the current gaze target.
                GameObject go = FindHandler<IPointerClickHandler>();
                if (go != null)
                {
                    Click(go);
                }
                return;
            }

            // Equal movement on both axes counts as horizontal.
            bool horizontal = Mathf.Abs(dx) >= Mathf.Abs(dy);
            eventData.swipeDelta = new Vector2(dx, dy);
            eventData.SwipeThreshold = SWIPE_THRESHOLD;
            eventData.swipeDirection = horizontal ? (dx < 0 ? SwipeDirection.left : SwipeDirection.right)
                                                  : (dy < 0 ? SwipeDirection.down : SwipeDirection.up);
            // Every swipe reaches the discrete receivers, then only the receivers for its axis;
            // gaze plays no part.
            SendToReceivers<ISwipeDiscrete>(h => h.OnSwipeDiscrete(eventData));
            if (horizontal)
            {
                SendToReceivers<ISwipeHorizontal>(h => h.OnSwipeHorizontal(eventData));
            }
            else
            {
                SendToReceivers<ISwipeVertical>(h => h.OnSwipeVertical(eventData));
            }
        }

        /// <summary>
        /// Clicks and starts the gaze target's cooldown; its gauge starts again from empty.
        /// </summary>
        private void Click(GameObject go)
        {
            eventData.clickedObject = go;
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(eventData));
            gazeTime = 0;
            cooldown = 0;
            if (gazeObject != null)
            {
                gazeObject.GetComponent<IGaze>().CurrentGazeTime = 0;
                // The cooldown comes from the gaze target, which need not be the clicked object.
                cooldown = gazeObject.GetComponent<IGaze>().CooldownTime;
            }
        }

        private GameObject FindHandler<T>()
        {
            foreach (GameObject go in hovered)
            {
                if (go != null && go.GetComponent<T>() != null)
                {
                    return go;
                }
            }
            return null;
        }

        private void SendToReceivers<T>(Action<T> action) where T : IEventSystemHandler
        {
            List<GameObject> list;
            // A type never registered sends nothing; an object registered twice is sent twice.
            if (receivers.TryGetValue(typeof(T), out list))
            {
                foreach (GameObject go in list)
                {
                    if (go != null)
                    {
                        Send(go, action);
                    }
                }
            }
        }

        private void Send<T>(GameObject go, Action<T> action) where T : IEventSystemHandler
        {
            // ExecuteEvents runs the handlers on this object only, not on its parents.
            ExecuteEvents.Execute<T>(go, eventData, (h, d) => action(h));
        }
    }
}
