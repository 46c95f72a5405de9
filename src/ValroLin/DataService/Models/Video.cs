/*
 * Represents one video record with its metadata, a set of URLs taken from the JSON "path" array,
 * and a link to a Stop. The JSON constructor copies that array into a string array and passes it,
 * with the other fields, to Init; the ID and provider constructors defer to the base class. The
 * stream flags classify the type string, and BelongsTo and Stop write and read the stored stop ID
 * in the same way as Panorama.
 */
using System;
using ValroLin.Internals;
using SimpleJSON;

namespace ValroLin.DataService.Models
{
	/// <summary>
	/// This model holds video resources.
	/// You can either use it to consume a model from an existing server
	/// or you can create your own Video and persist it
	/// </summary>
	public class Video : MediaResource<Video>
	{	
		protected string title;
        protected string videoId;
        protected int locationId;
        protected int stopID;
        protected string type;
        protected string playbackType;
        protected string projection;
        protected string stereoProjection;
        protected string createTime;
        protected string[] sizeUrls;
		
		
        public Video() : base() {}
        public Video( int id ) : base( id ) {}
		public Video( JSONNode json ) : base( )
		{
			string[] required = { "id", "title", "videoid", "loc_id", "type", "playback_type", "projection", "stereo_projection", "create_time", "path", "thumbnail", "stopid" };
			// The IsValid result is not checked here, so construction continues whatever it
			// returns.
			IsValid( required, json );

			// Each element's serialized text is trimmed of double quotes at both ends, so a string
			// element serialized as a.mp4 in quotes is stored as a.mp4.
			JSONArray jsonSizeurls = json[ "path" ].AsArray;
			int count = jsonSizeurls.Count;
			// This local array shadows the sizeUrls field; Init stores it into the field.
			string[] sizeUrls = new string[ count ];
			for ( int i = 0; i < count; i++ )
			{
				sizeUrls[ i ] = jsonSizeurls[ i ].ToString( ).Trim( '"' );
			}

			Init( json[ "id" ].AsInt, json[ "title" ], json[ "videoid" ], json[ "loc_id" ].AsInt, json[ "type" ], json[ "playback_type" ], json[ "projection" ], json[ "stereo_projection" ], json[ "create_time" ], sizeUrls, json[ "thumbnail" ], json[ "stopid" ].AsInt );
		}
        public Video( IModelProvider provider ) : base( provider ) {}
        public Video( IModelProvider provider, IResourceProvider supplier ) : base( provider, supplier ) {}

        public string Title { get { return this.title; } }
        public string VideoID { get { return this.videoId; } }
        public int LocationID { get { return this.locationId; } }
        public int StopID { get { return this.stopID; } }
        public string Type { get { return this.type; } }
        public string PlaybackType { get { return this.playbackType; } }
        public string Projection { get { return this.projection; } }
        public string StereoProjection { get { return this.stereoProjection; } }
        public string CreateTime { get { return this.createTime; } }
        /// <summary>
        /// Returns the stored array itself, so a caller changing its elements changes this video's
        /// URLs.
        /// </summary>
        public string[] SizeURLs { get { return this.sizeUrls; } }

        /// <summary>
        /// "livestream" makes IsLiveStream and IsStreamOnline true, "offlinestream" makes
        /// IsLiveStream and IsStreamOffline true, and any other type, null included, makes all
        /// three false.
        /// </summary>
        public bool IsLiveStream 		{ get { return this.type == "livestream" || this.type == "offlinestream"; } }
        public bool IsStreamOnline 		{ get { return this.IsLiveStream 	&& this.type == "livestream"; } }
        public bool IsStreamOffline 	{ get { return this.IsLiveStream 	&& this.type == "offlinestream"; } }

        public override string Name 		{ get { return this.title; } }
        public override Model Model
        {
            get { return Model.Video; }
            // Assignments are ignored, so the getter always reports Model.Video.
            set { } //Do nothing
        }
		
		
        /// <summary>
        /// Stores each argument into its field, with thumbnailUrl going to the thumbnailURL field;
        /// unlike Panorama, no Image object is built.
        /// </summary>
        protected void Init( int id, string title, string videoId, int locationId, string type, string playbackType, string projection, string stereoProjection, string createTime, string[] sizeUrls, string thumbnailUrl, int stopId )
        {
            this.id 			= id;
            this.title			= title;
            this.videoId 		= videoId;
            this.locationId 	= locationId;
            this.type			= type;
            this.playbackType	= playbackType;
            this.projection		= projection;
            this.stereoProjection = stereoProjection;
            this.createTime		= createTime;
            this.sizeUrls		= sizeUrls;
            this.thumbnailURL	= thumbnailUrl;
            this.stopID			= stopId;
        }

        public void BelongsTo( Stop stop )
        {
            stopID = stop.ID;
            // Adds this video's ID to the stop's VideoIDs, so ID should be set before calling.
            stop.VideoIDs.Add( ID );
        }

        public void Stop( Action<Stop> callback )
        {
            // The stop is looked up by the stored stopID and delivered through callback rather
            // than returned.
            Application.Instance.Resolve<Stop>().Find( stopID, callback );
        }
	}
}
