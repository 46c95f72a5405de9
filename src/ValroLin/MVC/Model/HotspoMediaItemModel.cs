/*
 * Data holder for one media item attached to a hotspot, filled by JSON deserialization inside
 * HotspotModel.media_items; every field, the ids included, is a string.
 */
namespace ValroLin.MVC.Model
{
    public class HotspoMediaItemModel : Model
    {
        public HotspoMediaItemModel() { }

        public string id { get; set; }
        public string media_item_id { get; set; }
        public string media_item_type { get; set; }
        public string media_item_url { get; set; }
        public string loc_id { get; set; }
        public string tinyurl { get; set; }
        public string smallurl { get; set; }
        public string mediumurl { get; set; }
        public string largeurl { get; set; }
    }
}
