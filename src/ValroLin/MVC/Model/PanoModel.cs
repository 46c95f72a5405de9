using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    /// <summary>
    /// A panorama; ModelProvider rewrites each path entry to a 4096 image when a thumbnail is present.
    /// </summary>
    public class PanoModel : Model
    {
        public PanoModel() { }

        public int id { get; set; }
        public string title { get; set; }
        public string internalid { get; set; }
        public int loc_id { get; set; }
        public List<string> path { get; set; }
        public List<HotspotModel> hotspots { get; set; }
        public string thumbnail { get; set; }
        public int stopid { get; set; }
    }
}
