/*
 * Toggles a menu from a gaze button click: it drives its own Animator and a separate UI Animator,
 * then broadcasts the new state through the static OnPushBack event. While the menu is active, it
 * closes the menu once the headset pitch drops below 10 degrees.
 */
using UnityEngine;
using ValroLin.Input;

public class CategoryMover : MonoBehaviour
{
   
	//this script will provide button mananger with sessions back button information
	public GazeButton 	gazeButton;
    public Animator UIElementsAnimator;
	
	private bool 		active;
    private Animator    anim;

    public delegate void PushBackHandler(bool isPushed);
    public static event PushBackHandler OnPushBack;

	void Start ()
    {        
		active                    = false;
		gazeButton.ClickHandler   = OnClick;
        anim = GetComponent<Animator>();

        ValroLin.Application.Instance.Register<CategoryMover>(this);
    }

    private void Update() 
    {
		if (active == true)
        {
			float rotationAngle = ValroLin.MonoSingletone<ValroLin.HeadsetManager>.Instance.RotatingChild.rotation.eulerAngles.x;

			// Euler angles are reported from 0 to 360, so only pitches from 0 up to 10 close the
			// menu; a small tilt the other way reads near 350 and leaves it open.
			if (rotationAngle < 10)
            {
                SetMenuActive(false);
			}
		}
    }
	
	void OnClick (GazeButton gazeButton)
    {
		Debug.logger.Log("ONCLICK HAPPENING");
		active = !active;
        SetMenuActive(active);
    }

    public void SetMenuActive(bool isActive)
    {
        active = isActive;

        this.UIElementsAnimator.SetBool("Back", this.active);
        this.anim.SetBool("Active", isActive);
        this.anim.SetBool("Inactive", !isActive);

        if (OnPushBack != null) { OnPushBack(this.active); }
    }
}
