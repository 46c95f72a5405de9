/*
 * Holds an image that can carry its own resource supplier. Its display name comes from the loaded
 * texture when there is one, and its Model value is None, with any assignment ignored.
 */
using UnityEngine;
using ValroLin;

namespace ValroLin.DataService.Models {
    /// <summary>
    /// Image addressed by URL; imageURL and url both hold it.
    /// </summary>
    public class Image: Resource<Image> {
        protected string url;

        public Image() {}

        public Image(IResourceProvider supplier) {
            this.supplier = supplier;
        }
        
        public Image(int id, string url) {
            this.imageURL = url;
            this.id  = id;
            this.url  = url;
        }

        public override string Name {
            get {
                // Falls back to "Image" until a texture has been assigned.
                return (this.texture == null) ? "Image" : this.texture.name;
            }
        }

        public override ValroLin.Internals.Model Model {
            get {
                return ValroLin.Internals.Model.None;
            }
            set { }
        }
    }
}
