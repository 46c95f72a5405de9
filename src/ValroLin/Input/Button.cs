/*
 * A Unity UI button that responds to pointer enter, exit and click, and to gaze events, and shows
 * gaze progress as a fill on the target chosen by fillType. Entering stops any running coroutine,
 * enlarges the crosshair and reports focus. Exiting starts Deplete, which drains CurrentGazeTime
 * back to zero, and shrinks the crosshair to a dot. OnGaze pushes the event's gaze time into the
 * fill, and a click resets the fill before calling ClickHandler.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroLin.Input
{
	public class Button : UIElement, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler, IGaze
	{
		/// <summary>
		/// Selects the target that SetGazeTime writes to; Unity means fuseImage.
		/// </summary>
		public enum FillType { Renderer, Material, UIRect, UICircle, None, Unity }

		public float cooldownTime;

		public Renderer fillRenderer;
		public Material fillMaterial;
		public UIPrimitives.UIRect fillUIRect;
		public UIPrimitives.UICircle fillUICircle;
		public FillType fillType;
		[SerializeField]
		public Image fuseImage;

		Animator itemAnimator;

		public float gazeTriggerTime = 1.0f;
		public string fillShaderFloatName = "_Selected";
		protected float gazeDepleteSpeed = 3.0f;

		private bool isFocused;
		private Crosshair crosshair;

		public float CurrentGazeTime { get; set; }

		// delegate for what to do when clicked
		public Action ClickHandler { get; set; }

		// delegates for when item enters and exits focus
		public Action<bool> FocusHandler { get; set; }

		/// <summary>
		/// Called with each value passed to SetGazeTime, after the fill has been updated.
		/// </summary>
		public Action<float> UpdateTimeHandler { get; set; }

		public float GazeTriggerTime
		{
			get
			{
				return gazeTriggerTime;
			}
			set
			{
				gazeTriggerTime = value;
			}
		}

		public float CooldownTime
		{
			get
			{
				return cooldownTime;
			}
			set
			{
				cooldownTime = value;
			}
		}

		protected void Awake()
		{
			// This default is replaced if FocusHandler is assigned later, and the animator then
			// stops tracking focus unless the new handler calls SetFocused.
			FocusHandler = SetFocused;
			itemAnimator = GetComponent<Animator>();
		}

		protected void Start()
		{
			crosshair = Crosshair.Instance;

			// The Unity case in SetGazeTime writes fuseImage without a null check, so without an
			// image the fill falls back to None.
			if (fillType == FillType.Unity && fuseImage == null)
			{
				fillType = FillType.None;
			}

			SetGazeTime(0f);
		}

		protected void Update()
		{
		}

		protected void SetFocused(bool isFocused)
		{
			this.isFocused = isFocused;

			if (itemAnimator != null)
			{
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
						// Renderer.material gives this renderer its own material instance, whereas
						// the Material case writes whichever material is assigned, which may be
						// shared.
						fillRenderer.material.SetFloat(fillShaderFloatName, t);
					}
					break;
				case FillType.Material:
					if (fillMaterial != null)
					{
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
						// t is treated as a fraction of a full turn, so 0.5 gives 180 degrees; the
						// int cast truncates, so 0.999 gives 359.
						fillUICircle.angle = (int)(t * 360.0f);
						fillUICircle.UpdateGeometry_Public();
					}
					break;
				case FillType.None:
					break;
				case FillType.Unity:
					fuseImage.fillAmount = t;
					break;
				default:
					Debug.Log("No fill type found");
					break;
			}

			if (UpdateTimeHandler != null)
			{
				UpdateTimeHandler(t);
			}
		}

		protected IEnumerator Deplete()
		{
			// If CurrentGazeTime is already 0, the loop is skipped and only the final yield runs.
			while (CurrentGazeTime > 0.0f)
			{
				// Drains CurrentGazeTime down to 0 and shows it. At speed 3 and 60 fps, each frame
				// removes about 0.05, so a full 1.0 empties in about a third of a second.
				CurrentGazeTime = Mathf.Max(0f, CurrentGazeTime - gazeDepleteSpeed * Time.deltaTime);
				SetGazeTime(CurrentGazeTime);
				yield return null;
			}
			yield return null;
		}

		private void SetCrosshairState(Crosshair.CrosshairState state)
		{
			if (crosshair != null)
			{
				crosshair.SetState(state);
			}
		}

		#region UI Events

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
		{
			// This halts a running Deplete so re-entering stops the drain, and it also stops every
			// other coroutine on this component.
			StopAllCoroutines();
			SetCrosshairState(Crosshair.CrosshairState.ReticalLarge);

			if (FocusHandler != null)
			{
				FocusHandler(true);
			}
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
		{
			StartCoroutine(Deplete());
			SetCrosshairState(Crosshair.CrosshairState.Dot);

			if (FocusHandler != null)
			{
				FocusHandler(false);
			}
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			SetGazeTime(0f);

			if (ClickHandler != null)
			{
				ClickHandler();
			}
		}

		void IGaze.OnGaze(HeadEventData eventData)
		{
			// The gaze time goes to the fill unscaled; GazeTriggerTime is not applied here.
			SetGazeTime(eventData.gazeTime);
		}

		#endregion
	}
}
