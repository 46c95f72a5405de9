/*
 * Holds textures in memory for each model, keyed by the full name of the type argument and then
 * the model's ID. It follows the same save, find and delete pattern as the model cache.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32.SafeHandles;

using UnityEngine;

using ValroLin.Internals;

namespace ValroLin.DataService.Providers
{
    public class CacheResourceProvider : ResourceProvider
    {
        protected Dictionary<string, Dictionary<int, Texture2D>> store = new Dictionary<string, Dictionary<int, Texture2D>>();

        public CacheResourceProvider() {}
        public CacheResourceProvider(IResourceProvider provider, IResourceProvider requester) : base(provider, requester) {}

        protected override void _Save<T>(T item, Texture2D texture) {
            // Determine the store for our type, if it doesnt exist then add it
            string type = typeof(T).FullName;
            if (!store.ContainsKey(type)) {
                store.Add(type, new Dictionary<int, Texture2D>());
            }

            // Determine if we have already save this item.  If we have then dont save again
            if (!store[type].ContainsKey(item.ID)) {
                store[type].Add(item.ID, texture);
            }
        }

        protected override void _Delete<T>(T item) {
            string type = typeof(T).FullName;
            if (store.ContainsKey(type) && store[type].ContainsKey(item.ID)) {
                // Destroys the Texture2D itself before removing the entry, so anything still
                // holding that texture is left with a destroyed object.
                UnityEngine.Object.Destroy(store[type][item.ID]);
                store[type].Remove(item.ID);
            }
        }

        protected override void _Find<T>(T item, Action<T, Texture2D> callback) {
            string type = typeof(T).FullName;
            Texture2D texture = null;

            if (store.ContainsKey(type) && store[type].ContainsKey(item.ID)) {
                texture = store[type][item.ID];
            }

            // When nothing is stored, the item is passed back with a null texture.
            callback.Invoke(item, texture);
        }
    }
}
