/*
 * Animates the desk's scale between full size and half size over two seconds. On the OVR camera
 * type the shrunk size is 0.45 instead. The static isShrunk flag stops repeated calls and is read
 * by Desk to decide when to expand. Dock is told the desk is shrunk when a shrink starts, and told
 * otherwise only when an expand finishes.
 */
using UIPrimitives;
using UnityEngine;
using ValroLin.Utility;

namespace ValroLin.UI
{
    public class Desk_Transform : MonoBehaviour
    {
	    protected readonly Vector3 SCALE_EXPANDED = Vector3.one;
	    protected readonly Vector3 SCALE_SHRUNK = Vector3.one * 0.5f;
		protected readonly Vector3 SCALE_SHRUNK_GEARVR = Vector3.one * 0.45f;
	    protected readonly float ANIMATION_DURATION = 2f;

	    protected UITransformAnimator deskTransformAnimator;

        // state
        public static bool isShrunk;

	    #region Lifecycle
	    protected void Awake()
	    {
		    deskTransformAnimator = GetComponent<UITransformAnimator>();
	    }

        protected void Start()
        {
        }

        protected void Update()
        {
        }
		#endregion

        public void Shrink()
        {
            if (isShrunk)
            {
                return;
            }
	        isShrunk = true;
	        
	        // turn on dock emission static
	        Dock.instance.SetDeskState(isShrunk);
	        
	        //get proper scale ratio for shrink
	        Vector3 shrinkScale = SCALE_SHRUNK;
			// The headset manager is resolved on each shrink, so the camera type in effect at that
			// moment picks the scale.
			if (this.Resolve<HeadsetManager>().ActiveCameraType == HeadsetManager.CameraType.OVR)
				shrinkScale = SCALE_SHRUNK_GEARVR;
            deskTransformAnimator.AddScaleEndAnimation( shrinkScale, ANIMATION_DURATION, UIAnimationUtility.EaseType.easeOutSine, ShrinkComplete, null, 0, UIAnimation_Base.LoopType.PingPong );
        }

        public void Expand()
        {
            if (!isShrunk)
            {
                return;
            }
	        isShrunk = false;
            deskTransformAnimator.AddScaleEndAnimation( SCALE_EXPANDED, ANIMATION_DURATION, UIAnimationUtility.EaseType.easeOutSine, ExpandComplete, null, 0, UIAnimation_Base.LoopType.PingPong );
        }

		#region Animation Callbacks

        protected void ShrinkComplete()
        {
           
        }

        protected void ExpandComplete()
        {
	        // Dock leaves the shrunk state only after the expand animation completes, while Shrink
	        // sets that state before its animation begins.
	        Dock.instance.SetDeskState(false);
        }

        #endregion
    }
}
