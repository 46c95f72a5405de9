/*
 * Data holder for a video on a stop, with playback and projection settings, a path list, and
 * update and create times kept as strings; ModelProvider deduplicates these by id, keeping the
 * copy cached first.
 */
using System.Collections.Generic;


namespace ValroLin.MVC.Model
{
    public class VideoModel : Model
    {
        public VideoModel() { }

        public int id { get; set; }
        public string title { get; set; }
        public string videoid { get; set; }
        public int loc_id { get; set; }
        public string type { get; set; }
        public string playback_type { get; set; }
        public string projection { get; set; }
        public string stereo_projection { get; set; }
        public string update_time { get; set; }
        public string create_time { get; set; }
        public List<string> path { get; set; }
        public string thumbnail { get; set; }
        public int stopid { get; set; }
    }
}
