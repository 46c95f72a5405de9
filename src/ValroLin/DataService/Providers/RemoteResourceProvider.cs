using System;
using ValroLin.DataService.Utils;
using UnityEngine;


namespace ValroLin.DataService.Providers {
	/// <summary>
	/// Unity Remote resource provider. Queries a remote resource provider for an image
	/// </summary>
	public class RemoteResourceProvider : ResourceProvider {

		/// <summary>
		/// The HTTP Request manager.
		/// </summary>
		protected IHTTP http;


		/// <summary>
		/// Empty constructor
		/// </summary>
		public RemoteResourceProvider () { }



		/// <summary>
		/// Initializes the provider
		/// </summary>
		public RemoteResourceProvider (IResourceProvider provider, IResourceProvider requester) : base (provider, requester) { }



		/// <summary>
		/// Initializes the provider
		/// </summary>
		public RemoteResourceProvider (IHTTP http) {
			this.http = http;
		}



		/// <summary>
		/// Initializes the provider
		/// </summary>
		public RemoteResourceProvider (IResourceProvider provider, IResourceProvider requester, IHTTP http) : base (provider, requester) {
			this.http = http;
		}



		/// <summary>
		/// Can't save images on remote provider.
		/// </summary>
		/// <param name="item">The image resource</param>
		/// <param name="texture">The resource texture</param>
		protected override void _Save<T> (T item, Texture2D texture) {

			// throw error
			Application.Instance.Throw (this, new System.Diagnostics.StackFrame (true));
		}



		/// <summary>
		/// Can't delete resource on remote provider
		/// </summary>
		/// <param name="item">The item to delete</param>
		protected override void _Delete<T> (T item) {

			// throw error
			Application.Instance.Throw (this, new System.Diagnostics.StackFrame (true));
		}



		/// <summary>
		/// Retrieves an image texture from a remote resource
		/// </summary>
		/// <param name="item">The resource model</param>
		/// <param name="callback">The async texture result</param>
		protected override void _Find<T> (T item, Action<T, Texture2D> callback) {

			// Requests go through http, so it must be set; only the constructors taking an IHTTP
			// set it.
			if (http == null)
				Application.Instance.Throw (this, new System.Diagnostics.StackFrame (true));

			// if no resource location is given, return no texture
			if (item.URL == string.Empty || item.URL == null) {
				// Items without a URL get no texture at once, with no request and no change to
				// offline mode.
				callback (item, null);
				return;
			}

			// load a remote resource
			http.Request (item.URL, (bytes) => {

				// A null response counts as a failed download: the caller gets no texture and the
				// app enters offline mode. The callback runs before the flag is set, so it still
				// sees the previous mode.
				if (bytes == null) {

					// present response
					callback (item, null);

					// device is offline
					Application.Instance.IsOfflineMode = true;

					// return
					return;
				}

				// the device is back online
				Application.Instance.IsOfflineMode = false;

				// get a new texture
				Application.Instance.GetTexture ((texture) => {

					// load texture from memory
					texture.LoadImage (bytes);

					// return the texture
					callback (item, texture);
				});
			});
		}
	}
}
