/*
 * Declares enable, disable and application-quit handlers whose bodies are all empty.
 */
using UnityEngine;
using ValroLin;

public class RoutinesManager : MonoSingletone< RoutinesManager > 
{
    private void OnEnable()
    {

    }

    private void OnDisable()
    {

    }

    private void OnApplicationQuit()
    {
        
    }
}
