/*
 * Immutable data for one media item: its list of source URLs, prefab resource path, caption,
 * stereo flag and a numeric ID that defaults to 0.
 */
using System.Collections.Generic;

namespace ValroLin.MVC.Controller
{
    public class MediaViewModel : ViewModel
    {
        public MediaViewModel(List<string> url, string resourceURL, string text, bool isStereo = false, int id = 0)
        {
            ID = id;
            Text = text;
            URL = url;
            ResourcePath = resourceURL;
            IsStereo = isStereo;
        }

        public List<string> URL { get; private set; }
        public bool IsStereo { get; private set; }
        public int ID { get; private set; }
    }
}
