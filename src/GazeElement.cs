/*
 * Abstract base for gaze-driven world elements: Awake and Update forward to AwakeElement and
 * UpdateElement, which subclasses supply. Pointer enter marks the element focused. Exit clears
 * focus and empties the fill through SetFillPercent(0). OnGaze passes the event's gazeTime
 * straight into SetFillPercent, and a click calls Selected. Subclasses decide how the fill is
 * drawn and what selection does.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ValroLin.Input;

public abstract class GazeElement : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler, IGaze
{
    #region abstract Functions

    protected abstract void Selected();
    protected abstract void AwakeElement();
    protected abstract void UpdateElement();
    protected abstract void SetFillPercent(float value);
    #endregion
    protected float fillPercent = 0;

    [SerializeField]
    private float gazeTriggerTime = 1f;

    protected bool isFocused = false;
    
    /// <summary>
    /// The explicit IGaze properties can also write the trigger time and the fill value, while the
    /// public properties further down only read them.
    /// </summary>
    float IGaze.GazeTriggerTime { get { return gazeTriggerTime; } set { gazeTriggerTime = value; } }

    float IGaze.CurrentGazeTime { get { return fillPercent; } set { fillPercent = value; } }

    private void Awake()
    {
        AwakeElement();
    }
    private void Update()
    {
        UpdateElement();
    }

    #region IPointerFunctions
    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("ENTER");
        isFocused = true;
       
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isFocused = false;
        SetFillPercent(0);
    }

    /// <summary>
    /// Disabling clears focus but leaves the fill value where it was.
    /// </summary>
    void OnDisable()
    {
        isFocused = false;
    }

    #endregion
    #region IGazeFunctions

    public void OnGaze(HeadEventData eventData)
    {
        SetFillPercent(eventData.gazeTime);
    }

    public float GazeTriggerTime { get {return gazeTriggerTime; } }

    #endregion

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("CLICKED");
        Selected();
    }

    public float CurrentGazeTime { get { return fillPercent; } }

    public float CooldownTime { get; set; }

}
