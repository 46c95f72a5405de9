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
