/*
 * Forms one link in a chain of model stores. Each link first asks its own store through the
 * abstract underscore methods. On a miss (null), it passes the request to the next link, provider.
 * On a hit, it copies the result back to the link that asked, requester. Subclasses supply only
 * the storage operations.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ValroLin.DataService {
    public abstract class ModelProvider: IModelProvider {
        public IModelProvider provider;
        public IModelProvider requester;

        public ModelProvider() {
        }
        
        public ModelProvider(IModelProvider provider, IModelProvider requester) {
            this.provider  = provider;
            this.requester = requester;
        }
        
        public void Save<T>(List<T> items) where T: class, IModel, new() {

            foreach (T item in items) {
                this.Save<T>(item);
            }
        }
        
        public void Save<T>(T item) where T: class, IModel, new() {

            // The requester is written first, then this link's own store.
            if (this.requester != null) {
                this.requester.Save<T>(item);
            }
            this._Save<T>(item);
        }
        
        public void All<T>(Action <List<T>> callback) where T: class, IModel, new() {

            Action <List<T>> getAllFromProvider = delegate(List<T> ts) {
                // A miss is forwarded with the original callback, so this link does not store what
                // the next link finds; that link saves it to its own requester instead. With no
                // next link, null reaches the caller.
                if (ts == null) {
                    if (this.provider == null) {
                        callback(ts);
                    } else {
                    this.provider.All<T>(callback);
                    }
                } else {
                    // An empty but non-null list counts as a hit and is not forwarded.
                    if (this.requester != null) {
                        this.requester.Save<T>(ts);
                    }
                    callback(ts);
                }
            };
            
            this._All<T>(getAllFromProvider);
        }
        
        public void Find<T>(int id, Action<T> callback) where T: class, IModel, new() {

            Action <T> getFromProvider = delegate(T t) {
                if (t == null) {
                    if (this.provider == null) {
                        callback(t);
                    } else {
                        this.provider.Find<T>(id, callback);
                    }
                } else {
                    if (this.requester != null) {
                        this.requester.Save<T>(t);
                    }
                    callback(t);
                }
            };
            
            this._Find<T>(id, getFromProvider);            
        }

        public void Delete<T>(int id) where T: class, IModel, new() {
            // Deletes from this link's store only; neither neighbour is touched.
            this._Delete<T>(id);
        }
        
        protected abstract void _Save<T>(T item) where T: class, IModel, new();
        protected abstract void _All<T>(Action <List<T>> callback) where T: class, IModel, new();
        protected abstract void _Find<T>(int id, Action<T> callback) where T: class, IModel, new();
        protected abstract void _Delete<T>(int id) where T: class, IModel, new();
    }
}
