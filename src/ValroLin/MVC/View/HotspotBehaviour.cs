using UnityEngine;
using ValroLin.MVC.Controller;

namespace ValroLin.MVC.View
{
    /// <summary>
    /// Tags a placed hotspot with its view model, the key it goes back to the pool under.
    /// </summary>
    public class HotspotBehaviour : MonoBehaviour
    {
        public HotspotViewModel hotspotViewModel;
    }
}
