/*
 * Data holder for a stop's description text plus audio and video guide links.
 */
namespace ValroLin.MVC.Model
{
    public class DescriptionModel : Model
    {
        public DescriptionModel() { }

        public string desc { get; set; }
        public string audioURL { get; set; }
        public string videoGuideURL { get; set; }
    }
}
