/*
 * Turns a hotspot's angle pairs into unit direction vectors for the view; the text and prefab path
 * are passed through unchanged.
 */
using UnityEngine;
using ValroLin.MVC.Model;


namespace ValroLin.MVC.Controller
{
    public class HotspotViewModel : ViewModel
    {
        public HotspotViewModel(string text, HotspotCoordinateModel[] coordinates, string resourcePath)
        {
            Coordinates = new Vector3[coordinates.Length];
            
            for (int i = 0; i < coordinates.Length; i++)
            {
                HotspotCoordinateModel coordinate = coordinates[i];
                // Spherical to Cartesian, in radians: coordinate.x is the angle from the z axis
                // and coordinate.y the angle around it. For example, x = π/2 and y = 0 give (1, 0,
                // 0).
                float x = Mathf.Cos(coordinate.y)*Mathf.Sin(coordinate.x);
                float y = Mathf.Sin(coordinate.y) * Mathf.Sin(coordinate.x);
                float z = Mathf.Cos(coordinate.x);

                Coordinates[i] = new Vector3(x, y, z);
            }
            
            Text = text;
            ResourcePath = resourcePath;
        }
        public Vector3[] Coordinates { get; private set; }
    }
}
