using System;
using ValroLin.DataService.Utils;
using System.IO;
using UnityEngine;
using ValroLin.DataService;

namespace ValroLin.DataService.Providers {
	/// <summary>
	/// Local resource provider, could be implemented to provide additional caching options.
	/// </summary>
	public class LocalResourceProvider : ResourceProvider {

		/// <summary>
		/// The HTTP Request manager
		/// </summary>
		protected IHTTP http;


		/// <summary>
		/// The path of the resource
		/// </summary>
		protected string path;


		/// <summary>
		/// Empty constructor
		/// </summary>
		public LocalResourceProvider () {
		}


		/// <summary>
		/// Initialize the provider stack
		/// </summary>
		public LocalResourceProvider (IResourceProvider provider, IResourceProvider requester) : base (provider, requester) {
		}


		/// <summary>
		/// Initialize the instance of the provider
		/// </summary>
		public LocalResourceProvider (IHTTP http, string path) {
			this.http = http;
			this.path = path;
		}


		/// <summary>
		/// Initialize the provider stack
		/// </summary>
		public LocalResourceProvider (IResourceProvider provider, IResourceProvider requester, IHTTP http, string path) : base (provider, requester) {
			this.http = http;
			this.path = path;
		}




		/// <summary>
		/// Clears the local cache
		/// </summary>
		public void ClearCache () {
			
			DirectoryInfo info = new DirectoryInfo (path);
			// Only cached images are removed; the files a LocalProvider writes to the same path
			// start with "institution_" or "location_", not "temp".
			FileInfo[] files = info.GetFiles ("temp*");

			foreach (FileInfo file in files)
			File.Delete (file.FullName);
		}



		/// <summary>
		/// Generate a URL based on the id of the object
		/// </summary>
		/// <param name="id">The id of the image model</param>
		protected string URL (int id) {

			if (path == null)
				Application.Instance.Throw (this, new System.Diagnostics.StackFrame (true));

			// The "temp" prefix is what ClearCache matches with "temp*". Example: path "/cache/",
			// id 42 gives "/cache/temp42.jpg"; path must end with a separator.
			return path + "temp" + id.ToString() + ".jpg";
		}



		/// <summary>
		/// Saves an instance of an image to the device
		/// </summary>
		/// <param name="item">The image resource</param>
		/// <param name="texture">The resource texture</param>
		protected override void _Save<T> (T item, Texture2D texture) {

			// get the file name
			string url = URL (item.ID);

			// if the file doesn't exists
			if (!File.Exists (url))

				// save the texture as a .jpg file
				File.WriteAllBytes (url, texture.EncodeToJPG ());
		}



		/// <summary>
		/// Deletes the cached file located on device
		/// </summary>
		/// <param name="item">The item to delete.</param>
		protected override void _Delete<T> (T item) {

			// get the url
			var url = URL (item.ID);

			// if the url exists
			if (File.Exists (url))

				// delete the file
				File.Delete (url);
		}



		/// <summary>
		/// Attempts to find an image texture locally
		/// </summary>
		/// <param name="item">The image resource</param>
		/// <param name="callback">The texture async result</param>
		protected override void _Find<T> (T item, Action<T, Texture2D> callback) {

			// The cached JPEG is read through http, so http must be set even for files on the
			// device.
			if (http == null)
				Application.Instance.Throw (this, new System.Diagnostics.StackFrame (true));

			// generate the url
			var url = URL (item.ID);

			// if the url exists
			if (File.Exists (url)) {

				// load texture from memory
				http.Request (url, (bytes) => {

					Application.Instance.GetTexture((texture) => {

						// LoadImage resizes the texture and replaces its contents with the decoded
						// bytes, so the texture handed out by GetTexture need not match the image
						// size.
						texture.LoadImage (bytes);
						texture.Apply ();

						callback (item, texture);
					});
				});

				// return, dont keep going
				return;
			}

			// cache item was not found
			callback (item, null);
		}
	}
}
