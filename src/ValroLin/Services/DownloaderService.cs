/*
 * Downloads JSON, images and textures one at a time through a queue, caches the responses on disk,
 * and serves the cached copy when the device is offline. Init must run first: it creates the cache
 * folders under the persistent data path, subscribes to connection status changes and starts the
 * coroutine that works through the queue. Each Download method enqueues the URL, its cache path
 * and a callback. The coroutine calls that callback with the finished WWW, and on success the
 * callback hands the result on and writes the bytes to the cache on a pool thread. Videos and
 * local text bypass the queue.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

#endregion

namespace ValroLin.Services
{
    public class DownloaderService : MonoSingletone<DownloaderService>
    {
        private NativeDownloader nativeDownloader;
        private string imagesDirectory;
        private string jsonDirectory;
        private string sessionsDirectory;
        private string videosDirectory;
		
		private bool UseCache = true;

        /// <summary>
        /// Each call starts another queue coroutine and subscribes the status handler again, so a
        /// second call would have two coroutines taking items from the same queue.
        /// </summary>
        public void Init(bool useCache)
        {
			this.imagesDirectory = this.BuildDirectory("/Images/");
			this.jsonDirectory = this.BuildDirectory("/JSON/");
			this.sessionsDirectory = this.BuildDirectory("/Sessions/");
			this.videosDirectory = this.BuildDirectory("/Videos/");
			// When false, only the offline cache fallback is turned off; CacheItem still writes
			// files.
			this.UseCache = useCache;
            MonoSingletone<ConnectionVerifier>.Instance.captivePortalDetectionMethod =
                ConnectionVerifier.CaptivePortalDetectionMethod.DefaultByPlatform;
            MonoSingletone<ConnectionVerifier>.Instance.statusChangedDelegate += this.ConnectionStatusChanged;
            this.nativeDownloader = new NativeDownloader();

            this.StartCoroutine(this.DownloaderCoroutine());
        }

        Queue<DownloadableObject> downloadQueue = new Queue<DownloadableObject>();


        /// <summary>
        /// Starts as PendingVerification; until a status arrives, a failed request is neither
        /// reported nor served from cache but simply retried.
        /// </summary>
        ConnectionVerifier.Status currentStatus = ConnectionVerifier.Status.PendingVerification;

        /// <summary>
        /// Only records the status; DownloaderCoroutine reads it after each failed request to
        /// choose between reporting the failure, reading the cache or retrying.
        /// </summary>
        void ConnectionStatusChanged(ConnectionVerifier.Status newStatus)
        {
            if (this.currentStatus != newStatus)
            {
                this.currentStatus = newStatus;
            }
        }

        /// <summary>
        /// Carries the bytes to a pool thread and the decoded text back; text stays null until
        /// CastDataToString has run, which is what CheckTextAndSend waits on.
        /// </summary>
        class ThreadTextInfo
        {
            public Action<string> handler;
            private string _text;

            public string text
            {
                get { return this._text; }
                set { this._text = value; }
            }

            public byte[] data;
        }

        /// <summary>
        /// Loads straight away in its own coroutine, outside the queue and the cache; on error the
        /// handler is not called and the error is only logged.
        /// </summary>
        public void LoadLocalText(string url, Action<string> handler)
        {
            this.StartCoroutine(this.LocalLoad(url, (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    if (handler != null)
                    {
                        handler(www.text);
                    }
                }
                else
                {
                    Debug.Log("WOWOWOWOWWOW" + www.error);
                }
            }));
        }

        void CastDataToString(System.Object info)
        {
            ThreadTextInfo textInfo = (info as ThreadTextInfo);
            textInfo.text = System.Text.Encoding.UTF8.GetString(textInfo.data);
        }

        /// <summary>
        /// The text is decoded on a pool thread, so this polls once per frame and calls the handler
        /// on the main thread. It fires once the text is decoded, empty or not.
        /// </summary>
        IEnumerator CheckTextAndSend(ThreadTextInfo info)
        {
            while (info.text == null)
            {
                yield return null;
            }
            if (info.handler != null)
            {
                info.handler(info.text);
            }
        }

        public void DownloadJson(string url, Action<string> handler, bool forceNoCache = false)
        {
            // The cache file is named by a hash of the URL that is the same in every run, so equal URLs
            // map to the same file, in this run and the next.
            string uri = this.jsonDirectory + CacheName(url);

            // With forceNoCache the cache path is empty, so the offline fallback finds no file,
            // and the response is not written to the cache either.
            this.downloadQueue.Enqueue(new DownloadableObject(url, forceNoCache ? string.Empty : uri, (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    ThreadTextInfo textInfo = new ThreadTextInfo();
                    textInfo.handler = handler;
                    textInfo.data = www.bytes;

                    // The handler is called from CheckTextAndSend on the main thread once the pool
                    // thread has set the text.
                    ThreadPool.QueueUserWorkItem(this.CastDataToString, textInfo);

                    this.StartCoroutine(CheckTextAndSend(textInfo));

                    if (!forceNoCache)
                    {
                        this.CacheItem(this.jsonDirectory, CacheName(url), www.bytes);
                    }

                }
                else
                {
                    Debug.logger.Log("WOWOWOWOWWOW" + www.error);
                }
            }));
        }

        /// <summary>
        /// On error the handler gets null; on success it gets the raw bytes, which are also cached
        /// in the images folder.
        /// </summary>
        public void DownloadRawImage(string url, Action<byte[]> handler)
        {
            string uri = this.imagesDirectory + CacheName(url);

            this.downloadQueue.Enqueue(new DownloadableObject(url, uri, (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    if (handler != null)
                    {
                        handler(www.bytes);
                    }
                    this.CacheItem(this.imagesDirectory, CacheName(url), www.bytes);
                }
                else
                {
                    if (handler != null)
                    {
                        handler(null);
                    }
                    Debug.logger.Log(www.error);
                }
            }));
        }

        /// <summary>
        /// Uses the same images folder and file naming as DownloadRawImage, so a URL fetched by
        /// either can serve the other offline. On error the handler is not called.
        /// </summary>
        public void DownloadTexture(string url, Action<Texture2D> handler)
        {
            string uri = this.imagesDirectory + CacheName(url);

            this.downloadQueue.Enqueue(new DownloadableObject(url, uri, (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    Texture2D texture = www.texture;
                    if (handler != null)
                    {
                        handler(texture);
                    }
                    this.CacheItem(this.imagesDirectory, CacheName(url), www.bytes);
                }
                else
                {
                    Debug.logger.Log(www.error);
                }
            }));
        }

        /// <summary>
        /// Hands the URL and the videos folder to NativeDownloader at once; it does not pass
        /// through the queue, the cache fallback or the retry loop.
        /// </summary>
        public void DownloadVideo(string url)
        {
            this.nativeDownloader.Download(this.videosDirectory, url);
        }

        /// <summary>
        /// The WWW is disposed when the handler returns, so the handler must copy out anything it
        /// keeps.
        /// </summary>
        IEnumerator LocalLoad(string url, Action<WWW> handler)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;
                if (handler != null)
                {
                    handler(www);
                }
            }
        }

        /// <summary>
        /// Only the head item is worked on. It is peeked, not dequeued, so items added meanwhile
        /// wait behind it, and it is removed only after success or giving up. A failed request is
        /// retried while timeToLoad stays under 10.
        /// </summary>
        IEnumerator DownloaderCoroutine()
        {
            while (true)
            {
                while (this.downloadQueue.Count > 0)
                {
                    bool downloadSucceeded = false;

                    DownloadableObject dwnObj = this.downloadQueue.Peek();

                    while (!downloadSucceeded && dwnObj.timeToLoad < 10.0f)
                    {
                        using (WWW www = new WWW(dwnObj.url))
                        {
                            yield return www;
                            if (string.IsNullOrEmpty(www.error))
                            {
                                if (dwnObj.handler != null)
                                {
                                    dwnObj.handler.Invoke(www);
                                }

                                downloadSucceeded = true;
                            }
                            else
                            {
                                // Once the network is verified, a failure is taken as final: the
                                // loop ends without the cache fallback or further retries.
                                if (this.currentStatus == ConnectionVerifier.Status.NetVerified)
                                {
                                    // The handler still hears of the failure (DownloadRawImage answers null).
                                    if (dwnObj.handler != null) dwnObj.handler.Invoke(www);
                                    break;
                                }
                            }
                        }

						// Offline, the cached file is read through a file URL; if there is none,
						// or caching is off, the loop goes round and requests the URL again.
						if (!downloadSucceeded && ConnectionVerifier.Status.NoConnection == this.currentStatus)
                        {
                            if (this.IsCached(dwnObj.cacheURI))
                            {
                                using (WWW www = new WWW("file:///" + dwnObj.cacheURI))
                                {
                                    yield return www;
                                    if (string.IsNullOrEmpty(www.error))
                                    {
                                        if (dwnObj.handler != null)
                                        {
                                            dwnObj.handler.Invoke(www);

                                        }
                                        downloadSucceeded = true;
                                    }
                                }
                            }
                            else
                            {
                                downloadSucceeded = false;
                            }
                        }
                        // timeToLoad grows by one frame's Time.deltaTime per attempt, not by how
                        // long the attempt took; at 0.02 s frames the cap of 10 is reached after
                        // 500 attempts.
                        dwnObj.timeToLoad += Time.deltaTime;
                    }

                    if (!downloadSucceeded)
                    {
                        Debug.logger.Log(String.Format("URL: {0} Failed to download", dwnObj.url));
                    }
                    // The head is removed whether or not it succeeded, so a failed item does not
                    // block the rest.
                    this.downloadQueue.Dequeue();
                }
                yield return null;
            }
        }

        private bool ValidatedWWW(WWW www)
        {
            return string.IsNullOrEmpty(www.error);
        }

        /// <summary>
        /// A struct, so the copy taken by Peek carries its own timeToLoad, which starts at 0 for
        /// each item.
        /// </summary>
        struct DownloadableObject
        {
            public string url;
            public string cacheURI;
            public Action<WWW> handler;
            public float timeToLoad;

            public DownloadableObject(string url, string cacheURI, Action<WWW> handler)
            {
                this.url = url;
                this.cacheURI = cacheURI;
                this.handler = handler;
                this.timeToLoad = 0.0f;
            }
        }

        readonly object writeLock = new object();

        class ThreadInfo
        {
            public string FilePath { get; set; }
            public byte[] Data { get; set; }
        }

        /// <summary>
        /// A cache file's name: the URL's SHA-256 in hex, the same in every run.
        /// </summary>
        public static string CacheName(string url)
        {
            return Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(url)));
        }

		/// <summary>
		/// Empty responses are skipped, so this never writes an empty file. Data read back from the
		/// cache while offline also reaches here through the callbacks and is written again to the
		/// same path.
		/// </summary>
		private void CacheItem(string cacheDirectory, string itemName, byte[] data)
		{
			if (data.Length <= 0)
				return;
			
            
            string uri = cacheDirectory + itemName;
            
            ThreadInfo info = new ThreadInfo();
            info.FilePath = uri;
            info.Data = data;

            // The write runs on a pool thread. WriteAllBytes replaces any file already at that
            // path; writes are taken one at a time, so two for the same file never overlap.
            ThreadPool.QueueUserWorkItem(this.WriteToFileThread, info);
		}

        void WriteToFileThread(System.Object o)
        {
			ThreadInfo info = o as ThreadInfo;
			lock (writeLock) File.WriteAllBytes(info.FilePath, info.Data);
        }

        /// <summary>
        /// With caching off this is false for every path.
        /// </summary>
        private bool IsCached(string path)
        {
			if (!this.UseCache)
				return false;
			
			if (File.Exists(path))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// The suffixes start and end with a slash, so callers append a file name directly; the
        /// folder is created if missing.
        /// </summary>
        private string BuildDirectory(string suffix)
        {
            string dir = UnityEngine.Application.persistentDataPath + suffix;

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }
    }
}
