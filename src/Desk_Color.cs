/*
 * Drives the desk's colours from a single hub percent, a position on an editable gradient. Each
 * frame, Update samples the gradient at currentHubPercent and writes the result into the desk,
 * overlay, glass, outline, pano and portal-rim materials. The overlay gets a half-transparent
 * copy, and the glass and outline get darkened copies. SetHubPercent starts a one-second linear
 * move from the current value to a target, which Update then advances frame by frame.
 */
using System;
using UnityEngine;

/// <summary>
/// Update, and with it every material write, also runs in the editor, so gradient edits show
/// without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class Desk_Color : MonoBehaviour
{
    [Range( 0f, 1f )]
    [SerializeField]
    protected float colorSaturation = 0.31f;
    [SerializeField]
    protected Gradient colorGradient;
	
    [SerializeField]
    [Header( "Materials" )]
    protected Material deskOpenMaterial;
    [SerializeField]
    protected Material deskInsideMaterial;
    [SerializeField]
    protected Material deskClosedBaseMaterial;
    [SerializeField]
    protected Material deskClosedGlassMaterial;
    [SerializeField]
    protected Material deskHoverMaterial;
    [SerializeField]
    protected Material deskOverlayMaterial;
    [SerializeField]
    protected Material deskScreenOutlineMaterial;
    [SerializeField]
    protected Material panoMaterial;
    [SerializeField]
    protected Material portalRimMaterial;

	/// <summary>
	/// Rewritten from the gradient every Update, so a value assigned from outside lasts only until
	/// the next frame.
	/// </summary>
	public Color currentColor {get; set;}
    protected float currentHubPercent;
    protected float startHubPercent;
    protected float endHubPercent;
    protected bool isChangingHubPercent;
    protected float hubPercentStartTime;

    /// <summary>
    /// Set in Awake, so Awake must run before the first UpdateColor call.
    /// </summary>
    protected int colorPropertyID;

	#region Lifecycle
    protected void Awake()
    {
        colorPropertyID = Shader.PropertyToID( "_Color" );
	}

    protected void Start()
    {
    }

    protected void Update()
    {
        UpdateColor();

        // update hub percent
        if (isChangingHubPercent)
        {
            UpdateHubPercent();
        }
    }
	#endregion

    protected void UpdateColor()
    {
        currentColor = colorGradient.Evaluate( currentHubPercent );

        // set material colors
        panoMaterial.SetColor( "_RimColor", currentColor );
        
        Color deskColor = currentColor;
        deskOpenMaterial.SetColor( colorPropertyID, deskColor );
        deskInsideMaterial.SetColor( colorPropertyID, deskColor );
        deskClosedBaseMaterial.SetColor( colorPropertyID, deskColor );

        Color deskHoverColor = currentColor;
        deskHoverMaterial.SetColor( colorPropertyID, deskHoverColor );

        Color deskOverlayColor = currentColor;
        // The overlay keeps the hue but is always written at alpha 0.5, whatever the gradient's
        // alpha.
        deskOverlayColor.a = 0.5f;
        deskOverlayMaterial.SetColor( colorPropertyID, deskOverlayColor );

        // darker
        Color closedGlassColor = Color.Lerp(currentColor, Color.black, 0.45f);
        deskClosedGlassMaterial.SetColor( colorPropertyID, closedGlassColor );

        // yet darker
        Color screenOutlineColor = Color.Lerp( currentColor, Color.black, 0.75f );
        deskScreenOutlineMaterial.SetColor( colorPropertyID, screenOutlineColor );
    }

    public void SetHubPercent( float percent )
    {
        isChangingHubPercent = true;
        hubPercentStartTime = Time.time;
        // Starting from the present value, even mid-transition, lets a new target begin without a
        // visible jump.
        startHubPercent = currentHubPercent;
        endHubPercent = percent;
    }

    protected void UpdateHubPercent()
    {
        // The transition lasts one second. For example, with start 0.2, end 0.6 and 0.5 s elapsed,
        // the value is 0.4. Mathf.Lerp clamps t to 1, so after a second the value rests exactly on
        // the end and the flag clears.
        float deltaTime = Time.time - hubPercentStartTime;
        float lerpPercent = deltaTime / 1f;
        currentHubPercent = Mathf.Lerp( startHubPercent, endHubPercent, lerpPercent );
        isChangingHubPercent = lerpPercent < 1;
    }
}
