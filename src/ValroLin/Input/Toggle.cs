/*
 * Button subclass that flips isToggled on click and writes it to fillRenderer's _Toggled shader
 * float as 1 or 0. Gaze and pointer enter and exit drive the inherited fill and draining.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroLin.Input
{
    public class Toggle : Button, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler, IGaze
    {
        public bool isToggled = false;
        /// <summary>
        /// Gazing back in cancels a running Deplete, and leaving starts it again.
        /// </summary>
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            StopAllCoroutines();
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            StartCoroutine(Deplete());
        }

        void IGaze.OnGaze(HeadEventData eventData)
        {
            SetGazeTime(eventData.gazeTime);
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            SetGazeTime(0);
            // Without fillRenderer, a click neither flips isToggled nor changes the shader, but
            // ClickHandler still runs.
            if (fillRenderer != null)
            {

                isToggled = !isToggled;
                fillRenderer.material.SetFloat("_Toggled", isToggled ? 1f : 0f);
            }
            if (ClickHandler != null)
                ClickHandler();
        }
    }
}
