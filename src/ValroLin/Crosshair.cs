/*
 * A singleton crosshair that follows the head's view and fades in and out. Each frame it eases
 * toward a point CROSSHAIR_DISTANCE ahead of the headset's rotating child and faces the same way.
 * It also eases the reticle shader's inner and outer diameters toward targets picked by SetState,
 * and fades the material alpha toward goalAlpha. SetState also chooses the texture and resets the
 * fade. SetHidden lets the dot fade out once it has stayed a dot for over DOT_TRANSITION_TIME.
 * SetTooltipText starts a message that grows by one dot every 0.3 s.
 */
using UnityEngine;
using UnityEngine.UI;
using ValroLin;

namespace ValroLin
{
	public class Crosshair : MonoSingletone<Crosshair>
	{
		private const float DOT_TRANSITION_TIME = 1f;
		private const string INNER_DIAMETER = "_InnerDiameter";
		private const string OUTER_DIAMETER = "_OuterDiameter";

		public enum CrosshairState
		{
			Dot,
			ReticalLarge,
			Animated
		}

		public CrosshairState currentState;
		public Renderer crosshairRenderer;
		public Texture2D normalTex;
		public Texture2D animatedTex;
		public Text message;

		bool shouldHide;

		private Vector3 targetScale;
		private GameObject mesh;
		private bool isAnimating;
		private Transform rotatingChildTransform;
		private float timeChangedToDot;
		private CardboardReticle reticle;

		public float innerDiameter;
		/// <summary>
		/// Diameter targets written only by SetState for Dot and ReticalLarge; Update eases
		/// innerDiameter and outerDiameter toward them.
		/// </summary>
		private float targetInner;
		private float targetOutter;

		public float dotInner;

		private readonly float CROSSHAIR_DISTANCE = 4.96f;
		private readonly float Y_UPPER_LIMIT = -1f;

		/// <summary>
		/// Alpha the material fades toward; SetState resets it to 1, and Update lowers it to 0 only
		/// while hidden.
		/// </summary>
		private float goalAlpha = 1f;

		private float timeOfToolTipSet;

		public float outerDiameter = 1f;
		public float dotOuter = 1f;
		public float circleInner = 1.5f;
		public float circleOutter = 2f;

		protected Material material
		{
			get
			{
				return crosshairRenderer.material;
			}
		}

		protected bool IsAnimating
		{
			get
			{
				return isAnimating;
			}
			set
			{
				isAnimating = value;
			}
		}

		protected void ResetTexture()
		{
		}

		void Awake()
		{
			timeChangedToDot = Time.time;
			timeOfToolTipSet = Time.time;
			// Update writes the diameters through this child reticle's material, so a
			// CardboardReticle must exist among the children.
			reticle = GetComponentInChildren<CardboardReticle>();
		}

		void Start()
		{
			mesh = gameObject;
			// Place under cursor
			transform.parent = GameObject.FindGameObjectWithTag("Crosshair").transform;
			// Move out a bit
			transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
			transform.rotation = Quaternion.Euler(Vector3.zero);
			rotatingChildTransform = HeadsetManager.Instance.RotatingChild;

			// Going through SetState sets the start texture and diameter targets and starts the
			// hide timer.
			SetState( CrosshairState.Dot );
			shouldHide = false;
		}

		// Update is called once per frame
		void Update()
		{
			UpdateToolTip();

			// With t = Time.deltaTime * 5, about 8% of the remaining gap closes per frame at 60
			// fps, so the diameters approach the targets without ever jumping to them.
			innerDiameter = Mathf.Lerp( innerDiameter, targetInner, Time.deltaTime * 5 );
			outerDiameter = Mathf.Lerp( outerDiameter, targetOutter, Time.deltaTime * 5 );

			reticle.materialComp.SetFloat( INNER_DIAMETER, innerDiameter );
			reticle.materialComp.SetFloat( OUTER_DIAMETER, outerDiameter );

			var headSetForward = rotatingChildTransform.position + rotatingChildTransform.forward * CROSSHAIR_DISTANCE;
			var diff = headSetForward - transform.position;

			// At 60 fps this covers about 17% of the gap each frame, so the crosshair trails quick
			// head turns and settles behind them.
			transform.position += diff * 10 * Time.deltaTime;

			transform.forward = rotatingChildTransform.forward;

			if ( ( shouldHide && currentState == CrosshairState.Dot && Time.time - timeChangedToDot > DOT_TRANSITION_TIME ) )
				goalAlpha = 0;

			var rot = HeadsetManager.Instance.RotatingChild.rotation.eulerAngles.x;
			// Unity reports euler x in 0–360, so only a downward pitch between 25 and 90 degrees
			// brings a hidden crosshair back to full alpha.
			if (shouldHide && rot > 25 && rot < 90)
				goalAlpha = 1;
			else if (!shouldHide)
				goalAlpha = 1;
			
			// Renderer.material is this renderer's own material instance, so only this crosshair
			// fades; RGB is always forced to white.
			material.color = new Color(1, 1, 1, Mathf.Lerp(material.color.a, goalAlpha, Time.deltaTime * 5));
		}

		void UpdateToolTip()
		{
			// Runs only while the text is non-empty, so SetTooltipText with an empty string stops
			// the growing dots.
			if (message.text.Length > 0 && Time.time - timeOfToolTipSet > .3f)
			{
				timeOfToolTipSet = Time.time;
				message.text += ".";
				// Starting from "Loading" (7 characters), the dots build to 11 characters; the
				// next dot makes 12 and resets the text, so it cycles through zero to four dots.
				if (message.text.Length > 11)
				{
					message.text = "Loading";
				}
			}
		}

		public void SetState(CrosshairState state)
		{
			goalAlpha = 1;
			currentState = state;
			if (currentState == CrosshairState.Dot)
			{
				targetInner = dotInner;
				targetOutter = dotOuter;
				material.SetTexture("_MainTex", normalTex);
				// Restarts the DOT_TRANSITION_TIME wait before a hidden dot may fade out.
				timeChangedToDot = Time.time;
			}
			else if (currentState == CrosshairState.Animated)
			{
				// Animated swaps only the texture and keeps whatever diameter targets the previous
				// state set.
				material.SetTexture("_MainTex", animatedTex);
			}
			else if (currentState == CrosshairState.ReticalLarge)
			{
				targetInner = circleInner;
				targetOutter = circleOutter;
				material.SetTexture("_MainTex", normalTex);
			}
		}
		public void SetTooltipText(string tooltipText)
		{
			timeOfToolTipSet = Time.time;
			message.text = tooltipText;
		}

		public void SetHidden(bool hidden)
		{
			Debug.logger.Log("Hidden: " + hidden);
			shouldHide = hidden;
		}
	}
}
