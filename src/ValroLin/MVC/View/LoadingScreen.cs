using UnityEngine;

namespace ValroLin.MVC.View
{
    /// <summary>
    /// Marks the loading screen object the View holds.
    /// </summary>
    public class LoadingScreen : MonoBehaviour
    {
    }
}
