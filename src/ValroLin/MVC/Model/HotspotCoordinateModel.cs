/*
 * One x/y point in a hotspot's coordinate list, with an order value.
 */
namespace ValroLin.MVC.Model
{
    public class HotspotCoordinateModel : Model
    {
        public HotspotCoordinateModel() { }

        public float x { get; set; }
        public float y { get; set; }
        public int order { get; set; }
    }
}
