/*
 * Data holder for a photo on a stop, with its path list and hotspots; ModelProvider indexes these
 * by photoid after each location reply.
 */
using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    public class PhotoModel : Model
    {
        public PhotoModel() { }

        public int photoid { get; set; }
        public string title { get; set; }
        public int loc_id { get; set; }
        public object aspect_ratio { get; set; }
        public string thumbnail { get; set; }
        public string max_width { get; set; }
        public List<string> path { get; set; }
        public List<HotspotModel> hotspots { get; set; }
        public string stopid { get; set; }
    }
}
