/*
 * Enumerates content categories in lower case; mostpopular is 0, the default.
 */
namespace ValroLin.MVC.Model
{
    public enum Categories
    {
        mostpopular,
        college,
        venue,
        travel,
        hotel,
        restaurant,
        realestate,
        business
    }
}
