/*
 * One stop in a tour with its photos, videos, panoramas and description; ModelProvider walks all
 * three media lists, so each must be non-null.
 */
using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    public class StopModel : Model
    {
        public StopModel() { }

        public int stopid { get; set; }
        public string title { get; set; }
        public string main_media_type { get; set; }
        public int main_media_id { get; set; }
        public List<PhotoModel> photos { get; set; }
        public List<VideoModel> videos { get; set; }
        public List<PanoModel> panos { get; set; }
        public DescriptionModel description { get; set; }
    }
}
