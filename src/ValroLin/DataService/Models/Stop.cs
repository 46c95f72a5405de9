using System;
using System.Collections.Generic;

using SimpleJSON;

using ValroLin.Internals;
using ValroLin.DataService.Providers;

namespace ValroLin.DataService.Models
{
    /// <summary>
    /// A model object representing a stop.
    /// </summary>
    public class Stop : Resource<Stop>
    {
        protected int locationId;
        protected string title;
        /// <summary>
        /// Null when the service gives "null" or no main media type at all.
        /// </summary>
        protected Type mainMediaType;
        protected int mainMediaId;
        protected string audioUrl;
        protected string videoGuideURL;
        protected HashSet<int> photoIds = new HashSet<int>();
        protected HashSet<int> panoramaIds = new HashSet<int>();
        protected HashSet<int> cubicPanoramaIds = new HashSet<int>();
        protected HashSet<int> videoIds = new HashSet<int>();
        /// <summary>
        /// Unlike the other models, the model type here is settable, so a stop can report another
        /// Model value.
        /// </summary>
        protected Model model = Model.Stop;
        protected int fakeStopCount = 0;

        /// <summary>
        /// Initializes a new blank instance of the <see cref="Stop"/> class.
        /// </summary>
        public Stop() {}

        /// <summary>
        /// Initializes a new blank instance of the <see cref="Stop"/> class with a defined ID.
        /// </summary>
        /// <param name="id">ID of the stop.</param>
        public Stop(int id) : base(id) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Stop"/> class from a JSON object.
        /// </summary>
        /// <param name="json">JSON object containing information about the stop.</param>
        public Stop(JSONNode json) {

            // Determine the attributes that are required for this object to exist
            string[] attributes = new string[] {
                "stopid", "title", "main_media_type", "main_media_id"
            };


            // Determine if we were given a valid JSON object containing those requirements
            if (!IsValid(attributes, json)) {
                // Throw is reported but construction still continues with whatever fields are
                // present.
                Application.Instance.Throw(this, new System.Diagnostics.StackFrame(true));
            }

            // Determine the media type
            Type mediaType = GetMediaTypeFromName(json["main_media_type"]);

            // Initialize the properties of this model
            Init(
                json["stopid"].AsInt,
                json["title"],
                json["main_media_id"].AsInt,
                json["description"]["audioURL"],
                json["description"]["videoGuideURL"],
                mediaType
            );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Stop"/> class.
        /// </summary>
        /// <param name="id">Database ID of the stop.</param>
        /// <param name="title">Title of the stop.</param>
        /// <param name="mainMediaType">Type of media this main media is (model name).</param>
        /// <param name="mainMediaId">Main media identifier.</param>
        /// <param name="audioUrl">URL location of an audio guide if this stop has one.</param>
        public Stop(int id, string title, int mainMediaId, string audioUrl, string videoGuideURL, Type mainMediaType = null) {
            Init(id, title, mainMediaId, audioUrl, videoGuideURL, mainMediaType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Stop"/> class with a defined request provider.
        /// </summary>
        /// <param name="provider">Provider to provide stops.</param>
        /// <param name="supplier">Provider to provide things like textures and images.</param>
        public Stop(IModelProvider provider, IResourceProvider supplier) : base(provider, supplier) { }

        /// <summary>
        /// Set while the location is parsed: by a panorama whose ID matches the main media, or by a
        /// video. Stays null otherwise.
        /// </summary>
        public IMediaResource mainMedia { get; set; }


        /// <summary>
        /// Gets the location id.
        /// </summary>
        /// <value>The location id.</value>
        public int LocationID {
            get { return locationId; }
        }

        /// <summary>
        /// Gets the title of the stop.
        /// </summary>
        /// <value>Title of the stop.</value>
        public string Title {
            get { return title; }
        }

        /// <summary>
        /// Gets the type of the main media associated with the stop.
        /// </summary>
        /// <value>The media type.</value>
        public Type MainMediaType {
            get { return mainMediaType; }
        }

        /// <summary>
        /// Gets the main media ID associated with the stop.
        /// </summary>
        /// <value>The main media identifier.</value>
        /// <seealso cref="MainMediaType"/>
        public int MainMediaID {
            get { return mainMediaId; }
        }

        /// <summary>
        /// Gets the set of photo IDs associated with the stop.
        /// </summary>
        /// <value>The set of photo identifiers.</value>
        /// <seealso cref="HasMany(Photo)"/>
        public HashSet<int> PhotoIDs {
            get { return photoIds; }
        }

        /// <summary>
        /// Gets the set of panorama IDs associated with the stop.
        /// </summary>
        /// <value>The set of panorama identifiers.</value>
        /// <seealso cref="HasMany(Panorama)"/>
        public HashSet<int> PanoramaIDs {
            get { return panoramaIds; }
        }

        /// <summary>
        /// Gets the set of cubic panorama IDs associated with the stop.
        /// </summary>
        /// <value>The set of cubic panorama identifiers.</value>
        /// <seealso cref="HasMany(CubicPanorama)"/>
        public HashSet<int> CubicPanoramaIDs {
            get { return cubicPanoramaIds; }
        }

        /// <summary>
        /// Gets the set of video IDs associated with the stop.
        /// </summary>
        /// <value>The set of video identifiers.</value>
        /// <seealso cref="HasMany(Video)"/>
        public HashSet<int> VideoIDs {
            get { return videoIds; }
        }

        /// <summary>
        /// Gets the URL location of the audio clip for the stop.
        /// </summary>
        /// <value>The audio URL.</value>
        public string AudioURL {
            get { return audioUrl; }
        }

        public string VideoGuideURL {
            get { return videoGuideURL; }
        }

        public int FakeStopCount {
            get { return fakeStopCount; }
            set { fakeStopCount = value; }
        }

        /// <summary>
        /// Gets the name of this stop. This is a generic accessor for the stop`s title.
        /// </summary>
        /// <value>The name as the title of the stop.</value>
        public override string Name {
            get { return title; }
        }

        /// <summary>
        /// A static lookup table that converts a string into another object (typically a parent model object).
        /// </summary>
        private static Dictionary<string, int> lookup;

        /// <summary>
        /// Gets the model type for this object.
        /// </summary>
        /// <value>
        /// The model type for this object.
        /// </value>
        public override Model Model {
            get { return model;  }

            set { model = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Stop"/> class from a JSON object.
        /// </summary>
        /// <param name="id">Database ID of the stop.</param>
        /// <param name="title">Title of the stop.</param>
        /// <param name="mainMediaType">Type of the main media.</param>
        /// <param name="mainMediaId">Main media identifier.</param>
        /// <param name="audioUrl">URL location of the audio clip for the stop.</param>
        protected void Init(int id, string title, int mainMediaId, string audioUrl, string videoGuideURL, Type mainMediaType) {
            this.id = id;
            this.title = title;
            this.mainMediaType = mainMediaType;
            this.mainMediaId = mainMediaId;
            this.audioUrl = audioUrl;

            //fixes issue where locations using share.valrolin cannot show videoGuideURL for the video.
            if(videoGuideURL != string.Empty && videoGuideURL != null){
                // Only a path beginning with that exact prefix is rewritten into an absolute URL;
                // other URLs pass through unchanged.
                videoGuideURL = videoGuideURL.Replace("/s3-valrolin", "http://valrolin.s3.amazonaws.com");
            }
            this.videoGuideURL = videoGuideURL;
        }

        /// <summary>
        /// Converts a media name to a corresponding type.
        /// </summary>
        /// <param name="mediaTypeName">Media type name as found from calls to the DataServices API.</param>
        /// <returns><see cref="Type"/> of corresponding media name.</returns>
        protected Type GetMediaTypeFromName(string mediaTypeName) {
            switch (mediaTypeName) {
                case "photo":
                    return typeof(Photo);
                case "panorama":
                    // "panorama" maps to CubicPanorama, so a check against typeof(Panorama) will
                    // not match a stop parsed here.
                    return typeof(CubicPanorama);
                // Both the literal string "null" and an absent value mean the stop has no main
                // media.
                case "null":
                case null:
                    return null;
                case "video":
                    return typeof(Video);
                default:
                    this.Log("Media Type [" + mediaTypeName + "] Not Found");
                    // An unknown name is reported, and the stop is still built with no main media
                    // type.
                    Application.Instance.Throw(this, new System.Diagnostics.StackFrame(true));
                    return null;
            }
        }

        /// <summary>
        /// Denotes that the given stop belongs to a tour location.
        /// </summary>
        /// <param name="location">Tour that belongs to a specific location.</param>
        public void BelongsTo(Location location) {
            this.locationId = location.ID;
            // Also records this stop on the location so both sides stay consistent. ID must
            // already be set.
            location.StopIDs.Add(ID);
        }

        /// <summary>
        /// Retrieves the location model to which the ID associated with this model belong.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="Find(int, System.Action{T})"/>
        public void Location(System.Action<Location> callback) {
            Application.Instance.Resolve<Location>().Find(locationId, callback);
        }

        /// <summary>
        /// Denotes that a location tour has many photos.
        /// </summary>
        /// <param name="photo">Photo of this tour stop.</param>
        /// <seealso cref="Photo.BelongsTo(Stop)"/>
        public void HasMany(Photo photo) {
            photo.BelongsTo(this);
        }

        /// <summary>
        /// Retrieves all of the photos for this stop.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="All(System.Action{List{Photo}})"/>
        /// <seealso cref="These(System.Action{List{Stop}})"/>
        public void Photos(System.Action<List<Photo>> callback) {
            Application.Instance.Resolve<Photo>().These(PhotoIDs, callback);
        }

        /// <summary>
        /// Denotes that a location tour has many panoramas.
        /// </summary>
        /// <param name="panorama">Panorama of this tour stop.</param>
        /// <seealso cref="Panorama.BelongsTo(Stop)"/>
        public void HasMany(Panorama panorama) {
            panorama.BelongsTo(this);
        }

        /// <summary>
        /// Retrieves all of the panoramas for this stop.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="Find(int, System.Action{T})"/>
        /// <seealso cref="These(System.Action{List{Panorama}})"/>
        public void Panoramas(System.Action<List<Panorama>> callback) {
            Application.Instance.Resolve<Panorama>().These(PanoramaIDs, callback);
        }

        /// <summary>
        /// Denotes that a location tour has many cubic panoramas.
        /// </summary>
        /// <param name="cubic">Cubic panorama of this tour stop.</param>
        /// <seealso cref="CubicPanorama.BelongsTo(Stop)"/>
        public void HasMany(CubicPanorama cubic) {
            cubic.BelongsTo(this);
        }

        /// <summary>
        /// Retrieves all of the cubic panoramas for this stop.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="Find(int, System.Action{T})"/>
        /// <seealso cref="These(System.Action{List{CubicPanorama}})"/>
        public void CubicPanoramas(System.Action<List<CubicPanorama>> callback) {
            Application.Instance.Resolve<CubicPanorama>().These(CubicPanoramaIDs, callback);
        }

        /// <summary>
        /// Denotes that a location tour has many videos.
        /// </summary>
        /// <param name="video">Video of this tour stop.</param>
        /// <seealso cref="Video.BelongsTo(Stop)"/>
        public void HasMany(Video video) {
            video.BelongsTo(this);
        }

        /// <summary>
        /// Retrieves all of the videos for this stop.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="Find(int, System.Action{T})"/>
        /// <seealso cref="These(System.Action{List{Video}})"/>
        public void Videos(System.Action<List<Video>> callback) {
            Application.Instance.Resolve<Video>().These(VideoIDs, callback);
        }
    }
}
