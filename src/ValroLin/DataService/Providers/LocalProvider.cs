using System;
using ValroLin.DataService.Utils;
using ValroLin.DataService.Providers;
using SimpleJSON;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace ValroLin.DataService.Providers {

	/// <summary>
	/// Local resource provider, could be implemented to provide additional caching options.
	/// </summary>
	public class LocalProvider : ModelProvider {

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
		public LocalProvider () {
		}


		/// <summary>
		/// Initialize the provider stack
		/// </summary>
		public LocalProvider (IModelProvider provider, IModelProvider requester) : base (provider, requester) { }


		/// <summary>
		/// Initialize the provider stack
		/// </summary>
		public LocalProvider (IModelProvider provider, IModelProvider requester, IHTTP http, string path) : base (provider, requester) {
			this.http = http;
			this.path = path;
		}


		/// <summary>
		/// Initialize the instance of the provider
		/// </summary>
		public LocalProvider (IHTTP http, string path) {
			this.http = http;
			this.path = path;
		}


		/// <summary>
		/// Generates a URL based on the name and id of an item
		/// </summary>
		/// <param name="name">The name of the resource</param>
		/// <param name="id">The id of the resource</param>
		protected string URL (string name, int id) {

			if (path == null)
				Application.Instance.Throw (this, new System.Diagnostics.StackFrame (true));

			// path is prefixed as-is, so it must end with a directory separator for files to land
			// in the directory that ClearCache and _All scan. Example: path "/cache/", name
			// "location", id 7 gives "/cache/location_7".
			return path + name + "_" + id.ToString ();
		}


		/// <summary>
		/// Checks if all items have been returned
		/// </summary>
		/// <param name="items">The items array to inspect</param>
		protected bool AreAllReturned (JSONNode[] items) {

			// for each item
			foreach (JSONNode item in items)

				// a null value is returned
				if (item == null)
					
					// return false
					return false;

			// return true
			return true;
		}


		/// <summary>
		/// Clears the local cache
		/// </summary>
		public void ClearCache () {
			
			DirectoryInfo info = new DirectoryInfo (path);
			// Every file in the directory is removed, not only those this provider wrote,
			// including temp*.jpg images of a LocalResourceProvider sharing the same path.
			FileInfo[] files = info.GetFiles ("*");

			foreach (FileInfo file in files)
			File.Delete (file.FullName);
		}



		/// <summary>
		/// Saves the item to local location.
		/// </summary>
		/// <param name="item">The model item to save.</param>
		protected override void _Save<T> (T item) {

			// get the type
			string name = typeof(T).Name.ToLower();

			// get the url
			string url = URL (name, item.ID);

			// get the text
			string text = item.ToString();

			// if the type is an institution or location, save locally
			if (name == "institution" || name == "location")
				if (text != null) {

					if (File.Exists (url))
						File.Delete (url);

					// Only institution and location items reach here. The text is stored as
					// compressed UTF-8 bytes, so names outside ASCII survive.
					File.WriteAllBytes (url, ArrayExtension.Compress (this, Encoding.UTF8.GetBytes (text)));
				}
		}



		/// <summary>
		/// Gets all model items.
		/// </summary>
		/// <returns>The list of model items.</returns>
		/// <param name="callback">The callback that returns the list.</param>
		protected override void _All<T> (Action<List<T>> callback) {

			// get the model type
			Type t = typeof(T);

			// get the models name
			string name = t.Name.ToLower();

			// Each file is requested with its index as callback data, so every reply fills its own
			// slot and the list keeps file order whatever order replies arrive in. The callback
			// runs only once no slot is null.
			DirectoryInfo info = new DirectoryInfo (path);
			// The pattern is the lowercase type name plus an underscore, the same form URL
			// produces, so only this type's files are read.
			FileInfo[] files = info.GetFiles (name + "_*");

			// get the number of files
			int n_files = files.Length;

			// no files of this type: a miss
			if (n_files == 0)
				callback (null);

			// create new container for items
			JSONNode[] items = new JSONNode[files.Length];

			// for each file
			for (int i = 0; i < n_files; i++)

				// request the file
				http.Request (

					// proxy json file
					files [i].FullName,

					// callback
					(JSONNode json, int index) => {

						// store json node at index from callback
						items [index] = json;

						// determine if all items were returned
						bool areAllReturned = AreAllReturned (items);

						// if all items were returned
						if (areAllReturned) {

							// create item container
							List<T> results = new List<T>();

							// for each item
							for (int k = 0; k < n_files; k++)
							{

								// initialize model
								T result = (T)Activator.CreateInstance(t, items[k]);

								// add item to list
								results.Add(result);
							}

							// return results
							callback(results);
						}
					},

					// callback data
					i
				);
		}



		/// <summary>
		/// Request the resource at the given URL
		/// </summary>
		/// <param name="id">The model id</param>
		/// <param name="callback">Callback when resource is requested</param>
		protected override void _Find<T> (int id, Action<T> callback) {

			// The file is read through http, so http must be set even though the data is on the
			// device.
			if (http == null)
				Application.Instance.Throw (this, new System.Diagnostics.StackFrame (true));

			// get the model type
			Type t = typeof(T);

			string name = t.Name.ToLower ();

			// get the url
			string url = URL (name, id);

			// if the url exists
			if (File.Exists (url)) {

				http.Request (url, (JSONNode json) => {
					// T must have a public constructor taking a JSONNode, or
					// Activator.CreateInstance throws. The result reaches the callback only when
					// http replies.
					T result = (T)Activator.CreateInstance (t, json);
					callback (result);
				});

				// return
				return;
			}

			// the value could not be found,
			// or is case sensitive and doesn't match
			callback (default(T));
		}



		/// <summary>
		/// Deletes the cached file located on device
		/// </summary>
		/// <param name="id">The model id</param>
		protected override void _Delete<T> (int id) {

			// get the type
			string name = typeof(T).Name.ToLower();

			// get the url
			string url = URL (name, id);

			// if the url exists
			if (File.Exists (url))

				// delete the file
				File.Delete (url);
		}
	}
}
