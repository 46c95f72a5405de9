/*
 * Models a cube-map panorama built from JSON or explicit values. From the full-size URL it derives
 * two sets of six side images: full resolution and low resolution. Each side gets its own id,
 * taken from a range based on the panorama id. A panorama is linked to its stop with BelongsTo,
 * and the stop is looked up again through the registered Stop model.
 */
using System;
using System.Diagnostics;
using SimpleJSON;
using ValroLin;

namespace ValroLin.DataService.Models {
    public class CubicPanorama : MediaResource<CubicPanorama> {
        protected string internalID;
        protected int    locationID;
        protected int    stopID;
        protected string title;
        
        public Image[]   SidesLow         = new Image[6];
        public Image[]   SidesFull        = new Image[6];

        public CubicPanorama() {}
        public CubicPanorama(int id) : base(id) {}

        public CubicPanorama(JSONNode json) {
            // "title" is not required. A failed check is only logged, and construction goes on.
            string[] requirements = new string[] {"id", "internalid", "loc_id", "path" , "thumbnail", "stopid"};

            if (!this.IsValid(requirements, json)) {
                Application.Instance.Throw(this, new StackFrame(true));
            }

            // Only the first entry of the "path" array is used as the full-size URL.
            this.Init(
                json["id"].AsInt,
                json["internalid"],
                json["loc_id"].AsInt,
                json["stopid"].AsInt,
                json["title"],
                json["path"].AsArray[0],
                json["thumbnail"]
            );
        }
        
        public CubicPanorama(int id, string internalID, int locationID, int stopID, string title, string url, string thumbnailURL) {
            this.Init(id, internalID, locationID, stopID, title, url, thumbnailURL);
        }
        
        public CubicPanorama(IModelProvider provider): base (provider) {}
        public CubicPanorama(IModelProvider provider, IResourceProvider supplier): base(provider, supplier) {}
        
        public string InternalID {
            get {
                return this.internalID;
            }
        }

        public int LocationID {
            get {
                return this.locationID;
            }
        }

        public int StopID {
            get {
                return this.stopID;
            }
        }

        public string Title {
            get {
                return this.title;
            }
        }

        public override string Name {
            get {
                return this.title;
            }
        }

        public override ValroLin.Internals.Model Model {
            get {
                return ValroLin.Internals.Model.Panorama;
            }
            set { }
        }

        protected void Init(int id, string internalID, int locationID, int stopID, string title, string fullSizeURL, string thumbnailURL) {
            int    sideCount             = 0;
            string cubemapURLSubstr      = "BLANK";
            
            this.id               = id;
            this.internalID       = internalID;
            this.locationID       = locationID;
            // The stop id given here goes to actualStopID; stopID stays 0 until BelongsTo sets it.
            this.actualStopID     = stopID;
            this.title            = title;
            this.imageURL         = thumbnailURL;
            
            // Without a thumbnail URL, no side images are built, and both arrays keep six null
            // entries.
            if (!string.IsNullOrEmpty(this.imageURL)) {
                // The last 8 characters are replaced, so the URL must be at least 8 long.
                // "host/p/pano.jpg" gives "host/p/cube/4096_0.jpg" through "_5.jpg".
                cubemapURLSubstr = fullSizeURL.Substring(0,fullSizeURL.Length-8) + "cube/4096_";
                // Full sides take ids id*IMAGE_ID_MULTIPLIER+1 to +6, and low sides continue from
                // +7 to +12.
                int sideID       = (this.id*Panorama.IMAGE_ID_MULTIPLIER)+1;
                while(sideCount < 6)
                {
                    this.SidesFull[sideCount] = new Image(sideID,cubemapURLSubstr + sideCount.ToString() + ".jpg");
                    sideID++;
                    sideCount++;
                }
                sideCount=0;
                
                cubemapURLSubstr = fullSizeURL.Substring(0,fullSizeURL.Length-8) + "cube/512_";
                while(sideCount < 6)
                {
                    this.SidesLow[sideCount] = new Image(sideID,cubemapURLSubstr + sideCount.ToString() + ".jpg");
                    sideID++;
                    sideCount++;
                }
            }
        }
        
        public void BelongsTo(Stop stop) {
            // Also records this panorama in the stop's id set, so the link works both ways.
            this.stopID = stop.ID;
            stop.CubicPanoramaIDs.Add(this.ID);
        }
        
        public void Stop(Action<Stop> callback) {
            Application.Instance.Resolve<Stop>().Find(this.stopID, callback);
        }
        
        
    }

}
