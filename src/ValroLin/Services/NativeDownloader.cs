using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValroLin.Services
{
    /// <summary>
    /// Downloads a file off the main thread into a directory, named after the last segment of its URL.
    /// </summary>
    public class NativeDownloader
    {
        private static readonly HttpClient client = new HttpClient();

        public Task Download(string directory, string url)
        {
            string path = Path.Combine(directory, Path.GetFileName(new Uri(url).LocalPath));
            return Task.Run(async () => File.WriteAllBytes(path, await client.GetByteArrayAsync(url)));
        }
    }
}
