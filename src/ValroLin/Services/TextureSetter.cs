/*
 * Fills Unity textures from JPEG bytes through a native render plugin. Callers queue a texture and
 * its bytes with SetTexture, and a coroutine started in Awake drains the whole queue once per
 * frame on the main thread. For each task the JPEG header gives the size, and the texture is
 * resized to that size as RGB24 without mipmaps. Its native pointer, the raw bytes and the size
 * then go to the plugin, and a render event asks the plugin to act on the render thread.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

#endregion

namespace ValroLin.Services
{
    public class TextureSetter : MonoSingletone<TextureSetter>
    {
        [DllImport("NativeRenderPlugin_OFFICIAL")]
        private static extern void SetTextureFromUnity(System.IntPtr texture, byte[] img, int w, int h);

        [DllImport("NativeRenderPlugin_OFFICIAL")]
        private static extern IntPtr GetRenderEventFunc();

        private void Awake()
        {
            this.StartCoroutine(this.SetterCoroutine());
        }

        private Queue<SetTextureTask> tasks = new Queue<SetTextureTask>();

        /// <summary>
        /// Each frame it empties the queue completely, in the order tasks were added.
        /// </summary>
        private IEnumerator SetterCoroutine()
        {
            while (true)
            {
                while (tasks.Count > 0)
                {
                    DoSetTexture(tasks.Dequeue());
                }

                yield return null;
            }
        }

        struct SetTextureTask
        {
            public Texture2D texture;
            public byte[] data;

            public SetTextureTask(Texture2D texture, byte[] data)
            {
                this.texture = texture;
                this.data = data;
            }
        }

        public void SetTexture(byte[] img, Texture2D texture)
        {
            this.tasks.Enqueue(new SetTextureTask(texture, img));
        }

        private void DoSetTexture(SetTextureTask textureTask)
        {
            Texture2D texture = textureTask.texture;
            byte[] bytes = textureTask.data;

            int width = 0;
            int height = 0;

            MemoryStream m_stream = new MemoryStream(bytes);

            // Width and height stay 0 when the bytes are not a JFIF JPEG or no FF C0 segment is
            // found.
            TextureSetter.GetJpegDimensions(m_stream, out width, out height);

            texture.Resize(width, height, TextureFormat.RGB24, false);
            texture.filterMode = FilterMode.Bilinear;
            texture.Apply();

            SetTextureFromUnity(
                texture.GetNativeTexturePtr(),
                bytes,
                width,
                height
            );
            GL.IssuePluginEvent(GetRenderEventFunc(), 1);
        }


        /// <summary>
        /// Reads big-endian values. After the FF D8 FF E0 start, the APP0 length gives the first
        /// segment's end; each later segment is read as a 2-byte marker and a 2-byte length, and
        /// the scan skips length plus 2 bytes. For example, an APP0 length of 16 puts the next
        /// marker at offset 20. The scan runs to the stream's end, so the last FF C0 segment found
        /// sets the size.
        /// </summary>
        static void GetJpegDimensions(Stream fs, out int width, out int height)
        {
            if (!fs.CanSeek)
                throw new ArgumentException("Stream must be seekable");
            Int64 start;

            byte[] buffer = new byte[4];
            fs.Read(buffer, 0, 4);
            width = 0;
            height = 0;

            if (buffer.SequenceEqual(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }))
            {
                start = fs.Position;
                fs.Read(buffer, 0, 2);
                int len = (buffer[0] << 8) + buffer[1];
                fs.Read(buffer, 0, 4);
                if (Encoding.ASCII.GetString(buffer, 0, 4) == "JFIF" && fs.ReadByte() == 0)
                {
                    start = start + len;
                    while (start < fs.Length)
                    {
                        fs.Position = start;
                        fs.Read(buffer, 0, 4);
                        len = (buffer[2] << 8) + buffer[3];
                        if (len >= 7 && buffer[0] == 0xFF && buffer[1] == 0xc0)
                        {
                            fs.Position = fs.Position + 1;
                            fs.Read(buffer, 0, 4);
                            // In that segment the byte after the length is skipped above, and
                            // height comes before width.
                            height = (buffer[0] << 8) + buffer[1];
                            width = (buffer[2] << 8) + buffer[3];
                        }

                        start = start + len + 2;
                    }
                }
            }
        }
    }
}
