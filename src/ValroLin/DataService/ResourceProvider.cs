using System;
using UnityEngine;

namespace ValroLin.DataService {
    /// <summary>
    /// One tier in a chain of texture stores, as ModelProvider is for models. It tries its own
    /// store first and asks provider on a miss. A hit is also copied up to requester.
    /// </summary>
    public abstract class ResourceProvider: IResourceProvider {
        public IResourceProvider provider;
        public IResourceProvider requester;

        public ResourceProvider() {
        }

        public ResourceProvider(IResourceProvider provider, IResourceProvider requester) {
            this.provider  = provider;
            this.requester = requester;
        }

        /// <summary>
        /// Requester is written before this tier's own store.
        /// </summary>
        public void Save<T>(T item, Texture2D texture) where T: class, IModel, IResource, new() {
            if (this.requester != null) {
                this.requester.Save<T>(item, texture);
            }
            this._Save<T>(item, texture);
        }

        public void Find<T>(T item, Action<T, Texture2D> callback) where T: class, IModel, IResource, new() {

            // A null texture is a miss. On a miss the provider answers the caller directly.
            Action<T, Texture2D> getFromProvider = delegate(T t, Texture2D texture) {
                if (texture == null) {
                    if (this.provider == null) {
                        callback(t, texture);
                    } else {
                        this.provider.Find<T>(item, callback);
                    }
                } else {
                    if (this.requester != null) {
                        this.requester.Save<T>(t, texture);
                    }
                    callback(t, texture);
                }
            };

            this._Find<T>(item, getFromProvider);
        }

        public void Delete<T>(T item) where T: class, IModel, IResource, new() {
            this._Delete<T>(item);
        }

        protected abstract void _Save<T>(T item, Texture2D texture) where T: class, IModel, IResource, new();
        protected abstract void _Find<T>(T item, Action<T, Texture2D> callback) where T: class, IModel, IResource, new();
        protected abstract void _Delete<T>(T item) where T: class, IModel, IResource, new();
    }
}
