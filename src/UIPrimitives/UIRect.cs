/*
 * Draws a solid quad over the left part of the rect, its width scaled by fillPercentX;
 * UpdateGeometry_Public rebuilds it after that value changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIPrimitives
{
    /// <summary>
    /// A filled rectangle whose width is drawn from the left up to fillPercentX (0..1).
    /// </summary>
    public class UIRect : MaskableGraphic
    {
        public float fillPercentX = 1f;

        public void UpdateGeometry_Public()
        {
            UpdateGeometry();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = GetPixelAdjustedRect();
            // Width 200 with fill 0.25 gives a right edge 50 past xMin.
            float xMax = r.xMin + r.width * Mathf.Clamp01(fillPercentX);
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0f, 1f));
            // The right UVs use the fill too, so a texture is cut off rather than squeezed.
            vh.AddVert(new Vector3(xMax, r.yMax), color, new Vector2(fillPercentX, 1f));
            vh.AddVert(new Vector3(xMax, r.yMin), color, new Vector2(fillPercentX, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
