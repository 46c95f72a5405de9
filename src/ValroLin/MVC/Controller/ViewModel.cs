/*
 * Base view model: display text anyone can set, and a resource path that only subclasses set.
 */
namespace ValroLin.MVC.Controller
{
    public class ViewModel
    {
        public string Text { get; set; }
        public string ResourcePath { get; protected set; }
    }

}
