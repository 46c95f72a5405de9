/*
 * Immutable description of a stop's guide, either video or audio, with its URL; the controller
 * uses the URL's string hash as the ID.
 */
namespace ValroLin.MVC.Controller
{
    public class GuideViewModel
    {
        public enum GuideType
        {
            Video = 0,
            Audio = 1,
        }

        public GuideViewModel(int id, GuideType type, string url)
        {
            ID = id;
            guideType = type;
            URL = url;
        }

        public GuideType guideType { get; private set; }
        public int ID { get; private set; }
        public string URL { get; private set; }
    }
}
