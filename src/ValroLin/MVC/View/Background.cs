using UnityEngine;

namespace ValroLin.MVC.View
{
    /// <summary>
    /// The backdrop around the lists: shows a texture on this object's renderer.
    /// </summary>
    public class Background : MonoBehaviour
    {
        public void SetBackground(string resourcePath)
        {
            Show(Resources.Load(resourcePath) as Texture2D);
        }

        public void SetBackground(byte[] imageData)
        {
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            texture.LoadImage(imageData);
            Show(texture);
        }

        private void Show(Texture2D texture)
        {
            GetComponent<Renderer>().material.mainTexture = texture;
        }
    }
}
