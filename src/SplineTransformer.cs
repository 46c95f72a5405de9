using UnityEngine;

/// <summary>
/// The level arc a list's pages travel on, centred on this object at radius: t = 0.5 straight
/// ahead, each quarter of t one pageAngle further (0.25 the previous page on the left, 0.75 the next
/// on the right), and 0 and 1 off screen beyond them.
/// </summary>
public class SplineTransformer : MonoBehaviour, ISpline
{
    [SerializeField]
    private float radius = 5.95f;

    [SerializeField]
    private float pageAngle = 50f;

    public Vector3 GetPoint(float t)
    {
        float a = Angle(t);
        return transform.position + transform.rotation * new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * radius;
    }

    public Vector3 GetVelocity(float t)
    {
        float a = Angle(t);
        return transform.rotation * new Vector3(Mathf.Cos(a), 0, -Mathf.Sin(a)) * (radius * 4 * pageAngle * Mathf.Deg2Rad);
    }

    public Vector3 GetDirection(float t)
    {
        return GetVelocity(t).normalized;
    }

    private float Angle(float t)
    {
        return (t - 0.5f) * 4 * pageAngle * Mathf.Deg2Rad;
    }
}
