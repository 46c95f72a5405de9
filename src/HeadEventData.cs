using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer event data with head-tracking state added. GazeButton and GazeElement pass gazeTime
/// straight to their fill, so there it acts as the fill amount.
/// </summary>
public class HeadEventData : PointerEventData {
  
  //Time the user has gazed at the selected object
  //Should be used for showing a loading/confirmation bar
  public float gazeTime{ get; set; }

  //Max gaze time needed to trigger auto click/gaze select
  //Could be set globally, or per object
  //Wouldn't need to change at runtime, unless there's a settings to change it
  public float maxGazeTime{ get; set; }

  //How much the user has swiped, normalized between sensitivity
  //How sensitive should depend on aspect ratio of the viewport
  public Vector2 swipeDelta{ get; set; }

  //How sensitive the swipe should be
  //This could change based on aspect ratio or viewport size 
  public float SwipeThreshold{ get; set; }

  //Object that was clicked/tapped
  public GameObject clickedObject{ get; set; }
  
  //Last object that was selected
  public GameObject lastGazedObject{ get; set; }

  //Object that we have entered
  //Most likely place we would store the currently selected gaze object if not using the system's raycast
  public GameObject registerEnter{ get; set; }

  //Object we have exited, 
  public GameObject registerExit{ get; set; }
  
  //Swipe direction 
  public SwipeDirection swipeDirection{ get; set; }
  
  /// <summary>
  /// Bound to an event system like any PointerEventData.
  /// </summary>
  public HeadEventData(EventSystem eventSystem) : base(eventSystem)
  {

  }
  
}
