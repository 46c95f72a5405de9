using System;
using System.Collections.Generic;

using SimpleJSON;

using ValroLin.Internals;
using ValroLin.DataService.Providers;

namespace ValroLin.DataService.Models
{
    /// <summary>
    /// A model object representing a photo.
    /// </summary>
    public class Photo : Resource<Photo>
    {
        /// <summary>
        /// Title of the photo.
        /// </summary>
        protected string title;
        /// <summary>
        /// Never assigned, so LocationID stays 0.
        /// </summary>
        protected int locationId;
        protected int stopId;
        /// <summary>
        /// Never assigned, so AspectRatio and MaxWidth stay 0.
        /// </summary>
        protected float aspectRatio;
        protected int maxWidth;
        protected List<Image> images = new List<Image>();

        /// <summary>
        /// Initializes a new blank instance of the <see cref="Photo"/> class.
        /// </summary>
        public Photo() {}

        /// <summary>
        /// Initializes a new blank instance of the <see cref="Photo"/> class with a defined ID.
        /// </summary>
        /// <param name="id">ID of the photo.</param>
        public Photo(int id) : base(id) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Photo"/> class from a JSON object.
        /// </summary>
        /// <param name="json">JSON object containing information about the photo.</param>
        public Photo(JSONNode json) {
            // No required-attribute check is done here; missing keys come through as SimpleJSON
            // defaults, such as 0 for AsInt.
            Init(json["photoid"].AsInt, json["title"], json["stopid"].AsInt, json["thumbnail"], json["path"].AsArray);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Photo"/> class.
        /// </summary>
        /// <param name="provider">A provider to use in requests.</param>
        /// <seealso cref="Photo(IModelProvider, IResourceProvider)"/>
        public Photo(IModelProvider provider) : base(provider) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Photo"/> class with a defined request provider.
        /// </summary>
        /// <param name="provider">Provider to provide photos.</param>
        /// <param name="supplier">Provider to provide things like textures and images.</param>
        public Photo(IModelProvider provider, IResourceProvider supplier) : base(provider, supplier) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Photo"/> class from a JSON object.
        /// </summary>
        /// <param name="id">Database ID of the photo.</param>
        /// <param name="title">Title of the photo.</param>
        /// <param name="stopId">Stop ID</param>
        /// <param name="thumbnailUrl">Url location of the photo as a thumbnail.</param>
        /// <param name="items">A JSON object containing items that belong to this photo.</param>
        public Photo(int id, string title, int stopId, string thumbnailUrl, JSONArray items) {
            Init(id, title, stopId, thumbnailUrl, items);
        }

        /// <summary>
        /// Gets the title of the photo.
        /// </summary>
        /// <value>The title of the photo.</value>
        public string Title {
            get { return title; }
        }

        /// <summary>
        /// Gets the location identifier.
        /// </summary>
        /// <value>The location identifier.</value>
        public int LocationID {
            get { return locationId; }
        }

        /// <summary>
        /// Gets the stop identifier.
        /// </summary>
        /// <value>The stop identifier.</value>
        public int StopID {
            get { return stopId; }
        }

        /// <summary>
        /// Gets the aspect ratio of the photo.
        /// </summary>
        /// <value>The aspect ratio of the photo.</value>
        public float AspectRatio {
            get { return aspectRatio; }
        }

        /// <summary>
        /// Gets the maximum width.
        /// </summary>
        /// <value>The maximum width.</value>
        public int MaxWidth {
            get { return maxWidth; }
        }

        /// <summary>
        /// Gets the title of this photo.
        /// </summary>
        /// <value>The title as a string.</value>
        public override string Name {
            get { return title; }
        }

        /// <summary>
        /// Gets the set of images that belong to this photo.
        /// </summary>
        /// <value>The set of images that belong to this photo.</value>
        public List<Image> Images {
            get { return images; }
        }

        /// <summary>
        /// Gets the model type for this object.
        /// </summary>
        /// <value>
        /// The model type for this object.
        /// </value>
        public override Model Model {
            get { return Model.Photo;  }
            set { }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Photo"/> class from a JSON object.
        /// </summary>
        /// <param name="id">Database ID of the photo.</param>
        /// <param name="title">Title of the photo.</param>
        /// <param name="thumbnailUrl">Url location of the photo as a thumbnail.</param>
        /// <param name="items">A JSON object containing items that belong to this photo.</param>
        protected void Init(int id, string title, int stopId, string thumbnailUrl, JSONArray items) {
            this.id = id;
            this.title = title;
            this.stopId = stopId;
            this.imageURL = thumbnailUrl;

            // Image IDs are derived from the photo ID
            int imageId = id * 13;

            // A missing or non-array "path" yields no images rather than failing.
            if (items != null) {
                foreach (JSONNode item in items) {
                    // Each item is stored as its string value, without JSON quotes.
                    images.Add(new Image(imageId++, item.Value));
                }
            }
        }

        /// <summary>
        /// Gives this model a relationship to a stop.
        /// </summary>
        /// <param name="stop">Stop with which this model`s stop identifier will be associated.</param>
        public void BelongsTo(Stop stop) {
            this.stopId = stop.ID;
            // Also records this photo on the stop so both sides stay consistent. ID must already
            // be set.
            stop.PhotoIDs.Add(ID);
        }

        /// <summary>
        /// Retrieves the stop model to which the ID associated with this model belong.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="Stop.Find(int, System.Action{Stop})"/>
        public void Stop(System.Action<Stop> callback) {
            Application.Instance.Resolve<Stop>().Find(stopId, callback);
        }
    }
}
