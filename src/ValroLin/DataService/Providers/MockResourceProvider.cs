using System;
using UnityEngine;


namespace ValroLin.DataService.Providers {
	/// <summary>
	/// Mock resource provider
	/// </summary>
	public class MockResourceProvider : ResourceProvider {



		/// <summary>
		/// Initializes the provider
		/// </summary>
		public MockResourceProvider (IResourceProvider provider, IResourceProvider requester) : base (provider, requester) { }



		/// <summary>
		/// Saves a new resource
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="texture">Texture.</param>
		protected override void _Save<T> (T item, Texture2D texture) {
		}



		/// <summary>
		/// Gets a resource texture
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="callback">Callback.</param>
		protected override void _Find<T> (T item, Action<T, Texture2D> callback) {

			// present callback
			callback (item, null);
		}



		/// <summary>
		/// Deletes a resource
		/// </summary>
		/// <param name="item">Item.</param>
		protected override void _Delete<T> (T item) {

			// do nothing
		}
	}
}
