/*
 * Extension helpers. One collects every active MonoBehaviour that implements T into a new list.
 * The others forward floats to Mathf.Abs and Mathf.Sign.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Extensions
{

    /// <summary>
    /// Searches all active MonoBehaviours returned by FindObjectsOfType, not only components on go,
    /// and always returns a fresh list, which is empty when nothing matches.
    /// </summary>
    public static void GetInterfaces<T>(this GameObject go, out List<T> resultList) where T : class
    {
        MonoBehaviour[] behaviours = GameObject.FindObjectsOfType<MonoBehaviour>();
        resultList = new List<T>();

        foreach (MonoBehaviour mb in behaviours)
        {
            if (mb is T)
            {
                resultList.Add(mb as T);
            }
        }
    }

    public static float Abs(this float f)
    {
        return Mathf.Abs(f);
    }

    /// <summary>
    /// Mathf.Sign returns 1 for zero, so 0f.Sign() is 1, not 0.
    /// </summary>
    public static float Sign(this float f)
    {
        return Mathf.Sign(f);
    }
}
