/*
 * One tour of a location, holding the stops that ModelProvider flattens into its stop lookup.
 */
using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    public class TourModel : Model
    {
        public TourModel() { }

        public string tourid { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public List<StopModel> stops { get; set; }
    }
}
