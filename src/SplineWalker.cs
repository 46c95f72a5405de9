using UnityEngine;

public interface ISpline
{
    Vector3 GetPoint(float t);
    Vector3 GetVelocity(float t);
    Vector3 GetDirection(float t);
}

/// <summary>
/// Once is first, so an unset walker mode defaults to Once.
/// </summary>
public enum SplineWalkerMode { Once, Loop, PingPong };

/// <summary>
/// Keeps its object on a spline at currentTime, facing out from the curve. It has its full size
/// from 0.25 to 0.75 and shrinks to nothing towards 0 and 1, so at either end it is hidden.
/// </summary>
public class SplineWalker : MonoBehaviour
{
    public float currentTime;

    private ISpline spline;
    private Vector3 fullScale;
    private float startTime;
    private float goalTime;
    private float duration;
    private float elapsed;
    private bool isMoving;
    private System.Action<SplineWalker> reached;

    void Awake()
    {
        fullScale = transform.localScale;
    }

    void Update()
    {
        if (!isMoving)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float p = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        // Eased in and out; the goal is set exactly at the end so callers can compare it.
        currentTime = p < 1 ? Mathf.Lerp(startTime, goalTime, p * p * (3 - 2 * p)) : goalTime;
        Place();
        if (p >= 1)
        {
            isMoving = false;
            if (reached != null)
            {
                reached(this);
            }
        }
    }

    public void SnapTo(ISpline spline, float t)
    {
        this.spline = spline;
        isMoving = false;
        currentTime = t;
        Place();
    }

    public void MoveTo(ISpline spline, float t, float duration, System.Action<SplineWalker> reached)
    {
        this.spline = spline;
        this.startTime = currentTime;
        this.goalTime = t;
        this.duration = duration;
        this.reached = reached;
        elapsed = 0;
        isMoving = true;
    }

    private void Place()
    {
        transform.position = spline.GetPoint(currentTime);
        transform.rotation = Quaternion.LookRotation(Vector3.Cross(spline.GetDirection(currentTime), Vector3.up));
        transform.localScale = fullScale * Mathf.Clamp01(Mathf.Min(currentTime, 1 - currentTime) * 4);
    }
}
