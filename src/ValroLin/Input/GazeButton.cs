/*
 * Turns a UI Button into a gaze target whose fill shows dwell time through one target chosen by
 * fillType. OnGaze hands the gaze time to SetGazeTime, which draws it and reports it to
 * UpdateTimeHandler. Pointer enter cancels draining, may enlarge the crosshair and reports focus.
 * Exit and click start Deplete to drain CurrentGazeTime to zero and return the crosshair to a dot.
 * Start caches Crosshair.Instance once, and if it is null then, crosshair changes are skipped.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIPrimitives;

namespace ValroLin.Input
{
    public class GazeButton : UnityEngine.UI.Button, IGaze
    {

        /// <summary>
        /// Only the field matching fillType is used; the rest can stay empty.
        /// </summary>
        public Renderer fillRenderer;
        public Material fillMaterial;
        public Image fillImage;
        public UIRect fillUIRect;
        public UICircle fillUICircle;
        public FillType fillType;
        private Animator itemAnimator;
        public bool shouldEnglargeReticle = true;

        private bool isFocused;
        public bool IsFocused
        {
            get { return isFocused; }
        }
        /// <summary>
        /// FocusHandler is set to SetFocused in Awake, so replacing it stops the animator from
        /// following focus.
        /// </summary>
        public Action<GazeButton> ClickHandler { get; set; }
        public Action<bool> FocusHandler { get; set; }
        public Action<float> UpdateTimeHandler { get; set; }

        public float gazeTriggerTime = 1f;
        public float GazeTriggerTime
        {
            get { return gazeTriggerTime; }
            set { gazeTriggerTime = value; }
        }
        public float cooldownTime = .5f;
        public float CooldownTime
        {
            get { return cooldownTime; }
            set { cooldownTime = value; }
        }
        public float CurrentGazeTime { get; set; }
        public string fillShaderFloatName = "_Selected";

        /// <summary>
        /// Units drained per second: at 3, a full fill of 1 empties in about a third of a second.
        /// </summary>
        protected float gazeDepleteSpeed = 3f;

        Crosshair crosshair;

        /// <summary>
        /// SetGazeTime only redraws and reports; CurrentGazeTime is left unchanged here.
        /// </summary>
        void IGaze.OnGaze(HeadEventData eventData)
        {
            if (!interactable) 
                return;

            SetGazeTime(eventData.gazeTime);
        }
    
        public enum FillType
        {
            Renderer,
            Material,
            UIRect,
            UICircle,
            None,
            Unity
        }
    
        protected void Awake()
        {
            FocusHandler = SetFocused;
            itemAnimator = GetComponent<Animator>();
        }

        protected void Start()
        {
            crosshair = Crosshair.Instance;
            // The Unity case does not check fillImage for null, so it is switched to None when no
            // image is assigned.
            if (fillType == FillType.Unity && fillImage == null)
                fillType = FillType.None;

            SetGazeTime(0);
        }

        protected void Update()
        {

        }

        protected void SetFocused(bool isFocused)
        {
            this.isFocused = isFocused;
            if (itemAnimator != null)
            {
                // Both parameters are set so the animator gets an explicit true for one state and
                // false for the other.
                itemAnimator.SetBool("selected", isFocused);
                itemAnimator.SetBool("unselected", !isFocused);
            }
        }

        protected void SetGazeTime(float t)
        {
            switch (fillType)
            {
                case FillType.Renderer:
                    if (fillRenderer != null)
                    {
                        fillRenderer.material.SetFloat(fillShaderFloatName, t);
                    }
                    break;
                case FillType.Material:
                    if (fillMaterial != null)
                    {
                        // This writes to the assigned material asset itself, so every renderer
                        // sharing it shows the same fill.
                        fillMaterial.SetFloat(fillShaderFloatName, t);
                    }
                    break;
                case FillType.UIRect:
                    if (fillUIRect != null)
                    {
                        fillUIRect.fillPercentX = t;
                        fillUIRect.UpdateGeometry_Public();
                    }
                    break;
                case FillType.UICircle:
                    if (fillUICircle != null)
                    {
                        // Fill fraction becomes whole degrees, truncated: t = 0.5 gives 180, t =
                        // 0.999 gives 359.
                        fillUICircle.angle = (int)(t * 360f);
                        fillUICircle.UpdateGeometry_Public();
                    }
                    break;
                case FillType.None:
                    break;
                case FillType.Unity:
                    fillImage.fillAmount = t;
                    break;
                default:
                    Debug.Log("No fill type found");
                    break;
            }
      
            // Called for every value drawn, including each step of Deplete.
            if (UpdateTimeHandler != null)
                UpdateTimeHandler(t);
        }

        /// <summary>
        /// Lowers CurrentGazeTime each frame until it reaches zero. The last value passed on stops
        /// at zero, e.g. 0.01 - 3 * 0.016 gives 0, not -0.038.
        /// </summary>
        protected IEnumerator Deplete()
        {

            // From 1 at 60 fps (deltaTime about 0.0167), each frame drops about 0.05, so it
            // reaches 0 in about 20 frames.
            while (CurrentGazeTime > 0)
            {
                CurrentGazeTime = Mathf.Max(0f, CurrentGazeTime - gazeDepleteSpeed * Time.deltaTime);
                SetGazeTime(CurrentGazeTime);
                yield return null;
            }
            yield return null;
            CurrentGazeTime = 0;
        }

        void SetCrosshairState(Crosshair.CrosshairState state)
        {
            if (crosshair != null)
                crosshair.SetState(state);
        }

        public void CLICKED()
        {
            Debug.Log("CLICKED");
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);

            if (!interactable) 
                return;

            // Cancels a running Deplete, so the fill stays at its last drained value until the
            // next gaze update.
            StopAllCoroutines();

            if (shouldEnglargeReticle)
                SetCrosshairState(Crosshair.CrosshairState.ReticalLarge);

            if (FocusHandler != null)
                FocusHandler(true);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (!interactable) 
                return;

            StartCoroutine(Deplete());
            SetCrosshairState(Crosshair.CrosshairState.Dot);

            if (FocusHandler != null)
                FocusHandler(false);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable) 
                return;

            // With the default cooldownTime of 0.5, a click does not call Select; Select hands the
            // button to the EventSystem, which calls OnSelect below.
            if (cooldownTime <= 0)
                Select();
      
            if (FocusHandler != null)
                FocusHandler(false);

            // The fill is cleared at once, but Deplete still runs from CurrentGazeTime and redraws
            // the fill from that value on each frame it runs.
            StartCoroutine(Deplete());
            SetCrosshairState(Crosshair.CrosshairState.Dot);
            SetGazeTime(0);

            // ClickHandler receives this button, so one handler can serve several buttons.
            if (ClickHandler != null)
                ClickHandler(this);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            Debug.Log("OnDeselect");
            base.OnDeselect(eventData);
            interactable = true; //Try to avoid deselecting
            if (FocusHandler != null)
                FocusHandler(false);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            Debug.Log("OnSelect");
            base.OnSelect(eventData);
            // While this is false, every gaze and pointer handler here returns early until
            // OnDeselect sets it back.
            interactable = false; //Gaze buttons should not be selectable
        }
    }

}
