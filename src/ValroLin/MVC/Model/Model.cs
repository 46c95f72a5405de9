/*
 * Empty abstract base that every data holder here derives from.
 */
namespace ValroLin.MVC.Model
{
    public abstract class Model
    {
        protected Model() { }
    }
}
