/*
 * Media models whose resources belong to a stop: adds the ActualStopID value on top of Resource,
 * and the two-argument constructor keeps the resource supplier used to fetch the media.
 */
using UnityEngine;

namespace ValroLin.DataService {
    public abstract class MediaResource<T> : Resource<T>, IMediaResource, IResource where T: class, IModel, IResource, new() {
        protected int actualStopID;

        public MediaResource() {}
        public MediaResource(int id) : base(id) {}
        public MediaResource(IModelProvider provider): base(provider) {}
        public MediaResource(IModelProvider provider, IResourceProvider supplier): base(provider) {
            this.supplier = supplier;
        }
        public int ActualStopID {
            
            get {
                return this.actualStopID;
            }
            set {
                this.actualStopID = value;
            }
        }
    }
}
