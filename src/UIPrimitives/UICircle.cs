/*
 * Draws a filled pie or disc as a triangle fan: a centre vertex, then rim vertices stepping
 * clockwise from the top, with radius half the rect's smaller side; UpdateGeometry_Public rebuilds
 * it after angle or segments change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIPrimitives
{
    /// <summary>
    /// A disc filled clockwise from the top over angle degrees (360 is a full circle).
    /// </summary>
    public class UICircle : MaskableGraphic
    {
        public int angle = 360;
        public int segments = 64;

        public void UpdateGeometry_Public()
        {
            UpdateGeometry();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = GetPixelAdjustedRect();
            float radius = Mathf.Min(r.width, r.height) * 0.5f;
            // segments 64 with angle 90 gives 16 steps; there is always at least one.
            int steps = Mathf.Max(1, Mathf.CeilToInt(segments * Mathf.Clamp(angle, 0, 360) / 360f));
            vh.AddVert(r.center, color, new Vector2(0.5f, 0.5f));
            for (int i = 0; i <= steps; i++)
            {
                // Starts at 90° (top) and decreases, so the rim runs clockwise.
                float a = (90f - Mathf.Clamp(angle, 0, 360) * i / steps) * Mathf.Deg2Rad;
                Vector2 dir = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
                vh.AddVert(r.center + dir * radius, color, new Vector2(0.5f, 0.5f) + dir * 0.5f);
                if (i > 0) vh.AddTriangle(0, i, i + 1);
            }
        }
    }
}
