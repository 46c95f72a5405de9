/*
 * Represents one panorama record, built from a JSON node, from explicit values or through a model
 * or resource provider, and links it to a Stop. The JSON and explicit-value constructors both pass
 * their values to Init, which stores the scalar fields and wraps the full-size URL in an Image
 * whose ID is derived from the panorama ID. BelongsTo writes the stored stop ID and Stop reads it
 * to look the stop up through the application's resolver.
 */
using System;
using System.Diagnostics;
using ValroLin.Internals;
using SimpleJSON;

namespace ValroLin.DataService.Models
{
	/// <summary>
	/// This model holds Panorama resources.
	/// You can either use it to consume a model from an existing server
	/// or you can create your own Panorama and persist it
	/// </summary>
	public class Panorama : MediaResource<Panorama>
	{
        /// <summary>
        /// Scale applied to the panorama ID to get the full-size Image ID in Init.
        /// </summary>
        public const int IMAGE_ID_MULTIPLIER = 13;
		
        public Image FullSize;
        protected string internalID;
        protected int locationID;
        protected int stopID;
        protected string title;

		
        public Panorama() : base() {}
        public Panorama( int id ) : base( id ) {}
        public Panorama( JSONNode json ) : base( )
        {
            // IsValid checks these keys; on failure, Application.Instance.Throw receives this
            // object and the current stack frame with file information.
            string[] required = { "id", "title", "internalid", "loc_id", "path", "thumbnail", "stopid" };
            if ( !IsValid( required, json ) )
            {
                Application.Instance.Throw( this, new StackFrame( true ) );
            }

            Init( json[ "id" ].AsInt, json[ "internalid" ], json[ "loc_id" ].AsInt, json[ "stopid" ].AsInt,
                json[ "title" ], json[ "path" ], json[ "thumbnail" ] );
        }
        public Panorama( int id, string internalID, int locationID, int stopID, string title, string url, string thumbnailURL )
		{
            Init( id, internalID, locationID, stopID, title, url, thumbnailURL );
		}
		
        public Panorama( IModelProvider provider ) : base( provider ) {}
        public Panorama( IModelProvider provider, IResourceProvider supplier ) : base( provider, supplier ) {}


        public string InternalID { get { return this.internalID; } }
        public int LocationID { get { return this.locationID; } }
        public int StopID { get { return this.stopID; } }
        public string Title { get { return this.title; } }


        public override string Name 		{ get { return this.title; } }
        public override Model Model
        {
            get { return Model.Panorama; }
            // Assignments are ignored, so the getter always reports Model.Panorama.
            set { } //Do nothing
        }


        protected void Init( int id, string internalID, int locationID, int stopID, string title, string fullSizeURL, string thumbnailURL )
        {
            this.id				= id;
            this.internalID     = internalID;
            this.locationID     = locationID;
            this.actualStopID   = stopID;
            this.title			= title;
            this.thumbnailURL	= thumbnailURL;

            // With id 4 the Image gets ID 4 * 13 = 52.
            FullSize            = new Image( id * IMAGE_ID_MULTIPLIER, fullSizeURL );
        }

        public void BelongsTo( Stop stop )
        {
            // Records the link on both sides, this panorama's stop ID and this panorama's ID in
            // the stop's PanoramaIDs, so ID should be set before calling.
            stopID = stop.ID;
            stop.PanoramaIDs.Add( ID );
        }

        public void Stop( Action<Stop> callback )
        {
            // The stop is looked up by the stored stopID and handed to callback by Find rather
            // than returned.
            Application.Instance.Resolve<Stop>().Find( stopID, callback );
        }
	}
}
