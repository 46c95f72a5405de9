/*
 * Keeps models in memory in a two-level dictionary, first by the full name of the generic type
 * argument and then by model ID, so each ID can be stored once per type. Save fills a bucket, Find
 * and All read it back through callbacks, and Delete removes one entry. Location.Refresh deletes
 * before it saves because Save will not overwrite an existing entry.
 */
using System;
using System.Xml.Schema;
using System.Collections.Generic;

using ValroLin.Internals;

namespace ValroLin.DataService.Providers
{
    public class CacheProvider : ModelProvider
    {
        protected Dictionary<string, Dictionary<int, IModel>> store = new Dictionary<string, Dictionary<int, IModel>>();

        public CacheProvider() {}
        public CacheProvider(IModelProvider provider, IModelProvider requester) : base(provider, requester) {}

        protected override void _Save<T>(T item) {
            // Determine the store for our type, if it doesnt exist then add it
            string type = typeof(T).FullName;
            if (!store.ContainsKey(type)) {
                store.Add(type, new Dictionary<int, IModel>());
            }

            // Determine if we have already save this item.  If we have then dont save again
            if (!store[type].ContainsKey(item.ID)) {
                store[type].Add(item.ID, item);
            }
        }

        protected override void _All<T>(Action<List<T>> callback) {
            string type = typeof(T).FullName;
            Dictionary<int, IModel> items;
            List<T> models = null;

            if (store.ContainsKey(type)) {
                items = store[type];
                if (items.Count > 0) {
					models = new List<T>();
                    foreach (var kvp in items) {
                        models.Add((T) kvp.Value);
                    }
                }
            }

            // The callback gets null, not an empty list, when the type has no bucket or its bucket
            // is empty.
            callback.Invoke(models);
        }

        protected override void _Find<T>(int id, Action<T> callback) {
            string type = typeof(T).FullName;
            T item = default(T);

            if (store.ContainsKey(type) && store[type].ContainsKey(id)) {
                item = (T) store[type][id];
            }

            // The callback gets default(T) when either the type or the ID is missing.
            callback.Invoke(item);
        }

        protected override void _Delete<T>(int id) {
            string type = typeof(T).FullName;

            if(store.ContainsKey(type) && store[type].ContainsKey(id))
                store[type].Remove(id);
            

        }
    }
}
