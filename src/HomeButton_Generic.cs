/*
 * Gaze element that shows its fill as the material float _Selected and, when selected, empties the
 * fill and runs OnSelectedDelegate. The most recently awakened button is kept in the static
 * instance field.
 */
using UnityEngine;

public class HomeButton_Generic : GazeElement
{
    #region Variables

    public delegate void OnSelected();
    
    protected Material myMaterial;

    public static HomeButton_Generic instance;

    public OnSelected OnSelectedDelegate;

    #endregion

    #region implemented Functions
    protected override void Selected()
    {
        // With no delegate assigned, selection does nothing, not even a fill reset.
        if (OnSelectedDelegate != null)
        {
            SetFillPercent(0);
            OnPointerExit(null);
            OnSelectedDelegate();
        }
    }
    #endregion

    public void SetActive(bool value)
    {
        // Hides and disables hits by toggling the collider and renderer while the GameObject
        // itself stays active.
        GetComponentInChildren<Collider>().enabled = value;
        GetComponent<Renderer>().enabled = value;
    }

    #region Override Functions
    protected override void AwakeElement()
    {
        // Renderer.material gives this renderer its own material copy, so the fill value shows on
        // this button alone.
        myMaterial = GetComponent<Renderer>().material;
        instance = this;
    }

    protected override void UpdateElement()
    {
    }

    protected override void SetFillPercent(float value)
    {
        fillPercent = value;
        myMaterial.SetFloat("_Selected", value);
    }

    #endregion

}
