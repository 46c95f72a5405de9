/*
 * Coordinates the desk's colour, canvas and scaling components found on this object and its
 * children. Each frame it publishes the desk's height in a static field. While Desk_Transform
 * reports the desk as shrunk, it expands the desk once the headset's forward direction comes
 * within 40 degrees of straight down. Shrink and Expand toggle the home and back colliders and the
 * shrink button, forward to Desk_Transform and raise static events. Init must supply the
 * reflection cubemap before Start fills its six faces.
 */
using System;
using UIPrimitives;
using UnityEngine;
using UnityEngine.UI;
using ValroLin.Input;
using ValroLin.Utility;

namespace ValroLin.UI
{
    public class Desk : MonoBehaviour
    {
	    /// <summary>
	    /// STATE_EXPANDED has no initializer, so it is 0, the value currentState starts with;
	    /// IsAnimating is true only for states 1 and 3.
	    /// </summary>
	    protected readonly int STATE_EXPANDING = 1;
		protected readonly int STATE_EXPANDED;
		protected readonly int STATE_SHRUNK = 2;
		protected readonly int STATE_SHRINKING = 3;
		
	    /// <summary>
	    /// A zero scale hides the whole button holder; the other two stretch it vertically for the
	    /// visible button layouts.
	    /// </summary>
	    protected readonly Vector3 BUTTON_HOLDER_NONE_SCALE = Vector3.zero;
        protected readonly Vector3 BUTTON_HOLDER_BACK_SCALE = new Vector3( 1f, 0.86f, 1f );
        protected readonly Vector3 BUTTON_HOLDER_HOME_SCALE = new Vector3( 1f, 1.2f, 1f );

        protected readonly float DESK_EXPAND_ANGLE = 40f;

		protected int currentState = 0;
        
        [Header("Reflection")]
        public Texture2D skyboxXPositive;
        public Texture2D skyboxXNegative;
        public Texture2D skyboxYPositive;
        public Texture2D skyboxYNegative;
        public Texture2D skyboxZPositive;
        public Texture2D skyboxZNegative;

        [Header("Buttons")]
        [SerializeField]
        protected Transform buttonHolderTransform;
        [SerializeField]
        protected ValroLin.Input.Button homeButton;
        [SerializeField]
        protected ValroLin.Input.Button backButton;
        [SerializeField]
        protected ValroLin.Input.Button shrinkButton;

	    [Header("Other")]
	    public GameObject navigationScrollLeft;
	    public GameObject navigationScrollRight;

		/// <summary>
		/// Static, so other code can read the desk height without a reference. It is written in
		/// Awake and in every Update.
		/// </summary>
		public static float currentYPosition;

	    protected UITransformAnimator myUITransformAnimator;

	    protected Transform desk;
	    protected Desk_Color deskColor;
	    protected Desk_Canvas deskCanvas;
	    protected Desk_Transform deskTransform;
	    protected HeadsetManager headsetManager;
	    protected Cubemap reflectionCubemap;
	    
	    /// <summary>
	    /// These events are static, so every subscriber hears the shrink and expand of any Desk
	    /// instance.
	    /// </summary>
	    public static Action OnDeskShrink;
	    public static Action OnDeskExpand;

        protected void Awake()
        {
            // Looks only for a direct child named Desk; SetDeskPosition reads its position from
            // Awake onward.
            desk = transform.FindChild("Desk");
            deskColor = GetComponent<Desk_Color>();
            deskCanvas = GetComponentInChildren<Desk_Canvas>();
            deskTransform = GetComponent<Desk_Transform>();
            myUITransformAnimator = GetComponent<UITransformAnimator>();
            headsetManager = this.Resolve<HeadsetManager>();

            // Only the shrink button is wired here; home and back handlers arrive through
            // HomeAction and BackAction.
            shrinkButton.ClickHandler = OnButtonShrink;
            
            // Called in Awake so currentYPosition holds a value before the first Update.
            SetDeskPosition();
            SetShrinkButtonVisible(false);
        }

        protected void Start()
        {
	        SetReflectionCubemap();
        }

        protected void Update()
        {
            SetDeskPosition();

            
			// Looking straight down gives an angle of 0 and looking level gives 90, so the desk
			// expands only when the view is within 40 degrees of down.
			float deskAngle = Vector3.Angle(headsetManager.RotatingChild.forward, Vector3.down);
			if (deskAngle < DESK_EXPAND_ANGLE && !IsAnimating() && Desk_Transform.isShrunk)
			{
				Expand();
			}
        }

	    /// <summary>
	    /// Must be called before Start, because SetReflectionCubemap writes into this cubemap.
	    /// </summary>
	    public void Init(Cubemap reflectionCubemap)
	    {
		    this.reflectionCubemap = reflectionCubemap;
	    }

		public void SetReflectionCubemap()
        {
            Utility.Utility.SetCubemapTexture( reflectionCubemap, skyboxXPositive, CubemapFace.PositiveX );
            Utility.Utility.SetCubemapTexture( reflectionCubemap, skyboxXNegative, CubemapFace.NegativeX );
            Utility.Utility.SetCubemapTexture( reflectionCubemap, skyboxYPositive, CubemapFace.PositiveY );
            Utility.Utility.SetCubemapTexture( reflectionCubemap, skyboxYNegative, CubemapFace.NegativeY );
            Utility.Utility.SetCubemapTexture( reflectionCubemap, skyboxZPositive, CubemapFace.PositiveZ );
            Utility.Utility.SetCubemapTexture( reflectionCubemap, skyboxZNegative, CubemapFace.NegativeZ );
            // The faces are applied first, then SmoothEdges(64) runs, and a second Apply uploads
            // the smoothed result.
            reflectionCubemap.Apply();

            reflectionCubemap.SmoothEdges( 64 );
            reflectionCubemap.Apply();
        }

        public Color GetDeskColor()
        {
            return deskColor.currentColor;
        }

        protected void SetDeskPosition()
        {
            currentYPosition = desk.position.y;
        }

        public void SetHubPercent( float percent )
        {
            deskColor.SetHubPercent( percent );
        }

        /// <summary>
        /// Turns off the home and back colliders so those buttons can't be clicked while the desk
        /// is small. Expand reverses each step.
        /// </summary>
        public void Shrink()
        {
	        if (IsAnimating())
	        {
		        return;
	        }
	        SetButtonsEnabled( false );
	        deskTransform.Shrink();
            SetShrinkButtonVisible( false );
	        if (OnDeskShrink != null)
	        {
		        OnDeskShrink();
	        }
        }

        public void SetShrinkButtonVisible( bool value )
        {
            shrinkButton.gameObject.SetActive( value );
        }

        public void Expand()
        {
	        if (IsAnimating())
	        {
		        return;
	        }
	        SetButtonsEnabled( true );
            deskTransform.Expand();
            SetShrinkButtonVisible( true );
	        if (OnDeskExpand != null)
	        {
		        OnDeskExpand();
	        }
        }

        protected bool IsAnimating()
        {
            return currentState == STATE_SHRINKING || currentState == STATE_EXPANDING;
        }

        public UICircle CreateCircle()
        {
            return deskCanvas.CreateCircle();
        }

        public void DestroyCircle(UICircle circleToDestroy)
        {
            deskCanvas.DestroyCircle( circleToDestroy );
        }

        /// <summary>
        /// Home takes precedence: with both buttons visible, the holder uses the home scale.
        /// </summary>
        public void SetButtonVisibility( bool homeVisible, bool backVisible )
        {
	        homeButton.gameObject.SetActive( homeVisible );
            backButton.gameObject.SetActive( backVisible );
            if (homeVisible)
            {
                buttonHolderTransform.localScale = BUTTON_HOLDER_HOME_SCALE;
            }
            else if (backVisible)
            {
                buttonHolderTransform.localScale = BUTTON_HOLDER_BACK_SCALE;
            }
            else
            {
                buttonHolderTransform.localScale = BUTTON_HOLDER_NONE_SCALE;
            }
        }

        protected void SetButtonsEnabled(bool value)
        {
            homeButton.GetComponent<Collider>().enabled = value;
            backButton.GetComponent<Collider>().enabled = value;
        }

        /// <summary>
        /// Both properties are write-only and replace the button's click handler outright.
        /// </summary>
        public Action HomeAction
        {
            set
            {
                homeButton.ClickHandler = value;
            }
        }
        public Action BackAction
        {
            set
            {
                backButton.ClickHandler = value;
            }
        }

		#region Button Actions
        
        private void OnButtonShrink()
        {
            Shrink();
        }

        #endregion
    }
}
