/*
 * Root of a full-tour reply, one location with tours that hold stops; ModelProvider caches it
 * under loc_id and flattens its stops' media.
 */
using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    public class RootLocationModel : Model
    {
        public RootLocationModel() { }

        public int loc_id { get; set; }
        public string name { get; set; }
        public int inst_id { get; set; }
        public string unique_id { get; set; }
        public string update_date { get; set; }
        public List<TourModel> tours { get; set; }
        public int restricted { get; set; }
}
}
