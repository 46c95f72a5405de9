using System;
using UnityEngine;

namespace ValroLin.Utility
{
    public static class Utility
    {
        /// <summary>
        /// Puts the text on one line and caps it at maxLength characters, ending a cut text in "...".
        /// </summary>
        public static string TruncateSingleLine(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text)) return text;
            text = text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            return text.Length <= maxLength ? text : text.Substring(0, maxLength - 3) + "...";
        }

        /// <summary>
        /// An ease-in-out curve from 0 now (Time.time) to 1 duration seconds later.
        /// </summary>
        public static AnimationCurve GetCurve_Ease(float duration)
        {
            return AnimationCurve.EaseInOut(Time.time, 0f, Time.time + duration, 1f);
        }

        /// <summary>
        /// Copies the texture into the cubemap face; texture rows run bottom up, face rows top down.
        /// </summary>
        public static void SetCubemapTexture(Cubemap cubemap, Texture2D texture, CubemapFace face)
        {
            Color[] pixels = texture.GetPixels();
            Color[] flipped = new Color[pixels.Length];
            int width = texture.width, height = texture.height;
            for (int y = 0; y < height; y++)
                Array.Copy(pixels, y * width, flipped, (height - 1 - y) * width, width);
            cubemap.SetPixels(flipped, face);
        }
    }
}
