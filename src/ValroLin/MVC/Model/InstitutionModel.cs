/*
 * Data holder for one institution from the institution list JSON; ModelProvider groups these by
 * typeid into categories and reads their locations for featured lookups.
 */
using System;
using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    public class InstitutionModel : Model
    {
        public InstitutionModel() { }

        public int inst_id { get; set; }
        public string unique_id { get; set; }
        public string name { get; set; }
        public string typeid { get; set; }
        public string type_name { get; set; }
        public List<LocationData> locations { get; set; }
        public string profileImg { get; set; }

        public override string ToString()
        {
            // Reads locations[0], so locations must be non-null and non-empty or the formatting
            // throws before returning.
            return string.Format("InstitutionID: {0} - Name: {1} \n Locations: {2} \n Loc_URL: {3} \n Type: {4}", inst_id, name, locations.Count.ToString(), locations[0].profileImg, typeid);
        }
    }
}
