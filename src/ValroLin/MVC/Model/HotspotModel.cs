/*
 * Data holder for a hotspot on a photo or panorama, with its title, description, attached media
 * items and coordinate points, filled from PhotoModel and PanoModel JSON.
 */
using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    public class HotspotModel : Model
    {
        public HotspotModel() { }

        public string id { get; set; }
        public string media_id { get; set; }
        public string loc_id { get; set; }
        public string owner_type { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public List<HotspoMediaItemModel> media_items { get; set; }
        public List<HotspotCoordinateModel> coordinates { get; set; }
    }
}
