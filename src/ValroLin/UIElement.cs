/*
 * MonoBehaviour carrying a tooltipName string, empty by default.
 */
namespace ValroLin
{
    using UnityEngine;

    public class UIElement : MonoBehaviour
    {
        public string tooltipName = string.Empty;
      
        protected void Update()
        {
        }
    }
}
