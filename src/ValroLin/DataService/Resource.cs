using System;
using System.Diagnostics;
using UnityEngine;

namespace ValroLin.DataService {
    /// <summary>
    /// A model with an image. URL is imageURL, or thumbnailURL when imageURL is empty. The texture
    /// comes from supplier, the head of a resource provider chain.
    /// </summary>
    public abstract class Resource<T> : Model<T>, IResource where T: class, IModel, IResource, new() {
        protected IResourceProvider supplier;
        protected string            imageURL;
        protected string            thumbnailURL;
        protected Texture2D         texture;

        public Resource() {}
        public Resource(int id) : base(id) {}
        public Resource(IModelProvider provider) : base(provider) {}
        public Resource(IModelProvider provider, IResourceProvider supplier) : base(provider) {
            this.supplier = supplier;
        }

        public Texture2D Texture {
            get { return this.texture; }
            set { this.texture = value; }
        }

        public string URL {
            get { return string.IsNullOrEmpty(this.imageURL) ? this.thumbnailURL : this.imageURL; }
            set { this.imageURL = value; }
        }

        public int ResourceID {
            get { return this.id; }
            set { this.id = value; }
        }

        public abstract string Name { get; }
        public abstract ValroLin.Internals.Model Model { get; set; }

        /// <summary>
        /// Drops the reference only: the cache provider owns and destroys the textures it stores.
        /// </summary>
        public void Release() {
            this.texture = null;
        }

        /// <summary>
        /// Sets item.Texture from the supplier chain (null when no tier has it), then calls back.
        /// </summary>
        public void LoadTexture(T item, Action<T> callback) {
            if (this.supplier == null) {Application.Instance.Throw(this, new StackFrame(true));}

            this.supplier.Find<T>(item, delegate(T found, Texture2D texture) {
                found.Texture = texture;
                callback(found);
            });
        }
    }
}
