/*
 * Summary of one location in an institution's locations list; IsFeatured matches against its
 * loc_id.
 */
namespace ValroLin.MVC.Model
{
    public class LocationData : Model
    {
        public LocationData() { }

        public int loc_id { get; set; }
        public string inst_id { get; set; }
        public string name { get; set; }
        public string @default { get; set; }
        public string profileImg { get; set; }
    }
}
