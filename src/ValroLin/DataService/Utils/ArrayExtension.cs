using System.IO;
using System.IO.Compression;

namespace ValroLin.DataService.Utils {
    /// <summary>
    /// GZip for the files LocalProvider writes; HTTP's text read undoes it.
    /// </summary>
    public static class ArrayExtension {
        /// <summary>
        /// GZips bytes when Application.isCompressed is set, else returns them unchanged.
        /// </summary>
        public static byte[] Compress(object writer, byte[] bytes) {
            if (!Application.Instance.isCompressed) {
                return bytes;
            }
            using (MemoryStream stream = new MemoryStream()) {
                using (GZipStream gzip = new GZipStream(stream, CompressionMode.Compress)) {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return stream.ToArray();
            }
        }

        public static bool IsCompressed(this byte[] bytes) {
            return bytes != null && bytes.Length > 1 && bytes[0] == 0x1f && bytes[1] == 0x8b;
        }

        public static byte[] Decompress(this byte[] bytes) {
            using (GZipStream gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream()) {
                gzip.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
