using System;
using System.Collections.Generic;
using System.Diagnostics;

using ValroLin.Internals;
using ValroLin.DataService.Providers;

using SimpleJSON;

namespace ValroLin.DataService.Models
{
    /// <summary>
    /// A model object representing a location.  Locations are very much
    /// akin to a branch store or location.
    /// </summary>
    /// <remarks>Each location is also descriped per location tour.</remarks>
    public class Location : Resource<Location>
    {
        /// <summary>
        /// Left at -1 by the short JSON form, which carries no institution ID, until BelongsTo sets
        /// it.
        /// </summary>
        protected int institutionId;
        /// <summary>
        /// Set from the full JSON form; stays null for the short form.
        /// </summary>
        protected string uniqueId;
        protected string name;
        protected bool isDefault;
        protected HashSet<int> stopIds = new HashSet<int>();
        /// <summary>
        /// Holds Stop objects only for locations parsed from the full JSON; stopIds holds the IDs
        /// used by Stops().
        /// </summary>
        protected List<Stop> stops = new List<Stop> ();
        private int restrictions = 0;

        /// <summary>
        /// Initializes a new empty instance of class.
        /// </summary>
        public Location() {}

        /// <summary>
        /// Initializes a new empty instance of the <see cref="Location"/> class with a defined ID.
        /// </summary>
        public Location(int id) : base(id) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class from a JSON object.
        /// </summary>
        /// <param name="json">JSON object containing information about the location`s tour.</param>
        public Location(JSONNode json) {
            // Determine the attributes that are required for this object for the "full" version.
            // (these are the same attributes as from a call to `/institutions`)
            string[] full = new string[] {
                "loc_id", "inst_id", "name", "unique_id", "update_date"
            };

            // Determine the attributes that are required for this object for the "short" version.
            // (these are the same attributes as from a call to `/locations`)
            string[] small = new string[] {
                "loc_id", "name", "default", "profileImg"
            };

            // Determine if we were given a valid JSON object that was a "full" location
            if (IsValid(full, json)) {
                // The full form is tried first; a node that satisfies both attribute sets is
                // parsed as full.
                FullLocationFromJSON(json);
            }

            // Determine if we were given a valid JSON object that was a "small" location
            else if (IsValid(small, json)) {
                SmallLocationFromJSON(json);
            }

            // Otherwise give the user a warning that the object coming in was NOT valid
            else {
                // Throw is reported but the object is still built, with default field values.
                Application.Instance.Throw(this, new StackFrame(true));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class.
        /// </summary>
        /// <param name="id">Database ID of this location.</param>
        /// <param name="institutionId">ID of the institution to which this location belongs.</param>
        /// <param name="name">Name of this location.</param>
        /// <param name="isDefault">If set to <c>true</c> then this is the default location for its institution.</param>
        /// <param name="url">URL for a photo of this location.</param>
        public Location(int id, int institutionId, string name, bool isDefault, string url) {
            Init(id, institutionId, name, isDefault, url);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class.
        /// </summary>
        /// <param name="provider">A provider to use in requests.</param>
        /// <seealso cref="Location(IModelProvider, IResourceProvider)"/>
        public Location(IModelProvider provider) : base(provider) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class.
        /// </summary>
        /// <param name="provider">Provider to provide locations.</param>
        /// <param name="supplier">Provider to provide things like textures and images.</param>
        public Location(IModelProvider provider, IResourceProvider supplier) : base(provider, supplier) { }

        public void FullLocationFromJSON(JSONNode json) {

            this.json = json;
            this.uniqueId = json["unique_id"];

            //use an empty URL if none was given
            var url = json["profileImg"].Value;
            // Guarantees that imageURL is never null for full locations, unlike the short form,
            // which passes profileImg through unchanged.
            if(url == null)
                url = string.Empty;

            Init(
                json["loc_id"].AsInt, 
                json["inst_id"].AsInt, 
                json["name"], 
                System.Convert.ToBoolean(json["default"].AsInt), 
                url
            );

            // Create the stops
            JSONArray stops = json["tours"][0]["stops"].AsArray;
            var local = Application.Instance.Resolve<LocalProvider>();
            foreach (JSONNode stop in stops) {

                JSONArray panos = stop["panos"].AsArray;
                JSONArray videos = stop["videos"].AsArray;
                JSONArray photos = stop["photos"].AsArray;
    
                var stopObj = new Stop(stop);
                this.stops.Add(stopObj);
                // BelongsTo records the stop ID on this location, and this must happen before the
                // media below link to the stop.
                stopObj.BelongsTo(this);
                local.Save<Stop>(stopObj);

                bool hasCoverImage = false; //keep track

                foreach (JSONNode pano in panos) {
           
                    //Regular Sync Pano...
                    CubicPanorama cp = new CubicPanorama(pano);
                    cp.BelongsTo(stopObj);

                    //the stop's main media ID is the main panorama's ID ("panorama" parses as CubicPanorama).
                    if(stopObj.MainMediaType == typeof(CubicPanorama) && stopObj.MainMediaID == cp.ID){
                        //replace the main media id with the image.
                        stopObj.URL = cp.URL;
                        stopObj.mainMedia = cp;
                        hasCoverImage = true;
                    } else
                    if(!hasCoverImage){ //only want it to override once.
                        // With no matching main panorama, the first panorama's URL becomes the
                        // stop cover, and later ones never override it.
                        stopObj.URL = cp.URL;
                        hasCoverImage = true;
                    }


                    local.Save<CubicPanorama>(cp);

                }
                
                foreach (JSONNode photo in photos) {

                    var ph = new Photo(photo);
                    ph.BelongsTo(stopObj);
                    local.Save<Photo>(ph);

                }
                
                foreach (JSONNode video in videos) {
                    
                    Video v = new Video(video);
                    v.BelongsTo(stopObj);

                    // With several videos, the last one wins as both the main media and the cover
                    // URL.
                    if(stopObj.MainMediaType == typeof(Video)){
                        stopObj.mainMedia = v;
                        stopObj.URL = v.URL; //the url should be the cover pic.
                    }
 
                    local.Save<Video>(v);


                }
    
            }

            var loc = this;

            // Asynchronous: the institution link is made only if the institution is already
            // findable, and this location is not re-saved afterwards.
            Application.Instance.Resolve<Institution>().Find(InstitutionID, delegate (Institution institution) {

                if(institution == null)
                    return;

                // Having a location with a tour is what makes an institution non-empty, which also
                // rewrites its JSON flag.
                institution.IsEmpty = false;

                // Make the relationships.
                // Institutions belong to a category, and Locations belong to an institution
                // An instition can therefore belong, through its relationship to Location, to multiple categories.
                loc.BelongsTo(institution);
                local.Save<Institution>(institution);

            });
        }

        /// <summary>
        /// Parses the provided JSON as if it contained short location information.
        /// </summary>
        /// <param name="json">JSON object containing the location.</param>
        protected void SmallLocationFromJSON(JSONNode json) {
            Init(
                json["loc_id"].AsInt, 
                -1, 
                json["name"], 
                System.Convert.ToBoolean(json["default"].AsInt), 
                json["profileImg"]
            );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class.
        /// </summary>
        /// <param name="id">Database ID of this location.</param>
        /// <param name="institutionId">ID of the institution to which this location belongs.</param>
        /// <param name="name">Name of this location.</param>
        /// <param name="isDefault">If set to <c>true</c> then this is the default location for its institution.</param>
        /// <param name="url">URL for a photo of this location.</param>
        protected void Init(int id, int institutionId, string name, bool isDefault, string url) {
            this.id = id;
            this.institutionId = institutionId;
            this.name = name;
            this.isDefault = isDefault;
            this.imageURL = url;
        }

        /// <summary>
        /// A way to refresh this location by making new calls to the DataService API. This will 
        /// reload node tours. 
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        public void Refresh(System.Action<Location> callback) {
            var service = Application.Instance.Resolve<Location>();
            var original = this;
            //
            //Remove tour from Offline libray if in the library
            //Delete the tour from the LocalProvider.
            //
            if(!Application.Instance.IsOfflineMode)
                Application.Instance.Resolve<LocalProvider>().Delete<Location>(this.ID);

            //
            //CacheProvider is used so there is no delays waiting for the location to refresh.
            //
            var cache = Application.Instance.Resolve<CacheProvider>();
            // Evicting the cached entry forces Find to fetch a fresh copy instead of returning
            // this one.
            cache.Delete<Location>(ID);
            service.Find(ID, delegate(Location location) {
                if(location == null){
                    //cache the location from internet to use because there is no locally saved copies of this location.
                    cache.Save<Location>(original);
                    // If no fresh copy is found, the existing instance is re-cached and returned
                    // unchanged.
                    callback(original);
                    return;
                }
                //App_url is not passed in place of the guid, correct it.
                location.URL = original.URL;
                // Add on an existing key may not replace it; the value written here is the same
                // URL in either case.
                location.json.Add("profileImg", new JSONData(original.URL));
                
                service.LoadTexture(location, callback);
            });
        }

        /// <summary>
        /// Denotes that a location belongs to an institution.
        /// </summary>
        /// <param name="institution">Institution to which this location belongs.</param>
        public void BelongsTo(Institution institution) {
            institutionId = institution.ID;
            // Also records this location on the institution so both sides stay consistent. ID must
            // already be set.
            institution.LocationIDs.Add(ID);
        }

        /// <summary>
        /// Retrieves the institution to which this location belongs.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="Find(int, System.Action{T})"/>
        /// <seealso cref="Institution"/>
        public void Institution(System.Action<Institution> callback) {
            Application.Instance.Resolve<Institution>().Find(InstitutionID, callback);
        }

        /// <summary>
        /// Denotes that a location has many stops.
        /// </summary>
        /// <param name="stop">Stop of the tour for a location.</param>
        /// <seealso cref="Stop.BelongsTo(Location)"/>
        public void HasMany(Stop stop) {
            stop.BelongsTo(this);
        }

        /// <summary>
        /// Retrieves all of the stops for a given tour of this location.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="All(System.Action{List{Stop}})"/>
        /// <seealso cref="These(System.Action{List{Stop}})"/>
        public void Stops(System.Action<List<Stop>> callback) {
            Application.Instance.Resolve<Stop>().These(stopIds, callback);
        }

        /// <summary>
        /// Gets the institution identifier.
        /// </summary>
        /// <value>The institution identifier.</value>
        public int InstitutionID {
            get { return institutionId; }
        }

        /// <summary>
        /// Gets the unique identifier for this location.  This is a custom 
        /// non auto-incrementing identifier.
        /// </summary>
        /// <value>The unique identifier for this location.</value>
        public string UniqueID {
            get { return uniqueId; }
        }

        /// <summary>
        /// Gets the name of this location.
        /// </summary>
        /// <value>The name of this location.</value>
        public override string Name {
            get { return name; }
        }

        public int Restrictions {
            get { return restrictions; }
            set { restrictions = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Location"/> is the default location.
        /// </summary>
        /// <value><c>true</c> if this instance is the default location; otherwise, <c>false</c>.</value>
        public bool Default {
            get { return isDefault; }
        }

        /// <summary>
        /// Gets a set of Stop identifiers for this tour.
        /// </summary>
        /// <value>
        /// The Hash Set of identifiers.
        /// </value>
        public HashSet<int> StopIDs {
            get { return stopIds; }
        }

        /// <summary>
        /// Gets the model type for this object.
        /// </summary>
        /// <value>
        /// The model type for this object.
        /// </value>
        public override Model Model {
            get { return Model.Location;  }
            set { }
        }
    }
}
